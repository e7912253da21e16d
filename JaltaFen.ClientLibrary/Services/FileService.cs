/*
 * Wraps file and folder operations as REST commands on the shared client. Each method fills a GET
 * or POST command, signs it for its action and method, executes it and checks
 * command.isExecSucceed. On failure it returns null, false or a FileList built from null, and
 * otherwise a value taken from the reply element. Uploads take three steps: CreateUploadFile
 * yields upload and commit URLs, UploadFile PUTs byte ranges to the first, and CommitUploadFile
 * POSTs the upload id to the second, each through a client copied for that URL's host and port.
 * Downloads run on a WebClient whose callbacks live in fields.
 */
using System;
using System.Xml;
using System.Net;
using System.Collections.Specialized;
using JaltaFen.ClientLibrary.Command;
using JaltaFen.ClientLibrary.Entities;
using System.ComponentModel;


namespace JaltaFen.ClientLibrary.Services
{
    /// <summary>
    /// 文件相关操作的服务
    /// </summary>
    public class FileService:RESTService
    {
        /// <summary>
        /// The download fields start empty; DownloadFileAsync fills them and CompleteHandle clears
        /// them.
        /// </summary>
        public FileService(RESTClient client) : base(client)
        {
            progressChangeHandle = null;
            completedHandle = null;
            asyncWebClient = null;
        }

        #region 文件切分上传下载操作
        /// <summary>
        /// 文件列表查询
        /// </summary>
        /// <param name="folderId"></param>
        ///<returns>文件列表</returns>
        public FileList ListFiles(Int64 folderID, bool recursive, uint fileType, uint iconOption, uint mediaType, uint mediaAttr, uint pageNum, uint pageSize)
        {
            //构造GET命令action
            RESTGetCommand command = new RESTGetCommand();
            command.action = "listFiles.action";
            // Every filter is sent as its decimal text and recursive as "1" or "0"; folder 12,
            // page 1 and size 50, for example, add folderId=12, pageNum=1 and pageSize=50.
            command.parameters.Add("folderId", folderID.ToString());
            command.parameters.Add("recursive", recursive ? "1" : "0");
            command.parameters.Add("fileType", fileType.ToString());
            command.parameters.Add("iconOption", iconOption.ToString());
            command.parameters.Add("mediaType", mediaType.ToString());
            command.parameters.Add("mediaAttr", mediaAttr.ToString());
            command.parameters.Add("pageNum", pageNum.ToString());
            command.parameters.Add("pageSize", pageSize.ToString());

            // Headers are signed from the action and method only, so they are built after action
            // is set and before execution.
            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);
           
            if (!command.isExecSucceed)
            {
                // Failure returns a FileList built from null rather than null itself.
                return new FileList(null);
            }

            // The list is taken from the first fileList element below the root;
            // GetElementsByTagName does not match the root itself, and a reply without one passes
            // null to FileList.
            element = (XmlElement)element.GetElementsByTagName("fileList")[0];
            return new FileList(element);
        }

        /// <summary>
        /// 获取目标文件路径（真实的下载路径根据返回的URL相应替换掉域名）
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns>文件路径</returns>
        public string GetFileDownloadUrl(UInt64 fileID)
        {
            //构造GET命令action
            RESTGetCommand command = new RESTGetCommand();
            command.action = "getFileDownloadUrl.action";
            command.parameters.Add("fileId", fileID.ToString());

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            if (!command.isExecSucceed)
            {
                return null;
            }

            // The URL is the root's whole InnerText, that is, all text nodes under it joined
            // together.
            return element.InnerText;
        }

