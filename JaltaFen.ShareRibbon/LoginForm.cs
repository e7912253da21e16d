/*
 * Shows a modal sign-in dialog whose boxes are prefilled from the saved user configuration, with
 * the mail suffix removed because a label beside the name box already shows it. On login, the
 * suffix is added back and empty fields are rejected with a message. The credentials and the
 * configured version then go to the user business layer. Success writes them back to the
 * configuration, turns on auto-login and closes the form. Failure shows either a network message
 * or a wrong-credentials message, depending on the last error code. Pressing Enter in either text
 * box runs the same login path.
 */
namespace JaltaFen.ShareRibbon
{
    using JaltaFen.Business;
    using JaltaFen.ClientLibrary.Entities;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    public class LoginForm : Form
    {
        private IContainer components = null;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private LinkLabel llbFindPwd;
        private LinkLabel llbRegister;
        private PictureBox pictureBox1;
        private Button btnLogin;
        private TextBox tbxPassword;
        private TextBox tbxUsername;

        public LoginForm()
        {
            this.InitializeComponent();
            UserElement user = AppConfiguration.DefaultConfig.UsersSection.User;
            string userName = user.UserName;
            string password = user.Password;
            int index = userName.LastIndexOf("@mail.example");
            if (index != -1)
            {
                userName = userName.Substring(0, index);
            }
            this.tbxUsername.Text = userName;
            this.tbxPassword.Text = password;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            string username = this.tbxUsername.Text;
            string password = this.tbxPassword.Text;
            int index = username.LastIndexOf("@mail.example");
            if ((index == -1) && (username.Length != 0))
            {
                username = username + "@mail.example";
            }
            if (username.Length == 0)
            {
                MessageBox.Show("用户名不能为空");
            }
            else if (password.Length == 0)
            {
                MessageBox.Show("密码不能为空");
            }
            else if (BusinessManager.UserBusiness.UserLogin(username, password, AppConfiguration.DefaultConfig.Version))
            {
                // Only a successful login saves the full suffixed name and the password and sets
                // auto-login, so the next opening of this form prefills them.
                UserElement user = AppConfiguration.DefaultConfig.UsersSection.User;
                user.UserName = username;
                user.Password = password;
                user.IsAutoLogin = true;
                AppConfiguration.DefaultConfig.Save();
                base.Close();
            }
            else
            {
                Error lastError = BusinessManager.UserBusiness.GetLastError;
                // Any error code other than NetworkError is reported as a wrong user name or
                // password.
                if (lastError.Code != "NetworkError")
                {
                    MessageBox.Show("用户名或密码错误", "登录失败");
                }
                else
                {
                    MessageBox.Show("网络连接错误");
                }
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LoginForm));
            this.label1 = new Label();
            this.groupBox1 = new GroupBox();
            this.label4 = new Label();
            this.llbFindPwd = new LinkLabel();
            this.btnLogin = new Button();
            this.tbxPassword = new TextBox();
            this.tbxUsername = new TextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.groupBox2 = new GroupBox();
            this.pictureBox1 = new PictureBox();
            this.llbRegister = new LinkLabel();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Font = new Font("SimSun", 9f, FontStyle.Bold, GraphicsUnit.Point, 0x86);
            this.label1.Location = new Point(11, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x60, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "欢迎来到天翼云";
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.llbFindPwd);
            this.groupBox1.Controls.Add(this.btnLogin);
            this.groupBox1.Controls.Add(this.tbxPassword);
            this.groupBox1.Controls.Add(this.tbxUsername);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new Point(15, 0x27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(0x1b0, 0x7f);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "登录到你的天翼云账户";
            this.label4.Location = new Point(0x134, 0x11);
            this.label4.Name = "label4";
            this.label4.Size = new Size(80, 0x15);
            this.label4.TabIndex = 6;
            this.label4.Text = "@mail.example";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            this.llbFindPwd.Location = new Point(0xcb, 0x55);
            this.llbFindPwd.Name = "llbFindPwd";
            this.llbFindPwd.Size = new Size(80, 0x15);
            this.llbFindPwd.TabIndex = 5;
            this.llbFindPwd.TabStop = true;
            this.llbFindPwd.Text = "忘记密码？";
            this.llbFindPwd.TextAlign = ContentAlignment.MiddleCenter;
            this.llbFindPwd.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llbFindPwd_LinkClicked);
            this.btnLogin.Location = new Point(0x7a, 0x55);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new Size(0x4b, 0x17);
            this.btnLogin.TabIndex = 4;
            this.btnLogin.Text = "登录";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            this.tbxPassword.Location = new Point(0x7a, 0x31);
            this.tbxPassword.Name = "tbxPassword";
            this.tbxPassword.PasswordChar = '*';
            this.tbxPassword.Size = new Size(180, 0x15);
            this.tbxPassword.TabIndex = 3;
            this.tbxPassword.KeyPress += new KeyPressEventHandler(this.tbxUsername_KeyPress);
            this.tbxUsername.Location = new Point(0x7a, 0x11);
            this.tbxUsername.Name = "tbxUsername";
            this.tbxUsername.Size = new Size(180, 0x15);
            this.tbxUsername.TabIndex = 2;
            this.tbxUsername.KeyPress += new KeyPressEventHandler(this.tbxUsername_KeyPress);
            this.label3.Location = new Point(0x23, 0x31);
            this.label3.Name = "label3";
            this.label3.Size = new Size(80, 0x15);
            this.label3.TabIndex = 1;
            this.label3.Text = "密    码：";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            this.label2.Location = new Point(0x23, 0x11);
            this.label2.Name = "label2";
            this.label2.Size = new Size(80, 0x15);
            this.label2.TabIndex = 0;
            this.label2.Text = "天翼帐号：";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            this.groupBox2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.pictureBox1);
            this.groupBox2.Controls.Add(this.llbRegister);
            this.groupBox2.Location = new Point(15, 0xac);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(0x1b0, 0x4e);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.pictureBox1.Image = Properties.Resources.icon;
            this.pictureBox1.Location = new Point(15, 0x1f);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x15, 0x15);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            this.llbRegister.Location = new Point(0x2a, 0x1f);
            this.llbRegister.Name = "llbRegister";
            this.llbRegister.Size = new Size(140, 0x15);
            this.llbRegister.TabIndex = 7;
            this.llbRegister.TabStop = true;
            this.llbRegister.Text = "注册天翼云账号";
            this.llbRegister.TextAlign = ContentAlignment.MiddleLeft;
            this.llbRegister.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llbRegister_LinkClicked);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1d3, 0x111);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.label1);
            base.Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MaximumSize = new Size(0x1db, 300);
            base.MinimizeBox = false;
            base.MinimumSize = new Size(0x1db, 300);
            base.Name = "LoginForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "天翼云";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((ISupportInitialize) this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void llbFindPwd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://cloud.example");
        }

        private void llbRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://cloud.example");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void tbxUsername_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // Marking the key as handled keeps the Enter character out of the text box. The
                // click handler never reads its arguments, so passing null is enough.
                e.Handled = true;
                this.btnLogin_Click(null, null);
            }
        }
    }
}
