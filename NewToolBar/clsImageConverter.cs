using System.Drawing;

namespace NewToolBar
{
    /// <summary>
    /// Turns a bitmap into the OLE picture that a command bar button's Picture takes.
    /// </summary>
    public class clsImageConverter
    {
        private class clsPicture : stdole.IPictureDisp
        {
            public Image objImage;
        }

        public static stdole.IPictureDisp ImageToIPicture(Image pImage)
        {
            clsPicture objPicture = new clsPicture();
            objPicture.objImage = pImage;
            return objPicture;
        }
    }
}
