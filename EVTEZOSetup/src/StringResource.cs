/*
 * Holds the setup UI's text in two languages. The factory maps a culture name to a lazily created
 * singleton: Korean for "ko-KR" and for any name it does not recognize, English only for "en-US".
 * Both classes implement IStringResource with getter-only properties of the same names, fixed when
 * the instance is built. Several strings carry a {0} placeholder that has to be filled before
 * display, and "\r\n\r\n" pairs put blank lines between paragraphs in labels.
 */
using System;
using System.Collections.Generic;

namespace EVTEZOSetup
{
    /// <summary>
    /// Sealed and used only through its static methods.
    /// </summary>
    internal sealed class StringResourceFactory
    {
        public static IStringResource GetStringResource() 
        {
            // Uses the current thread's UI culture. Under "en-GB", for example, the name is not an
            // exact match for "en-US", so the Korean set is returned.
            return GetStringResource(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
        }

        public static IStringResource GetStringResource(String cultureName)
        {
            // An exact, case-sensitive string switch: "en-us", "en" or a null name all reach the
            // default branch and get Korean.
            switch (cultureName)
            {
                case "ko-KR":
                    {
                        return StringResource_ko_KR.Instance;
                    }
                case "en-US":
                    {
                        return StringResource_en_US.Instance;
                    }
                default:
                    {
                        return StringResource_ko_KR.Instance;
                    }
            }
        }
    }

    internal class StringResource_en_US : IStringResource
    {
        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static StringResource_en_US _instance;

