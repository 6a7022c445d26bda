/*
 * Supplies one shared, read-only set of Korean display strings through the IStringResource
 * interface. Callers normally reach it through Instance, which builds the object on first use and
 * returns that same object afterward. Every string is a get-only auto-property filled by its
 * initializer, so no value changes after construction. Strings that contain {0} are format
 * patterns and need exactly one argument when formatted; the rest are shown as they stand.
 */
namespace EVTEZO.Client.App.UI
{
	/// <summary>
	/// Korean UI strings and the fallback for cultures other than en-US; the property names must
	/// stay in step with StringResource_en_US.
	/// </summary>
	internal class StringResource_ko_KR : IStringResource
	{
		/// <summary>
		/// Backing field for Instance; it stays null until Instance is first read, and nothing else
		/// assigns it.
		/// </summary>
		private static StringResource_ko_KR _instance;

		/// <summary>
		/// The first read creates and stores the object, and later reads return the stored one.
		/// </summary>
		public static StringResource_ko_KR Instance
		{
			get
			{
				// Lazily created without a lock; a duplicate from concurrent first calls holds the
				// same strings.
				if ( _instance == null )
				{
					_instance = new StringResource_ko_KR();
				}

				return _instance;
			}
		}

		/// <summary>
		/// Public, so code can still build separate instances beside the shared one; each holds
		/// identical text because the constructor sets nothing.
		/// </summary>
		public StringResource_ko_KR()
		{

		}
		
		//MAIN
		public string MAIN_FORM_TEXT { get; } = "Azure Information Protection Plus";
		public string MAIN_FORM_TITLE { get; } = "Azure Information Protection Plus - PC Scanner";
		public string MAIN_FORM_VERSION { get; } = "버전";
		public string MAIN_MENU_SCAN { get; } = "파일 검사";
		public string MAIN_MENU_REPORT { get; } = "보고서";
		public string MAIN_MENU_APPROVAL { get; } = "반출신청";
		public string MAIN_MENU_ABOUT { get; } = "정보";
		public string MAIN_ALERT_AUTH { get; } = "인증정보를 확인할 수 없습니다.";

		//SCAN
		public string SCAN_FASTSCAN { get; } = "빠른 검사";
		public string SCAN_FASTSCAN_DESC { get; } = "이전 검사 이후 생성 또는 변경된 파일을 검사합니다.";
		public string SCAN_FULLSCAN { get; } = "전체 검사";
		public string SCAN_FULLSCAN_DESC { get; } = "하드 디스크에서 모든 대상 파일을 검사합니다. 이 검사에는 1시간 이상 걸릴 수 있습니다.";
		public string SCAN_CUSTOMSCAN { get; } = "사용자 지정 검사";
		public string SCAN_CUSTOMSCAN_DESC { get; } = "검사할 위치를 직접 지정합니다.";
		public string SCAN_FOLDERDIAG_TITLE { get; } = "대상 폴더 선택";
		public string SCAN_BUTTON_STARTSCAN { get; } = "검사 시작";
		public string SCAN_BUTTON_VIEWREPORT { get; } = "보고서 보기";
		public string SCAN_BUTTON_PROGRESS { get; } = "검사중..";
		public string SCAN_BUTTON_ERROR { get; } = "확인";
		public string SCAN_LASTSCAN { get; } = "마지막 검사";
		public string SCAN_SCANRESULT { get; } = "처리 결과";
		public string SCAN_SCANDATE { get; } = "검사 시간";
		public string SCAN_SCANTYPE { get; } = "검사 유형";
		public string SCAN_SCANNEDFILES { get; } = "검사 파일 수량";
		public string SCAN_DRMFILES { get; } = "DRM 파일";
		public string SCAN_ERROR_TITLE { get; } = "오류";
		/// <summary>
		/// The {0} placeholder takes the error detail, as in the English text.
		/// </summary>
		public string SCAN_ERROR_CONNECTION { get; } = "서비스에 연결할 수 없습니다.\r\n{0}";
		/// <summary>
		/// Like SCAN_ERROR_CONNECTION, this pattern puts a line break before the {0} detail, so it
		/// has to go through string.Format with one argument.
		/// </summary>
		public string SCAN_ERROR_START { get; } = "검사를 시작할 수 없습니다.\r\n{0}";
		public string SCAN_ERROR_MSG_TEMP { get; } = "일시적인 오류가 발생했습니다. 잠시후 다시 시도해주세요.";
		public string SCAN_ERROR_MSG_RUNNING { get; } = "검사가 이미 실행 중 입니다.";
		public string SCAN_ERROR_MSG_TARGET { get; } = "먼저 대상 폴더를 선택해주세요.";
		/// <summary>
		/// The {0} placeholder takes the file count, as in the English text.
		/// </summary>
		public string SCAN_NOTIFY_COUNT { get; } = "{0}개 파일 감지됨";
		public string SCAN_NOTIFY_SLEEP { get; } = "검사를 완료하는 중 입니다...";
		public string SCAN_NOTIFY_STOPPING { get; } = "검사를 중지하는 중 입니다...";
		public string SCAN_CONFIRM_STOP { get; } = "현재 진행중인 검사를 중지하시겠습니까?";

