namespace JaltaFen.ShareRibbon
{
    using JaltaFen.Business;
    using JaltaFen.ClientLibrary.Entities;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class SettingForm : Form
    {
        private IContainer components = null;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label lblLoginName;
        private Label lblNickname;
        private Label lblSpace;
        private Button btnLogout;
        private CheckBox ckbAutoLogin;
        private CheckBox ckbAutoCheckVersion;
        private CheckBox ckbUseDefault;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// 当前登录用户的记录，未登录时为null
        /// </summary>
        private UserRecordElement ureUser;

        public SettingForm()
        {
            this.InitializeComponent();
            UserElement user = AppConfiguration.DefaultConfig.UsersSection.User;
            this.ckbAutoLogin.Checked = user.IsAutoLogin;
            this.ckbAutoCheckVersion.Checked = user.IsAutoCheckVersion;

            this.groupBox1.Visible = BusinessManager.UserBusiness.IsLogin;
            this.ckbUseDefault.Enabled = false;
            if (BusinessManager.UserBusiness.IsLogin)
            {
                User userInfo = BusinessManager.UserBusiness.GetUserInfo();
                UserExt userExt = BusinessManager.UserBusiness.GetUserInfoExt();
                this.lblLoginName.Text = string.Format("天翼帐号：{0}", userInfo.loginName);
                this.lblNickname.Text = string.Format("昵    称：{0}", userExt == null ? "" : userExt.nickname);
                this.lblSpace.Text = string.Format("空    间：可用 {0:N1}MB，共 {1:N1}MB", userInfo.available / 1048576.0, userInfo.capacity / 1048576.0);

                this.ureUser = AppConfiguration.DefaultConfig.UsersSection.Users[userInfo.loginName];
                this.ckbUseDefault.Enabled = true;
                this.ckbUseDefault.Checked = this.ureUser.IsUseDefault;
                this.ckbUseDefault.Text = string.Format("使用默认文件夹：{0}", this.ureUser.DefaultFolder);
            }
        }

        private void btnLogout_Click(object sender, EventArgs e)
        {
            BusinessManager.UserBusiness.UserLogout();
            // 注销后不再自动登录
            AppConfiguration.DefaultConfig.UsersSection.User.IsAutoLogin = false;
            AppConfiguration.DefaultConfig.Save();
            this.ckbAutoLogin.Checked = false;
            this.groupBox1.Visible = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            UserElement user = AppConfiguration.DefaultConfig.UsersSection.User;
            user.IsAutoLogin = this.ckbAutoLogin.Checked;
            user.IsAutoCheckVersion = this.ckbAutoCheckVersion.Checked;
            if (this.ureUser != null)
            {
                this.ureUser.IsUseDefault = this.ckbUseDefault.Checked;
            }
            AppConfiguration.DefaultConfig.Save();
            base.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingForm));
            this.groupBox1 = new GroupBox();
            this.btnLogout = new Button();
            this.lblSpace = new Label();
            this.lblNickname = new Label();
            this.lblLoginName = new Label();
            this.groupBox2 = new GroupBox();
            this.ckbUseDefault = new CheckBox();
            this.ckbAutoCheckVersion = new CheckBox();
            this.ckbAutoLogin = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            base.SuspendLayout();
            this.groupBox1.Controls.Add(this.btnLogout);
            this.groupBox1.Controls.Add(this.lblSpace);
            this.groupBox1.Controls.Add(this.lblNickname);
            this.groupBox1.Controls.Add(this.lblLoginName);
            this.groupBox1.Location = new Point(15, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(432, 100);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "账户信息";
            this.lblLoginName.Location = new Point(20, 20);
            this.lblLoginName.Name = "lblLoginName";
            this.lblLoginName.Size = new Size(310, 21);
            this.lblLoginName.TabIndex = 0;
            this.lblLoginName.TextAlign = ContentAlignment.MiddleLeft;
            this.lblNickname.Location = new Point(20, 44);
            this.lblNickname.Name = "lblNickname";
            this.lblNickname.Size = new Size(310, 21);
            this.lblNickname.TabIndex = 1;
            this.lblNickname.TextAlign = ContentAlignment.MiddleLeft;
            this.lblSpace.Location = new Point(20, 68);
            this.lblSpace.Name = "lblSpace";
            this.lblSpace.Size = new Size(310, 21);
            this.lblSpace.TabIndex = 2;
            this.lblSpace.TextAlign = ContentAlignment.MiddleLeft;
            this.btnLogout.Location = new Point(340, 20);
            this.btnLogout.Name = "btnLogout";
            this.btnLogout.Size = new Size(75, 23);
            this.btnLogout.TabIndex = 3;
            this.btnLogout.Text = "注销";
            this.btnLogout.UseVisualStyleBackColor = true;
            this.btnLogout.Click += new EventHandler(this.btnLogout_Click);
            this.groupBox2.Controls.Add(this.ckbUseDefault);
            this.groupBox2.Controls.Add(this.ckbAutoCheckVersion);
            this.groupBox2.Controls.Add(this.ckbAutoLogin);
            this.groupBox2.Location = new Point(15, 120);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(432, 100);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "常规设置";
            this.ckbAutoLogin.Location = new Point(20, 20);
            this.ckbAutoLogin.Name = "ckbAutoLogin";
            this.ckbAutoLogin.Size = new Size(395, 21);
            this.ckbAutoLogin.TabIndex = 0;
            this.ckbAutoLogin.Text = "启动时自动登录";
            this.ckbAutoLogin.UseVisualStyleBackColor = true;
            this.ckbAutoCheckVersion.Location = new Point(20, 44);
            this.ckbAutoCheckVersion.Name = "ckbAutoCheckVersion";
            this.ckbAutoCheckVersion.Size = new Size(395, 21);
            this.ckbAutoCheckVersion.TabIndex = 1;
            this.ckbAutoCheckVersion.Text = "启动时自动检查新版本";
            this.ckbAutoCheckVersion.UseVisualStyleBackColor = true;
            this.ckbUseDefault.Location = new Point(20, 68);
            this.ckbUseDefault.Name = "ckbUseDefault";
            this.ckbUseDefault.Size = new Size(395, 21);
            this.ckbUseDefault.TabIndex = 2;
            this.ckbUseDefault.Text = "使用默认文件夹";
            this.ckbUseDefault.UseVisualStyleBackColor = true;
            this.btnOK.Location = new Point(291, 231);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(372, 231);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(466, 273);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.groupBox1);
            base.Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MaximumSize = new Size(474, 300);
            base.MinimizeBox = false;
            base.MinimumSize = new Size(474, 300);
            base.Name = "SettingForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "天翼云";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
