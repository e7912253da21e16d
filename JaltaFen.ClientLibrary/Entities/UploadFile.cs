/*
 * Holds the server's answer to createUploadFile: the upload id, the URL the data is PUT to, the
 * URL that commits the upload, and whether the server already has the data. FileService passes the
 * id and both URLs on to UploadFile and CommitUploadFile.
 */
using System;
using System.Xml;

namespace JaltaFen.ClientLibrary.Entities
{
    /// <summary>
    /// 对象UploadFile保存了一个文件的上传信息，获取到了UploadFile就可以上传文件了。
    /// </summary>
    public class UploadFile
    {
        /// <summary>
        /// 构造方法：解析返回结果到UploadFile实体类
        /// </summary>
        /// <param name="root">存有uploadfile的XMLElement</param>
        public UploadFile(XmlElement root)
        {
            XmlNode node = null;

            // All four tags are required, and a missing one or a non-numeric id throws; root must
            // not be null.
            node = root.GetElementsByTagName("uploadFileId")[0];
            this.uploadFileID = UInt64.Parse(node.InnerText);

            node = root.GetElementsByTagName("fileUploadUrl")[0];
            this.fileUploadUrl = node.InnerText;

            node = root.GetElementsByTagName("fileCommitUrl")[0];
            this.fileCommitUrl = node.InnerText;

            node = root.GetElementsByTagName("fileDataExists")[0];
            this.fileDataExists = UInt32.Parse(node.InnerText);
        }

        /// <summary>
        /// 上传文件id
        /// </summary>
        public UInt64 uploadFileID { get; set; }

        /// <summary>
        /// 文件用来上传的url，需要使用PUT方法。
        /// </summary>
        public string fileUploadUrl { get; set; }

        /// <summary>
        /// 上传完成后，需要对文件进行提交。
        /// </summary>
        public string fileCommitUrl { get; set; }

        /// <summary>
        /// 文件是否已经秒传成功,不需要执行上传文件动作。不为0时为秒传成功，为0时为不能秒传。
        /// </summary>
        public UInt32 fileDataExists { get; set; }

    }
}
