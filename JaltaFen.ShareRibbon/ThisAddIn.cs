using System;
using System.IO;
using JaltaFen.Business;
using Microsoft.Office.Core;
using Microsoft.Office.Interop;
namespace JaltaFen.ShareRibbon
{
    /// <summary>
    /// 插件入口：Office创建Excel、Word、PowerPoint插件时连接宿主应用程序，并向Office提供Ribbon
    /// </summary>
    public class ThisAddIn
    {
        private readonly Application application;

        /// <summary>
        /// 连接宿主应用程序
        /// </summary>
        /// <param name="addInType">插件类型</param>
        /// <param name="application">宿主应用程序</param>
        public ThisAddIn(ApplicationType addInType, Application application)
        {
            this.application = application;

            BusinessManager.AddInType = addInType;

            FileBusiness fileBusiness = BusinessManager.FileBusiness;
            fileBusiness.AskActiveFileName = ActiveFileName;
            fileBusiness.AskActiveFilePath = ActiveFilePath;
            fileBusiness.AskTempFilePath = TempFilePath;
            fileBusiness.IsSavedFile = IsSavedFile;
            fileBusiness.OpenFileEvent += OpenFile;
        }

        /// <summary>
        /// Office获取插件的Ribbon
        /// </summary>
        /// <returns>Ribbon</returns>
        public IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new Ribbon();
        }

        /// <summary>
        /// 当前文档名称，没有打开的文档时为null
        /// </summary>
        private string ActiveFileName()
        {
            Document document = application.ActiveDocument;
            return document == null ? null : document.Name;
        }

        /// <summary>
        /// 当前文档全路径，没有打开的文档时为null
        /// </summary>
        private string ActiveFilePath()
        {
            Document document = application.ActiveDocument;
            return document == null ? null : document.FullName;
        }

        /// <summary>
        /// 当前文档是否已保存
        /// </summary>
        private bool IsSavedFile()
        {
            Document document = application.ActiveDocument;
            return document != null && document.Saved;
        }

        /// <summary>
        /// 把当前文档复制到临时目录，上传后SaveFile删除这个副本
        /// </summary>
        /// <returns>副本路径，没有打开的文档时为null</returns>
        private string TempFilePath()
        {
            Document document = application.ActiveDocument;
            if (document == null)
            {
                return null;
            }
            string dir = Path.Combine(Path.GetTempPath(), "JaltaFen", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, document.Name);
            File.Copy(document.FullName, path);
            return path;
        }

        /// <summary>
        /// 在宿主应用程序中打开下载的文件
        /// </summary>
        /// <param name="path">下载的文件</param>
        private void OpenFile(string path)
        {
            application.Documents.Open(path);
        }
    }
}
