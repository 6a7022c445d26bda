/*
 * Localizable text for the tray icon's tooltip and menu items and for the file and folder
 * context-menu entries.
 */
namespace EVTEZO.Client.Common
{
    interface IStringResource
    {
        string TRAY_TOOLTIP_TEXT { get; }
        string TRAY_MENU_OPEN { get; }
        string TRAY_MENU_REPORT { get; }
        string TRAY_MENU_CHECK_FOR_UPDATE { get; }
        string TRAY_MENU_EXIT { get; }

        string REG_MENU_FILE { get; }
        string REG_MENU_FOLDER { get; }
    }
}
