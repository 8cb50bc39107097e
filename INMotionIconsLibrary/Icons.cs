/*
 * Loads a bitmap embedded in this library's assembly by its full manifest resource name.
 */
using System.Drawing;

namespace INMotionIconsLibrary
{
    //The add-in's bitmaps, embedded as INMotionIconsLibrary.<name>.bmp
    public class Icons
    {
        public static Bitmap GetBMPByResourceName(string _resourceName)
        {
            return new Bitmap(typeof(Icons).Assembly.GetManifestResourceStream(_resourceName));
        }
    }
}
