// Stand-in for Microsoft.VisualBasic.Compatibility (namespace Microsoft.VisualBasic.Compatibility.VB6):
// Support.ImageToIPictureDisp, which Mono does not have. The picture holds the image it was made from.
using System;
using System.Drawing;

namespace Microsoft.VisualBasic.Compatibility.VB6
{
    public sealed class Support
    {
        public static stdole.IPictureDisp ImageToIPictureDisp(Image img)
        {
            return new PictureDisp(img);
        }
    }

    public class PictureDisp : stdole.IPictureDisp
    {
        public PictureDisp(Image image) { Image = image; }
        public Image Image { get; private set; }
        public int Handle { get { return 0; } }
        public int hPal { get; set; }
        public short Type { get { return 1; } }
        public int Width { get { return Image.Width; } }
        public int Height { get { return Image.Height; } }
        public void Render(int hdc, int x, int y, int cx, int cy, int xSrc, int ySrc, int cxSrc, int cySrc, IntPtr prcWBounds) { }
    }
}
