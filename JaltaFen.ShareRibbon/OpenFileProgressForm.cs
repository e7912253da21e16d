namespace JaltaFen.ShareRibbon
{
    using JaltaFen.Business;
    using JaltaFen.ClientLibrary.Entities;
    using JaltaFen.ClientLibrary.Services;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class OpenFileProgressForm : Form
    {
        private IContainer components = null;
        private Button btnCancel;
        private ProgressBar pgbDownload;
        private Label lblTitle;
        private bool result = false;
        private Exception error;

        public OpenFileProgressForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 下载文件到临时目录，成功后记入最近打开的文件
        /// </summary>
        /// <param name="file">云端文件</param>
        /// <param name="folderID">文件所在文件夹的ID</param>
        /// <param name="folderPath">文件所在文件夹的完整路径</param>
        /// <returns>本地路径，取消或失败时为null</returns>
        public string Download(File file, long folderID, string folderPath)
        {
            this.result = false;
            this.error = null;
            string path = null;
            try
            {
                path = BusinessManager.FileBusiness.OpenFileAsync(file, new FileService.ProgressChangedEventHandler(this.ProgressChange), new FileService.CompletedEventHandler(this.DownloadComplete));
                base.ShowDialog();
            }
            catch (Exception ex)
            {
                this.error = ex;
            }

            if (!this.result)
            {
                if (this.error != null)
                {
                    MessageBox.Show("下载文件失败");
                }
                return null;
            }

            User user = BusinessManager.UserBusiness.GetUserInfo();
            RecentFileElement element = new RecentFileElement();
            element.FileID = file.id;
            element.FileName = file.name;
            element.FolderID = folderID;
            element.FolderPath = folderPath;
            element.LastDate = DateTime.Now;
            AppConfiguration.DefaultConfig.UsersSection.Users[user.loginName].RecentFiles.Add(element);
            AppConfiguration.DefaultConfig.Save();
            return path;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            BusinessManager.FileBusiness.CancelAsyncDownloadFile();
        }

        private void DownloadComplete(bool Cancelled, Exception Error, object UserState)
        {
            if (Cancelled || (Error != null))
            {
                this.result = false;
                this.error = Error;
            }
            else
            {
                this.result = true;
            }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OpenFileProgressForm));
            this.btnCancel = new Button();
            this.pgbDownload = new ProgressBar();
            this.lblTitle = new Label();
            base.SuspendLayout();
            this.btnCancel.Location = new Point(338, 206);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.pgbDownload.Location = new Point(45, 106);
            this.pgbDownload.Name = "pgbDownload";
            this.pgbDownload.Size = new Size(368, 23);
            this.pgbDownload.TabIndex = 8;
            this.lblTitle.Location = new Point(43, 58);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(370, 21);
            this.lblTitle.TabIndex = 7;
            this.lblTitle.Text = "正在从天翼云下载文件";
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(466, 273);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.pgbDownload);
            base.Controls.Add(this.lblTitle);
            base.Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MaximumSize = new Size(474, 300);
            base.MinimizeBox = false;
            base.MinimumSize = new Size(474, 300);
            base.Name = "OpenFileProgressForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "天翼云";
            base.ResumeLayout(false);
        }

        private void ProgressChange(long BytesReceived, long TotalBytesToReceive)
        {
            this.pgbDownload.Value = (int) ((BytesReceived * 100L) / TotalBytesToReceive);
        }
    }
}
