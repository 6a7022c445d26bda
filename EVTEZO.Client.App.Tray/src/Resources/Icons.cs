using System.Drawing;

namespace EVTEZO.Client.App.Tray.Resources
{
    /// <summary>
    /// The product's icon art can't be had: AppIcon is a placeholder, a plain 16x16 square
    /// (AppIcon.ico, embedded beside this file).
    /// </summary>
    internal class Icons
    {
        internal static Icon AppIcon
        {
            get
            {
                using (var stream = typeof(Icons).Assembly.GetManifestResourceStream("EVTEZO.Client.App.Tray.Resources.AppIcon.ico"))
                {
                    return new Icon(stream);
                }
            }
        }
    }
}
