/*
 * Lists folders, downloads a stored file into a per-id temp folder, and uploads a local file back
 * in 4 MB chunks after looking for a same-named file in the target folder. The host fills the
 * public delegate fields and subscribes to OpenFileEvent. Upload progress is exposed through
 * public counters that another thread can poll, and a cancel flag set by CancelAsyncUpload is read
 * between chunks. Folder, rename, delete and share calls pass straight through to the service.
 */
using System;
using System.Linq;
using System.Text;
using JaltaFen.ClientLibrary.Services;
using JaltaFen.ClientLibrary.Entities;
using System.IO;
using System.Security.Cryptography;
using File = JaltaFen.ClientLibrary.Entities.File;

namespace JaltaFen.Business
{
    public class FileBusiness
    {
        public delegate bool CheckIsHandle();
        public delegate void PostStringHandle(string path);
        public delegate string RequestStringHandle();

        /// <summary>
        /// Raised only by CallOpenFile, which skips the call when no handler is attached.
        /// </summary>
        public event PostStringHandle OpenFileEvent;
        /// <summary>
        /// These are plain delegate fields rather than events, so assigning one replaces any
        /// handler set before.
        /// </summary>
        public RequestStringHandle AskActiveFileName;
        public RequestStringHandle AskActiveFilePath;
        public RequestStringHandle AskTempFilePath;
        public CheckIsHandle IsSavedFile;

        /// <summary>
        /// SaveFile resets both counters to 0, sets TotalBytesToUpload to the file length and
        /// advances BytesUploaded to the end of each chunk once it is sent, so a poller can compute
        /// a fraction.
        /// </summary>
        public int BytesUploaded;
        public int TotalBytesToUpload;
        /// <summary>
        /// Set by CancelAsyncUpload and cleared when SaveFile starts, so a cancel issued before
        /// SaveFile begins has no effect.
        /// </summary>
        private bool IsCancelUpload;

        public FileBusiness(FileService service)
        {
            fileService = service;
        }

        private FileService fileService;

        /// <summary>
        /// 列出文件与文件夹
        /// </summary>
        /// <param name="folderID">文件夹的唯一ID</param>
        /// <param name="recursive">是否深度访问，递归查找所有符合条件的文件</param>
        /// <param name="fileType">文件类型 (0-文件类型 1-图片类型 2-word 3-execl 4-ppt 5-txt)</param>
        /// <param name="iconOption">查询文件缩略图参数(1-返回缩略小图 2-返回缩略大图 3-返回所有 4-返回原始图片地址 5-返回所有)</param>
        /// <param name="mediaType">媒体类型(1-音频 2-图片 3-视频 4-文本)</param>
        /// <param name="mediaAttr">媒体属性 (1-全部图片 2-jpg 3-gif 4-png 5-ufo 6-server目录文件 7-svg 8-统一编码图片)</param>
        /// <param name="pageNum">分页页码</param>
        /// <param name="pageSize">分页大小</param>
        /// <returns></returns>
        public FileList ListFiles(long folderID = 0, bool recursive = false, uint fileType = 0, uint iconOption = 1, uint mediaType = 0, uint mediaAttr = 0, uint pageNum = 1, uint pageSize = 65535)
        {
            // The defaults ask for folder ID 0, non-recursive, with the first page of up to 65535
            // entries; every argument goes to the service unchanged.
            return fileService.ListFiles(folderID, recursive, fileType, iconOption, mediaType, mediaAttr, pageNum, pageSize);
        }