        /// <summary>
        /// 异步下载文件
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="path">下载到本地的地址</param>
        public delegate void ProgressChangedEventHandler(long BytesReceived, long TotalBytesToReceive);
        /// <summary>
        /// Receives WebClient's cancelled flag, error and user state unchanged.
        /// </summary>
        public delegate void CompletedEventHandler(bool Cancelled, System.Exception Error, object UserState);
        /// <summary>
        /// Starts a WebClient download of url into path and returns at once; only one download per
        /// service is tracked, since the handlers and the client live in single fields.
        /// </summary>
        public void DownloadFileAsync(String url, String path, ProgressChangedEventHandler progressChangeHandle, CompletedEventHandler completedHandle)
        {
            WebClient webClient = new WebClient();
            // Kept so CancelAsyncDownloadFile can reach the running download.
            asyncWebClient = webClient;

            this.progressChangeHandle = progressChangeHandle;
            this.completedHandle = completedHandle;

            // Events are routed through private methods that read the stored handlers, so null
            // handlers are allowed.
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChangeHandle);
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(CompleteHandle);
            // new Uri throws on a malformed url before any download starts.
            webClient.DownloadFileAsync(new Uri(url), path);
        }

        public void CancelAsyncDownloadFile()
        {
            // With no running download this does nothing; otherwise WebClient ends the download
            // and raises completion with Cancelled set, which reaches CompleteHandle.
            if (asyncWebClient != null)
                asyncWebClient.CancelAsync();
        }

        private void ProgressChangeHandle(object sender, DownloadProgressChangedEventArgs e)
        {
            if (this.progressChangeHandle != null)
            {
                // Forwards the byte counts only; the event's percentage and user state are
                // dropped.
                this.progressChangeHandle(e.BytesReceived, e.TotalBytesToReceive);
            }
        }

        private void CompleteHandle(object sender, AsyncCompletedEventArgs e)
        {
            // The handler is copied and the fields are cleared before it is invoked, so a callback
            // that starts a new download keeps its newly stored handlers.
            CompletedEventHandler ev = this.completedHandle;

            this.asyncWebClient = null;
            this.progressChangeHandle = null;
            this.completedHandle = null;

            if (ev != null)
            {
                // Error carries any download failure and is passed on instead of thrown, so
                // callers must check it along with Cancelled.
                ev(e.Cancelled, e.Error, e.UserState);
            }
        }
        //调用CreateUploadFile（创建上传文件）
        /// <summary>
        /// 创建上传文件
        /// </summary>
        /// <param name="folderID"></param>
        /// <param name="baseFileID"></param>
        /// <param name="fileName"></param>
        /// <param name="size"></param>
        /// <param name="md5"></param>
        /// <param name="lastWrite"></param>
        /// <param name="path"></param>
        /// <param name="localPath"></param>
        /// <returns>上传文件对象</returns>
        public UploadFile CreateUploadFile(Int64 folderID, UInt64 baseFileID, string fileName, Int64 size, string md5, string lastWrite,string path,string localPath)
        {
            //构造POST命令action
            RESTPostCommand command = new RESTPostCommand();
            command.action = "createUploadFile.action";
            command.parameters.Add("parentFolderId", folderID.ToString());
            // A baseFileID of 0 is sent as an empty value and any other as its number: 0 gives
            // baseFileId= and 42 gives baseFileId=42.
            command.parameters.Add("baseFileId", baseFileID == 0 ? "" : baseFileID.ToString());
            command.parameters.Add("fileName", fileName);
            command.parameters.Add("size", size.ToString());
            command.parameters.Add("md5", md5);
            command.parameters.Add("lastWrite", lastWrite);
            command.parameters.Add("localPath", localPath);

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            if (!command.isExecSucceed)
            {
                return null;
            }

            // The reply root is handed to UploadFile as is; its fileDataExists tells the caller
            // whether the PUT step can be skipped.
            return new UploadFile(element);
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="uploadUrl"></param>
        /// <param name="fileBuffer"></param>
        /// <param name="uploadFileID"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns>是否成功</returns>
        public bool UploadFile(string uploadUrl,byte[] fileBuffer, UInt64 uploadFileID, int start, int end)
        {
            // uploadUrl must be absolute, or the Uri constructor throws before any request.
            Uri uri = new Uri(uploadUrl);

            //构造一个访问目标URL的RESTClient，共享原RESTClient的用户登录凭证
            RESTClient client = this.client.CopyNewClient(uri.Host, uri.Port);

            //构造PUT命令action
            RESTPutCommand command = new RESTPutCommand();
            command.action = uri.AbsolutePath.Substring(1);

            //构造PUT命令请求头
            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            // The local client copy, which shadows the field, signs and sends this request; the
            // upload id and the start-end range go in custom headers, so start 0 and end 65535
            // give "0-65535".
            headers["Edrive-UploadFileId"] = uploadFileID.ToString();
            headers["Edrive-UploadFileRange"] = String.Format("{0}-{1}", start, end);

            // The whole fileBuffer becomes the body; start and end only fill the range header and
            // are not checked against its length.
            command.putBuffer = fileBuffer;

            client.ExecCommand(command, headers);

            // Only the command's success flag is returned, and the reply element is ignored.
            return command.isExecSucceed;
        }

        /// <summary>
        /// 上传文件提交
        /// </summary>
        /// <param name="commitUrl"></param>
        /// <param name="uploadFileID"></param>
        /// <returns>File实体类</returns>
        public File CommitUploadFile(string commitUrl, UInt64 uploadFileID)
        {
            Uri uri = new Uri(commitUrl);

            //构造一个访问目标URL的RESTClient，共享原RESTClient的用户登录凭证
            RESTClient client = this.client.CopyNewClient(uri.Host, uri.Port);

            //构造POST命令action
            RESTPostCommand command = new RESTPostCommand();
            // Handled like UploadFile: a client copied for the commit URL's host and port, and the
            // URL path without its leading slash as the action.
            command.action = uri.AbsolutePath.Substring(1);
            // The upload id from CreateUploadFile is the only form field.
            command.parameters.Add("uploadFileId", uploadFileID.ToString());
            
            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            if (!command.isExecSucceed)
            {
                return null;
            }

            // The committed file's fields are read from descendants of the reply root.
            return new File(element);
        }
        #endregion

        #region 目录操作
        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="parentFolderID"></param>
        /// <param name="relativePath"></param>
        /// <param name="folderName"></param>
        /// <returns>又创建的文件夹实体</returns>
        public Folder CreateFolder(Int64 parentFolderID, string relativePath, string folderName)
        {
            //构造POST命令action
            RESTPostCommand command = new RESTPostCommand();
            command.action = "createFolder.action";
            command.parameters.Add("parentFolderId", parentFolderID.ToString());
            command.parameters.Add("relativePath", "");
            command.parameters.Add("folderName", folderName);

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            if(!command.isExecSucceed)
            {
                return null;
            }

            // The reply root goes straight to Folder, which throws if it lacks a required tag such
            // as id or rev.
            return new Folder(element);
        }

        /// <summary>
        /// 文件夹重命名
        /// </summary>
        /// <param name="folderID"></param>
        /// <param name="folderName"></param>
        /// <returns>文件夹实体</returns>
        public Folder RenameFolder(Int64 folderID, string folderName)
        {
            //构造POST命令action
            RESTPostCommand command = new RESTPostCommand();
            command.action = "renameFolder.action";
            command.parameters.Add("folderId", folderID.ToString());
            // destFolderName carries the new name, and the reply is parsed as the renamed folder.
            command.parameters.Add("destFolderName", folderName);

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            if (!command.isExecSucceed)
            {
                return null;
            }

            return new Folder(element);
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="folderID"></param>
        /// <returns>是否成功</returns>
        public bool DeleteFolder(Int64 folderID)
        {
            //构造POST命令action
            RESTPostCommand command = new RESTPostCommand();
            command.action = "deleteFolder.action";
            command.parameters.Add("folderId", folderID.ToString());

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            // Only the success flag matters; the reply element is discarded.
            client.ExecCommand(command, headers);

            if (!command.isExecSucceed)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 文件操作
        /// <summary>
        /// 文件重命名
        /// </summary>
        /// <param name="fileID"></param>
        ///<param name="fileName"></param>
        ///<returns>
        ///文件实体
        ///</returns>
        public File RenameFile(UInt64 fileID,string fileName)
        {
            //构造POST命令action
            RESTPostCommand command = new RESTPostCommand();
            command.action = "renameFile.action";
            command.parameters.Add("fileId", fileID.ToString());
            // destFileName carries the new name, and the reply is parsed as the renamed file
            // record.
            command.parameters.Add("destFileName", fileName);

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            if (!command.isExecSucceed)
            {
                return null;
            }

            return new File(element);
        }
        
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns>是否成功</returns>
        public bool DeleteFile(UInt64 fileID)
        {
            //构造POST命令action
            RESTPostCommand command = new RESTPostCommand();
            command.action = "deleteFile.action";
            command.parameters.Add("fileId", fileID.ToString());

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            client.ExecCommand(command, headers);

            // As with DeleteFolder, a failed delete returns false.
            if (!command.isExecSucceed)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 文件分享
        /// </summary>
        /// <param name="fileID"></param>
        ///<param name="shareMobile"></param>
        ///<param name="shareEmail"></param>
        ///<returns>是否成功</returns>
        public bool ShareFile(UInt64 fileID, string shareMobile, string shareEmail)
        {
            //构造POST命令action
            RESTPostCommand command = new RESTPostCommand();
            command.action = "shareFile.action";
            command.parameters.Add("fileId", fileID.ToString());
            // Both targets are sent as given, and the result is only the success flag.
            command.parameters.Add("shareMobile", shareMobile);
            command.parameters.Add("shareEmail", shareEmail);

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            client.ExecCommand(command, headers);

            return command.isExecSucceed;
        }
        #endregion

        #region 微博操作
        /// <summary>
        /// 微博分享
        /// </summary>
        /// <param name="fileID"></param>
        ///<param name="shareFileMsg"></param>
        ///<returns>是否成功</returns>
        public bool MicroblogShareFile(UInt64 fileID, string shareFileMsg)
        {
            //构造POST命令action
            RESTPostCommand command = new RESTPostCommand();
            command.action = "microblogShareFile.action";
            command.parameters.Add("fileID", fileID.ToString());
            // The message text is posted as the shareFileMsg form field, percent-encoded by the
            // POST command.
            command.parameters.Add("shareFileMsg", shareFileMsg);

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            client.ExecCommand(command, headers);

            return command.isExecSucceed;
        }

        /// <summary>
        /// 获取微博分享内容
        /// </summary>
        /// <param name="fileID"></param>
        ///<returns>分享内容字符串</returns>
        public string GetMicroblogShareFileMsg(UInt64 fileID)
        {
            //构造GET命令action
            RESTGetCommand command = new RESTGetCommand();
            command.action = "getMicroblogShareFileMsg.action";
            command.parameters.Add("fileId", fileID.ToString());

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            if (!command.isExecSucceed)
            {
                return null;
            }

            // The message is the root's whole text content.
            return element.InnerText;
        }

        /// <summary>
        /// 验证是否与微博账号绑定
        /// { errorCode: "NotImplement"  errorMessage: "未开通微博能力"}
        /// { errorCode: "UnknownError"  errorMessage: "未知错误"}
        /// { errorCode: "WbBindReq"  errorMessage: "需要绑定微博账号"}
        /// { errorCode: "MicroblogBindFailed"  errorMessage: "访问微博异常"}
        /// { errorCode: "WbAccessTokenReq"  errorMessage: "需要获取微博授权"}
        /// </summary>
        /// <returns>是否绑定</returns>
        public bool CheckMicroblogBind()
        {
            //构造GET命令action
            RESTGetCommand command = new RESTGetCommand();
            // No parameters are sent, so the binding state comes only from success or failure.
            command.action = "checkMicroblogBind.action";

            NameValueCollection headers = client.CreateSignatureHeaders(command.action, command.method);
            XmlElement element = (XmlElement)client.ExecCommand(command, headers);

            // Any error code counts as not bound, and so does a network failure, which leaves
            // errorCode null.
            if (!command.isExecSucceed)
            {
                return false;
            }

            return true;
        }
        #endregion
        #region 属性字段
        private FileService.ProgressChangedEventHandler progressChangeHandle;
        private FileService.CompletedEventHandler completedHandle;
        /// <summary>
        /// Set for the lifetime of a download and null otherwise; CancelAsyncDownloadFile uses it.
        /// </summary>
        private WebClient asyncWebClient;
        #endregion
    }
}
