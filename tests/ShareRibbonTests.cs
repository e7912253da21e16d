using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using JaltaFen.ShareRibbon;
using Xunit;

namespace JaltaFen.Tests
{
    public class ShareRibbonTests
    {
        [Theory]
        [InlineData("Q3.v2.XLSX", FileType.Excel)]
        [InlineData("report.doc", FileType.Word)]
        [InlineData("slides.Pptx", FileType.PowerPoint)]
        [InlineData("photo.JPG", FileType.Image)]
        [InlineData("manual.pdf", FileType.PDF)]
        [InlineData("song.mp3", FileType.Audio)]
        [InlineData("clip.rmvb", FileType.Video)]
        [InlineData("backup.7z", FileType.Archive)]
        [InlineData("notes.txt", FileType.Unknown)]
        [InlineData("README", FileType.Unknown)]
        [InlineData("draft.", FileType.Unknown)]
        public void TypeFromFileName_ClassifiesByLastExtension(string name, FileType expected)
        {
            Assert.Equal(expected, FileHelper.TypeFromFileName(name));
        }

        [Fact]
        public void RecentFiles_SortNewestFirst()
        {
            var old = new RecentFileElement { FileName = "old.docx", LastDate = new DateTime(2026, 1, 1) };
            var mid = new RecentFileElement { FileName = "mid.docx", LastDate = new DateTime(2026, 6, 1) };
            var recent = new RecentFileElement { FileName = "new.docx", LastDate = new DateTime(2026, 12, 1) };
            var files = new List<RecentFileElement> { mid, old, recent };

            files.Sort();

            Assert.Equal(new[] { "new.docx", "mid.docx", "old.docx" }, files.Select(f => f.FileName));
        }

        private class FreshConfiguration : AppConfiguration
        {
        }

        [Fact]
        public void UploadAndRecentFiles_KeptThroughSaveAndReload()
        {
            string home = Path.Combine(Path.GetTempPath(), "jaltafen-tests-" + Guid.NewGuid().ToString("N"));
            string oldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                var written = new DateTime(2026, 12, 14, 10, 30, 15);
                var config = new FreshConfiguration();
                var record = config.UsersSection.Users["user@mail.example"];
                record.UploadFiles["C:\\docs\\a.docx"] = new UploadFileElement { LocalPath = "C:\\docs\\a.docx", FolderID = 7, FileID = 70, FolderPath = "文件管理\\A", LastDate = written };
                // A second save of the same path replaces the first record.
                record.UploadFiles["C:\\docs\\a.docx"] = new UploadFileElement { LocalPath = "C:\\docs\\a.docx", FolderID = 8, FileID = 80, FolderPath = "文件管理\\B", LastDate = written };
                record.RecentFiles.Add(new RecentFileElement { FileID = 80, FileName = "a.docx", FolderID = 8, FolderPath = "文件管理\\B", LastDate = written });
                record.RecentFiles.Add(new RecentFileElement { FileID = 80, FileName = "a2.docx", FolderID = 8, FolderPath = "文件管理\\B", LastDate = written });
                record.RecentFiles.Add(new RecentFileElement { FileID = 90, FileName = "b.xlsx", FolderID = -11, FolderPath = "文件管理", LastDate = written });
                config.UsersSection.User.UserName = "user@mail.example";
                config.UsersSection.User.IsAutoLogin = true;
                config.UsersSection.User.IsAutoCheckVersion = false;
                config.Save();

                // A later process that changes one part only keeps what it loaded and did not touch.
                var second = new FreshConfiguration();
                second.UsersSection.Users["user@mail.example"].RecentFiles.Add(new RecentFileElement { FileID = 100, FileName = "c.pptx", FolderID = 8, FolderPath = "文件管理\\B", LastDate = written });
                second.Save();

                var third = new FreshConfiguration();
                Assert.Equal("user@mail.example", third.UsersSection.User.UserName);
                Assert.True(third.UsersSection.User.IsAutoLogin);
                Assert.False(third.UsersSection.User.IsAutoCheckVersion);
                var reloaded = third.UsersSection.Users["user@mail.example"];
                UploadFileElement upload = reloaded.UploadFiles["C:\\docs\\a.docx"];
                Assert.Single(reloaded.UploadFiles);
                Assert.Equal(8, upload.FolderID);
                Assert.Equal(80UL, upload.FileID);
                Assert.Equal("文件管理\\B", upload.FolderPath);
                Assert.Equal(written, upload.LastDate);
                Assert.Null(reloaded.UploadFiles["C:\\docs\\other.docx"]);

                var recent = reloaded.RecentFiles.Cast<RecentFileElement>().OrderBy(f => f.FileID).ToList();
                Assert.Equal(new[] { "a2.docx", "b.xlsx", "c.pptx" }, recent.Select(f => f.FileName));
                Assert.Equal(-11, recent[1].FolderID);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldHome);
                if (Directory.Exists(home))
                    Directory.Delete(home, true);
            }
        }

        [Fact]
        public void GetCustomUI_CallbacksAndImagesExist()
        {
            string xml = new Ribbon().GetCustomUI("Microsoft.Word.Document");
            XDocument doc = XDocument.Parse(xml);
            var elements = doc.Descendants().ToList();

            var callbacks = elements.SelectMany(e => e.Attributes())
                .Where(a => a.Name.LocalName == "onAction" || a.Name.LocalName == "onLoad" || a.Name.LocalName == "loadImage")
                .Select(a => a.Value).ToList();
            Assert.Equal(6, callbacks.Count);
            foreach (string callback in callbacks)
            {
                Assert.NotNull(typeof(Ribbon).GetMethod(callback, BindingFlags.Public | BindingFlags.Instance));
            }

            var buttons = elements.Where(e => e.Name.LocalName == "button").Select(e => (string)e.Attribute("id"));
            Assert.Equal(new[] { "btnSave", "btnOpen", "btnSetting", "btnShare" }, buttons);

            var resources = new ResourceManager("JaltaFen.ShareRibbon.Properties.Resources", typeof(Ribbon).Assembly);
            foreach (XAttribute image in elements.SelectMany(e => e.Attributes()).Where(a => a.Name.LocalName == "image"))
            {
                Assert.NotNull(resources.GetObject(image.Value));
            }
        }
    
        [Fact]
        public void EveryForm_FindsItsIcon()
        {
            var forms = typeof(Ribbon).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(System.Windows.Forms.Form))).ToList();
            Assert.Equal(9, forms.Count);
            foreach (Type form in forms)
            {
                Assert.IsType<System.Drawing.Icon>(new ComponentResourceManager(form).GetObject("$this.Icon"));
            }
        }
    }
}
