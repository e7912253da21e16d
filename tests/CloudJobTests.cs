using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using JaltaFen.Business;
using JaltaFen.ClientLibrary;
using JaltaFen.ClientLibrary.Entities;
using JaltaFen.ClientLibrary.Services;
using JaltaFen.ShareRibbon;
using Xunit;
using CloudFile = JaltaFen.ClientLibrary.Entities.File;

namespace JaltaFen.Tests
{
    /// <summary>The jobs of the forms, through BusinessManager's business objects, against stubs/CloudServer.</summary>
    [Collection("CloudServer")]
    public class CloudJobTests
    {
        private const long Root = -11;
        private const long UnknownId = 987654321;

        private static FileBusiness Files
        {
            get { return BusinessManager.FileBusiness; }
        }

        public CloudJobTests()
        {
            CloudServerFixture.Ensure();
        }

        [Fact]
        public void Login_RightPasswordOnly()
        {
            UserBusiness users = BusinessManager.UserBusiness;

            Assert.False(users.UserLogin(CloudServerFixture.UserName, "wrong", "1.5"));
            Assert.NotEqual("NetworkError", users.GetLastError.Code);
            Assert.False(users.UserLogin(CloudServerFixture.UserName, "", "1.5"));
            Assert.True(users.UserLogin(CloudServerFixture.UserName, CloudServerFixture.Password, "1.5"));
            Assert.True(users.IsLogin);
        }

        [Fact]
        public void UserInfoAndExt()
        {
            CloudServerFixture.LogIn();
            UserBusiness users = BusinessManager.UserBusiness;

            User user = users.GetUserInfo();
            users.KeepUserSession();
            UserExt ext = users.GetUserInfoExt();

            Assert.Equal(CloudServerFixture.UserName, user.loginName);
            Assert.InRange(user.available, 0, user.capacity);
            Assert.Equal(CloudServerFixture.UserName, ext.email);
            Assert.Equal("User", ext.nickname);
        }

        [Fact]
        public void VersionCheck_OffersUpgradeToOlderClientsOnly()
        {
            List<string> offers = new List<string>();
            ApplicationBusiness.UpgradeHandle handler = (tip, url) => offers.Add(url);
            BusinessManager.ApplicationBusiness.UpgradeEvent += handler;
            try
            {
                Assert.Equal(1u, BusinessManager.ApplicationBusiness.ClientVersionCheck("99.0").upgrade);
                Assert.Empty(offers);
                Assert.Equal(0u, BusinessManager.ApplicationBusiness.ClientVersionCheck("0.1").upgrade);
            }
            finally
            {
                BusinessManager.ApplicationBusiness.UpgradeEvent -= handler;
            }

            // UpgradeProgressForm downloads the package from the offered URL
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "upgrade.exe");
            long total = Download((progress, completed) => Files.DownloadFileAsync(Assert.Single(offers), path, progress, completed));
            byte[] package = System.IO.File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpgradePackage.exe"));
            Assert.Equal(package, System.IO.File.ReadAllBytes(path));
            Assert.Equal(package.Length, total);
        }

        [Fact]
        public void Folders_CreateRenameListDelete()
        {
            CloudServerFixture.LogIn();
            string name = Unique();

            Folder folder = Files.CreateFolder(Root, name, name);
            Assert.Null(Files.CreateFolder(Root, name, name));
            Assert.Null(Files.CreateFolder(Root, "", ""));
            Assert.Null(Files.CreateFolder(UnknownId, "x", "x"));
            Folder renamed = Files.RenameFolder(folder.id, name + "-2");
            Assert.Equal(folder.id, renamed.id);
            Assert.Null(Files.RenameFolder(UnknownId, "x"));
            Files.CreateFolder(folder.id, "sub", "sub");
            Save(folder.id, "a.txt", new byte[] { 1, 2, 3 });

            Assert.Equal(new[] { "sub", "a.txt" }, Names(Files.ListFiles(folder.id, false, 0, 1, 0, 0, 1, 65535)));
            Assert.Equal(new[] { "sub" }, Names(Files.ListFiles(folder.id, false, 2, 1, 0, 0, 1, 65535)));
            Assert.Contains(name + "-2", Names(Files.ListFiles(Root, false, 2)));

            Files.DeleteFolder(folder.id);
            Assert.DoesNotContain(name + "-2", Names(Files.ListFiles(Root, false, 0)));
        }

