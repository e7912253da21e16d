using System;
using System.Windows.Forms;
using System.Drawing;

namespace JaltaFen.ShareRibbon
{
    /// <summary>
    /// 图片转换器
    /// </summary>
    sealed class PictureConverter : AxHost
    {
        /// <summary>
        /// Never instantiated. Deriving from AxHost gives access to its protected static picture
        /// conversion methods.
        /// </summary>
        private PictureConverter() : base(String.Empty) {}     

        /// <summary>  
        ///  Convert a System.Drawing.Image to stdole.IPictureDisp with GAC.  
        /// </summary>  
        public static stdole.IPictureDisp ImageToPictureDisp(Image image)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }

        /// <summary>  
        /// Convert a System.Drawing.Icon to stdole.IPictureDisp with GAC.  
        /// </summary>  
        public static stdole.IPictureDisp IconToPictureDisp(Icon icon)
        {
            // Icons go through a bitmap so that only the Image conversion is needed.
            return ImageToPictureDisp(icon.ToBitmap());
        }

        /// <summary>  
        /// Convert a stdole.IPictureDisp to  System.Drawing.Image with GAC.  
        /// </summary>  
        public static Image PictureDispToImage(stdole.IPictureDisp picture)
        {
            return GetPictureFromIPicture(picture);
        }
    }
}
