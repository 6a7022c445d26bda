/*
 * Declares the client's UI text as read-only string properties grouped by name prefix: main form
 * and menu, the main alert, scan choices and buttons, last-scan fields, scan errors, notifications
 * and stop confirmation, then report labels, grid columns, filter labels and result words. Any
 * implementing class must supply every member.
 */
using System;

namespace EVTEZO.Client.App.UI
{
    /// <summary>
    /// With no access modifier the interface is internal, so only types in this assembly can
    /// implement or consume it.
    /// </summary>
    interface IStringResource
    {
        String MAIN_FORM_TEXT { get; }
        String MAIN_FORM_TITLE { get; }
        String MAIN_FORM_VERSION { get; }
        String MAIN_MENU_SCAN { get; }
        String MAIN_MENU_REPORT { get; }
        String MAIN_MENU_APPROVAL { get; }
        String MAIN_MENU_ABOUT { get; }

        String MAIN_ALERT_AUTH { get; }
        

        /// <summary>
        /// Each of the three scan modes has a name member paired with a _DESC member.
        /// </summary>
        String SCAN_FASTSCAN { get; }
        String SCAN_FASTSCAN_DESC { get; }
        String SCAN_FULLSCAN { get; }
        String SCAN_FULLSCAN_DESC { get; }
        String SCAN_CUSTOMSCAN { get; }
        String SCAN_CUSTOMSCAN_DESC { get; }
        String SCAN_FOLDERDIAG_TITLE { get; }

        String SCAN_BUTTON_STARTSCAN { get; }
        String SCAN_BUTTON_VIEWREPORT { get; }

        String SCAN_BUTTON_PROGRESS { get; }
        String SCAN_BUTTON_ERROR { get; }

        String SCAN_LASTSCAN { get; }             //마지막 검출 내역
        String SCAN_SCANRESULT { get; }           //검출결과
        String SCAN_SCANDATE { get; }             //검출 일시
        String SCAN_SCANTYPE { get; }             //검출구분
        String SCAN_SCANNEDFILES { get; }         //검출된 파일
        String SCAN_DRMFILES { get; }             //보호된 파일


        /// <summary>
        /// Error texts come as one shared title, then one member per case named by its suffix.
        /// </summary>
        String SCAN_ERROR_TITLE { get; }
        String SCAN_ERROR_CONNECTION { get; }
        String SCAN_ERROR_START { get; }
        String SCAN_ERROR_MSG_TEMP { get; }
        String SCAN_ERROR_MSG_RUNNING { get; }
        String SCAN_ERROR_MSG_TARGET { get; }

        String SCAN_NOTIFY_COUNT { get; }
        String SCAN_NOTIFY_SLEEP { get; }
        String SCAN_NOTIFY_STOPPING { get; }
        String SCAN_CONFIRM_STOP { get; }

        String REPORT_EMPTYLIST { get; }
        String REPORT_SCANDATE { get; }
        String REPORT_SCANSUMMARY { get; }
        String REPORT_SCANTYPE { get; }
        String REPORT_DEFAULTLABEL { get; }
        String REPORT_EMPTYLABEL { get; }
        String REPORT_FILECOUNT { get; }
        String REPORT_FILECOUNT_DRM { get; }
        String REPORT_RESULT_DRM { get; }
        String REPORT_RESULT_OK { get; }
        String REPORT_RESULT_FAIL { get; }
        String REPORT_RESULT_PENDING { get; }

        String REPORT_GRID_FILENAME { get; }
        String REPORT_GRID_FILEPATH { get; }
        String REPORT_GRID_FILESIZE { get; }
        /// <summary>
        /// Grid column headers for label, DRM and protection come as _B and _A pairs, two columns
        /// per attribute.
        /// </summary>
        String REPORT_GRID_LABEL_B { get; }
        String REPORT_GRID_LABEL_A { get; }
        String REPORT_GRID_DRM_B { get; }
        String REPORT_GRID_DRM_A { get; }
        String REPORT_GRID_PROTECT_B { get; }
        String REPORT_GRID_PROTECT_A { get; }
        String REPORT_GRID_RESULT { get; }
        String REPORT_GRID_REMARK { get; }

        String REPORT_FILTER_TITLE { get; }
        String REPORT_FILTER_EMPTY { get; }
        String REPORT_FILTER_ALL { get; }
        
        String REPORT_FILTER_APPLY { get; }

        /// <summary>
        /// These are separate members from the REPORT_RESULT_* group, so the same word can be given
        /// different text in each place.
        /// </summary>
        String REPORT_YES { get; }
        String REPORT_NO { get; }
        String REPORT_SUCCESS { get; }
        String REPORT_FAIL { get; }
        String REPORT_PENDING { get; }
    }
}