        [Fact]
        public void Save_ChunksReplacesAndSkipsKnownBytes()
        {
            CloudServerFixture.LogIn();
            long folder = Files.CreateFolder(Root, "", Unique()).id;
            byte[] big = Bytes(4194304 + 1000);
            byte[] changed = Bytes(2000);
            ulong id, sameId, copyId;

            Assert.True(Files.SaveFile(folder, "big.bin", TempCopy(big), "/docs/big.bin", out id));
            Assert.Equal(big.Length, Files.BytesUploaded);
            CloudFile saved = Files.ListFiles(folder, false, 0).OfType<CloudFile>().Single();
            Assert.Equal(new object[] { id, (ulong)big.Length, Md5(big), 1UL }, new object[] { saved.id, saved.size, saved.md5, saved.rev });

            Assert.True(Files.SaveFile(folder, "big.bin", TempCopy(changed), "/docs/big.bin", out sameId));
            CloudFile replaced = Files.ListFiles(folder, false, 0).OfType<CloudFile>().Single();
            Assert.Equal(new object[] { id, (ulong)changed.Length, Md5(changed), 2UL }, new object[] { sameId, replaced.size, replaced.md5, replaced.rev });

            Assert.True(Files.SaveFile(folder, "copy.bin", TempCopy(changed), "/docs/copy.bin", out copyId));
            Assert.Equal(0, Files.BytesUploaded);
            Assert.NotEqual(id, copyId);

            Assert.False(Files.SaveFile(folder, "gone.bin", Path.Combine(Path.GetTempPath(), Unique()), "/docs/gone.bin", out id));
        }

        [Fact]
        public void Open_DownloadsTheSameBytes()
        {
            CloudServerFixture.LogIn();
            byte[] bytes = Bytes(300000);
            CloudFile file = Save(Files.CreateFolder(Root, "", Unique()).id, "report.docx", bytes);

            string path = null;
            long total = Download((progress, completed) => path = Files.OpenFileAsync(file, progress, completed));

            Assert.Equal(bytes, System.IO.File.ReadAllBytes(path));
            Assert.Equal(bytes.Length, total);
        }

        [Fact]
        public void RenameAndDeleteFile()
        {
            CloudServerFixture.LogIn();
            long folder = Files.CreateFolder(Root, "", Unique()).id;
            CloudFile a = Save(folder, "a.txt", new byte[] { 1 });
            Save(folder, "b.txt", new byte[] { 2 });

            Assert.Equal("c.txt", Files.RenameFile(a.id, "c.txt").name);
            Assert.Null(Files.RenameFile(a.id, "b.txt"));
            Files.DeleteFile(a.id);

            Assert.Equal(new[] { "b.txt" }, Names(Files.ListFiles(folder, false, 0)));
        }

        [Fact]
        public void Share_MobileEmailMicroblog()
        {
            CloudServerFixture.LogIn();
            CloudFile file = Save(Files.CreateFolder(Root, "", Unique()).id, "plan.xlsx", new byte[] { 7, 8 });

            Assert.True(Files.ShareFileToMobile(file.id, new[] { "10000000001", "10000000002" }));
            Assert.True(Files.ShareFileToEmail(file.id, new[] { "friend@mail.example" }));
            Assert.True(Files.CheckMicroblogBind());
            string message = Files.GetMicroblogShareFileMsg(file.id);
            Assert.Contains("plan.xlsx", message);
            Assert.True(Files.MicroblogShareFile(file.id, message));

            Assert.False(Files.ShareFileToEmail(UnknownId, new[] { "friend@mail.example" }));
            Assert.False(Files.MicroblogShareFile(UnknownId, message));
            Assert.False(Files.ShareFileToMobile(file.id, new string[0]));
        }

