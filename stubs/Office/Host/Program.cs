// Stand-in for Word, Excel and PowerPoint, which can't run here. It does Office's part for this
// add-in and no more: creates ThisAddIn with the application object, asks it for the ribbon object,
// gets the ribbon XML for the application's ribbon id, calls its onLoad, shows one button per
// <button> and calls its onAction on a click. It calls no loadImage: Mono has no OLE pictures.
// Usage: Office.exe Word|Excel|PowerPoint [document]
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using JaltaFen.Business;
using JaltaFen.ShareRibbon;
using Microsoft.Office.Core;
using OfficeApplication = Microsoft.Office.Interop.Application;

namespace Office
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string[] hosts = { "Excel", "Word", "PowerPoint" };
            string[] ribbonIds = { "Microsoft.Excel.Workbook", "Microsoft.Word.Document", "Microsoft.PowerPoint.Presentation" };
            int host = args.Length == 0 ? -1 : Array.FindIndex(hosts, h => h.Equals(args[0], StringComparison.OrdinalIgnoreCase));
            if (host < 0)
            {
                Console.Error.WriteLine("Usage: Office.exe Word|Excel|PowerPoint [document]");
                return 2;
            }

            var application = new OfficeApplication();
            if (args.Length > 1)
            {
                application.Documents.Open(args[1]);
            }
            Application.EnableVisualStyles();
            Application.Run(new OfficeForm(hosts[host], (ApplicationType)(host + 1), ribbonIds[host], application));
            return 0;
        }
    }

    internal class RibbonUI : IRibbonUI
    {
    }

    internal class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    internal class OfficeForm : Form
    {
        private readonly OfficeApplication application;
        private readonly IRibbonExtensibility ribbon;
        private FlowLayoutPanel pnlRibbon;
        private Label lblDocument;

        public OfficeForm(string host, ApplicationType addInType, string ribbonId, OfficeApplication application)
        {
            this.application = application;
            InitializeComponent();
            Text = host;

            var addIn = new ThisAddIn(addInType, application);
            ribbon = addIn.CreateRibbonExtensibilityObject();
            XElement customUI = XDocument.Parse(ribbon.GetCustomUI(ribbonId)).Root;
            foreach (XElement button in customUI.Descendants().Where(e => e.Name.LocalName == "button"))
            {
                var btn = new Button { Text = (string)button.Attribute("label"), AutoSize = true, Name = (string)button.Attribute("id") };
                string onAction = (string)button.Attribute("onAction");
                btn.Click += (sender, e) => Callback(onAction, new RibbonControl(btn.Name));
                pnlRibbon.Controls.Add(btn);
            }
            Callback((string)customUI.Attribute("onLoad"), new RibbonUI());
        }

        /// <summary>
        /// Calls a ribbon callback by name, as Office does; shows what it throws.
        /// </summary>
        private void Callback(string name, object argument)
        {
            if (name == null)
            {
                return;
            }
            try
            {
                ribbon.GetType().GetMethod(name).Invoke(ribbon, new[] { argument });
            }
            catch (TargetInvocationException ex)
            {
                MessageBox.Show(ex.InnerException.Message, name);
            }
            ShowDocument();
        }

        private void ShowDocument()
        {
            var document = application.ActiveDocument;
            lblDocument.Text = "当前文档：" + (document == null ? "（无）" : document.FullName);
        }

        private void InitializeComponent()
        {
            this.pnlRibbon = new FlowLayoutPanel();
            this.lblDocument = new Label();
            this.SuspendLayout();
            this.pnlRibbon.Dock = DockStyle.Top;
            this.pnlRibbon.Height = 48;
            this.pnlRibbon.Padding = new Padding(4);
            this.pnlRibbon.BackColor = SystemColors.ControlLight;
            this.lblDocument.Dock = DockStyle.Fill;
            this.lblDocument.Padding = new Padding(8);
            this.ClientSize = new Size(640, 240);
            this.Controls.Add(this.lblDocument);
            this.Controls.Add(this.pnlRibbon);
            this.ResumeLayout(false);
        }
    }
}
