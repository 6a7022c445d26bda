using System.Drawing;

namespace EVTEZO.Client.App.UI.Properties
{
    /// <summary>
    /// The product's art is not part of the sources: each image is a blank placeholder of the size
    /// the window gives it (menu images fill the 50 x 40 collapsed menu button).
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap TitleIcon => new Bitmap(18, 23);

        internal static Bitmap MenuScan => new Bitmap(50, 40);

        internal static Bitmap MenuReport => new Bitmap(50, 40);

        internal static Bitmap MenuApproval => new Bitmap(50, 40);

        internal static Bitmap MenuSetting => new Bitmap(50, 40);
    }
}
