/*
 * Supplies the English text for each screen of the uninstaller through IStringResource: the
 * password page, the progress steps, the finished page, the error pages, the buttons and the
 * Explorer-restart confirmation. A single instance is created on the first access to Instance and
 * reused afterwards. All values are fixed at construction by get-only auto-properties, so the
 * object carries no changing state.
 */
namespace Uninstall
{
    internal class StringResource_en_US : IStringResource
    {
        private static StringResource_en_US _instance;

        /// <summary>
        /// The instance is built on first read rather than at type load. The null check takes no
        /// lock, so concurrent first reads may each construct an instance before one is kept.
        /// </summary>
        public static StringResource_en_US Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StringResource_en_US();
                }

                return _instance;
            }
        }

        public string MAIN_TITLE { get; } = "AIP Plus Client Setup";
        public string MAIN_VERSION { get; } = "Version";
        public string PAGE00_LABEL_TITLE { get; } = "Azure Information Protection Plus Client Uninstall";
        public string PAGE00_LABEL_TEXT { get; } = "Please enter the password to uninstall the client.";

        public string PAGE01_STEP00 { get; } = "Removing installed service..";
        public string PAGE01_STEP01 { get; } = "Removing icon overlay handler...";
        public string PAGE01_STEP02 { get; } = "Shutting down installed application..";
        public string PAGE01_STEP03 { get; } = "Removing registry entries..";
        public string PAGE01_STEP04 { get; } = "Finalizing uninstallation..";

        public string PAGE02_LABEL_TITLE { get; } = "Azure Information Protection Plus Client Uninstall";
        /// <summary>
        /// Paragraphs are separated by CRLF pairs, which labels and message boxes show as blank
        /// lines.
        /// </summary>
        public string PAGE02_LABEL_TEXT { get; } = "AIP+ client has been successfully uninstalled.\r\n\r\nClick Close to exit.";

        public string PAGEER_LABEL_TITLE { get; } = "Uninstallation has been interrupted.";
        public string PAGEER_LABEL_NOTINSTALLED { get; } = "The product AIP+ Client is not installed on this machine.";
        /// <summary>
        /// {0} is a composite-format placeholder, so this text must go through string.Format, and
        /// any literal brace added here would need doubling.
        /// </summary>
        public string PAGEER_LABEL_ERROR { get; } = "AIP + client uninstallation did not complete successfully.\r\n\r\n\r\nInstall error:\r\n\r\n{0}";
        public string PAGEER_LABEL_NETFRAMEWORK_INSTALLED { get; } = ".NET Framework 4.5 is not installed.\r\n\r\nPlease install NET Framework 4.5 or higher and try again.";
        public string PAGEER_SERVICE_ERROR { get; } = "An error occurred while uninstalling the {0}.";
        public string PAGEER_REGISTER_SIOH { get; } = "An error occurred while unregistering ShellIconOverlayHandler.";

        /// <summary>
        /// Context menu captions, the texts the service registers; the uninstall removes the menu
        /// entries by their key, not by these texts.
        /// </summary>
        public string REG_MENU_FILE { get; } = "Convert(DRM->AIP) to approval";
        public string REG_MENU_FOLDER { get; } = "Scan with AIP+";

        public string BUTTON_UNINSTALL { get; } = "Uninstall";
        public string BUTTON_CLOSE { get; } = "Close";
        public string BUTTON_YES { get; } = "Yes";
        public string BUTTON_NO { get; } = "No";

        /// <summary>
        /// The ALERT text holds the whole question in one sentence, while FORM_MSG and MSG split
        /// the same message into an explanation and a separate question.
        /// </summary>
        public string CONFIRM_TITLE { get; } = "Confirm restarting Windows Explorer";
        public string CONFIRM_LIST_TITLE { get; } = "[List of open folders]";
        public string CONFIRM_ALERT_MSG { get; } = "You must restart Windows Explorer to completely remove the package. Would you like to proceed?";
        public string CONFIRM_FORM_MSG { get; } = "You must restart Windows Explorer to completely remove the package.\r\n\r\nWhen Windows Explorer restarts, all open folders are closed.";
        public string CONFIRM_MSG { get; } = "Would you like to proceed?";
        public string CONFIRM_REBOOT_MSG { get; } = "Uncompleted tasks take effect after reboot.";
        public string ERROR_ACCESS_DENIED { get; } = "Access denied.";
    }
}
