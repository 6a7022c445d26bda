/*
 * Fixed colors for the toast and its close button, exposed as static get-only properties holding
 * opaque gray values. The three button background entries share one value, so the close button's
 * background stays the same in every state and only the X color changes.
 */
using System.Drawing;

namespace EVTEZO.Client.App.Tray.UIControls
{
    internal class Palette
    {
        public static Color MESSAGE_TITLE_FOREGROUND { get; } = Color.FromArgb(0xfb, 0xfb, 0xfb);
        public static Color MESSAGE_CONTENT_FOREGROUND { get; } = Color.FromArgb(0x8e, 0x8e, 0x8e);
        public static Color BUTTON_BACKGROUND_DEFAULT { get; } = Color.FromArgb(0x25, 0x25, 0x26);
        public static Color BUTTON_BACKGROUND_HOVER { get; } = Color.FromArgb(0x25, 0x25, 0x26);
        public static Color BUTTON_BACKGROUND_DOWN { get; } = Color.FromArgb(0x25, 0x25, 0x26);
        public static Color BUTTON_FOREGROUND_DEFAULT { get; } = Color.FromArgb(0xad, 0xad, 0xad);
        public static Color BUTTON_FOREGROUND_HOVER { get; } = Color.FromArgb(0xe7, 0xe7, 0xe7);
        public static Color BUTTON_FOREGROUND_DOWN { get; } = Color.FromArgb(0xc9, 0xc9, 0xc9);
    }
}
