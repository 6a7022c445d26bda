using System.Drawing;

namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Single source of colors for the custom controls; every property returns the same value each
    /// time.
    /// </summary>
    class Palette
    {
        // Form
        public static Color FORM_BORDER_DEFAULT { get; } = Color.FromArgb(0, 111, 198);
        public static Color FORM_BORDER_INACTIVE { get; } = Color.FromArgb(169, 169, 169);
        public static Color PANEL_BORDER_DEFAULT { get; } = Color.FromArgb(151, 151, 151);

        // Menu
        public static Color MENU_BACKGROUND_DEFAULT { get; } = Color.White;
        public static Color MENU_BACKGROUND_HOVER { get; } = Color.FromArgb(219, 235, 251);
        public static Color MENU_BACKGROUND_DOWN { get; } = Color.FromArgb(178, 213, 246);
        /// <summary>
        /// The selected color equals the pressed color, so a selected menu entry looks like one
        /// held down.
        /// </summary>
        public static Color MENU_BACKGROUND_SELECTED { get; } = Color.FromArgb(178, 213, 246);
        public static Color MENU_FOREGROUND_DEFAULT { get; } = Color.Black;

        // Button
        public static Color BUTTON_BACKGROUND_DEFAULT { get; } = Color.FromArgb(0, 111, 198);
        public static Color BUTTON_BACKGROUND_HOVER { get; } = Color.FromArgb(51, 140, 209);
        public static Color BUTTON_BACKGROUND_DOWN { get; } = Color.FromArgb(0, 89, 158);
        public static Color BUTTON_BACKGROUND_DISABLED { get; } = Color.LightGray;
        public static Color BUTTON_FOREGROUND_DEFAULT { get; } = Color.White;

        // CloseButton
        public static Color BUTTON_BACKGROUND_HOVER_CLOSE { get; } = Color.FromArgb(235, 18, 39);
        public static Color BUTTON_BACKGROUND_DOWN_CLOSE { get; } = Color.FromArgb(241, 112, 122);
        public static Color BUTTON_FOREGROUND_DEFAULT_CLOSE { get; } = Color.White;
    }
}
