// Stand-in for the cloud drive's REST service that JaltaFen.ClientLibrary calls (the maker's server,
// which can't be had here). A small working server on 127.0.0.1: it holds the users of users.xml, their
// sessions, folder trees and file bytes in memory, checks the app and session signatures, takes chunked
// uploads and serves downloads, and answers in the element names the client's Entities parse.
// Settings: CloudServer.exe.config (App.config). SMS, mail and microblog shares are written to the console.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace JaltaFen.CloudServer
{
    public class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono CloudServer.exe <port>");
                return 2;
            }
            new Server(port).Start();
            Console.WriteLine("listening on http://127.0.0.1:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    /// <summary>A refused call: answered as &lt;error&gt; with HTTP status 200.</summary>
    public class RefusedException : Exception
    {
        public RefusedException(string code, string message) : base(message)
        {
            Code = code;
        }

        public string Code { get; private set; }
    }

    public class Server
    {
        private const long RootId = -11;
        private static readonly string[] ProfileFields = { "loginName", "headPortraitUrl", "nickname", "gender", "birthday", "realname", "mobile", "email", "idNumber", "safeMobile" };

        private class Item
        {
            public long Id, Parent, Size, Rev;
            public string Owner, Name, Md5;
            public bool IsFolder;
            public DateTime Created;
        }

        private class Session
        {
            public XElement User;
            public string Secret;
            public int KeepAlives;
            public string Login { get { return (string)User.Attribute("loginName"); } }
        }

        private class Upload
        {
            public long Id, Parent;
            public string Owner, Name, Md5;
            public byte[] Data;
        }

        private readonly object sync = new object();
        private readonly HttpListener listener = new HttpListener();
        private readonly string dir;
        private readonly KeyValueConfigurationCollection settings;
        private readonly List<XElement> users;
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly Dictionary<long, Item> items = new Dictionary<long, Item>();
        private readonly Dictionary<long, Upload> uploads = new Dictionary<long, Upload>();
        private readonly Dictionary<string, byte[]> blobs = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, long> downloads = new Dictionary<string, long>();
        private long nextId = 1000;

        /// <summary>Reads the settings and users beside the program; Start listens on 127.0.0.1:port.</summary>
        public Server(int port)
        {
            // CodeBase rather than Location: a test runner may load a shadow copy
            string exe = new Uri(typeof(Server).Assembly.CodeBase).LocalPath;
            dir = Path.GetDirectoryName(exe);
            settings = ConfigurationManager.OpenExeConfiguration(exe).AppSettings.Settings;
            users = XDocument.Load(Path.Combine(dir, Setting("UsersFile"))).Root.Elements("user").ToList();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private string Setting(string key)
        {
            return settings[key].Value;
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                XElement answer;
                try
                {
                    lock (sync)
                    {
                        answer = Dispatch(context.Request, response);
                    }
                }
                catch (RefusedException e)
                {
                    answer = new XElement("error", new XElement("code", e.Code), new XElement("message", e.Message));
                }
                if (answer != null)
                {
                    Send(response, Encoding.UTF8.GetBytes(answer.ToString(SaveOptions.DisableFormatting)), "text/xml; charset=utf-8");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                response.Abort();
            }
        }

        private static void Send(HttpListenerResponse response, byte[] body, string contentType)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>Answers one request: the answer's XML, or null when the response was sent already.</summary>
        private XElement Dispatch(HttpListenerRequest request, HttpListenerResponse response)
        {
            string action = request.Url.AbsolutePath.TrimStart('/');
            string site = string.Format("http://{0}:{1}", request.Url.Host, request.Url.Port);
            byte[] body = ReadBody(request);
            string raw = request.HttpMethod == "POST" ? Encoding.UTF8.GetString(body) : request.RawUrl.Split('?').Skip(1).FirstOrDefault() ?? "";
            Dictionary<string, string> p = new Dictionary<string, string>();
            foreach (string[] kv in raw.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(pair => pair.Split(new[] { '=' }, 2)))
            {
                p[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
            Func<string, string> text = name => p.ContainsKey(name) ? p[name] : "";
            Func<string, long> number = name =>
            {
                long value;
                if (!long.TryParse(text(name), out value))
                {
                    throw new RefusedException("InvalidArgument", "参数错误：" + name);
                }
                return value;
            };

            if (action == "clientVersionCheck.action")
            {
                Version latest = Version.Parse(Setting("LatestClientVersion")), version;
                bool upgrade = !Version.TryParse(text("version"), out version) || version < latest;
                return new XElement("clientVersionCheck", new XElement("upgrade", upgrade ? 0 : 1), new XElement("clientVersion", latest),
                    new XElement("downloadUrl", upgrade ? site + "/upgrade/" + Setting("UpgradePackage") : ""),
                    new XElement("upgradeTip", upgrade ? Setting("UpgradeTip") : ""));
            }
            if (request.HttpMethod == "GET" && (action == "upgrade/" + Setting("UpgradePackage") || action.StartsWith("download/")))
            {
                long id;
                Item file;
                if (action.StartsWith("upgrade/"))
                {
                    Send(response, File.ReadAllBytes(Path.Combine(dir, Setting("UpgradePackage"))), "application/octet-stream");
                }
                else if (downloads.TryGetValue(action.Split('/')[1], out id) && items.TryGetValue(id, out file))
                {
                    Send(response, blobs[file.Md5], "application/octet-stream");
                }
                else
                {
                    response.StatusCode = 404;
                    response.Close();
                }
                return null;
            }

            string date = request.Headers["Date"];
            DateTime sent;
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out sent) || Math.Abs((DateTime.UtcNow - sent).TotalMinutes) > 15)
            {
                throw new RefusedException("InvalidDate", "请求时间错误");
            }
            if (action == "userLogin.action")
            {
                string login = text("loginName"), password = text("password");
                string signed = string.Format("AppKey={0}&LoginName={1}&Password={2}&Date={3}", Setting("AppKey"), login, password, date);
                if (request.Headers["AppKey"] != Setting("AppKey") || request.Headers["AppSignature"] != Hmac(Setting("AppSecret"), signed))
                {
                    throw new RefusedException("InvalidAppSignature", "应用签名错误");
                }
                XElement user = users.FirstOrDefault(u => (string)u.Attribute("loginName") == login);
                if (user == null || (string)user.Attribute("password") != password)
                {
                    throw new RefusedException("InvalidPassword", "用户名或密码错误");
                }
                string key = Guid.NewGuid().ToString("N");
                sessions[key] = new Session { User = user, Secret = Guid.NewGuid().ToString("N") };
                Console.WriteLine("userLogin {0} (client {1}, {2} {3}, version {4})", login, text("clientSn"), text("osFamily"), text("osVersion"), text("version"));
                return new XElement("userSession", new XElement("loginName", login), new XElement("sessionKey", key),
                    new XElement("sessionSecret", sessions[key].Secret), new XElement("keepAlive", Setting("KeepAlive")));
            }

            // Every other call is signed as RESTClient.CalculateSignature signs it, over "http://host:port/path"
            Session session;
            string sessionKey = request.Headers["SessionKey"] ?? "";
            if (!sessions.TryGetValue(sessionKey, out session))
            {
                throw new RefusedException("InvalidSessionKey", "会话不存在或已失效");
            }
            string operation = string.Format("SessionKey={0}&Operate={1}&RequestURI={2}&Date={3}", sessionKey, request.HttpMethod, site + request.Url.AbsolutePath, date);
            if (request.Headers["Signature"] != Hmac(session.Secret, operation))
            {
                throw new RefusedException("InvalidSignature", "签名错误");
            }
            string owner = session.Login;
            Func<long, IEnumerable<Item>> children = parent => items.Values.Where(i => i.Owner == owner && i.Parent == parent);
            Func<long, bool, Item> find = (id, folder) =>
            {
                Item item;
                if (!items.TryGetValue(id, out item) || item.Owner != owner || item.IsFolder != folder)
                {
                    throw folder ? new RefusedException("FolderNotFound", "文件夹不存在") : new RefusedException("FileNotFound", "文件不存在");
                }
                return item;
            };
            Func<long, long> folderOrRoot = id => id == RootId ? RootId : find(id, true).Id;
            Func<long> available = () => (long)session.User.Attribute("capacity") - items.Values.Where(i => i.Owner == owner).Sum(i => i.Size);
            Action<long, string, Item> checkName = (parent, name, self) =>
            {
                if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(new[] { '/', '\\' }) >= 0)
                {
                    throw new RefusedException("InvalidName", "名称不合法");
                }
                if (children(parent).Any(i => i.Name == name && i != self))
                {
                    throw new RefusedException("NameExists", "同名的文件或文件夹已存在");
                }
            };
            Func<string[]> mobiles = () => text("shareMobile").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            Func<string[]> emails = () => text("shareEmail").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            Item target;

            switch (action)
            {
                case "getUserInfo.action":
                    return new XElement("userInfo", new XElement("loginName", owner), new XElement("capacity", (long)session.User.Attribute("capacity")), new XElement("available", available()),
                        new XElement("maxFilesize", Setting("MaxFileSize")));
                case "getUserInfoExt.action":
                    return new XElement("userInfoExt", ProfileFields.Select(f => new XElement(f, (string)session.User.Attribute(f) ?? "")));
                case "keepUserSession.action":
                    Console.WriteLine("keepUserSession {0} #{1}", owner, ++session.KeepAlives);
                    return new XElement("keepUserSession");
                case "userLogout.action":
                    sessions.Remove(sessionKey);
                    Console.WriteLine("userLogout {0}", owner);
                    return new XElement("userLogout");

                case "listFiles.action":
                    // fileType, as FileBusiness.ListFiles tells it: 0 all files, 1 pictures, 2 word, 3 excel, 4 ppt, 5 txt; folders are always listed
                    long fileType = number("fileType");
                    IEnumerable<Item> list = children(folderOrRoot(number("folderId"))).Where(i => i.IsFolder || fileType == 0 || TypeOf(i.Name) == fileType);
                    return new XElement("listFiles", new XElement("fileList", list.OrderBy(i => !i.IsFolder).ThenBy(i => i.Name, StringComparer.Ordinal).Select(ToXml)));
                case "createFolder.action":
                    long parentId = folderOrRoot(number("parentFolderId"));
                    checkName(parentId, text("folderName"), null);
                    target = new Item { Id = nextId++, Parent = parentId, Owner = owner, Name = text("folderName"), IsFolder = true, Created = DateTime.Now, Rev = 1 };
                    items[target.Id] = target;
                    return ToXml(target);
                case "renameFolder.action":
                case "renameFile.action":
                    bool isFolder = action == "renameFolder.action";
                    target = find(number(isFolder ? "folderId" : "fileId"), isFolder);
                    string newName = text(isFolder ? "destFolderName" : "destFileName");
                    checkName(target.Parent, newName, target);
                    target.Name = newName;
                    return ToXml(target);
                case "deleteFolder.action":
                case "deleteFile.action":
                    target = find(number(action == "deleteFolder.action" ? "folderId" : "fileId"), action == "deleteFolder.action");
                    Remove(target);
                    return new XElement(action.Replace(".action", ""));
                case "getFileDownloadUrl.action":
                    string token = Guid.NewGuid().ToString("N");
                    downloads[token] = find(number("fileId"), false).Id;
                    return new XElement("fileDownloadUrl", site + "/download/" + token);

                case "createUploadFile.action":
                    long folderId = folderOrRoot(number("parentFolderId"));
                    string fileName = text("fileName"), md5 = text("md5").ToUpperInvariant();
                    long size = number("size");
                    // baseFileId names the file that the upload replaces; without it the name must be free
                    Item old = text("baseFileId") == "" ? null : find(number("baseFileId"), false);
                    checkName(folderId, fileName, old);
                    if (size < 0 || md5.Length != 32)
                    {
                        throw new RefusedException("InvalidArgument", "文件大小或MD5错误");
                    }
                    if (size > long.Parse(Setting("MaxFileSize")))
                    {
                        throw new RefusedException("FileTooLarge", "文件太大");
                    }
                    if (size - (old == null ? 0 : old.Size) > available())
                    {
                        throw new RefusedException("InsufficientStorageSpace", "空间不足");
                    }
                    byte[] held;
                    bool exists = blobs.TryGetValue(md5, out held) && held.Length == size;
                    Upload upload = new Upload { Id = nextId++, Parent = folderId, Owner = owner, Name = fileName, Md5 = md5, Data = exists ? (byte[])held.Clone() : new byte[size] };
                    uploads[upload.Id] = upload;
                    return new XElement("uploadFile", new XElement("uploadFileId", upload.Id), new XElement("fileUploadUrl", site + "/uploadFileData.action"),
                        new XElement("fileCommitUrl", site + "/commitUploadFile.action"), new XElement("fileDataExists", exists ? 1 : 0));
                case "uploadFileData.action":
                    // Edrive-UploadFileRange is "start-end" with end inclusive; an empty file sends "0--1"
                    upload = FindUpload(owner, request.Headers["Edrive-UploadFileId"]);
                    string range = request.Headers["Edrive-UploadFileRange"] ?? "";
                    int dash = range.IndexOf('-', 1);
                    long start, end;
                    if (request.HttpMethod != "PUT" || dash < 0 || !long.TryParse(range.Substring(0, dash), out start) || !long.TryParse(range.Substring(dash + 1), out end)
                        || start < 0 || end >= upload.Data.Length || body.Length != end - start + 1)
                    {
                        throw new RefusedException("InvalidRange", "上传范围错误");
                    }
                    Buffer.BlockCopy(body, 0, upload.Data, (int)start, body.Length);
                    return new XElement("uploadFileData");
                case "commitUploadFile.action":
                    upload = FindUpload(owner, text("uploadFileId"));
                    uploads.Remove(upload.Id);
                    long folder = folderOrRoot(upload.Parent);
                    if (Md5(upload.Data) != upload.Md5)
                    {
                        throw new RefusedException("FileVerifyFailed", "文件大小或MD5与上传的数据不符");
                    }
                    target = children(folder).FirstOrDefault(i => i.Name == upload.Name && !i.IsFolder);
                    checkName(folder, upload.Name, target);
                    if (target == null)
                    {
                        target = new Item { Id = nextId++, Parent = folder, Owner = owner, Name = upload.Name, Created = DateTime.Now };
                        items[target.Id] = target;
                    }
                    target.Size = upload.Data.Length;
                    target.Md5 = upload.Md5;
                    target.Rev++;
                    blobs[upload.Md5] = upload.Data;
                    Prune();
                    return ToXml(target);

                case "shareFile.action":
                    target = find(number("fileId"), false);
                    if (mobiles().Length + emails().Length == 0)
                    {
                        throw new RefusedException("ShareTargetRequired", "分享对象不能为空");
                    }
                    Console.WriteLine("shareFile {0}: \"{1}\" to mobile [{2}] email [{3}]", owner, target.Name, string.Join(", ", mobiles()), string.Join(", ", emails()));
                    return new XElement("shareFile");
                case "getMicroblogShareFileMsg.action":
                    return new XElement("shareFileMsg", string.Format("我在云盘分享了文件“{0}”", find(number("fileId"), false).Name));
                case "checkMicroblogBind.action":
                case "microblogShareFile.action":
                    if (!(bool)session.User.Attribute("microblogBound"))
                    {
                        throw new RefusedException("WbBindReq", "需要绑定微博账号");
                    }
                    if (action == "checkMicroblogBind.action")
                    {
                        return new XElement("checkMicroblogBind");
                    }
                    target = find(number("fileID"), false);
                    if (string.IsNullOrWhiteSpace(text("shareFileMsg")))
                    {
                        throw new RefusedException("ShareMsgRequired", "分享内容不能为空");
                    }
                    Console.WriteLine("microblogShareFile {0}: \"{1}\" with \"{2}\"", owner, target.Name, text("shareFileMsg"));
                    return new XElement("microblogShareFile");
            }
            throw new RefusedException("UnknownAction", "未知的调用：" + action);
        }

        private Upload FindUpload(string owner, string id)
        {
            Upload upload;
            long uploadId;
            if (!long.TryParse(id, out uploadId) || !uploads.TryGetValue(uploadId, out upload) || upload.Owner != owner)
            {
                throw new RefusedException("UploadFileNotFound", "上传任务不存在");
            }
            return upload;
        }

        private void Remove(Item item)
        {
            foreach (Item child in items.Values.Where(i => i.Owner == item.Owner && i.Parent == item.Id).ToList())
            {
                Remove(child);
            }
            items.Remove(item.Id);
            Prune();
        }

        /// <summary>Drops the bytes no file holds any more.</summary>
        private void Prune()
        {
            foreach (string md5 in blobs.Keys.Where(k => !items.Values.Any(i => i.Md5 == k)).ToList())
            {
                blobs.Remove(md5);
            }
        }

        private static XElement ToXml(Item item)
        {
            XElement xml = new XElement(item.IsFolder ? "folder" : "file", new XElement("id", item.Id), new XElement("name", item.Name));
            if (!item.IsFolder)
            {
                xml.Add(new XElement("size", item.Size), new XElement("md5", item.Md5));
            }
            xml.Add(new XElement("createDate", item.Created.ToString("yyyy-MM-dd HH:mm:ss")), new XElement("rev", item.Rev));
            return xml;
        }

        /// <summary>listFiles' fileType of a file, by its extension: 1 pictures, 2 word, 3 excel, 4 ppt, 5 txt, 0 any other.</summary>
        private static long TypeOf(string name)
        {
            string extension = Path.GetExtension(name).TrimStart('.').ToLowerInvariant();
            string[] types = { "jpg jpeg png gif bmp", "doc docx", "xls xlsx", "ppt pptx", "txt" };
            return Array.FindIndex(types, t => t.Split(' ').Contains(extension)) + 1;
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static string Hmac(string key, string input)
        {
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
            {
                return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
            }
        }

        private static string Md5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "");
            }
        }
    }
}
