namespace JaltaFen.ShareRibbon
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class SaveResultForm : Form
    {
        private IContainer components = null;
        private Button btnOK;
        private PictureBox pictureBox1;
        private Label lblResult;

        public SaveResultForm()
        {
            this.InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SaveResultForm));
            this.btnOK = new Button();
            this.pictureBox1 = new PictureBox();
            this.lblResult = new Label();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.btnOK.Location = new Point(338, 206);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.pictureBox1.Image = Properties.Resources.icon;
            this.pictureBox1.Location = new Point(45, 82);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(24, 24);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            this.lblResult.Location = new Point(80, 82);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new Size(333, 24);
            this.lblResult.TabIndex = 1;
            this.lblResult.Text = "文件已成功保存至天翼云";
            this.lblResult.TextAlign = ContentAlignment.MiddleLeft;
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(466, 273);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.lblResult);
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MaximumSize = new Size(474, 300);
            base.MinimizeBox = false;
            base.MinimumSize = new Size(474, 300);
            base.Name = "SaveResultForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "天翼云";
            ((ISupportInitialize) this.pictureBox1).EndInit();
            base.ResumeLayout(false);
        }
    }
}
