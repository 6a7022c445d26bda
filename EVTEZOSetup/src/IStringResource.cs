/*
 * Declares the read-only UI strings an implementation must supply, grouped by name prefix: main
 * window, numbered pages, PAGEER and log pages, registry menu entries, buttons, confirmation
 * dialogs, input placeholders and error messages.
 */
namespace EVTEZOSetup
{
    interface IStringResource
    {
        string MAIN_TITLE { get; }
        string MAIN_VERSION { get; }
        string MAIN_CANCEL_MSG { get; }

        string PAGE00_LABEL_TITLE { get; }
        string PAGE00_LABEL_TEXT { get; }

        /// <summary>
        /// Six step labels, numbered 00 through 05. Adding a step means adding a member here and in
        /// every class that implements this interface.
        /// </summary>
        string PAGE01_STEP00 { get; }
        string PAGE01_STEP01 { get; }
        string PAGE01_STEP02 { get; }
        string PAGE01_STEP03 { get; }
        string PAGE01_STEP04 { get; }
        string PAGE01_STEP05 { get; }

        string PAGE02_LABEL_TITLE { get; }
        string PAGE02_LABEL_TEXT { get; }
        string PAGEER_LABEL_TITLE { get; }
        /// <summary>
        /// The INSTALLED and NETFRAMEWORK_INSTALLED texts are separate from the general ERROR text,
        /// so each condition can show its own message.
        /// </summary>
        string PAGEER_LABEL_INSTALLED { get; }
        string PAGEER_LABEL_ERROR { get; }
        string PAGEER_LABEL_NETFRAMEWORK_INSTALLED { get; }
        string PAGEER_SERVICE_ERROR { get; }
        string PAGEER_REGISTER_SIOH { get; }

        string PAGELOG_LABEL_TITLE { get; }
        string PAGELOG_GUIDE_MSG { get; }
        string REG_MENU_FILE { get; }
        string REG_MENU_FOLDER { get; }

        string BUTTON_INSTALL { get; }
        string BUTTON_CANCEL { get; }
        string BUTTON_CLOSE { get; }
        string BUTTON_YES { get; }
        string BUTTON_NO { get; }
        string BUTTON_LOGIN { get; }

        string CONFIRM_TITLE { get; }
        string CONFIRM_ALERT_MSG { get; }
        /// <summary>
        /// Each CONFIRM message has a _PREV counterpart, so implementers supply the texts in pairs.
        /// </summary>
        string CONFIRM_ALERT_MSG_PREV { get; }
        string CONFIRM_FORM_MSG { get; }
        string CONFIRM_FORM_MSG_PREV { get; }
        string CONFIRM_MSG { get; }
        string CONFIRM_MSG_PREV { get; }
        string CONFIRM_LIST_TITLE { get; }
        string CONFIRM_REBOOT_MSG { get; }

        /// <summary>
        /// The placeholders go with BUTTON_LOGIN and the ERROR_ID and ERROR_PASSWORD texts for the
        /// sign-in inputs.
        /// </summary>
        string PLACEHOLDER_USERID { get; }
        string PLACEHOLDER_PASSWORD { get; }

        string ERROR_CONNECT { get; }
        string ERROR_AUTH { get; }
        string ERROR_PASSWORD { get; }
        string ERROR_ID { get; }
        string ERROR_INITSERVER { get; }

    }
}