        /// <summary>Its own session, made as BusinessManager makes its objects, so the shared one stays.</summary>
        [Fact]
        public void Logout_EndsTheSession()
        {
            RESTClient client = new RESTClient("YOUR_APP_KEY", "YOUR_APP_SECRET", CloudServerFixture.Host, CloudServerFixture.Port);
            UserBusiness users = BusinessFactory.GetUserBusiness(ServiceFactory.GetUserService(client));
            Assert.True(users.UserLogin("other@mail.example", "PASS&WORD+1", "1.5"));
            Assert.False(BusinessFactory.GetFileBusiness(ServiceFactory.GetFileService(client)).CheckMicroblogBind());
            UserBusiness before = BusinessFactory.GetUserBusiness(ServiceFactory.GetUserService(client.CopyNewClient(client.host, client.port)));

            users.UserLogout();

            Assert.False(users.IsLogin);
            Assert.Null(before.GetUserInfo());
            Assert.Equal("InvalidSessionKey", before.GetLastError.Code);
        }

        [Fact]
        public void NoServer_LoginAndDeleteFail()
        {
            RESTClient client = new RESTClient("YOUR_APP_KEY", "YOUR_APP_SECRET", CloudServerFixture.Host, CloudServerFixture.FreePort());
            UserBusiness users = BusinessFactory.GetUserBusiness(ServiceFactory.GetUserService(client));

            Assert.False(users.UserLogin(CloudServerFixture.UserName, CloudServerFixture.Password, "1.5"));
            Assert.Equal("NetworkError", users.GetLastError.Code);

            // logged in, then the server is gone: a POST fails as the GET does, and throws nothing
            client = client.CopyNewClient(client.host, CloudServerFixture.Port);
            Assert.True(BusinessFactory.GetUserBusiness(ServiceFactory.GetUserService(client)).UserLogin(CloudServerFixture.UserName, CloudServerFixture.Password, "1.5"));
            client = client.CopyNewClient(client.host, CloudServerFixture.FreePort());
            Assert.False(BusinessFactory.GetFileBusiness(ServiceFactory.GetFileService(client)).DeleteFolder(UnknownId));
        }

