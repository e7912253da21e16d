// Stand-in for the CircularProgress control of DevComponents DotNetBar, a commercial control that
// no package registry serves. It holds only the members that the add-in's forms set, and draws a
// turning spinner while IsRunning is set.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eCornerType { Square, Rounded }

    public enum eCircularProgressType { Line, Dot, Donut }

    public enum eDotNetBarStyle { OfficeXP, Office2007 }

    /// <summary>
    /// 控件背景样式
    /// </summary>
    public class ElementStyle
    {
        public eCornerType CornerType { get; set; }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    /// <summary>
    /// 圆形进度控件：运行时每帧转过一格
    /// </summary>
    public class CircularProgress : Control
    {
        private const int Spokes = 12;
        private readonly Timer timer;
        private int step;

        public CircularProgress()
        {
            BackgroundStyle = new ElementStyle();
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            timer = new Timer { Interval = 80 };
            timer.Tick += delegate { step = (step + 1) % Spokes; Invalidate(); };
        }

        public ElementStyle BackgroundStyle { get; private set; }

        public eCircularProgressType ProgressBarType { get; set; }

        public eDotNetBarStyle Style { get; set; }

        public bool IsRunning
        {
            get { return timer.Enabled; }
            set { timer.Enabled = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!IsRunning)
                return;
            int size = Math.Min(ClientSize.Width, ClientSize.Height);
            float radius = size / 2f - 3;
            PointF center = new PointF(ClientSize.Width / 2f, ClientSize.Height / 2f);
            for (int i = 0; i < Spokes; i++)
            {
                // The spoke at the current step is darkest; the ones behind it fade out.
                int alpha = 255 - ((step - i + Spokes) % Spokes) * 255 / Spokes;
                double angle = 2 * Math.PI * i / Spokes;
                PointF p = new PointF(center.X + radius * (float)Math.Cos(angle), center.Y + radius * (float)Math.Sin(angle));
                using (Brush brush = new SolidBrush(Color.FromArgb(alpha, Color.SteelBlue)))
                {
                    float dot = ProgressBarType == eCircularProgressType.Dot ? 4 : 3;
                    e.Graphics.FillEllipse(brush, p.X - dot / 2, p.Y - dot / 2, dot, dot);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
