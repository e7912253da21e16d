using System;
using System.IO;
using JaltaFen.Business;
using JaltaFen.ShareRibbon;
using Microsoft.Office.Interop;
using Xunit;

namespace JaltaFen.Tests
{
    [Collection("CloudServer")]
    public class ThisAddInTests
    {
        [Fact]
        public void ThisAddIn_WiresFileBusinessToTheHostsActiveDocument()
        {
            CloudServerFixture.Ensure();
            string dir = Path.Combine(Path.GetTempPath(), "jaltafen-addin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string report = Path.Combine(dir, "report.docx");
                string downloaded = Path.Combine(dir, "downloaded.docx");
                File.WriteAllText(report, "report");
                File.WriteAllText(downloaded, "downloaded");
                var application = new Application();
                var addIn = new ThisAddIn(ApplicationType.AddInForWord, application);
                FileBusiness files = BusinessManager.FileBusiness;

                // With no document open, Save finds no file name and stops before its dialog.
                Assert.Null(files.AskActiveFileName());
                Assert.False(files.IsSavedFile());

                application.Documents.Open(report);
                Assert.Equal(ApplicationType.AddInForWord, BusinessManager.AddInType);
                Assert.Equal("report.docx", files.AskActiveFileName());
                Assert.Equal(report, files.AskActiveFilePath());
                Assert.True(files.IsSavedFile());
                application.ActiveDocument.Saved = false;
                Assert.False(files.IsSavedFile());

                // SaveFile deletes the file it uploads: that is a copy, and the document stays.
                string temp = files.AskTempFilePath();
                Assert.NotEqual(report, temp);
                Assert.Equal("report", File.ReadAllText(temp));
                Assert.Equal(File.GetLastWriteTime(report), File.GetLastWriteTime(temp));
                Directory.Delete(Path.GetDirectoryName(temp), true);
                Assert.True(File.Exists(report));

                files.CallOpenFile(downloaded);
                Assert.Equal(downloaded, files.AskActiveFilePath());

                Assert.IsType<Ribbon>(addIn.CreateRibbonExtensibilityObject());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
