namespace JaltaFen.ShareRibbon
{
    using JaltaFen.Business;
    using JaltaFen.ClientLibrary.Entities;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class SaveFileProgressForm : Form
    {
        private IContainer components = null;
        private Button btnCancel;
        private ProgressBar pgbUpload;
        private Label lblTitle;
        private Timer tmrProgress;
        private bool result = false;
        private bool isUploading = false;
        private bool isCancel = false;
        private long folderID;
        private string fileName;
        private string tempPath;
        private string localPath;
        private ulong fileID;

        private delegate void UploadDelegate();

        public SaveFileProgressForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 上传当前文档到指定文件夹，成功后记录本地路径对应的云端文件
        /// </summary>
        /// <param name="folderID">文件夹ID</param>
        /// <param name="folderPath">文件夹全路径</param>
        /// <param name="fileName">文件名称</param>
        /// <returns>是否保存成功</returns>
        public bool Upload(long folderID, string folderPath, string fileName)
        {
            this.result = false;
            this.isCancel = false;
            this.folderID = folderID;
            this.fileName = fileName;
            // SaveFile删除上传的文件，所以上传当前文档的副本
            this.localPath = BusinessManager.FileBusiness.AskActiveFilePath();
            this.tempPath = BusinessManager.FileBusiness.AskTempFilePath();
            base.ShowDialog();

            if (this.result)
            {
                User user = BusinessManager.UserBusiness.GetUserInfo();
                UserRecordElement ureUser = AppConfiguration.DefaultConfig.UsersSection.Users[user.loginName];
                UploadFileElement ufeUploadFile = new UploadFileElement();
                ufeUploadFile.LocalPath = this.localPath;
                ufeUploadFile.FolderID = folderID;
                ufeUploadFile.FileID = this.fileID;
                ufeUploadFile.FolderPath = folderPath;
                ufeUploadFile.LastDate = System.IO.File.GetLastWriteTime(this.localPath);
                ureUser.UploadFiles[this.localPath] = ufeUploadFile;
                AppConfiguration.DefaultConfig.Save();
            }
            else if (!this.isCancel)
            {
                MessageBox.Show("保存文件失败");
            }
            return this.result;
        }

        private void SaveFileProgressForm_Load(object sender, EventArgs e)
        {
            this.isUploading = true;
            this.tmrProgress.Start();
            UploadDelegate del = new UploadDelegate(this.DoUpload);
            del.BeginInvoke(null, null);
        }

        /// <summary>
        /// 在后台线程上传文件
        /// </summary>
        private void DoUpload()
        {
            try
            {
                this.result = BusinessManager.FileBusiness.SaveFile(this.folderID, this.fileName, this.tempPath, this.localPath, out this.fileID);
            }
            catch (Exception)
            {
                this.result = false;
            }
            this.Invoke(new UploadDelegate(this.UploadComplete));
        }

        private void UploadComplete()
        {
            this.isUploading = false;
            this.tmrProgress.Stop();
            base.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.isCancel = true;
            BusinessManager.FileBusiness.CancelAsyncUpload();
        }

        /// <summary>
        /// 上传结束前不关闭窗体，关闭按钮等同于取消
        /// </summary>
        private void SaveFileProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.isUploading)
            {
                this.btnCancel_Click(sender, e);
                e.Cancel = true;
            }
        }

        private void tmrProgress_Tick(object sender, EventArgs e)
        {
            FileBusiness fileBusiness = BusinessManager.FileBusiness;
            if (fileBusiness.TotalBytesToUpload > 0)
            {
                this.pgbUpload.Value = (int) ((fileBusiness.BytesUploaded * 100L) / fileBusiness.TotalBytesToUpload);
            }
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
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SaveFileProgressForm));
            this.btnCancel = new Button();
            this.pgbUpload = new ProgressBar();
            this.lblTitle = new Label();
            this.tmrProgress = new Timer(this.components);
            base.SuspendLayout();
            this.btnCancel.Location = new Point(338, 206);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.pgbUpload.Location = new Point(45, 106);
            this.pgbUpload.Name = "pgbUpload";
            this.pgbUpload.Size = new Size(368, 23);
            this.pgbUpload.TabIndex = 8;
            this.lblTitle.Location = new Point(43, 58);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(370, 21);
            this.lblTitle.TabIndex = 7;
            this.lblTitle.Text = "正在保存至天翼云";
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.tmrProgress.Interval = 200;
            this.tmrProgress.Tick += new EventHandler(this.tmrProgress_Tick);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(466, 273);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.pgbUpload);
            base.Controls.Add(this.lblTitle);
            base.Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MaximumSize = new Size(474, 300);
            base.MinimizeBox = false;
            base.MinimumSize = new Size(474, 300);
            base.Name = "SaveFileProgressForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "天翼云";
            this.FormClosing += new FormClosingEventHandler(this.SaveFileProgressForm_FormClosing);
            this.Load += new EventHandler(this.SaveFileProgressForm_Load);
            base.ResumeLayout(false);
        }
    }
}
