/*
 * Supplies Korean text for the same IStringResource keys as the English set, and also serves as
 * the fallback for every culture other than en-US. It uses the same lazily created single
 * instance, and keeps MAIN_TITLE in English.
 */
namespace Uninstall
{
    internal class StringResource_ko_KR : IStringResource
    {
        private static StringResource_ko_KR _instance;

        /// <summary>
        /// As in the English set, the instance is built on first read, and the unlocked null check
        /// lets concurrent first reads each create one.
        /// </summary>
        public static StringResource_ko_KR Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StringResource_ko_KR();
                }

                return _instance;
            }
        }

        public string MAIN_TITLE { get; } = "AIP Plus Client Setup";
        public string MAIN_VERSION { get; } = "버전";
        public string PAGE00_LABEL_TITLE { get; } = "Azure Information Protection Plus 클라이언트 제거";
        public string PAGE00_LABEL_TEXT { get; } = "클라이언트를 제거하시려면 암호를 입력해주세요.";

        public string PAGE01_STEP00 { get; } = "설치된 서비스를 제거하는 중 입니다..";
        public string PAGE01_STEP01 { get; } = "아이콘 오버레이 핸들러를 제거합니다..";
        public string PAGE01_STEP02 { get; } = "설치된 응용프로그램을 종료하고 있습니다..";
        public string PAGE01_STEP03 { get; } = "레지스트리 항목을 제거하는 중 입니다..";
        public string PAGE01_STEP04 { get; } = "제거를 완료하고 있습니다..";

        public string PAGE02_LABEL_TITLE { get; } = "Azure Information Protection Plus 클라이언트 제거";
        /// <summary>
        /// This closing instruction quotes the BUTTON_CLOSE text, so renaming that button means
        /// changing this text too.
        /// </summary>
        public string PAGE02_LABEL_TEXT { get; } = "AIP+ 클라이언트 제거가 완료되었습니다.\r\n\r\n마치려면 '닫기' 버튼을 클릭해주세요.";

        public string PAGEER_LABEL_TITLE { get; } = "AIP+ 클라이언트 제거가 중단되었습니다.";
        public string PAGEER_LABEL_NOTINSTALLED { get; } = "AIP+ 클라이언트가 설치되어있지 않습니다.";
        /// <summary>
        /// This keeps the {0} placeholder of the English text, so both sets are formatted the same
        /// way, and a translation change must leave it in place.
        /// </summary>
        public string PAGEER_LABEL_ERROR { get; } = "설치 중 오류가 발생했습니다.\r\n\r\n\r\n오류 내용:\r\n\r\n{0}";
        public string PAGEER_LABEL_NETFRAMEWORK_INSTALLED { get; } = ".NET Framework 4.5가 설치되어 있지 않습니다.\r\n\r\n.NET Framework 4.5이상 버전을 설치 후 다시 시도해주세요.";
        /// <summary>
        /// The placeholder moves to the start of the sentence to fit Korean word order, and the
        /// same single argument fills it.
        /// </summary>
        public string PAGEER_SERVICE_ERROR { get; } = "{0} 서비스를 제거하는 도중 오류가 발생했습니다.";
        public string PAGEER_REGISTER_SIOH { get; } = "ShellIconOverlayHandler 를 제거하는 도중 오류가 발생했습니다.";

        public string REG_MENU_FILE { get; } = "문서전환(DRM->AIP) 신청";
        public string REG_MENU_FOLDER { get; } = "AIP 파일 검사";

        public string BUTTON_UNINSTALL { get; } = "제거";
        public string BUTTON_CLOSE { get; } = "닫기";
        public string BUTTON_YES { get; } = "예";
        public string BUTTON_NO { get; } = "아니오";

        public string CONFIRM_TITLE { get; } = "Windows 탐색기 재시작 확인";
        public string CONFIRM_LIST_TITLE { get; } = "[열려있는 폴더 목록]";
        public string CONFIRM_ALERT_MSG { get; } = "패키지를 완전히 제거하기 위해 Windows 탐색기의 재시작이 필요합니다. 계속 진행 하시겠습니까?";
        public string CONFIRM_FORM_MSG { get; } = "패키지를 완전히 제거하기 위해 Windows 탐색기의 재시작이 필요합니다.\r\n\r\nWindows Explorer가 재시작 되면 열려있는 폴더가 모두 닫힙니다.";
        public string CONFIRM_MSG { get; } = "계속 진행 하시겠습니까?";
        public string CONFIRM_REBOOT_MSG { get; } = "완료되지 않은 작업은 재부팅 후 적용됩니다.";
        public string ERROR_ACCESS_DENIED { get; } = "액세스가 거부되었습니다.";
    }
}
