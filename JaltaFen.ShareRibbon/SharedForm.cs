namespace JaltaFen.ShareRibbon
{
    using JaltaFen.Business;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class SharedForm : Form
    {
        private IContainer components = null;
        private Label lblFileName;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private TextBox tbxMobiles;
        private Button btnShareMobile;
        private TextBox tbxEmails;
        private Button btnShareEmail;
        private Label lblMicroblog;
        private TextBox tbxMicroblogMsg;
        private Button btnShareMicroblog;
        private Button btnClose;

        private ulong fileID;

        public SharedForm(string fileName, ulong fileID)
        {
            this.InitializeComponent();
            this.fileID = fileID;
            this.lblFileName.Text = string.Format("分享文件：{0}", fileName);

            // 未绑定微博账号时不能分享到微博
            if (BusinessManager.FileBusiness.CheckMicroblogBind())
            {
                this.lblMicroblog.Visible = false;
                this.tbxMicroblogMsg.Text = BusinessManager.FileBusiness.GetMicroblogShareFileMsg(fileID);
            }
            else
            {
                this.tbxMicroblogMsg.Enabled = false;
                this.btnShareMicroblog.Enabled = false;
            }
        }

        /// <summary>
        /// 拆分以分号或逗号分隔的列表
        /// </summary>
        private static string[] SplitList(string text)
        {
            return text.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static void ShowResult(bool result)
        {
            MessageBox.Show(result ? "分享成功" : "分享失败", "分享");
        }

        private void btnShareMobile_Click(object sender, EventArgs e)
        {
            string[] numbers = SplitList(this.tbxMobiles.Text.Trim());
            if (numbers.Length == 0)
            {
                MessageBox.Show("手机号码不能为空");
                return;
            }
            ShowResult(BusinessManager.FileBusiness.ShareFileToMobile(this.fileID, numbers));
        }

        private void btnShareEmail_Click(object sender, EventArgs e)
        {
            string[] emails = SplitList(this.tbxEmails.Text.Trim());
            if (emails.Length == 0)
            {
                MessageBox.Show("邮箱地址不能为空");
                return;
            }
            ShowResult(BusinessManager.FileBusiness.ShareFileToEmail(this.fileID, emails));
        }

        private void btnShareMicroblog_Click(object sender, EventArgs e)
        {
            ShowResult(BusinessManager.FileBusiness.MicroblogShareFile(this.fileID, this.tbxMicroblogMsg.Text));
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SharedForm));
            this.lblFileName = new Label();
            this.groupBox1 = new GroupBox();
            this.tbxMobiles = new TextBox();
            this.btnShareMobile = new Button();
            this.groupBox2 = new GroupBox();
            this.tbxEmails = new TextBox();
            this.btnShareEmail = new Button();
            this.groupBox3 = new GroupBox();
            this.lblMicroblog = new Label();
            this.tbxMicroblogMsg = new TextBox();
            this.btnShareMicroblog = new Button();
            this.btnClose = new Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            base.SuspendLayout();
            this.lblFileName.Font = new Font("SimSun", 9f, FontStyle.Bold, GraphicsUnit.Point, 0x86);
            this.lblFileName.Location = new Point(15, 8);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new Size(432, 21);
            this.lblFileName.TabIndex = 0;
            this.lblFileName.TextAlign = ContentAlignment.MiddleLeft;
            this.groupBox1.Controls.Add(this.tbxMobiles);
            this.groupBox1.Controls.Add(this.btnShareMobile);
            this.groupBox1.Location = new Point(15, 34);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(432, 52);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "短信分享（多个手机号码以分号分隔）";
            this.tbxMobiles.Location = new Point(15, 20);
            this.tbxMobiles.Name = "tbxMobiles";
            this.tbxMobiles.Size = new Size(315, 21);
            this.tbxMobiles.TabIndex = 0;
            this.btnShareMobile.Location = new Point(340, 19);
            this.btnShareMobile.Name = "btnShareMobile";
            this.btnShareMobile.Size = new Size(75, 23);
            this.btnShareMobile.TabIndex = 1;
            this.btnShareMobile.Text = "分享";
            this.btnShareMobile.UseVisualStyleBackColor = true;
            this.btnShareMobile.Click += new EventHandler(this.btnShareMobile_Click);
            this.groupBox2.Controls.Add(this.tbxEmails);
            this.groupBox2.Controls.Add(this.btnShareEmail);
            this.groupBox2.Location = new Point(15, 92);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(432, 52);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "邮件分享（多个邮箱地址以分号分隔）";
            this.tbxEmails.Location = new Point(15, 20);
            this.tbxEmails.Name = "tbxEmails";
            this.tbxEmails.Size = new Size(315, 21);
            this.tbxEmails.TabIndex = 0;
            this.btnShareEmail.Location = new Point(340, 19);
            this.btnShareEmail.Name = "btnShareEmail";
            this.btnShareEmail.Size = new Size(75, 23);
            this.btnShareEmail.TabIndex = 1;
            this.btnShareEmail.Text = "分享";
            this.btnShareEmail.UseVisualStyleBackColor = true;
            this.btnShareEmail.Click += new EventHandler(this.btnShareEmail_Click);
            this.groupBox3.Controls.Add(this.lblMicroblog);
            this.groupBox3.Controls.Add(this.tbxMicroblogMsg);
            this.groupBox3.Controls.Add(this.btnShareMicroblog);
            this.groupBox3.Location = new Point(15, 150);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(432, 84);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "微博分享";
            this.lblMicroblog.Location = new Point(15, 58);
            this.lblMicroblog.Name = "lblMicroblog";
            this.lblMicroblog.Size = new Size(315, 21);
            this.lblMicroblog.TabIndex = 2;
            this.lblMicroblog.Text = "您的账号尚未绑定微博账号";
            this.lblMicroblog.TextAlign = ContentAlignment.MiddleLeft;
            this.tbxMicroblogMsg.Location = new Point(15, 20);
            this.tbxMicroblogMsg.Multiline = true;
            this.tbxMicroblogMsg.Name = "tbxMicroblogMsg";
            this.tbxMicroblogMsg.Size = new Size(315, 36);
            this.tbxMicroblogMsg.TabIndex = 0;
            this.btnShareMicroblog.Location = new Point(340, 19);
            this.btnShareMicroblog.Name = "btnShareMicroblog";
            this.btnShareMicroblog.Size = new Size(75, 23);
            this.btnShareMicroblog.TabIndex = 1;
            this.btnShareMicroblog.Text = "发布";
            this.btnShareMicroblog.UseVisualStyleBackColor = true;
            this.btnShareMicroblog.Click += new EventHandler(this.btnShareMicroblog_Click);
            this.btnClose.Location = new Point(372, 240);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(466, 273);
            base.Controls.Add(this.btnClose);
            base.Controls.Add(this.groupBox3);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.lblFileName);
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MaximumSize = new Size(474, 300);
            base.MinimizeBox = false;
            base.MinimumSize = new Size(474, 300);
            base.Name = "SharedForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "天翼云";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
