/*
 * Classifies a file by the extension in its name, and turns a FileType into a display name.
 * TypeFromFileName lowercases the text after the last dot. It then tests that text against fixed
 * lists for Excel, Word, PowerPoint, image, PDF, audio, video and archive files, using IsFileExt.
 * The first list that matches decides the result. FileTypeName maps each of those eight types back
 * to a name string.
 */
namespace JaltaFen.ShareRibbon
{
    using System;

    public class FileHelper
    {
        public static string FileTypeName(FileType type)
        {
            string name = "";
            switch (type)
            {
                case FileType.Excel:
                    name = "Excel";
                    break;
                case FileType.Word:
                    name = "Word";
                    break;
                case FileType.PowerPoint:
                    name = "PowerPoint";
                    break;
                case FileType.Image:
                    name = "Image";
                    break;
                case FileType.PDF:
                    name = "PDF";
                    break;
                case FileType.Audio:
                    name = "Audio";
                    break;
                case FileType.Video:
                    name = "Video";
                    break;
                case FileType.Archive:
                    name = "Archive";
                    break;
                // Any value without a case here, including FileType.Unknown, gives "Unknow".
                default:
                    name = "Unknow";
                    break;
            }

            return name;
        }

        /// <summary>
        /// Exact, case-sensitive comparison with each entry in turn, so the lists must hold
        /// lowercase text to match what TypeFromFileName passes. An empty array gives false, and
        /// fileExt must not be null.
        /// </summary>
        public static bool IsFileExt(string fileExt, string[] fileExts)
        {
            foreach (var ext in fileExts)
            {
                if (fileExt.Equals(ext))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the text after the last dot counts: "Q3.v2.XLSX" gives "xlsx", so Excel. A name
        /// without a dot, or ending in a dot, gives Unknown, as does any extension in no list.
        /// </summary>
        public static FileType TypeFromFileName(string filename)
        {
            FileType type = FileType.Unknown;
            string[] exts = null;
            string extName = filename;

            // For a name with several dots, such as "a.b.docx", pos is the index of the last dot.
            int pos = filename.LastIndexOf('.');
            if (pos == -1)
            {
                return type;
            }

            // Takes everything after the dot: for "a.pdf" pos is 1, so Substring(2, 3) yields
            // "pdf".
            extName = filename.Substring(pos + 1, filename.Length - pos - 1).ToLower();

            // The lists are tried in this order and the first match returns. An extension placed
            // in two lists therefore resolves to the earlier one.
            exts = new string[] { "xlsx", "xlsm", "xlsb", "xls", "xltx", "xltm", "xlt", "xlam", "xla" };
            if (IsFileExt(extName, exts))
            {
                type = FileType.Excel;
                return type;
            }

            exts = new string[] { "docx", "docm", "doc", "dotx", "dotm", "dot" };
            if (IsFileExt(extName, exts))
            {
                type = FileType.Word;
                return type;
            }

            exts = new string[] { "pptx", "pptm", "ppt", "potx", "potm", "pot", "ppsx", "ppsm", "pps", "ppam", "ppa" };
            if (IsFileExt(extName, exts))
            {
                type = FileType.PowerPoint;
                return type;
            }

            exts = new string[] { "png", "tif", "tiff", "gif", "jpg", "jpeg", "jpe", "jfif", "bmp", "pcx" };
            if (IsFileExt(extName, exts))
            {
                type = FileType.Image;
                return type;
            }

            exts = new string[] { "pdf" };
            if (IsFileExt(extName, exts))
            {
                type = FileType.PDF;
                return type;
            }

            exts = new string[] { "wav", "mp3", "wma", "ogg", "ape", "aac" };
            if (IsFileExt(extName, exts))
            {
                type = FileType.Audio;
                return type;
            }

            exts = new string[] { "avi", "mpg", "mlv", "mpe", "mpeg", "mpg", "mp4", "wmv", "rm", "rmvb" };
            if (IsFileExt(extName, exts))
            {
                type = FileType.Video;
                return type;
            }

            exts = new string[] { "zip", "rar", "7z", "cab", "iso" };
            if (IsFileExt(extName, exts))
            {
                type = FileType.Archive;
                return type;
            }

            // Reached only when no list contains the extension, so type is still Unknown.
            return type;
        }
    }
}
