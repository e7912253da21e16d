/*
 * Runs an asynchronous file download behind a modal progress dialog and reports whether it
 * finished. Upgrade starts the download with two callbacks and then blocks in ShowDialog.
 * DownloadComplete stores the outcome in result and error and closes the form, which lets Upgrade
 * return. The cancel button only asks the business layer to cancel. The dialog closes later, when
 * the completion callback reports the cancellation.
 */
namespace JaltaFen.ShareRibbon
{
    using JaltaFen.Business;
    using JaltaFen.ClientLibrary.Services;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class UpgradeProgressForm : Form
    {
        private IContainer components = null;
        private Button btnCancel;
        public Exception error;
        private ProgressBar pgbDownload;
        private bool result = false;
    private Label lblTitle;

        public UpgradeProgressForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// result and error are reset first, so a reused form never returns the previous call's
        /// outcome. After a false return, callers can read the public error field.
        /// </summary>
        public bool Upgrade(string url, string path)
        {
            this.result = false;
            this.error = null;
            BusinessManager.FileBusiness.DownloadFileAsync(url, path, new FileService.ProgressChangedEventHandler(this.ProgressChange), new FileService.CompletedEventHandler(this.DownloadComplete));
            base.ShowDialog();
            // Closed with the window's close button while downloading, the download is stopped too.
            BusinessManager.FileBusiness.CancelAsyncDownloadFile();
            return this.result;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            BusinessManager.FileBusiness.CancelAsyncDownloadFile();
        }

        private void DownloadComplete(bool Cancelled, Exception Error, object UserState)
        {
            // A cancelled download without an exception leaves error null, which lets callers tell
            // a cancellation from a failure.
            if (Cancelled || (Error != null))
            {
                this.result = false;
                if (Error != null)
                {
                    this.error = Error;
                }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UpgradeProgressForm));
            this.btnCancel = new Button();
            this.pgbDownload = new ProgressBar();
            this.lblTitle = new Label();
            base.SuspendLayout();
            this.btnCancel.Location = new Point(0x152, 0xce);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x4b, 0x17);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.pgbDownload.Location = new Point(0x2d, 0x6a);
            this.pgbDownload.Name = "pgbDownload";
            this.pgbDownload.Size = new Size(0x170, 0x17);
            this.pgbDownload.TabIndex = 8;
            this.lblTitle.Location = new Point(0x2b, 0x3a);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(370, 0x15);
            this.lblTitle.TabIndex = 7;
            this.lblTitle.Text = "正在下载升级包";
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1d2, 0x111);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.pgbDownload);
            base.Controls.Add(this.lblTitle);
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MaximumSize = new Size(0x1da, 300);
            base.MinimizeBox = false;
            base.MinimumSize = new Size(0x1da, 300);
            base.Name = "UpgradeProgressForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "天翼云";
            base.ResumeLayout(false);
        }

        private void ProgressChange(long BytesReceived, long TotalBytesToReceive)
        {
            // The multiplication is done in long before the cast. For example, 50,000,000 of
            // 200,000,000 bytes gives 5,000,000,000 / 200,000,000 = 25 without int overflow.
            this.pgbDownload.Value = (int) ((BytesReceived * 100L) / TotalBytesToReceive);
        }
    }
}
