/*
 * Connects an Office ribbon to the JaltaFen business layer, so that a user can save the active
 * document to a server, open a server file, share a saved file and change settings. When the
 * ribbon loads, it logs in automatically if that is enabled, subscribes to upgrade notices and may
 * schedule a one-time version check. Each button first calls AskLogin, so a login dialog appears
 * only when no session exists. Sharing reuses saveFile whenever the upload record stored in
 * AppConfiguration no longer matches the file on disk. The ribbon markup and images are read from
 * embedded resources.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JaltaFen.Business;
using JaltaFen.ClientLibrary.Entities;
using Microsoft.Office.Core;
using JaltaFen.ShareRibbon.Properties;
namespace JaltaFen.ShareRibbon
{
    /// <summary>
    /// COM visibility lets the Office host create this class and call GetCustomUI and the public
    /// callbacks by name.
    /// </summary>
    [ComVisible(true)]
    public class Ribbon : IRibbonExtensibility
    {

        private IRibbonUI ribbon;

        public Ribbon()
        {
        }

        #region IRibbonExtensibility 成员

        public string GetCustomUI(string ribbonID)
        {
            // The name must match an embedded manifest resource, ignoring case; if none matches,
            // GetResourceText returns null.
            return GetResourceText("JaltaFen.ShareRibbon.Ribbon.xml");
        }

        #endregion


        #region Ribbon 回调
        //在此创建回调方法。有关添加回调方法的详细信息，请访问 http://go.microsoft.com/fwlink/?LinkID=271226

        /// <summary>
        /// Ribbon控件中心
        /// </summary>
        /// <param name="ribbonUI">中心</param>
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            ribbon = ribbonUI;

            // ShowUpgrade's signature takes a tip and a download URL, so it can handle the upgrade
            // notice that the version check below raises.
            BusinessManager.ApplicationBusiness.UpgradeEvent += ShowUpgrade;
            


            UserElement userElement = AppConfiguration.DefaultConfig.UsersSection.User;
            var isAutoLogin = userElement.IsAutoLogin;
            var userName = userElement.UserName;
            var password = userElement.Password;
            if (isAutoLogin)
            {
                // Auto-login uses the user name and password stored in the configuration together
                // with the configured client version.
                BusinessManager.UserBusiness.UserLogin(userName,password,AppConfiguration.DefaultConfig.Version);
            }

            //执行版本检查

            if (userElement.IsAutoCheckVersion)
            {
                // Interval is in milliseconds, so the version check starts about five seconds
                // after the ribbon loads. Because this is a Windows Forms timer, its Tick runs on
                // the UI thread, where ShowUpgrade can show message boxes.
                var t = new Timer {Interval = 5000};
                t.Tick += ShowUpdate;
                t.Start();
            }

        }

        public void ShowUpdate(object sender, EventArgs e)
        {
            // The sender is the timer created in Ribbon_Load, and stopping it on the first tick
            // makes the check run only once per load.
            var t = (Timer)sender;
            t.Stop();
            BusinessManager.ApplicationBusiness.ClientVersionCheck(AppConfiguration.DefaultConfig.Version);
        }

        public stdole.IPictureDisp GetImage(string imageName)
        {
            Image image = (Image)Resources.ResourceManager.GetObject(imageName, Resources.Culture);
            // Converts the resource image to IPictureDisp, the COM picture type that Office uses
            // for ribbon images.
            return PictureConverter.ImageToPictureDisp(image);
        }
         

        /// <summary>
        /// 显示自动升级
        /// </summary>
        /// <param name="upgradeTip"></param>
        /// <param name="downloadUrl"></param>
        public void ShowUpgrade(string upgradeTip, string downloadUrl)
        {
            if (MessageBox.Show(upgradeTip, "Nimbus Office插件", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                var progressForm = new UpgradeProgressForm();
                // A new folder for each download, so that two Office programs upgrading at once do
                // not write or start the same file.
                var savePath = String.Format("{0}JaltaFen\\{1}\\{2}", Path.GetTempPath(), Guid.NewGuid().ToString("N"), "upgrade.exe");
                var upgrade = progressForm.Upgrade(downloadUrl, savePath);
                // Only an explicit true result counts as success. A failure shows a message only
                // when progressForm.error is set, so a download that ends without an error shows
                // nothing.
                if (upgrade == true)
                {
                    MessageBox.Show("请退出所有Office产品", "下载成功");
                    // The installer starts right after the user closes the prompt to quit Office.
                    Process.Start(savePath);
                    
                }
                else
                {
                    if (progressForm.error!=null)
                    {
                        MessageBox.Show("下载升级包失败");
                    }
                    
                }

            }
        }

        /// <summary>
        /// 提示用户登录
        /// </summary>
        /// <returns></returns>
        public bool AskLogin()
        {
            var userBusiness = BusinessManager.UserBusiness;
            if (!userBusiness.IsLogin)
            {
                var loginForm = new LoginForm();
                // ShowDialog blocks until the form closes. IsLogin is then read again, so closing
                // the dialog without logging in makes AskLogin return false.
                loginForm.ShowDialog();
                loginForm.Dispose();
            }
            return BusinessManager.UserBusiness.IsLogin;
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <returns></returns>
        private bool saveFile()
        {

            long fid = 0;
            string folderPath = null;
            string fileName = null;

            var saveFileForm = new SaveFileForm();
            // A false result ends saving before any upload, and the out values are then ignored.
            var asksave= saveFileForm.AskSaveFile(out fid, out folderPath, out fileName);
            saveFileForm.Dispose();
            if (asksave==false)
            {
                return false;
            }

            var progressForm = new SaveFileProgressForm();

            // Upload receives the destination chosen in the dialog. The result form is shown, and
            // true returned, only when the upload succeeds.
            var upload = progressForm.Upload(fid, folderPath, fileName);
            progressForm.Dispose();

            if (upload)
            {
                var resultForm = new SaveResultForm();
                resultForm.ShowDialog();
                resultForm.Dispose();
                return true;
            }
            return false;


        }

        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="control"></param>
        public void btnSave_Click(IRibbonControl control)
        {
            if (AskLogin())
            {
                User user = BusinessManager.UserBusiness.GetUserInfo();
                var available = user.available;
                // A negative available value on the user record stops the save without any
                // message. The result of saveFile is not used here.
                if (available>=0)
                {
                    saveFile();
                }

                
            }
        }

        /// <summary>
        /// 打开文件按钮
        /// </summary>
        /// <param name="control"></param>
        public void btnOpen_Click(IRibbonControl control)
        {
            if (AskLogin())
            {
                long fid;
                string folderPath;

                var openFileForm = new OpenFileForm();

                var file = openFileForm.AskOpenFile(out fid, out folderPath);
                openFileForm.Dispose();

                // A null file from the dialog ends the click before anything is downloaded.
                if (file == null) return;

                var progressForm = new OpenFileProgressForm();

                var download = progressForm.Download(file,fid, folderPath);
                progressForm.Dispose();
                // Download returns the local path of the fetched file, and an empty or whitespace
                // result means there is nothing to open.
                if (string.IsNullOrWhiteSpace(download))
                {
                    return;
                }

                BusinessManager.FileBusiness.CallOpenFile(download);


            }
        }

        /// <summary>
        /// 配置按钮
        /// </summary>
        /// <param name="control"></param>
        public void btnSetting_Click(IRibbonControl control)
        {
            var settingForm = new SettingForm();
            settingForm.ShowDialog();
            settingForm.Dispose();
        }

        private bool checkIsSavedInServer()
        {
            if (!BusinessManager.FileBusiness.IsSavedFile())
            {
                return false;
            }
            string path = BusinessManager.FileBusiness.AskActiveFilePath();
            var user = BusinessManager.UserBusiness.GetUserInfo();
            // The upload record is looked up first by login name and then by the active file's
            // full path. A missing record means this file has never been uploaded for this user.
            var uploadFileElement = AppConfiguration.DefaultConfig.UsersSection.Users[user.loginName].UploadFiles[path];
            if (uploadFileElement == null)
            {
                return false;
            }

            // Any difference between the file's current last-write time and the LastDate recorded
            // at upload means the file has changed since then, so it counts as not saved on the
            // server.
            if (System.IO.File.GetLastWriteTime(path) != uploadFileElement.LastDate)
            {
                return false;
            }

            return true;

        }
        /// <summary>
        /// 分享按钮
        /// </summary>
        /// <param name="control"></param>
        public void btnShare_Click(IRibbonControl control)
        {
            if (AskLogin())
            {
                User user = BusinessManager.UserBusiness.GetUserInfo();
                var available = user.available;
                if (available >= 0)
                {

                    //如果未保存，则保存文件
                    if (!checkIsSavedInServer())
                    {
                        // If the save is cancelled or fails, sharing stops without opening the
                        // share form.
                        if (!saveFile())
                        {
                            return;
                        }
                        
                    }

                    string path = BusinessManager.FileBusiness.AskActiveFilePath();
                    //获取当前登录用户
                    
                    var user1 = BusinessManager.UserBusiness.GetUserInfo();
                    // The upload record is read again so that the FileID recorded for the active
                    // path can be passed to SharedForm.
                    var uploadFileElement = AppConfiguration.DefaultConfig.UsersSection.Users[user1.loginName].UploadFiles[path];

                    // For example, with "C:\docs\a.docx", x is 7 and the substring starts at 8
                    // with length 14 - 7 - 1 = 6, which gives "a.docx". With no backslash, x is -1
                    // and the whole path is used.
                    int x = path.LastIndexOf('\\');

                    var fileName = path.Substring(x + 1, path.Length - x - 1);

                    var sharedForm = new SharedForm(fileName, uploadFileElement.FileID);
                    sharedForm.ShowDialog();
                    sharedForm.Dispose();
                    
                }
            }
        }

        #endregion

        #region 帮助程序

        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                // The comparison ignores case, and the first matching resource is returned.
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            // Reached when no embedded resource name matches.
            return null;
        }

        #endregion
    }
}