		//REPORT
		public string REPORT_EMPTYLIST { get; } = "검사 이력 없음";
		/// <summary>
		/// REPORT_SCANDATE and REPORT_SCANTYPE hold the same text as SCAN_SCANDATE and
		/// SCAN_SCANTYPE but are separate properties, so the report and scan screens can be
		/// reworded independently.
		/// </summary>
		public string REPORT_SCANDATE { get; } = "검사 시간";
		public string REPORT_SCANSUMMARY { get; } = "검사 결과 요약";
		public string REPORT_SCANTYPE { get; } = "검사 유형";
		public string REPORT_DEFAULTLABEL { get; } = "기본 레이블";
		/// <summary>
		/// REPORT_EMPTYLABEL and REPORT_FILTER_EMPTY share this text while remaining separate keys.
		/// </summary>
		public string REPORT_EMPTYLABEL { get; } = "없음";
		public string REPORT_FILECOUNT { get; } = "대상 파일 수량";
		public string REPORT_FILECOUNT_DRM { get; } = "DRM 파일 수량";
		public string REPORT_RESULT_DRM { get; } = "DRM 해제";
		public string REPORT_RESULT_OK { get; } = "분류 및 보호 성공";
		public string REPORT_RESULT_FAIL { get; } = "실패";
		public string REPORT_RESULT_PENDING { get; } = "보류";
		public string REPORT_GRID_FILENAME { get; } = "파일 명";
		public string REPORT_GRID_FILEPATH { get; } = "파일 경로";
		public string REPORT_GRID_FILESIZE { get; } = "파일 크기";
		public string REPORT_GRID_LABEL_B { get; } = "이전 레이블";
		public string REPORT_GRID_LABEL_A { get; } = "변경 레이블";
		public string REPORT_GRID_DRM_B { get; } = "이전 DRM";
		public string REPORT_GRID_DRM_A { get; } = "DRM";
		public string REPORT_GRID_PROTECT_B { get; } = "이전 보호";
		public string REPORT_GRID_PROTECT_A { get; } = "보호";
		public string REPORT_GRID_RESULT { get; } = "결과";
		public string REPORT_GRID_REMARK { get; } = "비고";
		public string REPORT_FILTER_TITLE { get; } = "결과 상세 필터";
		public string REPORT_FILTER_EMPTY { get; } = "없음";
		public string REPORT_FILTER_ALL { get; } = "전체";
		public string REPORT_FILTER_APPLY { get; } = "필터적용";
		public string REPORT_YES { get; } = "예";
		public string REPORT_NO { get; } = "아니오";
		/// <summary>
		/// REPORT_FAIL and REPORT_PENDING repeat the text of REPORT_RESULT_FAIL and
		/// REPORT_RESULT_PENDING; editing one of a pair leaves the other unchanged.
		/// </summary>
		public string REPORT_SUCCESS { get; } = "성공";
		public string REPORT_FAIL { get; } = "실패";
		public string REPORT_PENDING { get; } = "보류";
	}
}