        [Fact]
        public async Task Save_RefusedTicketOrCommitFails()
        {
            CloudServerFixture.LogIn();
            ulong id;
            long gone = Files.CreateFolder(Root, "", Unique()).id;
            Files.DeleteFolder(gone);
            Assert.False(Files.SaveFile(gone, "a.txt", TempCopy(new byte[] { 1 }), "/docs/a.txt", out id));

            // the folder goes while the chunks are on their way, so the server refuses the commit
            long folder = Files.CreateFolder(Root, "", Unique()).id;
            string path = TempCopy(Bytes(5 * 4194304));
            Files.BytesUploaded = 0;
            Task<bool> save = Task.Run(() => Files.SaveFile(folder, "big.bin", path, "/docs/big.bin", out id));
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref Files.BytesUploaded) > 0, 60000));
            Files.DeleteFolder(folder);
            Assert.False(await save);
        }

        /// <summary>SaveFileForm as the ribbon shows it, its clicks before the first listing is back included.</summary>
        [Fact]
        public void SaveForm_ShowsFoldersOnly()
        {
            CloudServerFixture.LogIn();
            Folder folder = Files.CreateFolder(Root, "", Unique());
            Save(folder.id, "report.docx", new byte[] { 1 });
            using (SaveFileForm form = new SaveFileForm())
            {
                // clicked before the first listing is back: before Show starts it, so that it can't come first
                Assert.Null(Record.Exception(() => { Click(form, "btnSave"); Click(form, "btnCreateDir"); }));
                form.Show();
                TreeView tree = Loaded(form, "trvAllFolders");
                tree.Nodes[0].Nodes[folder.name].Expand();
                Loaded(form, "trvAllFolders");

                // the listing gives the Word file too, and the tree leaves it out
                Assert.Empty(tree.Nodes[0].Nodes[folder.name].Nodes);
            }
        }

        /// <summary>OpenFileForm's new folder button with a file selected.</summary>
        [Fact]
        public void OpenForm_NewFolderBesideTheSelectedFile()
        {
            CloudServerFixture.LogIn();
            Folder folder = Files.CreateFolder(Root, "", Unique());
            Save(folder.id, "report.docx", new byte[] { 1 });
            BusinessManager.AddInType = ApplicationType.AddInForWord;
            string home = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // the settings file that the form reads its recent files from
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), Unique()));
            try
            {
                using (OpenFileForm form = new OpenFileForm())
                {
                    form.Show();
                    TreeView tree = Loaded(form, "trvAllFiles");
                    tree.Nodes[0].Nodes[folder.name].Expand();
                    Loaded(form, "trvAllFiles");
                    TreeNode folderNode = tree.Nodes[0].Nodes[folder.name];
                    tree.SelectedNode = folderNode.Nodes["report.docx"];

                    Click(form, "btnCreateDir");

                    Assert.NotNull(folderNode.Nodes["__CreateFolder__"]);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            }
        }

        /// <summary>Raises the button's Click as PerformClick does, also while the form is not shown yet.</summary>
        private static void Click(Form form, string button)
        {
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.Controls.Find(button, true)[0], new object[] { EventArgs.Empty });
        }

        /// <summary>Pumps the form's messages until its spinner stops, so the listing's Invoke can run.</summary>
        private static TreeView Loaded(Form form, string tree)
        {
            Control spinner = form.Controls.Find("circularProgress1", true)[0];
            Assert.True(SpinWait.SpinUntil(() => { Application.DoEvents(); return !spinner.Visible; }, 30000));
            return (TreeView)form.Controls.Find(tree, true)[0];
        }

        private static CloudFile Save(long folder, string name, byte[] bytes)
        {
            ulong id;
            Assert.True(Files.SaveFile(folder, name, TempCopy(bytes), "/docs/" + name, out id));
            return Files.ListFiles(folder, false, 0).OfType<CloudFile>().Single(f => f.id == id);
        }

        /// <summary>Starts a download as the progress forms do and waits for it; gives the last TotalBytesToReceive.</summary>
        private static long Download(Action<FileService.ProgressChangedEventHandler, FileService.CompletedEventHandler> start)
        {
            long total = -1;
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            SynchronizationContext context = SynchronizationContext.Current;
            // WebClient posts its events to the current context; without one they run on the thread pool
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                start((received, all) => Interlocked.Exchange(ref total, all), (cancelled, e, state) => { error = e; done.Set(); });
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
            Assert.True(done.Wait(30000));
            Assert.Null(error);
            SpinWait.SpinUntil(() => Interlocked.Read(ref total) >= 0, 5000);
            return total;
        }

        private static string[] Names(FileList list)
        {
            return list.Cast<object>().Select(o => o is Folder ? ((Folder)o).name : ((CloudFile)o).name).ToArray();
        }

        private static string Unique()
        {
            return "t" + Guid.NewGuid().ToString("N");
        }

        private static byte[] Bytes(int length)
        {
            byte[] bytes = new byte[length];
            new Random(length).NextBytes(bytes);
            return bytes;
        }

        /// <summary>SaveFile deletes the file it uploads, as it expects a temporary copy.</summary>
        private static string TempCopy(byte[] bytes)
        {
            string path = Path.GetTempFileName();
            System.IO.File.WriteAllBytes(path, bytes);
            return path;
        }

        private static string Md5(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "");
            }
        }
    }
}
