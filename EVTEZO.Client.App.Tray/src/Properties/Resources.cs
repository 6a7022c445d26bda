using System.Drawing;

namespace EVTEZO.Client.App.Tray.Properties
{
    /// <summary>
    /// The pop-up's icon art can't be had: AppIconImage is a blank 32x32 placeholder.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap AppIconImage
        {
            get
            {
                return new Bitmap(32, 32);
            }
        }
    }
}
