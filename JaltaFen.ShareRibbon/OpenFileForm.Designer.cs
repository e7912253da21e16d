namespace JaltaFen.ShareRibbon
{
    partial class OpenFileForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenFileForm));
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.ckbDocOnly = new System.Windows.Forms.CheckBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.trvAllFiles = new System.Windows.Forms.TreeView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.trvRecentFiles = new System.Windows.Forms.TreeView();
            this.circularProgress1 = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.btnCreateDir = new System.Windows.Forms.Button();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOpen
            // 
            this.btnOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpen.Location = new System.Drawing.Point(201, 342);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(75, 23);
            this.btnOpen.TabIndex = 1;
            this.btnOpen.Text = "打开";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(282, 342);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ckbDocOnly
            // 
            this.ckbDocOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckbDocOnly.AutoSize = true;
            this.ckbDocOnly.Location = new System.Drawing.Point(12, 316);
            this.ckbDocOnly.Name = "ckbDocOnly";
            this.ckbDocOnly.Size = new System.Drawing.Size(108, 16);
            this.ckbDocOnly.TabIndex = 3;
            this.ckbDocOnly.Text = "仅打开Word文件";
            this.ckbDocOnly.UseVisualStyleBackColor = true;
            this.ckbDocOnly.CheckedChanged += new System.EventHandler(this.ckbDocOnly_CheckedChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 40);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(345, 270);
            this.tabControl1.TabIndex = 4;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.trvAllFiles);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(337, 244);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "打开";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // trvAllFiles
            // 
            this.trvAllFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.trvAllFiles.LabelEdit = true;
            this.trvAllFiles.Location = new System.Drawing.Point(0, 0);
            this.trvAllFiles.Name = "trvAllFiles";
            this.trvAllFiles.Size = new System.Drawing.Size(335, 244);
            this.trvAllFiles.TabIndex = 12;
            this.trvAllFiles.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.trvAllFiles_AfterLabelEdit);
            this.trvAllFiles.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvAllFiles_BeforeCollapse);
            this.trvAllFiles.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvAllFiles_BeforeExpand);
            this.trvAllFiles.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.trvAllFiles_BeforeSelect);
            this.trvAllFiles.DoubleClick += new System.EventHandler(this.trvAllFiles_DoubleClick);
            this.trvAllFiles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trvAllFiles_MouseDown);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.trvRecentFiles);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(337, 244);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "最近打开";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // trvRecentFiles
            // 
            this.trvRecentFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.trvRecentFiles.Location = new System.Drawing.Point(0, 0);
            this.trvRecentFiles.Name = "trvRecentFiles";
            this.trvRecentFiles.ShowRootLines = false;
            this.trvRecentFiles.Size = new System.Drawing.Size(335, 244);
            this.trvRecentFiles.TabIndex = 1;
            this.trvRecentFiles.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvRecentFiles_AfterSelect);
            this.trvRecentFiles.DoubleClick += new System.EventHandler(this.trvRecentFiles_DoubleClick);
            // 
            // circularProgress1
            // 
            this.circularProgress1.BackColor = System.Drawing.Color.White;
            this.circularProgress1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.circularProgress1.Location = new System.Drawing.Point(164, 179);
            this.circularProgress1.Name = "circularProgress1";
            this.circularProgress1.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.circularProgress1.Size = new System.Drawing.Size(30, 30);
            this.circularProgress1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.circularProgress1.TabIndex = 10;
            // 
            // btnCreateDir
            // 
            this.btnCreateDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateDir.Location = new System.Drawing.Point(278, 40);
            this.btnCreateDir.Name = "btnCreateDir";
            this.btnCreateDir.Size = new System.Drawing.Size(75, 20);
            this.btnCreateDir.TabIndex = 5;
            this.btnCreateDir.Text = "新建文件夹";
            this.btnCreateDir.UseVisualStyleBackColor = true;
            this.btnCreateDir.Click += new System.EventHandler(this.btnCreateDir_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::JaltaFen.ShareRibbon.Properties.Resources.open_file;
            this.pictureBox2.Location = new System.Drawing.Point(12, 10);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(24, 24);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 10;
            this.pictureBox2.TabStop = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(42, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(160, 24);
            this.label1.TabIndex = 11;
            this.label1.Text = "打开示例云文件夹：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OpenFileForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(377, 388);
            this.Controls.Add(this.circularProgress1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.btnCreateDir);
            this.Controls.Add(this.ckbDocOnly);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(385, 415);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(385, 415);
            this.Name = "OpenFileForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "在示例云里打开文件";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OpenFileForm_FormClosing);
            this.Load += new System.EventHandler(this.OpenFileForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox ckbDocOnly;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TreeView trvRecentFiles;
        private System.Windows.Forms.Button btnCreateDir;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label1;
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgress1;
        private System.Windows.Forms.TreeView trvAllFiles;
    }
}
