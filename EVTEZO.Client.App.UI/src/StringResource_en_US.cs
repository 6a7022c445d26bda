/*
 * English text for the scanner window's title, menus, scan screen, error messages and report grid,
 * exposed as read-only properties of IStringResource. One shared object is handed out through
 * Instance and created on first use. Every value is a fixed initializer, so any object of this
 * class returns the same text. Strings holding {0} are templates that need a value filled in, not
 * finished text.
 */
namespace EVTEZO.Client.App.UI
{
	using System;

	/// <summary>
	/// English UI strings; each property has a Korean counterpart with the same name in
	/// StringResource_ko_KR.
	/// </summary>
	internal class StringResource_en_US : IStringResource
	{
		/// <summary>
		/// Holds the object Instance returns; it stays null until Instance is first read.
		/// </summary>
		private static StringResource_en_US _instance;

		public static StringResource_en_US Instance
		{
			get
			{
				// Created lazily without a lock, so concurrent first calls may build more than one
				// object; the strings are the same either way.
				if ( _instance == null )
				{
					_instance = new StringResource_en_US();
				}

				return _instance;
			}
		}

		/// <summary>
		/// Public, so code can also build its own object besides the shared one; it has nothing to
		/// set because every property has an initializer.
		/// </summary>
		public StringResource_en_US()
		{

		}

		//MAIN
		public string MAIN_FORM_TEXT { get; } = "Azure Information Protection Plus";
		/// <summary>
		/// Longer form of MAIN_FORM_TEXT, with a suffix naming the PC scanner.
		/// </summary>
		public string MAIN_FORM_TITLE { get; } = "Azure Information Protection Plus - PC Scanner";
		public string MAIN_FORM_VERSION { get; } = "Version";
		public string MAIN_MENU_SCAN { get; } = "Scan Files";
		public string MAIN_MENU_REPORT { get; } = "Report";
		public string MAIN_MENU_APPROVAL { get; } = "Send to external";
		public string MAIN_MENU_ABOUT { get; } = "About";
		public string MAIN_ALERT_AUTH { get; } = "Authentication failed.";
		
		//SCAN
		public string SCAN_FASTSCAN { get; } = "Quick Scan";
		public string SCAN_FASTSCAN_DESC { get; } = "Scan files that have been created or changed since the previous scan.";
		public string SCAN_FULLSCAN { get; } = "Full Scan";
		public string SCAN_FULLSCAN_DESC { get; } = "Scan all target files on your hard disk. This is may take more than an hour.";
		public string SCAN_CUSTOMSCAN { get; } = "Custom Scan";
		public string SCAN_CUSTOMSCAN_DESC { get; } = "Specify where you want to scan directly.";
		public string SCAN_FOLDERDIAG_TITLE { get; } = "Select target folder";
		public string SCAN_BUTTON_STARTSCAN { get; } = "Start Scan";
		public string SCAN_BUTTON_VIEWREPORT { get; } = "View Report";
		public string SCAN_BUTTON_PROGRESS { get; } = "Scanning..";
		public string SCAN_BUTTON_ERROR { get; } = "Ok";
		public string SCAN_LASTSCAN { get; } = "Last Scan";
		public string SCAN_SCANRESULT { get; } = "Scan results";
		public string SCAN_SCANDATE { get; } = "Scan date";
		public string SCAN_SCANTYPE { get; } = "Scan type";
		public string SCAN_SCANNEDFILES { get; } = "Scanned files";
		public string SCAN_DRMFILES { get; } = "DRM files";
		public string SCAN_ERROR_TITLE { get; } = "Error";
		/// <summary>
		/// The {0} placeholder takes the error detail; callers format it with string.Format.
		/// </summary>
		public string SCAN_ERROR_CONNECTION { get; } = "Could not connect to the service.\r\n{0}";
		/// <summary>
		/// Follows the same template rule as SCAN_ERROR_CONNECTION: the detail goes after a CRLF
		/// break, so the message shows on two lines.
		/// </summary>
		public string SCAN_ERROR_START { get; } = "The scan cannot be started.\r\n{0}";
		/// <summary>
		/// This string and the two after it have no placeholder, so they are complete texts as they
		/// stand.
		/// </summary>
		public string SCAN_ERROR_MSG_TEMP { get; } = "A temporary error has occurred. Please try again at a later time.";
		public string SCAN_ERROR_MSG_RUNNING { get; } = "The scan is already running.";
		public string SCAN_ERROR_MSG_TARGET { get; } = "You must set up a target directory.";
		/// <summary>
		/// The {0} placeholder takes the number of files found so far.
		/// </summary>
		public string SCAN_NOTIFY_COUNT { get; } = "{0} file(s) detected";
		public string SCAN_NOTIFY_SLEEP { get; } = "Completing the scan...";
		public string SCAN_NOTIFY_STOPPING { get; } = "Stopping the scan...";
		public string SCAN_CONFIRM_STOP { get; } = "Do you want to stop the scan?";
		