        /// <summary>
        /// 下载到临时目录
        /// </summary>
        /// <param name="file"></param>
        public string OpenFileAsync(File file, FileService.ProgressChangedEventHandler progressChangeHandle, FileService.CompletedEventHandler completedHandle)
        {
            string url = fileService.GetFileDownloadUrl(file.id);

            // Each file id gets its own folder, <temp>JaltaFen\<id>\, so same-named files with
            // different ids do not overwrite each other; GetFullPath normalises both paths so the
            // prefix test compares like with like.
            string baseDir = Path.GetFullPath(string.Format(@"{0}JaltaFen\{1}\", Path.GetTempPath(), file.id.ToString()));
            string filePath = Path.GetFullPath(Path.Combine(baseDir, file.name));
            // Rejects names that leave the per-id folder: for id 7, a name of ..\x.docx resolves
            // to <temp>JaltaFen\x.docx, which lacks the <temp>JaltaFen\7\ prefix, so an
            // ArgumentException is thrown before any download starts.
            if (!filePath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid file name.", "file");
            }
            DownloadFileAsync(url, filePath, progressChangeHandle, completedHandle);
            // Returns as soon as the download is started; the file is complete only once
            // completedHandle runs.
            return filePath;
        }

        public void CallOpenFile(string path)
        {
            if (OpenFileEvent != null)
            {
                OpenFileEvent(path);
            }
        }

        public bool SaveFile(long folder, string filename, string path, string localPath, out ulong uploadFileID)
        {
            // Counters and the cancel flag are reset on every call, so they describe one upload at
            // a time.
            BytesUploaded = 0;
            TotalBytesToUpload = 0;
            IsCancelUpload = false;

            // uploadFileID stays 0 on every false return and is set only after a successful
            // commit.
            uploadFileID = 0;
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            if (!System.IO.File.Exists(path))
            {
                return false;
            }

            //计算文件的md5
            byte[] fileBinary = ReadFile(path);
            // The whole file is held in memory; its length becomes the progress total and is sent
            // with the MD5 when the upload task is created.
            TotalBytesToUpload = fileBinary.Length;
            string md5 = CalculateMD5(fileBinary);

            // Refresh loads the file attributes while the file still exists, so LastWriteTime is
            // still available after the delete that follows.
            FileInfo fileInfo = new FileInfo(path);
            fileInfo.Refresh();
            //删除临时文件
            System.IO.File.Delete(path);

            // The local file is already gone at this point, so from here on its data exists only
            // in fileBinary. An ID of 0 is passed when no same-named file is found.
            ulong fileID = 0;

            //查看 folder下的所有文件
            FileList files = this.ListFiles(folder, false, 0);
            // Only direct children are searched (recursive is false) and names must match exactly,
            // case-sensitive; the first match supplies the ID passed to CreateUploadFile.
            foreach (object item in files)
            {
                if (item is File)
                {
                    File temp = (File)item;
                    if (temp.name.Equals(filename))
                    {
                        fileID = temp.id;
                        break;
                    }
                }
            }

            //在文件夹下创建上传任务
            UploadFile uploadFile = fileService.CreateUploadFile(folder, fileID, filename, fileBinary.Length, md5, fileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"), path, localPath);
            // A null task means creation failed, and nothing is uploaded or committed.
            if (uploadFile == null)
                return false;

            //需要上传文件
            if (uploadFile.fileDataExists != 1)
            {
                //文件分块上传，每块4M （4194304）
                int block = 4194304;
                //起始位置
                int start = 0;
                // One 4 MB buffer is reused for full chunks; only the final short chunk gets a new
                // array of exact size, because the whole array is sent.
                byte[] temp = new byte[block];
                // For a 10,000,000-byte file the chunks cover 0-4194303, 4194304-8388607 and
                // 8388608-9999999, the last being 1,611,392 bytes; the end offset passed is
                // inclusive.
                do
                {
                    //每次上传4M
                    int length = block;
                    // A zero-byte file still makes one call with an empty chunk and range 0 to -1,
                    // because the loop body runs before its condition is tested.
                    if (start + length > fileBinary.Length)
                    {
                        //余下的不足4M
                        length = fileBinary.Length - start;
                        temp = new byte[length];
                    }
                    //拷贝待上传的文件块
                    System.Array.Copy(fileBinary, start, temp, 0, length);
                    //进行上传
                    if (!fileService.UploadFile(uploadFile.fileUploadUrl, temp, uploadFile.uploadFileID, start, (start + length) - 1))
                    {
                        // A failed chunk ends the upload at once, without a commit.
                        return false;
                    }
                    start += length;

                    // Progress moves only after a chunk is accepted.
                    BytesUploaded = start;
                } while (!IsCancelUpload && start < fileBinary.Length);
                // Cancelling only stops between chunks; if the last chunk had already gone, start
                // equals the length and the upload is still committed.
                if (IsCancelUpload && start < fileBinary.Length)
                {
                    return false;
                }
            }

            // Reached directly when fileDataExists is 1, so no chunks are sent and BytesUploaded
            // stays 0; a non-null result means the commit succeeded.
            File file = fileService.CommitUploadFile(uploadFile.fileCommitUrl, uploadFile.uploadFileID);
            if (file != null)
            {
                uploadFileID = file.id;
            }

            return file != null;
        }

        public void CancelAsyncUpload()
        {
            IsCancelUpload = true;
        }

        private byte[] ReadFile(string path)
        {
            byte[] fileBinary = null;
            // FileMode.Open throws when the file is missing; the array is sized to the full stream
            // length.
            FileStream filestream = new FileStream(path, FileMode.Open);
            fileBinary = new byte[filestream.Length];
            filestream.Read(fileBinary, 0, fileBinary.Length);
            filestream.Close();
            return fileBinary;
        }

        private string CalculateMD5(byte[] buffer)
        {

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(buffer);
            // BitConverter gives uppercase hex pairs joined by dashes; removing the dashes leaves
            // 32 characters for the 16-byte digest.
            string result = BitConverter.ToString(hash);
            result = result.Replace("-", "");
            return result;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        public void DownloadFileAsync(string url, string path, FileService.ProgressChangedEventHandler progressChangeHandle, FileService.CompletedEventHandler completedHandle)
        {
            // Splits on either slash so the last segment is the name and dir keeps its trailing
            // separator: C:\t\a.docx gives a.docx and C:\t\, and the folder is created before the
            // service starts the download.
            string name = path.Split('\\', '/').LastOrDefault();
            string dir = path.Substring(0, path.Length - name.Length);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            fileService.DownloadFileAsync(url, path, progressChangeHandle, completedHandle);
        }

        /// <summary>
        /// 停止文件下载
        /// </summary>
        public void CancelAsyncDownloadFile()
        {
            fileService.CancelAsyncDownloadFile();
        }

        /// <summary>
        /// 文件夹操作
        /// </summary>
        public Folder CreateFolder(long parentFolderID, string relativePath, string folderName)
        {
            return fileService.CreateFolder(parentFolderID, relativePath, folderName);
        }

        public Folder RenameFolder(long folderID, string folderName)
        {
            return fileService.RenameFolder(folderID, folderName);
        }

        public bool DeleteFolder(long folderID)
        {
            return fileService.DeleteFolder(folderID);
        }

        /// <summary>
        /// 文件操作
        /// </summary>
        public File RenameFile(ulong fileID, string fileName)
        {
            return fileService.RenameFile(fileID, fileName);
        }

        public bool DeleteFile(ulong fileID)
        {
            return fileService.DeleteFile(fileID);
        }

        public bool ShareFileToMobile(ulong fileID, string[] numbers)
        {
            // Each number is followed by a |, so {"a","b"} becomes "a|b|" and an empty array sends
            // an empty string; the email argument is empty.
            StringBuilder sb = new StringBuilder();
            foreach (string number in numbers)
            {
                sb.AppendFormat("{0}|", number);
            }
            return fileService.ShareFile(fileID, sb.ToString(), "");
        }

        public bool ShareFileToEmail(ulong fileID, string[] emails)
        {
            // Same joining as for phone numbers, with the emails in the second argument and the
            // phone argument left empty.
            StringBuilder sb = new StringBuilder();
            foreach (string email in emails)
            {
                sb.AppendFormat("{0}|", email);
            }
            return fileService.ShareFile(fileID, "", sb.ToString());
        }

        public bool MicroblogShareFile(ulong fileID, string shareFileMsg)
        {
            return fileService.MicroblogShareFile(fileID, shareFileMsg);
        }

        public string GetMicroblogShareFileMsg(ulong fileID)
        {
            return fileService.GetMicroblogShareFileMsg(fileID);
        }

        public bool CheckMicroblogBind()
        {
            return fileService.CheckMicroblogBind();
        }
    }
}
