namespace Uninstall
{
    /// <summary>
    /// Text keys of the uninstall window and messages; each implementation supplies one language.
    /// </summary>
    interface IStringResource
    {
        string MAIN_TITLE { get; }
        string MAIN_VERSION { get; }
        string PAGE00_LABEL_TITLE { get; }
        string PAGE00_LABEL_TEXT { get; }

        string PAGE01_STEP00 { get; }
        string PAGE01_STEP01 { get; }
        string PAGE01_STEP02 { get; }
        string PAGE01_STEP03 { get; }
        string PAGE01_STEP04 { get; }

        string PAGE02_LABEL_TITLE { get; }
        string PAGE02_LABEL_TEXT { get; }

        string PAGEER_LABEL_TITLE { get; }
        string PAGEER_LABEL_NOTINSTALLED { get; }
        string PAGEER_LABEL_ERROR { get; }
        string PAGEER_LABEL_NETFRAMEWORK_INSTALLED { get; }
        string PAGEER_SERVICE_ERROR { get; }
        string PAGEER_REGISTER_SIOH { get; }

        string REG_MENU_FILE { get; }
        string REG_MENU_FOLDER { get; }

        string BUTTON_UNINSTALL { get; }
        string BUTTON_CLOSE { get; }
        string BUTTON_YES { get; }
        string BUTTON_NO { get; }

        string CONFIRM_TITLE { get; }
        string CONFIRM_LIST_TITLE { get; }
        string CONFIRM_ALERT_MSG { get; }
        string CONFIRM_FORM_MSG { get; }
        string CONFIRM_MSG { get; }
        string CONFIRM_REBOOT_MSG { get; }
        string ERROR_ACCESS_DENIED { get; }
    }
}