		//REPORT
		public string REPORT_EMPTYLIST { get; } = "No scan report";
		/// <summary>
		/// Same text as SCAN_SCANDATE, but a separate key, so the report screen's wording can
		/// change without touching the scan screen's.
		/// </summary>
		public string REPORT_SCANDATE { get; } = "Scan date";
		public string REPORT_SCANSUMMARY { get; } = "Scan summary";
		public string REPORT_SCANTYPE { get; } = "Scan type";
		public string REPORT_DEFAULTLABEL { get; } = "Default label";
		/// <summary>
		/// Same text as REPORT_FILTER_EMPTY.
		/// </summary>
		public string REPORT_EMPTYLABEL { get; } = "Not Set";
		public string REPORT_FILECOUNT { get; } = "Detected files";
		public string REPORT_FILECOUNT_DRM { get; } = "DRM files";
		public string REPORT_RESULT_DRM { get; } = "Decrypt DRM";
		public string REPORT_RESULT_OK { get; } = "Succeeded";
		public string REPORT_RESULT_FAIL { get; } = "Failed";
		public string REPORT_RESULT_PENDING { get; } = "Pending";
		public string REPORT_GRID_FILENAME { get; } = "File name";
		public string REPORT_GRID_FILEPATH { get; } = "File location";
		public string REPORT_GRID_FILESIZE { get; } = "File size";
		/// <summary>
		/// Grid headings come in pairs for label, DRM and protection: the _B key names the "before"
		/// column and the _A key names the current one.
		/// </summary>
		public string REPORT_GRID_LABEL_B { get; } = "Label before";
		public string REPORT_GRID_LABEL_A { get; } = "Label";
		public string REPORT_GRID_DRM_B { get; } = "DRM before";
		public string REPORT_GRID_DRM_A { get; } = "DRM";
		public string REPORT_GRID_PROTECT_B { get; } = "Protection before";
		public string REPORT_GRID_PROTECT_A { get; } = "Protection";
		public string REPORT_GRID_RESULT { get; } = "Result";
		public string REPORT_GRID_REMARK { get; } = "Remark";
		public string REPORT_FILTER_TITLE { get; } = "Scan result filter";
		public string REPORT_FILTER_EMPTY { get; } = "Not Set";
		public string REPORT_FILTER_ALL { get; } = "All";
		public string REPORT_FILTER_APPLY { get; } = "Apply";
		public string REPORT_YES { get; } = "Yes";
		public string REPORT_NO { get; } = "No";
		/// <summary>
		/// REPORT_SUCCESS, REPORT_FAIL and REPORT_PENDING repeat the text of REPORT_RESULT_OK,
		/// _FAIL and _PENDING, but they are separate properties and each can be changed on its own.
		/// </summary>
		public string REPORT_SUCCESS { get; } = "Succeeded";
		public string REPORT_FAIL { get; } = "Failed";
		public string REPORT_PENDING { get; } = "Pending";
	}
}