        //string resource
        public static StringResource_en_US Instance
        {
            // Builds the instance on first access and then returns the same object on every later
            // call.
            get
            {
                if (_instance == null)
                {
                    _instance = new StringResource_en_US();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Getter-only auto-properties with initializers are assigned once, when the singleton is
        /// constructed, and cannot change afterwards.
        /// </summary>
        public String MAIN_TITLE
        {
            get;
        } = "AIP Plus Client Setup";

        public String MAIN_VERSION
        {
            get;
        } = "Version";

        public String MAIN_CANCEL_MSG
        {
            get;
        } = "Are you sure to cancel the installation?";

        /// <summary>
        /// The start page and the finish page use the same title text.
        /// </summary>
        public String PAGE00_LABEL_TITLE
        {
            get;
        } = "Azure Information Protection Plus Client Setup";

        public String PAGE00_LABEL_TEXT
        {
            get;
        } = "This will install AIP+ client on your computer.\r\n\r\nClick Install to continue, or Cancel to exit Setup.";

        /// <summary>
        /// The STEP strings are numbered 00 to 05. STEP01 is the rollback message after a failure,
        /// not a stage in the normal forward sequence.
        /// </summary>
        public String PAGE01_STEP00
        {
            get;
        } = "Removing previously installed packages..";

        public String PAGE01_STEP01
        {
            get;
        } = "Installation failed. Rolling back changes...";

        public String PAGE01_STEP02
        {
            get;
        } = "Extracting package for installation..";

        public String PAGE01_STEP03
        {
            get;
        } = "Setting registry entries..";

        public String PAGE01_STEP04
        {
            get;
        } = "Installing services..";

        public String PAGE01_STEP05
        {
            get;
        } = "Finalizing installation..";

        public String PAGE02_LABEL_TITLE
        {
            get;
        } = "Azure Information Protection Plus Client Setup";

        public String PAGE02_LABEL_TEXT
        {
            get;
        } = "AIP+ client has been successfully installed.\r\n\r\nClick Close to exit.";

        public String PAGEER_LABEL_TITLE
        {
            get;
        } = "Installation has been interrupted.";

        /// <summary>
        /// The {0} sits directly after the product name with no space, so any separator must come
        /// with the argument: " 2.0" gives "Client 2.0 is".
        /// </summary>
        public String PAGEER_LABEL_INSTALLED
        {
            get;
        } = "The product AIP+ Client{0} is already installed on this machine.\r\n\r\nPlease first uninstall it to be able to install AIP+ Client.";

        /// <summary>
        /// Three "\r\n" in a row leave two empty lines before the heading, and {0} is filled with
        /// the error text at the end.
        /// </summary>
        public String PAGEER_LABEL_ERROR
        {
            get;
        } = "The installation of AIP+ Client has not been completed successfully.\r\n\r\n\r\nInstall error:\r\n\r\n{0}";

        public String PAGEER_LABEL_NETFRAMEWORK_INSTALLED
        {
            get;
        } = ".NET Framework 4.5 is not installed.\r\n\r\nPlease install NET Framework 4.5 or higher and try again.";

        /// <summary>
        /// The {0} must be supplied with a name to complete the sentence; unformatted, the braces
        /// would show literally.
        /// </summary>
        public String PAGEER_SERVICE_ERROR
        {
            get;
        } = "An error occurred while installing the {0}.";

        public String PAGEER_REGISTER_SIOH
        {
            get;
        } = "An error occurred while registering ShellIconOverlayHandler.";

        public String PAGELOG_LABEL_TITLE
        {
            get;
        } = "Sign in";

        public String PAGELOG_GUIDE_MSG
        {
            get;
        } = "Sign in with your Azure AD account.";

        public String REG_MENU_FILE
        {
            get;
        } = "Convert(DRM->AIP) to approval";

        public String REG_MENU_FOLDER
        {
            get;
        } = "Scan with AIP+";

        public String BUTTON_INSTALL
        {
            get;
        } = "Install";

        public String BUTTON_CANCEL
        {
            get;
        } = "Cancel";

        public String BUTTON_CLOSE
        {
            get;
        } = "Close";

        public String BUTTON_YES
        {
            get;
        } = "Yes";

        public String BUTTON_NO
        {
            get;
        } = "No";

        public String BUTTON_LOGIN
        {
            get;
        } = "Sign in";

        /// <summary>
        /// The plain CONFIRM texts ask for an Explorer restart to finish installing. The _PREV
        /// variants ask for one before replacing an earlier version.
        /// </summary>
        public String CONFIRM_TITLE
        {
            get;
        } = "Confirm restarting Windows Explorer";

        public String CONFIRM_ALERT_MSG
        {
            get;
        } = "You must restart Windows Explorer to complete the installation. Do you want to restart now?";

        public String CONFIRM_ALERT_MSG_PREV
        {
            get;
        } = "You must restart Windows Explorer to install a new version. Would you like to proceed?";

        public String CONFIRM_FORM_MSG
        {
            get;
        } = "You must restart Windows Explorer to complete the installation.\r\n\r\nWhen Windows Explorer restarts, all open folders are closed.";

        public String CONFIRM_FORM_MSG_PREV
        {
            get;
        } = "You must restart Windows Explorer to install a new version.\r\n\r\nWhen Windows Explorer restarts, all open folders are closed.";

        public String CONFIRM_MSG
        {
            get;
        } = "Do you want to restart now?";

        public String CONFIRM_MSG_PREV
        {
            get;
        } = "Would you like to proceed?";

        /// <summary>
        /// A heading shown above a list; it holds no placeholder, so the list itself has to be
        /// added separately.
        /// </summary>
        public String CONFIRM_LIST_TITLE
        {
            get;
        } = "[List of open folders]";

        public String CONFIRM_REBOOT_MSG
        {
            get;
        } = "Uncompleted tasks take effect after reboot.";

        /// <summary>
        /// The example address is sample hint text for an empty user-ID box, not a real account.
        /// </summary>
        public String PLACEHOLDER_USERID
        {
            get;
        } = "user@domain.com";

        public String PLACEHOLDER_PASSWORD
        {
            get;
        } = "Password";

        public String ERROR_CONNECT
        {
            get;
        } = "Unable to connect to the logon server.";

        public String ERROR_AUTH
        {
            get;
        } = "Invalid ID or password.";

        public String ERROR_PASSWORD
        {
            get;
        } = "Please enter your password.";

        public String ERROR_ID
        {
            get;
        } = "Please enter a valid email address.";

        public String ERROR_INITSERVER
        {
            get;
        } = "Failed to look up Policy Server information.";
    }


    /// <summary>
    /// Mirrors the English set property for property and is also the factory's fallback, so it must
    /// define every member IStringResource requires.
    /// </summary>
    internal class StringResource_ko_KR : IStringResource
    {
        private static StringResource_ko_KR _instance;

        //string resource
        public static StringResource_ko_KR Instance
        {
            // Same lazy creation as the English set: one instance, made on first read and reused.
            get
            {
                if (_instance == null)
                {
                    _instance = new StringResource_ko_KR();
                }

                return _instance;
            }
        }

        public String MAIN_TITLE
        {
            get;
        } = "AIP Plus Client Setup";

        public String MAIN_VERSION
        {
            get;
        } = "버전";

        public String MAIN_CANCEL_MSG
        {
            get;
        } = "AIP Plus Client 설치를 취소하시겠습니까?";

        public String PAGE00_LABEL_TITLE
        {
            get;
        } = "Azure Information Protection Plus 클라이언트 설치";

        public String PAGE00_LABEL_TEXT
        {
            get;
        } = "컴퓨터에 AIP+ 클라이언트를 설치합니다.\r\n\r\n계속 하시려면 '설치' 버튼을 클릭해주세요.";

        public String PAGE01_STEP00
        {
            get;
        } = "이전에 설치된 패키지를 제거하는 중 입니다..";

        public String PAGE01_STEP01
        {
            get;
        } = "설치하지 못했습니다. 변경 내용 롤백하는 중..";

        public String PAGE01_STEP02
        {
            get;
        } = "설치 패키지를 추출하는 중 입니다..";

        public String PAGE01_STEP03
        {
            get;
        } = "레지스트리 항목을 설정하는 중 입니다..";

        public String PAGE01_STEP04
        {
            get;
        } = "서비스를 설치하는 중 입니다..";

        public String PAGE01_STEP05
        {
            get;
        } = "설치를 완료하고 있습니다..";

        public String PAGE02_LABEL_TITLE
        {
            get;
        } = "Azure Information Protection Plus 클라이언트 설치";

        public String PAGE02_LABEL_TEXT
        {
            get;
        } = "AIP+ 클라이언트 설치가 완료되었습니다.\r\n\r\n설치를 마치려면 '닫기' 버튼을 클릭해주세요.";

        public String PAGEER_LABEL_TITLE
        {
            get;
        } = "AIP+ 클라이언트 설치가 중단되었습니다.";

        public String PAGEER_LABEL_INSTALLED
        {
            // As in English, {0} follows the product name directly, so the same argument fits both
            // languages.
            get;
        } = "AIP+ 클라이언트{0} 가 이미 설치되어 있습니다.\r\n\r\n다시 설치하시려면 먼저 프로그램을 제거 후 다시 시도해주세요.";

        public String PAGEER_LABEL_ERROR
        {
            get;
        } = "설치 중 오류가 발생했습니다.\r\n\r\n\r\n오류 내용:\r\n\r\n{0}";

        public String PAGEER_LABEL_NETFRAMEWORK_INSTALLED
        {
            get;
        } = ".NET Framework 4.5가 설치되어 있지 않습니다.\r\n\r\n.NET Framework 4.5이상 버전을 설치 후 다시 시도해주세요.";

        /// <summary>
        /// Here {0} opens the sentence while the English text puts it mid-sentence. The argument
        /// must read correctly in either position.
        /// </summary>
        public String PAGEER_SERVICE_ERROR
        {
            get;
        } = "{0} 서비스를 설치하는 도중 오류가 발생했습니다.";

        public String PAGEER_REGISTER_SIOH
        {
            get;
        } = "ShellIconOverlayHandler 를 등록하는 도중 오류가 발생했습니다.";

        public String PAGELOG_LABEL_TITLE
        {
            get;
        } = "사용자 로그인";

        public String PAGELOG_GUIDE_MSG
        {
            get;
        } = "Azure AD 계정으로 로그온 해주세요.";

        public String REG_MENU_FILE
        {
            get;
        } = "문서전환(DRM->AIP) 신청";

        public String REG_MENU_FOLDER
        {
            get;
        } = "AIP 파일 검사";

        public String BUTTON_INSTALL
        {
            get;
        } = "설치";

        public String BUTTON_CANCEL
        {
            get;
        } = "취소";

        public String BUTTON_CLOSE
        {
            get;
        } = "닫기";

        public String BUTTON_YES
        {
            get;
        } = "예";

        public String BUTTON_NO
        {
            get;
        } = "아니오";

        public String BUTTON_LOGIN
        {
            get;
        } = "로그인";

        public String CONFIRM_TITLE
        {
            get;
        } = "Windows 탐색기 재시작 확인";

        public String CONFIRM_ALERT_MSG
        {
            get;
        } = "설치를 완전히 끝마치려면 Windows 탐색기의 재시작이 필요합니다. 지금 재시작 하시겠습니까?";

        public String CONFIRM_ALERT_MSG_PREV
        {
            // Only this initializer is written without a space after "=", which makes no
            // difference to the value.
            get;
        } ="이전 버전을 제거하고 새 버전을 설치하기 위해 Windows 탐색기의 재시작이 필요합니다. 계속 진행 하시겠습니까?";

        public String CONFIRM_FORM_MSG
        {
            get;
        } = "설치를 완전히 끝마치려면 Windows 탐색기의 재시작이 필요합니다.\r\n\r\nWindows Explorer가 재시작 되면 열려있는 폴더가 모두 닫힙니다.";

        public String CONFIRM_FORM_MSG_PREV
        {
            get;
        } = "이전 버전을 제거하고 새 버전을 설치하기 위해 Windows Explorer의 재시작이 필요합니다.\r\n\r\nWindows Explorer가 재시작 되면 열려있는 폴더가 모두 닫힙니다.";

        public String CONFIRM_MSG
        {
            get;
        } = "지금 재시작 하시겠습니까?";

        public String CONFIRM_MSG_PREV
        {
            get;
        } = "계속 진행 하시겠습니까?";

        public String CONFIRM_LIST_TITLE
        {
            get;
        } = "[열려있는 폴더 목록]";

        public String CONFIRM_REBOOT_MSG
        {
            get;
        } = "완료되지 않은 작업은 재부팅 후 적용됩니다.";

        /// <summary>
        /// The placeholder hints are identical to the English set, so they are not localized.
        /// </summary>
        public String PLACEHOLDER_USERID
        {
            get;
        } = "user@domain.com";

        public String PLACEHOLDER_PASSWORD
        {
            get;
        } = "Password";

        public String ERROR_CONNECT
        {
            get;
        } = "로그온 서버에 접속할 수 없습니다.";

        public String ERROR_AUTH
        {
            get;
        } = "아이디 또는 암호가 올바르지 않습니다.";

        public String ERROR_PASSWORD
        {
            get;
        } = "암호를 입력해주세요.";

        public String ERROR_ID
        {
            get;
        } = "입력한 계정이 올바른 이메일 주소가 아닙니다.";

        /// <summary>
        /// The last member of the Korean set, matching ERROR_INITSERVER in the English set; adding
        /// a string means adding it to both classes.
        /// </summary>
        public String ERROR_INITSERVER
        {
            get;
        } = "정책 서버 정보를 조회하는데 실패 했습니다.";
    }
}
