/*
 * Lists scan reports stored as JSON files named by timestamp, newest first, and shows the chosen
 * one as summary counts plus a filterable per-file grid. ResetPage rebinds the date list, and the
 * resulting selection change makes the handler do the loading. It deserializes the file, fills the
 * labels, builds rows of display strings, refills the filter drop-downs from the distinct row
 * values and binds a DataTable of those rows through a BindingSource. The Apply button later sets
 * a filter expression on that same BindingSource. The grid is sized in code, so resize and
 * collapse events all end in ResizeGrid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Common.UI;
using Newtonsoft.Json;

namespace EVTEZO.Client.App.UI.UIControls.Pages
{
    /// <summary>
    /// Holds no report state of its own: the loaded report exists only in the labels, the filter
    /// drop-downs and the grid's BindingSource, and each new selection overwrites all of them.
    /// </summary>
    public class ReportPage : UserControl, IContentPage
    {
        #region Variables

        private readonly MainForm _parent;

        /// <summary>
        /// Reports are read from this folder under the ProgramData directory. Only file names that
        /// parse as a scan timestamp are listed from it.
        /// </summary>
        private static readonly string _reportsPath =
            Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix\\EVTEZO\\reports");

        /// <summary>
        /// Unit suffixes in steps of 1024. The index into this list is the power of 1024 that is
        /// applied.
        /// </summary>
        private static readonly List<string> _suffixes = new List<string>
        {
            " bytes", " KB", " MB", " GB", " TB", " PB"
        };

        #endregion

        #region Constructor

        public ReportPage(MainForm parent)
        {
            _parent = parent;

            // InitializeComponent creates every control and wires the date list's
            // SelectedIndexChanged, so it must run before SetLocalizationText touches the
            // controls; no report loads here because the list has no data source yet.
            InitializeComponent();
            SetLocalizationText();

            // The grid is sized in code instead of docked, so it has to be resized again whenever
            // the page changes size.
            Resize += ReportPage_Resize;

            // Collapsing or expanding either group box moves the grid's Top, so the grid height is
            // worked out again.
            gbScanSummary.CollapseBoxClickedEvent += GbScanSummary_CollapseBoxClickedEvent;
            gbScanRecordFilter.CollapseBoxClickedEvent += GbScanRecordFilter_CollapseBoxClickedEvent;
        }

        /// <summary>
        /// Both collapse handlers and the resize handler ignore their arguments; each only
        /// recomputes the grid size from the grid's current Left and Top.
        /// </summary>
        private void GbScanSummary_CollapseBoxClickedEvent(object sender)
        {
            ResizeGrid();
        }

        private void GbScanRecordFilter_CollapseBoxClickedEvent(object sender)
        {
            ResizeGrid();
        }

        private void ReportPage_Resize(object sender, EventArgs e)
        {
            ResizeGrid();
        }

        /// <summary>
        /// Keeps the same margin on the left and the right, and stretches the grid down to one
        /// pixel above the page's bottom edge.
        /// </summary>
        private void ResizeGrid()
        {
            // With the designer values, a 558-pixel-wide page and a grid Left of 8 give a width of
            // 558 - 16 = 542.
            scanRecordsGrid.Width = Width - (scanRecordsGrid.Left * 2);
            // With a page height of 542 and the grid's designer Top of 294, the height is 542 -
            // 294 - 1 = 247; a collapsed box above moves the grid up, lowering Top and making the
            // grid taller.
            scanRecordsGrid.Height = Height - scanRecordsGrid.Top - 1;
        }

        /// <summary>
        /// Set label text with localized string
        /// </summary>
        private void SetLocalizationText()
        {
            lblScanDate.Text = Program.String.REPORT_SCANDATE;

            gbScanSummary.Text = Program.String.REPORT_SCANSUMMARY;
            lblScanTypeTitle.Text = Program.String.REPORT_SCANTYPE;
            lblDefaultLabelTitle.Text = Program.String.REPORT_DEFAULTLABEL;
            lblFileCountTitle.Text = Program.String.REPORT_FILECOUNT;
            lblFileCountDRMTitle.Text = Program.String.REPORT_FILECOUNT_DRM;
            lblResultCountDRMTitle.Text = Program.String.REPORT_RESULT_DRM;
            lblResultOkTitle.Text = Program.String.REPORT_RESULT_OK;
            lblResultFailTitle.Text = Program.String.REPORT_RESULT_FAIL;
            lblResultSkipTitle.Text = Program.String.REPORT_RESULT_PENDING;

            gbScanRecordFilter.Text = Program.String.REPORT_FILTER_TITLE;
            lblFilterLabelBefore.Text = Program.String.REPORT_GRID_LABEL_B;
            lblFilterLabelAfter.Text = Program.String.REPORT_GRID_LABEL_A;
            lblFilterDRMBefore.Text = Program.String.REPORT_GRID_DRM_B;
            lblFilterDRMAfter.Text = Program.String.REPORT_GRID_DRM_A;
            lblFilterProtectBefore.Text = Program.String.REPORT_GRID_PROTECT_B;
            lblFilterProtectAfter.Text = Program.String.REPORT_GRID_PROTECT_A;
            lblFilterResult.Text = Program.String.REPORT_GRID_RESULT;
            lblFilterFileName.Text = Program.String.REPORT_GRID_FILENAME;
            btnApplyFilter.Text = Program.String.REPORT_FILTER_APPLY;

            // These header texts are set again in ScanRecordsGrid_DataBindingComplete after each
            // bind, so a new column needs its localized header in both places.
            FileName.HeaderText = Program.String.REPORT_GRID_FILENAME;
            FilePath.HeaderText = Program.String.REPORT_GRID_FILEPATH;
            FileSize.HeaderText = Program.String.REPORT_GRID_FILESIZE;
            LabelBefore.HeaderText = Program.String.REPORT_GRID_LABEL_B;
            LabelAfter.HeaderText = Program.String.REPORT_GRID_LABEL_A;
            DRMBefore.HeaderText = Program.String.REPORT_GRID_DRM_B;
            DRMAfter.HeaderText = Program.String.REPORT_GRID_DRM_A;
            ProtectBefore.HeaderText = Program.String.REPORT_GRID_PROTECT_B;
            ProtectAfter.HeaderText = Program.String.REPORT_GRID_PROTECT_A;
            Result.HeaderText = Program.String.REPORT_GRID_RESULT;
            Message.HeaderText = Program.String.REPORT_GRID_REMARK;
        }

        #endregion

        #region IContentPage implementation

        /// <summary>
        /// Method to hide page
        /// </summary>
        public void HidePage()
        {
            // Nothing is cleared here; ShowPage always calls ResetPage before making the page
            // visible again.
            Visible = false;
        }

        /// <summary>
        /// method to reset page
        /// </summary>
        /// <param name="isCrossThread"></param>
        public void ResetPage(bool isCrossThread = false)
        {
            // Rebinding the list of dates selects its first item, which is the newest report. That
            // selection loads the report into the summary and the grid.
            BindScanDateList();

            // The summary box is expanded on every reset, whatever state the user left it in.
            gbScanSummary.ToggleCollapsed(false);
            // The filter box starts out collapsed. The size passed here is the one it uses when it
            // is expanded again.
            gbScanRecordFilter.ToggleCollapsed(true, new Size(541, 170));

            // The collapse toggles above move the grid, so its size is worked out again
            // afterwards.
            ResizeGrid();
        }

        /// <summary>
        /// Method to show page
        /// </summary>
        /// <param name="data"></param>
        public void ShowPage(string data = "")
        {
            // The reset runs first, so the newest report is shown when data is empty or does not
            // match any report.
            ResetPage();

            // Here data is a report file name, meaning the timestamp string, and it is compared
            // with the item's Value. The display text is not used for this match.
            if (!string.IsNullOrEmpty(data))
            {
                for (int i = 0; i < ddlScanDate.Items.Count; i++)
                {
                    if (((KeyValuePair<string, string>) ddlScanDate.Items[i]).Value.Equals(data))
                    {
                        // Picking a different index raises SelectedIndexChanged, which loads the
                        // requested report over the newest one the reset just loaded. File names
                        // in one folder are unique, so at most one item can match.
                        ddlScanDate.SelectedIndex = i;
                        break;
                    }
                }
            }

            // The page becomes visible only after the requested report has been selected and
            // loaded.
            Visible = true;
        }

        #endregion

        /// <summary>
        /// The displayed text is the key and the file name is the value. Only names that match
        /// yyyyMMddHHmmss exactly, with no extension, are listed. For example, "20240102030405" is
        /// listed, while "20240102030405.json" is skipped.
        /// </summary>
        private void BindScanDateList()
        {
            // Add throws on a repeated key, so no two listed files may format to the same display
            // text under the current culture's "G" pattern.
            var items = new Dictionary<string, string>();
            if (Directory.Exists(_reportsPath))
            {
                var info = new DirectoryInfo(_reportsPath);
                // Only files directly in the folder are checked; subfolders are ignored, and "*.*"
                // lets every file name through to the timestamp parse below.
                foreach (var file in info.EnumerateFiles("*.*", SearchOption.TopDirectoryOnly))
                {
                    // The parse is exact and uses the invariant culture, so a name with an
                    // impossible date such as "20241301000000" (month 13) fails and is skipped
                    // like any other name.
                    if (DateTime.TryParseExact(file.Name, "yyyyMMddHHmmss", CultureInfo.InvariantCulture,
                        DateTimeStyles.None, out var date))
                    {
                        // Only the display text uses the user's culture: under en-US,
                        // "20240102030405" appears as "1/2/2024 3:04:05 AM", while the value keeps
                        // the raw file name.
                        items.Add(date.ToString("G", CultureInfo.CurrentCulture), file.Name);
                    }
                }
            }
            if (items.Count == 0)
            {
                // When there are no reports, a single placeholder item is shown with an empty
                // value. The selection handler ignores items like this.
                items.Add(Program.String.REPORT_EMPTYLIST, "");
            }
            // The file names are fixed-width timestamps, so sorting them as strings descending
            // puts the newest scan first.
            // A list, not the bare query: Mono's BindingSource resets the enumerator it is given,
            // which a LINQ query does not support.
            ddlScanDate.DataSource = new BindingSource(items.OrderByDescending(x => x.Value).ToList(), null);
        }

        private void ScanDateDropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list always has at least the placeholder item, and BindScanDateList binds
            // KeyValuePair<string, string> items, which this unboxing relies on.
            var selected = (KeyValuePair<string, string>) ((ComboBox) sender).SelectedItem;
            // This is the placeholder item. Nothing is loaded, and whatever the page showed before
            // stays as it is.
            if (string.IsNullOrEmpty(selected.Value))
            {
                return;
            }

            // The value is a bare file name taken from the folder listing, so the combined path
            // points into the reports folder.
            var filepath = Path.Combine(_reportsPath, selected.Value);
            // If the file has been removed since the list was built, nothing is loaded and the
            // previous report stays on screen.
            if (File.Exists(filepath))
            {
                using (var reader = new StreamReader(filepath))
                {
                    // The whole file is read into one string and deserialized; the lines below use
                    // ScanInfo and Records without null checks, so the file must contain both.
                    var scanResult = JsonConvert.DeserializeObject<ScanResult>(reader.ReadToEnd());
                    var scanInfo = scanResult.ScanInfo;
                    var records = scanResult.Records;

                    // A scan type not listed here leaves the label showing its previous text.
                    switch (scanInfo.ScanType.ToUpperInvariant())
                    {
                        // The scan type is upper-cased with the invariant culture first, so
                        // "FastScan" or "fastscan" also match this case.
                        case "FASTSCAN":
                            lblScanTypeContent.Text = Program.String.SCAN_FASTSCAN;
                            break;
                        case "FULLSCAN":
                            lblScanTypeContent.Text = Program.String.SCAN_FULLSCAN;
                            break;
                        case "CUSTOMSCAN":
                            lblScanTypeContent.Text = Program.String.SCAN_CUSTOMSCAN;
                            break;
                    }

                    // A null or empty default label name shows the REPORT_EMPTYLABEL text instead
                    // of a blank label.
                    lblDefaultLabelContent.Text = string.IsNullOrEmpty(scanInfo.DefaultLabelName)
                        ? Program.String.REPORT_EMPTYLABEL
                        : scanInfo.DefaultLabelName;
                    lblFileCountContent.Text = scanInfo.FileCount.ToString(CultureInfo.CurrentCulture);
                    lblFileCountDRMContent.Text = scanInfo.FileCountDRM.ToString(CultureInfo.CurrentCulture);
                    lblResultCountDRMContent.Text = scanInfo.ResultCountDRM.ToString(CultureInfo.CurrentCulture);
                    lblResultOkContent.Text = scanInfo.ResultCountSuccess.ToString(CultureInfo.CurrentCulture);
                    lblResultSkipContent.Text = scanInfo.ResultCountSkip.ToString(CultureInfo.CurrentCulture);
                    lblResultFailContent.Text = scanInfo.ResultCountFail.ToString(CultureInfo.CurrentCulture);

                    var dataList = new List<ScanRecordsGridData>();
                    // The yes and no columns and the result column hold localized display strings.
                    // The filters below match on these strings, not on the raw values.
                    records.ForEach(x =>
                    {
                        // Null labels become "", so the DataTable holds "" rather than DBNull and
                        // an IN ('') filter can match those rows. Result 0, 1 and 2 map to the
                        // fail, success and pending strings; any other value, such as 3, becomes
                        // "". Message is copied as is, so a null message is stored as DBNull.
                        dataList.Add(new ScanRecordsGridData()
                        {
                            FileName = x.FileName,
                            FileSize = x.FileSize,
                            FilePath = x.FilePath,
                            LabelBefore = x.LabelBefore ?? "",
                            LabelAfter = x.LabelAfter ?? "",
                            DRMBefore = x.DRMBefore ? Program.String.REPORT_YES : Program.String.REPORT_NO,
                            DRMAfter = x.DRMAfter ? Program.String.REPORT_YES : Program.String.REPORT_NO,
                            ProtectBefore = x.ProtectBefore ? Program.String.REPORT_YES : Program.String.REPORT_NO,
                            ProtectAfter = x.ProtectAfter ? Program.String.REPORT_YES : Program.String.REPORT_NO,
                            Result = x.Result == 0
                                ? Program.String.REPORT_FAIL
                                : x.Result == 1
                                    ? Program.String.REPORT_SUCCESS
                                    : x.Result == 2
                                        ? Program.String.REPORT_PENDING
                                        : "",
                            Message = x.Message
                        });
                    });

                    // Each group becomes one filter item. Empty labels get a readable name, but
                    // their value stays "", so a check on that item matches the rows with an empty
                    // label. Max over a group just returns the group's shared key.
                    BindFilterItems(ccbLabelBefore,
                        dataList.GroupBy(x => x.LabelBefore)
                                .Select(g => new CheckedComboBoxItem(
                                    string.IsNullOrEmpty(g.Key) ? Program.String.REPORT_FILTER_EMPTY : g.Key, g.Max(x => x.LabelBefore))).ToList());
                    BindFilterItems(ccbLabelAfter,
                        dataList.GroupBy(x => x.LabelAfter)
                                .Select(g => new CheckedComboBoxItem(
                                    string.IsNullOrEmpty(g.Key) ? Program.String.REPORT_FILTER_EMPTY : g.Key, g.Max(x => x.LabelAfter))).ToList());
                    // A yes/no group key is already display text, so it serves as both name and
                    // value; each of these four drop-downs gets at most two items.
                    BindFilterItems(ccbDRMBefore,
                        dataList.GroupBy(x => x.DRMBefore)
                                .Select(g => new CheckedComboBoxItem(g.Key, g.Max(x => x.DRMBefore))).ToList());
                    BindFilterItems(ccbDRMAfter,
                        dataList.GroupBy(x => x.DRMAfter)
                                .Select(g => new CheckedComboBoxItem(g.Key, g.Max(x => x.DRMAfter))).ToList());
                    BindFilterItems(ccbProtectBefore,
                        dataList.GroupBy(x => x.ProtectBefore)
                                .Select(g => new CheckedComboBoxItem(g.Key, g.Max(x => x.ProtectBefore))).ToList());
                    BindFilterItems(ccbProtectAfter,
                        dataList.GroupBy(x => x.ProtectAfter)
                                .Select(g => new CheckedComboBoxItem(g.Key, g.Max(x => x.ProtectAfter))).ToList());
                    // Result items have no empty-name replacement, so records with an unknown
                    // Result value give an item whose name is "".
                    BindFilterItems(ccbResult,
                        dataList.GroupBy(x => x.Result)
                                .Select(g => new CheckedComboBoxItem(g.Key, g.Max(x => x.Result))).ToList());
                    // A report that was just loaded starts with an empty file name filter, and
                    // every filter item is unchecked.
                    tbFileName.Text = string.Empty;

                    // The rows go through a DataTable because BindingSource.Filter only takes
                    // effect on a list that supports filtering, as the table's DataView does and a
                    // List<T> does not.
                    var source = new BindingSource
                    {
                        DataSource = LinqQueryToDataTable(dataList, typeof(ScanRecordsGridData))
                    };
                    // The grid is given a new binding source, and its filter is set to "" so that
                    // no filter carries over from an earlier report.
                    scanRecordsGrid.DataSource = source;
                    source.Filter = "";
                }
            }
        }

        /// <summary>
        /// Builds one column per property, in the order the properties are returned. The row loop
        /// fills cells by index, so that order has to stay the same as the column order.
        /// </summary>
        private static DataTable LinqQueryToDataTable(IEnumerable<Object> items, Type itemType)
        {
            // Create a new DataTable with the right table schema
            var properties = itemType.GetProperties();

            // Create the columns in the DataTable - datatype, name, nullable
            var dataTable = new DataTable();
            foreach (var property in properties)
            {
                var propertyType = property.PropertyType;
                if (propertyType.IsGenericType
                 && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    // DataTable columns cannot have a Nullable<T> type, so the underlying type is
                    // used. Null values are stored as DBNull.
                    dataTable.Columns.Add(property.Name, Nullable.GetUnderlyingType(propertyType));
                }
                else
                {
                    // No ScanRecordsGridData property is Nullable<T>, so every column takes this
                    // branch: FileSize becomes an Int64 column and the rest become String columns.
                    dataTable.Columns.Add(property.Name, property.PropertyType);
                }
            }

            // Populate the dataTable with variables in the variable names for corresponding columns
            foreach (var item in items)
            {
                // Each value is read through reflection per row, so the work grows with rows times
                // properties; 1000 records and 11 properties mean 11000 GetValue calls.
                var row = dataTable.NewRow();
                for (var i = 0; i < dataTable.Columns.Count; i++)
                {
                    // Change for null
                    row[i] = properties[i].GetValue(item, null) ?? DBNull.Value;
                }
                // Rows.Add marks each row Added; the AcceptChanges call afterwards turns them all
                // Unchanged.
                dataTable.Rows.Add(row);
            }

            // Accept the changes to create the default view for the DataTable
            dataTable.AcceptChanges();

            return dataTable;
        }



        /// <summary>
        /// Replaces every item, so checks from an earlier report are lost. The text shows the "all"
        /// caption until the user checks something.
        /// </summary>
        private static void BindFilterItems(CheckedComboBox ccb, List<CheckedComboBoxItem> items)
        {
            ccb.Items.Clear();
            for (var i = 0; i < items.Count; i++)
            {
                // Items keep the order given, which is the order in which GroupBy first met each
                // value in the records, not a sorted order.
                ccb.Items.Add(items[i]);
            }

            ccb.Text = Program.String.REPORT_FILTER_ALL;
        }

        /// <summary>
        /// Each part of the filter is ANDed together. A checked list gives an IN clause, and a list
        /// with nothing checked gives null, which is dropped here. For example: LabelBefore IN
        /// ('A','B') And FileName LIKE '*x*'.
        /// </summary>
        private void BtnApplyFilter_Click(object sender, EventArgs e)
        {
            // If only ccbResult has checks, this list holds one IN expression and six nulls.
            var filter = new List<string>
            {
                MakeFilterString(ccbLabelBefore, "LabelBefore"),
                MakeFilterString(ccbLabelAfter, "LabelAfter"),
                MakeFilterString(ccbDRMBefore, "DRMBefore"),
                MakeFilterString(ccbDRMAfter, "DRMAfter"),
                MakeFilterString(ccbProtectBefore, "ProtectBefore"),
                MakeFilterString(ccbProtectAfter, "ProtectAfter"),
                MakeFilterString(ccbResult, "Result")
            };

            // The file name filter matches the text anywhere in the name, because there is a
            // wildcard on both sides.
            if (!string.IsNullOrEmpty(tbFileName.Text))
            {
                // For the text 50%, the clause is FileName LIKE '*50[%]*', so the percent sign
                // matches itself instead of acting as a wildcard.
                filter.Add("FileName LIKE '*" + EscapeLikeValue(tbFileName.Text) + "*'");
            }

            // With no report loaded yet (only the placeholder listed) the grid has no source to filter.
            if (scanRecordsGrid.DataSource is BindingSource source)
            {
                // When every entry is null and the name box is empty, the joined string is "",
                // which clears the filter and shows all rows again.
                source.Filter = string.Join(" And ", filter.Where(x=> !string.IsNullOrEmpty(x)));
            }
        }

        /// <summary>
        /// Returns null when nothing is checked, so that column is not filtered. A single quote
        /// inside a value is doubled, so the value cannot end the string literal early.
        /// </summary>
        private static string MakeFilterString(CheckedComboBox ccb, string columnName)
        {
            string expression = null;
            if (ccb.CheckedItems.Count > 0)
            {
                expression = columnName + " IN (";
                foreach (var item in ccb.CheckedItems)
                {
                    // Value is the group key from the load step, so for labels it is the raw label
                    // text, with "" for the empty-label item; a null Value is turned into "" too.
                    var value = Convert.ToString(((CheckedComboBoxItem)item).Value, CultureInfo.InvariantCulture) ?? "";
                    // With checked values A and O'B the loop builds "LabelBefore IN ('A','O''B',"
                    // and the next two lines drop the trailing comma and close it: "LabelBefore IN
                    // ('A','O''B')".
                    expression += "'" + value.Replace("'", "''") + "',";
                }

                expression = expression.TrimEnd(',');
                expression += ")";
            }

            return expression;
        }

        /// <summary>
        /// LIKE wildcards and brackets are put inside brackets so they match as plain characters.
        /// Quotes are doubled. For example, a*b'c becomes a[*]b''c.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            var builder = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                switch (c)
                {
                    case '*':
                    case '%':
                    case '[':
                    case ']':
                        // A bracket gets the same treatment, so [ becomes [[] and ] becomes []].
                        builder.Append('[').Append(c).Append(']');
                        break;
                    case '\'':
                        // The quote is not a LIKE wildcard, but it would end the string literal in
                        // the expression, so it is doubled instead of bracketed.
                        builder.Append("''");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Picks the largest unit for which the value is at least 1, and rounds down to a whole
        /// number. For example, 1536 gives "1 KB" and 1048576 gives "1 MB". The division works on
        /// negative values too. Anything that is still not below 1024 PB falls through and is shown
        /// as a plain number.
        /// </summary>
        private static string ToSizeString(long number)
        {
            for (var i = 0; i < _suffixes.Count; ++i)
            {
                // The cast is exact because every power of 1024 up to 1024^6 = 2^60 fits a double
                // exactly. For 5000000: 5000000 / 1024 = 4882, 5000000 / 1048576 = 4 and 5000000 /
                // 1073741824 = 0, so the loop stops at i = 2 and returns "4 MB".
                if (number / (long)Math.Pow(1024, (i + 1)) == 0)
                {
                    // Integer division truncates toward zero, so 500 gives "500 bytes" and -1536
                    // gives "-1 KB".
                    return (number / (long)Math.Pow(1024, i)) + _suffixes[i];
                }
            }
            // Reached only when the absolute value is 2^60 or more, where no suffix in the list is
            // large enough.
            return number.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Rebinding can reset the header texts, so the localized headers are applied again after
        /// each bind.
        /// </summary>
        private void ScanRecordsGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            FileName.HeaderText = Program.String.REPORT_GRID_FILENAME;
            FilePath.HeaderText = Program.String.REPORT_GRID_FILEPATH;
            FileSize.HeaderText = Program.String.REPORT_GRID_FILESIZE;
            LabelBefore.HeaderText = Program.String.REPORT_GRID_LABEL_B;
            LabelAfter.HeaderText = Program.String.REPORT_GRID_LABEL_A;
            DRMBefore.HeaderText = Program.String.REPORT_GRID_DRM_B;
            DRMAfter.HeaderText = Program.String.REPORT_GRID_DRM_A;
            ProtectBefore.HeaderText = Program.String.REPORT_GRID_PROTECT_B;
            ProtectAfter.HeaderText = Program.String.REPORT_GRID_PROTECT_A;
            Result.HeaderText = Program.String.REPORT_GRID_RESULT;
            Message.HeaderText = Program.String.REPORT_GRID_REMARK;
        }

        /// <summary>
        /// The FileSize column stays a long in the table, so sorting and filtering work on the
        /// number. Only the text shown on screen is converted to units.
        /// </summary>
        private void ScanRecordsGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only cells in the FileSize column are changed; every other cell keeps the grid's
            // default formatting.
            if (e.ColumnIndex == FileSize.Index)
            {
                // A DBNull or any value that is not a long is left to the default formatting.
                if(e.Value is long value)
                {
                    e.Value = ToSizeString(value);
                    // FormattingApplied tells the grid the value is already final text, so it does
                    // no further conversion of e.Value.
                    e.FormattingApplied = true;
                }
            }
        }

        /// <summary>
        /// These property names have to match the grid columns' DataPropertyName values and the
        /// column names used in the filter expressions.
        /// </summary>
        private class ScanRecordsGridData
        {
            public string FileName { get; set; }
            public long FileSize { get; set; }
            public string FilePath { get; set; }
            public string DRMBefore { get; set; }
            public string DRMAfter { get; set; }
            public string LabelBefore { get; set; }
            public string LabelAfter { get; set; }
            public string ProtectBefore { get; set; }
            public string ProtectAfter { get; set; }
            public string Result { get; set; }
            public string Message { get; set; }
        }

        #region Component Designer generated code

        private IContainer components;
        private ComboBox ddlScanDate;
        private Label lblScanDate;
        private Label lblScanTypeTitle;
        private Label lblScanTypeContent;
        private Label lblDefaultLabelTitle;
        private Label lblDefaultLabelContent;
        private Label lblFileCountContent;
        private Label lblFileCountDRMContent;
        private Label lblFileCountDRMTitle;
        private Label lblResultFailTitle;
        private Label lblResultOkTitle;
        private Label lblResultSkipTitle;
        private Label lblResultCountDRMTitle;
        private Label lblResultFailContent;
        private Label lblResultSkipContent;
        private Label lblResultOkContent;
        private Label lblResultCountDRMContent;
        private TableLayoutPanel tlpScanSummary;
        private TableLayoutPanel tlpScanDate;
        private Label lblFileCountTitle;
        private FlowLayoutPanel flpReportPage;
        /// <summary>
        /// Rows cannot be added, deleted or edited by the user, so the bound DataTable is never
        /// changed through the grid.
        /// </summary>
        private DataGridView scanRecordsGrid;
        private CollapsibleGroupBox gbScanRecordFilter;
        private DataGridViewTextBoxColumn FileName;
        private DataGridViewTextBoxColumn FilePath;
        /// <summary>
        /// Its Index is what CellFormatting compares against to find the size cells.
        /// </summary>
        private DataGridViewTextBoxColumn FileSize;
        private DataGridViewTextBoxColumn LabelBefore;
        private DataGridViewTextBoxColumn LabelAfter;
        private DataGridViewTextBoxColumn DRMBefore;
        private DataGridViewTextBoxColumn DRMAfter;
        private DataGridViewTextBoxColumn ProtectBefore;
        private DataGridViewTextBoxColumn ProtectAfter;
        private DataGridViewTextBoxColumn Result;
        private DataGridViewTextBoxColumn Message;
        private CollapsibleGroupBox gbScanSummary;
        /// <summary>
        /// Each CheckedComboBox shows its items' Name, and the Value of its checked items goes into
        /// the expression built by MakeFilterString.
        /// </summary>
        private CheckedComboBox ccbLabelBefore;
        private TextButton btnApplyFilter;
        private Label lblFilterLabelBefore;
        private CheckedComboBox ccbLabelAfter;
        private Label lblFilterLabelAfter;
        private CheckedComboBox ccbDRMBefore;
        private Label lblFilterDRMBefore;
        private CheckedComboBox ccbDRMAfter;
        private Label lblFilterDRMAfter;
        private CheckedComboBox ccbProtectBefore;
        private Label lblFilterProtectBefore;
        private CheckedComboBox ccbProtectAfter;
        private Label lblFilterProtectAfter;
        private CheckedComboBox ccbResult;
        private Label lblFilterResult;
        /// <summary>
        /// Its text is read only when Apply is clicked, so typing alone does not filter; loading a
        /// report clears it.
        /// </summary>
        private TextBox tbFileName;
        private Label lblFilterFileName;
        private TableLayoutPanel tableLayoutPanel2;

        /// <summary>
        /// The child controls belong to the page's Controls collection, so base.Dispose disposes
        /// them as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Also wires the date list's SelectedIndexChanged, the Apply button's Click and the grid's
        /// CellFormatting and DataBindingComplete handlers. The date list shows each item's Key and
        /// uses its Value as the item value. The flow panel stacks the date row, the summary box,
        /// the filter box and the grid from top to bottom, so any change in a box's height moves
        /// the grid.
        /// </summary>
        private void InitializeComponent()
        {
            var headerCellStyle = new DataGridViewCellStyle();
            tlpScanSummary = new TableLayoutPanel();
            lblScanTypeTitle = new Label();
            lblScanTypeContent = new Label();
            lblDefaultLabelTitle = new Label();
            lblDefaultLabelContent = new Label();
            lblFileCountTitle = new Label();
            lblFileCountContent = new Label();
            lblFileCountDRMTitle = new Label();
            lblFileCountDRMContent = new Label();
            lblResultCountDRMTitle = new Label();
            lblResultCountDRMContent = new Label();
            lblResultOkTitle = new Label();
            lblResultOkContent = new Label();
            lblResultFailTitle = new Label();
            lblResultFailContent = new Label();
            lblResultSkipContent = new Label();
            lblResultSkipTitle = new Label();
            tlpScanDate = new TableLayoutPanel();
            lblScanDate = new Label();
            ddlScanDate = new ComboBox();
            flpReportPage = new FlowLayoutPanel();
            gbScanSummary = new CollapsibleGroupBox();
            gbScanRecordFilter = new CollapsibleGroupBox();
            tableLayoutPanel2 = new TableLayoutPanel();
            lblFilterLabelBefore = new Label();
            ccbLabelBefore = new CheckedComboBox();
            lblFilterLabelAfter = new Label();
            ccbLabelAfter = new CheckedComboBox();
            lblFilterDRMBefore = new Label();
            ccbDRMBefore = new CheckedComboBox();
            lblFilterDRMAfter = new Label();
            ccbDRMAfter = new CheckedComboBox();
            lblFilterProtectBefore = new Label();
            ccbProtectBefore = new CheckedComboBox();
            lblFilterProtectAfter = new Label();
            ccbProtectAfter = new CheckedComboBox();
            lblFilterResult = new Label();
            ccbResult = new CheckedComboBox();
            lblFilterFileName = new Label();
            tbFileName = new TextBox();
            btnApplyFilter = new TextButton();
            scanRecordsGrid = new DataGridView();
            FileName = new DataGridViewTextBoxColumn();
            FilePath = new DataGridViewTextBoxColumn();
            FileSize = new DataGridViewTextBoxColumn();
            LabelBefore = new DataGridViewTextBoxColumn();
            LabelAfter = new DataGridViewTextBoxColumn();
            DRMBefore = new DataGridViewTextBoxColumn();
            DRMAfter = new DataGridViewTextBoxColumn();
            ProtectBefore = new DataGridViewTextBoxColumn();
            ProtectAfter = new DataGridViewTextBoxColumn();
            Result = new DataGridViewTextBoxColumn();
            Message = new DataGridViewTextBoxColumn();
            tlpScanSummary.SuspendLayout();
            tlpScanDate.SuspendLayout();
            flpReportPage.SuspendLayout();
            gbScanSummary.SuspendLayout();
            gbScanRecordFilter.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)scanRecordsGrid).BeginInit();
            SuspendLayout();
            // 
            // tlpScanSummary
            // 
            tlpScanSummary.AutoScroll = true;
            tlpScanSummary.AutoSize = true;
            tlpScanSummary.ColumnCount = 8;
            tlpScanSummary.ColumnStyles.Add(new ColumnStyle());
            tlpScanSummary.ColumnStyles.Add(new ColumnStyle());
            tlpScanSummary.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tlpScanSummary.ColumnStyles.Add(new ColumnStyle());
            tlpScanSummary.ColumnStyles.Add(new ColumnStyle());
            tlpScanSummary.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tlpScanSummary.ColumnStyles.Add(new ColumnStyle());
            tlpScanSummary.ColumnStyles.Add(new ColumnStyle());
            tlpScanSummary.Controls.Add(lblScanTypeTitle, 0, 0);
            tlpScanSummary.Controls.Add(lblScanTypeContent, 1, 0);
            tlpScanSummary.Controls.Add(lblDefaultLabelTitle, 0, 1);
            tlpScanSummary.Controls.Add(lblDefaultLabelContent, 1, 1);
            tlpScanSummary.Controls.Add(lblFileCountTitle, 3, 0);
            tlpScanSummary.Controls.Add(lblFileCountContent, 4, 0);
            tlpScanSummary.Controls.Add(lblFileCountDRMTitle, 3, 1);
            tlpScanSummary.Controls.Add(lblFileCountDRMContent, 4, 1);
            tlpScanSummary.Controls.Add(lblResultCountDRMTitle, 3, 2);
            tlpScanSummary.Controls.Add(lblResultCountDRMContent, 4, 2);
            tlpScanSummary.Controls.Add(lblResultOkTitle, 6, 0);
            tlpScanSummary.Controls.Add(lblResultOkContent, 7, 0);
            tlpScanSummary.Controls.Add(lblResultFailTitle, 6, 1);
            tlpScanSummary.Controls.Add(lblResultFailContent, 7, 1);
            tlpScanSummary.Controls.Add(lblResultSkipContent, 7, 2);
            tlpScanSummary.Controls.Add(lblResultSkipTitle, 6, 2);
            tlpScanSummary.Dock = DockStyle.Fill;
            tlpScanSummary.Location = new Point(3, 17);
            tlpScanSummary.Margin = new Padding(5);
            tlpScanSummary.Name = "tlpScanSummary";
            tlpScanSummary.RowCount = 3;
            tlpScanSummary.RowStyles.Add(new RowStyle());
            tlpScanSummary.RowStyles.Add(new RowStyle());
            tlpScanSummary.RowStyles.Add(new RowStyle());
            tlpScanSummary.Size = new Size(535, 63);
            tlpScanSummary.TabIndex = 31;
            // 
            // lblScanTypeTitle
            // 
            lblScanTypeTitle.AutoSize = true;
            lblScanTypeTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblScanTypeTitle.Location = new Point(0, 0);
            lblScanTypeTitle.Margin = new Padding(0);
            lblScanTypeTitle.Name = "lblScanTypeTitle";
            lblScanTypeTitle.Padding = new Padding(3);
            lblScanTypeTitle.Size = new Size(64, 21);
            lblScanTypeTitle.TabIndex = 13;
            lblScanTypeTitle.Text = "검사 유형";
            // 
            // lblScanTypeContent
            // 
            lblScanTypeContent.AutoSize = true;
            lblScanTypeContent.Font = new Font("Segoe UI", 9F);
            lblScanTypeContent.Location = new Point(76, 0);
            lblScanTypeContent.Margin = new Padding(0);
            lblScanTypeContent.Name = "lblScanTypeContent";
            lblScanTypeContent.Padding = new Padding(3);
            lblScanTypeContent.Size = new Size(18, 21);
            lblScanTypeContent.TabIndex = 14;
            lblScanTypeContent.Text = "-";
            // 
            // lblDefaultLabelTitle
            // 
            lblDefaultLabelTitle.AutoSize = true;
            lblDefaultLabelTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblDefaultLabelTitle.Location = new Point(0, 21);
            lblDefaultLabelTitle.Margin = new Padding(0);
            lblDefaultLabelTitle.Name = "lblDefaultLabelTitle";
            lblDefaultLabelTitle.Padding = new Padding(3);
            lblDefaultLabelTitle.Size = new Size(76, 21);
            lblDefaultLabelTitle.TabIndex = 15;
            lblDefaultLabelTitle.Text = "기본 레이블";
            // 
            // lblDefaultLabelContent
            // 
            lblDefaultLabelContent.AutoEllipsis = true;
            lblDefaultLabelContent.AutoSize = true;
            lblDefaultLabelContent.Font = new Font("Segoe UI", 9F);
            lblDefaultLabelContent.Location = new Point(76, 21);
            lblDefaultLabelContent.Margin = new Padding(0);
            lblDefaultLabelContent.Name = "lblDefaultLabelContent";
            lblDefaultLabelContent.Padding = new Padding(3);
            lblDefaultLabelContent.Size = new Size(18, 21);
            lblDefaultLabelContent.TabIndex = 16;
            lblDefaultLabelContent.Text = "-";
            // 
            // lblFileCountTitle
            // 
            lblFileCountTitle.AutoSize = true;
            lblFileCountTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblFileCountTitle.Location = new Point(114, 0);
            lblFileCountTitle.Margin = new Padding(0);
            lblFileCountTitle.Name = "lblFileCountTitle";
            lblFileCountTitle.Padding = new Padding(3);
            lblFileCountTitle.Size = new Size(91, 21);
            lblFileCountTitle.TabIndex = 21;
            lblFileCountTitle.Text = "검사 파일 개수";
            // 
            // lblFileCountContent
            // 
            lblFileCountContent.AutoSize = true;
            lblFileCountContent.Font = new Font("Segoe UI", 9F);
            lblFileCountContent.Location = new Point(205, 0);
            lblFileCountContent.Margin = new Padding(0);
            lblFileCountContent.Name = "lblFileCountContent";
            lblFileCountContent.Padding = new Padding(3);
            lblFileCountContent.Size = new Size(19, 21);
            lblFileCountContent.TabIndex = 18;
            lblFileCountContent.Text = "0";
            // 
            // lblFileCountDRMTitle
            // 
            lblFileCountDRMTitle.AutoSize = true;
            lblFileCountDRMTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblFileCountDRMTitle.Location = new Point(114, 21);
            lblFileCountDRMTitle.Margin = new Padding(0);
            lblFileCountDRMTitle.Name = "lblFileCountDRMTitle";
            lblFileCountDRMTitle.Padding = new Padding(3);
            lblFileCountDRMTitle.Size = new Size(68, 21);
            lblFileCountDRMTitle.TabIndex = 19;
            lblFileCountDRMTitle.Text = "DRM 파일";
            // 
            // lblFileCountDRMContent
            // 
            lblFileCountDRMContent.AutoSize = true;
            lblFileCountDRMContent.Font = new Font("Segoe UI", 9F);
            lblFileCountDRMContent.Location = new Point(205, 21);
            lblFileCountDRMContent.Margin = new Padding(0);
            lblFileCountDRMContent.Name = "lblFileCountDRMContent";
            lblFileCountDRMContent.Padding = new Padding(3);
            lblFileCountDRMContent.Size = new Size(19, 21);
            lblFileCountDRMContent.TabIndex = 20;
            lblFileCountDRMContent.Text = "0";
            // 
            // lblResultCountDRMTitle
            // 
            lblResultCountDRMTitle.AutoSize = true;
            lblResultCountDRMTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblResultCountDRMTitle.Location = new Point(114, 42);
            lblResultCountDRMTitle.Margin = new Padding(0);
            lblResultCountDRMTitle.Name = "lblResultCountDRMTitle";
            lblResultCountDRMTitle.Padding = new Padding(3);
            lblResultCountDRMTitle.Size = new Size(68, 21);
            lblResultCountDRMTitle.TabIndex = 23;
            lblResultCountDRMTitle.Text = "DRM 해제";
            // 
            // lblResultCountDRMContent
            // 
            lblResultCountDRMContent.AutoSize = true;
            lblResultCountDRMContent.Font = new Font("Segoe UI", 9F);
            lblResultCountDRMContent.Location = new Point(205, 42);
            lblResultCountDRMContent.Margin = new Padding(0);
            lblResultCountDRMContent.Name = "lblResultCountDRMContent";
            lblResultCountDRMContent.Padding = new Padding(3);
            lblResultCountDRMContent.Size = new Size(19, 21);
            lblResultCountDRMContent.TabIndex = 27;
            lblResultCountDRMContent.Text = "0";
            // 
            // lblResultOkTitle
            // 
            lblResultOkTitle.AutoSize = true;
            lblResultOkTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblResultOkTitle.Location = new Point(244, 0);
            lblResultOkTitle.Margin = new Padding(0);
            lblResultOkTitle.Name = "lblResultOkTitle";
            lblResultOkTitle.Padding = new Padding(3);
            lblResultOkTitle.Size = new Size(37, 21);
            lblResultOkTitle.TabIndex = 25;
            lblResultOkTitle.Text = "성공";
            // 
            // lblResultOkContent
            // 
            lblResultOkContent.AutoSize = true;
            lblResultOkContent.Font = new Font("Segoe UI", 9F);
            lblResultOkContent.Location = new Point(281, 0);
            lblResultOkContent.Margin = new Padding(0);
            lblResultOkContent.Name = "lblResultOkContent";
            lblResultOkContent.Padding = new Padding(3);
            lblResultOkContent.Size = new Size(19, 21);
            lblResultOkContent.TabIndex = 28;
            lblResultOkContent.Text = "0";
            // 
            // lblResultFailTitle
            // 
            lblResultFailTitle.AutoSize = true;
            lblResultFailTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblResultFailTitle.Location = new Point(244, 21);
            lblResultFailTitle.Margin = new Padding(0);
            lblResultFailTitle.Name = "lblResultFailTitle";
            lblResultFailTitle.Padding = new Padding(3);
            lblResultFailTitle.Size = new Size(37, 21);
            lblResultFailTitle.TabIndex = 26;
            lblResultFailTitle.Text = "실패";
            // 
            // lblResultFailContent
            // 
            lblResultFailContent.AutoSize = true;
            lblResultFailContent.Font = new Font("Segoe UI", 9F);
            lblResultFailContent.Location = new Point(281, 21);
            lblResultFailContent.Margin = new Padding(0);
            lblResultFailContent.Name = "lblResultFailContent";
            lblResultFailContent.Padding = new Padding(3);
            lblResultFailContent.Size = new Size(19, 21);
            lblResultFailContent.TabIndex = 30;
            lblResultFailContent.Text = "0";
            // 
            // lblResultSkipContent
            // 
            lblResultSkipContent.AutoSize = true;
            lblResultSkipContent.Font = new Font("Segoe UI", 9F);
            lblResultSkipContent.Location = new Point(281, 42);
            lblResultSkipContent.Margin = new Padding(0);
            lblResultSkipContent.Name = "lblResultSkipContent";
            lblResultSkipContent.Padding = new Padding(3);
            lblResultSkipContent.Size = new Size(19, 21);
            lblResultSkipContent.TabIndex = 29;
            lblResultSkipContent.Text = "0";
            // 
            // lblResultSkipTitle
            // 
            lblResultSkipTitle.AutoSize = true;
            lblResultSkipTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblResultSkipTitle.Location = new Point(244, 42);
            lblResultSkipTitle.Margin = new Padding(0);
            lblResultSkipTitle.Name = "lblResultSkipTitle";
            lblResultSkipTitle.Padding = new Padding(3);
            lblResultSkipTitle.Size = new Size(37, 21);
            lblResultSkipTitle.TabIndex = 24;
            lblResultSkipTitle.Text = "보류";
            // 
            // tlpScanDate
            // 
            tlpScanDate.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tlpScanDate.ColumnCount = 2;
            tlpScanDate.ColumnStyles.Add(new ColumnStyle());
            tlpScanDate.ColumnStyles.Add(new ColumnStyle());
            tlpScanDate.Controls.Add(lblScanDate, 0, 0);
            tlpScanDate.Controls.Add(ddlScanDate, 1, 0);
            tlpScanDate.Location = new Point(8, 8);
            tlpScanDate.Name = "tlpScanDate";
            tlpScanDate.RowCount = 1;
            tlpScanDate.RowStyles.Add(new RowStyle());
            tlpScanDate.Size = new Size(541, 24);
            tlpScanDate.TabIndex = 33;
            // 
            // lblScanDate
            // 
            lblScanDate.AutoSize = true;
            lblScanDate.BackColor = Color.Transparent;
            lblScanDate.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblScanDate.Location = new Point(0, 0);
            lblScanDate.Margin = new Padding(0);
            lblScanDate.Name = "lblScanDate";
            lblScanDate.Padding = new Padding(3);
            lblScanDate.Size = new Size(64, 21);
            lblScanDate.TabIndex = 7;
            lblScanDate.Text = "검사 시간";
            // 
            // ddlScanDate
            // 
            ddlScanDate.DisplayMember = "Key";
            ddlScanDate.DropDownStyle = ComboBoxStyle.DropDownList;
            ddlScanDate.FormattingEnabled = true;
            ddlScanDate.Location = new Point(64, 0);
            ddlScanDate.Margin = new Padding(0);
            ddlScanDate.Name = "ddlScanDate";
            ddlScanDate.Size = new Size(168, 20);
            ddlScanDate.TabIndex = 0;
            ddlScanDate.ValueMember = "Value";
            ddlScanDate.SelectedIndexChanged += ScanDateDropDown_SelectedIndexChanged;
            // 
            // flpReportPage
            // 
            flpReportPage.AutoSize = true;
            flpReportPage.Controls.Add(tlpScanDate);
            flpReportPage.Controls.Add(gbScanSummary);
            flpReportPage.Controls.Add(gbScanRecordFilter);
            flpReportPage.Controls.Add(scanRecordsGrid);
            flpReportPage.Dock = DockStyle.Fill;
            flpReportPage.FlowDirection = FlowDirection.TopDown;
            flpReportPage.Location = new Point(0, 0);
            flpReportPage.Margin = new Padding(0);
            flpReportPage.Name = "flpReportPage";
            flpReportPage.Padding = new Padding(5);
            flpReportPage.Size = new Size(558, 542);
            flpReportPage.TabIndex = 8;
            flpReportPage.WrapContents = false;
            // 
            // gbScanSummary
            // 
            gbScanSummary.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            gbScanSummary.AutoSize = true;
            gbScanSummary.Controls.Add(tlpScanSummary);
            gbScanSummary.Location = new Point(8, 38);
            gbScanSummary.Name = "gbScanSummary";
            gbScanSummary.Size = new Size(541, 83);
            gbScanSummary.TabIndex = 35;
            gbScanSummary.TabStop = false;
            gbScanSummary.Text = "검사 결과 요약";
            // 
            // gbScanRecordFilter
            // 
            gbScanRecordFilter.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            gbScanRecordFilter.Controls.Add(tableLayoutPanel2);
            gbScanRecordFilter.Location = new Point(8, 127);
            gbScanRecordFilter.Name = "gbScanRecordFilter";
            gbScanRecordFilter.Size = new Size(541, 161);
            gbScanRecordFilter.TabIndex = 1;
            gbScanRecordFilter.TabStop = false;
            gbScanRecordFilter.Text = "결과 상세 필터";
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 5;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.Controls.Add(lblFilterLabelBefore, 0, 0);
            tableLayoutPanel2.Controls.Add(ccbLabelBefore, 1, 0);
            tableLayoutPanel2.Controls.Add(lblFilterLabelAfter, 3, 0);
            tableLayoutPanel2.Controls.Add(ccbLabelAfter, 4, 0);
            tableLayoutPanel2.Controls.Add(lblFilterDRMBefore, 0, 1);
            tableLayoutPanel2.Controls.Add(ccbDRMBefore, 1, 1);
            tableLayoutPanel2.Controls.Add(lblFilterDRMAfter, 3, 1);
            tableLayoutPanel2.Controls.Add(ccbDRMAfter, 4, 1);
            tableLayoutPanel2.Controls.Add(lblFilterProtectBefore, 0, 2);
            tableLayoutPanel2.Controls.Add(ccbProtectBefore, 1, 2);
            tableLayoutPanel2.Controls.Add(lblFilterProtectAfter, 3, 2);
            tableLayoutPanel2.Controls.Add(ccbProtectAfter, 4, 2);
            tableLayoutPanel2.Controls.Add(lblFilterResult, 0, 3);
            tableLayoutPanel2.Controls.Add(ccbResult, 1, 3);
            tableLayoutPanel2.Controls.Add(lblFilterFileName, 0, 4);
            tableLayoutPanel2.Controls.Add(tbFileName, 1, 4);
            tableLayoutPanel2.Controls.Add(btnApplyFilter, 4, 4);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tableLayoutPanel2.Location = new Point(3, 17);
            tableLayoutPanel2.Margin = new Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 5;
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel2.Size = new Size(535, 141);
            tableLayoutPanel2.TabIndex = 36;
            // 
            // lblFilterLabelBefore
            // 
            lblFilterLabelBefore.AutoSize = true;
            lblFilterLabelBefore.Location = new Point(2, 2);
            lblFilterLabelBefore.Margin = new Padding(2);
            lblFilterLabelBefore.Name = "lblFilterLabelBefore";
            lblFilterLabelBefore.Padding = new Padding(3);
            lblFilterLabelBefore.Size = new Size(76, 21);
            lblFilterLabelBefore.TabIndex = 2;
            lblFilterLabelBefore.Text = "이전 레이블";
            // 
            // ccbLabelBefore
            // 
            ccbLabelBefore.CheckOnClick = true;
            ccbLabelBefore.DisplayMember = "Name";
            ccbLabelBefore.DrawMode = DrawMode.OwnerDrawVariable;
            ccbLabelBefore.DropDownHeight = 1;
            ccbLabelBefore.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ccbLabelBefore.FormattingEnabled = true;
            ccbLabelBefore.IntegralHeight = false;
            ccbLabelBefore.ItemHeight = 14;
            ccbLabelBefore.Location = new Point(83, 3);
            ccbLabelBefore.Name = "ccbLabelBefore";
            ccbLabelBefore.Size = new Size(121, 20);
            ccbLabelBefore.TabIndex = 1;
            ccbLabelBefore.ValueSeparator = ", ";
            // 
            // lblFilterLabelAfter
            // 
            lblFilterLabelAfter.AutoSize = true;
            lblFilterLabelAfter.Location = new Point(229, 2);
            lblFilterLabelAfter.Margin = new Padding(2);
            lblFilterLabelAfter.Name = "lblFilterLabelAfter";
            lblFilterLabelAfter.Padding = new Padding(3);
            lblFilterLabelAfter.Size = new Size(76, 21);
            lblFilterLabelAfter.TabIndex = 2;
            lblFilterLabelAfter.Text = "변경 레이블";
            // 
            // ccbLabelAfter
            // 
            ccbLabelAfter.CheckOnClick = true;
            ccbLabelAfter.DisplayMember = "Name";
            ccbLabelAfter.DrawMode = DrawMode.OwnerDrawVariable;
            ccbLabelAfter.DropDownHeight = 1;
            ccbLabelAfter.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ccbLabelAfter.FormattingEnabled = true;
            ccbLabelAfter.IntegralHeight = false;
            ccbLabelAfter.ItemHeight = 14;
            ccbLabelAfter.Location = new Point(310, 3);
            ccbLabelAfter.Name = "ccbLabelAfter";
            ccbLabelAfter.Size = new Size(121, 20);
            ccbLabelAfter.TabIndex = 1;
            ccbLabelAfter.ValueSeparator = ", ";
            // 
            // lblFilterDRMBefore
            // 
            lblFilterDRMBefore.AutoSize = true;
            lblFilterDRMBefore.Location = new Point(2, 28);
            lblFilterDRMBefore.Margin = new Padding(2);
            lblFilterDRMBefore.Name = "lblFilterDRMBefore";
            lblFilterDRMBefore.Padding = new Padding(3);
            lblFilterDRMBefore.Size = new Size(66, 21);
            lblFilterDRMBefore.TabIndex = 2;
            lblFilterDRMBefore.Text = "이전 DRM";
            // 
            // ccbDRMBefore
            // 
            ccbDRMBefore.CheckOnClick = true;
            ccbDRMBefore.DisplayMember = "Name";
            ccbDRMBefore.DrawMode = DrawMode.OwnerDrawVariable;
            ccbDRMBefore.DropDownHeight = 1;
            ccbDRMBefore.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ccbDRMBefore.FormattingEnabled = true;
            ccbDRMBefore.IntegralHeight = false;
            ccbDRMBefore.ItemHeight = 14;
            ccbDRMBefore.Location = new Point(83, 29);
            ccbDRMBefore.Name = "ccbDRMBefore";
            ccbDRMBefore.Size = new Size(121, 20);
            ccbDRMBefore.TabIndex = 1;
            ccbDRMBefore.ValueSeparator = ", ";
            // 
            // lblFilterDRMAfter
            // 
            lblFilterDRMAfter.AutoSize = true;
            lblFilterDRMAfter.Location = new Point(229, 28);
            lblFilterDRMAfter.Margin = new Padding(2);
            lblFilterDRMAfter.Name = "lblFilterDRMAfter";
            lblFilterDRMAfter.Padding = new Padding(3);
            lblFilterDRMAfter.Size = new Size(39, 21);
            lblFilterDRMAfter.TabIndex = 2;
            lblFilterDRMAfter.Text = "DRM";
            // 
            // ccbDRMAfter
            // 
            ccbDRMAfter.CheckOnClick = true;
            ccbDRMAfter.DisplayMember = "Name";
            ccbDRMAfter.DrawMode = DrawMode.OwnerDrawVariable;
            ccbDRMAfter.DropDownHeight = 1;
            ccbDRMAfter.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ccbDRMAfter.FormattingEnabled = true;
            ccbDRMAfter.IntegralHeight = false;
            ccbDRMAfter.ItemHeight = 14;
            ccbDRMAfter.Location = new Point(310, 29);
            ccbDRMAfter.Name = "ccbDRMAfter";
            ccbDRMAfter.Size = new Size(121, 20);
            ccbDRMAfter.TabIndex = 1;
            ccbDRMAfter.ValueSeparator = ", ";
            // 
            // lblFilterProtectBefore
            // 
            lblFilterProtectBefore.AutoSize = true;
            lblFilterProtectBefore.Location = new Point(2, 54);
            lblFilterProtectBefore.Margin = new Padding(2);
            lblFilterProtectBefore.Name = "lblFilterProtectBefore";
            lblFilterProtectBefore.Padding = new Padding(3);
            lblFilterProtectBefore.Size = new Size(64, 21);
            lblFilterProtectBefore.TabIndex = 2;
            lblFilterProtectBefore.Text = "이전 보호";
            // 
            // ccbProtectBefore
            // 
            ccbProtectBefore.CheckOnClick = true;
            ccbProtectBefore.DisplayMember = "Name";
            ccbProtectBefore.DrawMode = DrawMode.OwnerDrawVariable;
            ccbProtectBefore.DropDownHeight = 1;
            ccbProtectBefore.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ccbProtectBefore.FormattingEnabled = true;
            ccbProtectBefore.IntegralHeight = false;
            ccbProtectBefore.ItemHeight = 14;
            ccbProtectBefore.Location = new Point(83, 55);
            ccbProtectBefore.Name = "ccbProtectBefore";
            ccbProtectBefore.Size = new Size(121, 20);
            ccbProtectBefore.TabIndex = 1;
            ccbProtectBefore.ValueSeparator = ", ";
            // 
            // lblFilterProtectAfter
            // 
            lblFilterProtectAfter.AutoSize = true;
            lblFilterProtectAfter.Location = new Point(229, 54);
            lblFilterProtectAfter.Margin = new Padding(2);
            lblFilterProtectAfter.Name = "lblFilterProtectAfter";
            lblFilterProtectAfter.Padding = new Padding(3);
            lblFilterProtectAfter.Size = new Size(37, 21);
            lblFilterProtectAfter.TabIndex = 2;
            lblFilterProtectAfter.Text = "보호";
            // 
            // ccbProtectAfter
            // 
            ccbProtectAfter.CheckOnClick = true;
            ccbProtectAfter.DisplayMember = "Name";
            ccbProtectAfter.DrawMode = DrawMode.OwnerDrawVariable;
            ccbProtectAfter.DropDownHeight = 1;
            ccbProtectAfter.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ccbProtectAfter.FormattingEnabled = true;
            ccbProtectAfter.IntegralHeight = false;
            ccbProtectAfter.ItemHeight = 14;
            ccbProtectAfter.Location = new Point(310, 55);
            ccbProtectAfter.Name = "ccbProtectAfter";
            ccbProtectAfter.Size = new Size(121, 20);
            ccbProtectAfter.TabIndex = 1;
            ccbProtectAfter.ValueSeparator = ", ";
            // 
            // lblFilterResult
            // 
            lblFilterResult.AutoSize = true;
            lblFilterResult.Location = new Point(2, 80);
            lblFilterResult.Margin = new Padding(2);
            lblFilterResult.Name = "lblFilterResult";
            lblFilterResult.Padding = new Padding(3);
            lblFilterResult.Size = new Size(37, 21);
            lblFilterResult.TabIndex = 2;
            lblFilterResult.Text = "결과";
            // 
            // ccbResult
            // 
            ccbResult.CheckOnClick = true;
            ccbResult.DisplayMember = "Name";
            ccbResult.DrawMode = DrawMode.OwnerDrawVariable;
            ccbResult.DropDownHeight = 1;
            ccbResult.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ccbResult.FormattingEnabled = true;
            ccbResult.IntegralHeight = false;
            ccbResult.ItemHeight = 14;
            ccbResult.Location = new Point(83, 81);
            ccbResult.Name = "ccbResult";
            ccbResult.Size = new Size(121, 20);
            ccbResult.TabIndex = 1;
            ccbResult.ValueSeparator = ", ";
            // 
            // lblFilterFileName
            // 
            lblFilterFileName.AutoSize = true;
            lblFilterFileName.Location = new Point(2, 106);
            lblFilterFileName.Margin = new Padding(2);
            lblFilterFileName.Name = "lblFilterFileName";
            lblFilterFileName.Padding = new Padding(3);
            lblFilterFileName.Size = new Size(52, 21);
            lblFilterFileName.TabIndex = 2;
            lblFilterFileName.Text = "파일 명";
            // 
            // tbFileName
            // 
            tableLayoutPanel2.SetColumnSpan(tbFileName, 3);
            tbFileName.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbFileName.Location = new Point(83, 107);
            tbFileName.Name = "tbFileName";
            tbFileName.Size = new Size(193, 23);
            tbFileName.TabIndex = 36;
            // 
            // btnApplyFilter
            // 
            btnApplyFilter.BackColor = Color.FromArgb(0, 111, 198);
            btnApplyFilter.ButtonBackColorDown = Color.FromArgb(0, 89, 158);
            btnApplyFilter.ButtonBackColorHover = Color.FromArgb(51, 140, 209);
            btnApplyFilter.ButtonBackColorNormal = Color.FromArgb(0, 111, 198);
            btnApplyFilter.ForeColor = Color.White;
            btnApplyFilter.Location = new Point(310, 107);
            btnApplyFilter.Name = "btnApplyFilter";
            btnApplyFilter.Size = new Size(64, 19);
            btnApplyFilter.TabIndex = 3;
            btnApplyFilter.Text = "필터적용";
            btnApplyFilter.UseVisualStyleBackColor = false;
            btnApplyFilter.Click += BtnApplyFilter_Click;
            // 
            // scanRecordsGrid
            // 
            scanRecordsGrid.AllowUserToAddRows = false;
            scanRecordsGrid.AllowUserToDeleteRows = false;
            scanRecordsGrid.AllowUserToResizeRows = false;
            scanRecordsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            scanRecordsGrid.BackgroundColor = Color.White;
            scanRecordsGrid.BorderStyle = BorderStyle.None;
            scanRecordsGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = SystemColors.Control;
            headerCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            headerCellStyle.ForeColor = SystemColors.WindowText;
            headerCellStyle.SelectionBackColor = SystemColors.Highlight;
            headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
            headerCellStyle.WrapMode = DataGridViewTriState.False;
            scanRecordsGrid.ColumnHeadersDefaultCellStyle = headerCellStyle;
            scanRecordsGrid.ColumnHeadersHeight = 24;
            scanRecordsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            scanRecordsGrid.Columns.AddRange(new DataGridViewColumn[]
            {
                FileName, FilePath, FileSize, LabelBefore, LabelAfter, DRMBefore, DRMAfter, ProtectBefore,
                ProtectAfter, Result, Message
            });
            scanRecordsGrid.GridColor = Color.FromArgb(151, 151, 151);
            scanRecordsGrid.Location = new Point(8, 294);
            scanRecordsGrid.Name = "scanRecordsGrid";
            scanRecordsGrid.ReadOnly = true;
            scanRecordsGrid.RowHeadersVisible = false;
            scanRecordsGrid.RowHeadersWidth = 38;
            scanRecordsGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            scanRecordsGrid.RowTemplate.Height = 23;
            scanRecordsGrid.RowTemplate.ReadOnly = true;
            scanRecordsGrid.RowTemplate.Resizable = DataGridViewTriState.False;
            scanRecordsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            scanRecordsGrid.ShowEditingIcon = false;
            scanRecordsGrid.Size = new Size(541, 240);
            scanRecordsGrid.TabIndex = 7;
            scanRecordsGrid.CellFormatting += ScanRecordsGrid_CellFormatting;
            scanRecordsGrid.DataBindingComplete += ScanRecordsGrid_DataBindingComplete;
            // 
            // FileName
            // 
            FileName.DataPropertyName = "FileName";
            FileName.HeaderText = "파일 명";
            FileName.Name = "FileName";
            FileName.ReadOnly = true;
            // 
            // FilePath
            // 
            FilePath.DataPropertyName = "FilePath";
            FilePath.HeaderText = "파일 경로";
            FilePath.Name = "FilePath";
            FilePath.ReadOnly = true;
            // 
            // FileSize
            // 
            FileSize.DataPropertyName = "FileSize";
            FileSize.HeaderText = "파일 크기";
            FileSize.Name = "FileSize";
            FileSize.ReadOnly = true;
            // 
            // LabelBefore
            // 
            LabelBefore.DataPropertyName = "LabelBefore";
            LabelBefore.HeaderText = "이전 레이블";
            LabelBefore.Name = "LabelBefore";
            LabelBefore.ReadOnly = true;
            // 
            // LabelAfter
            // 
            LabelAfter.DataPropertyName = "LabelAfter";
            LabelAfter.HeaderText = "변경 레이블";
            LabelAfter.Name = "LabelAfter";
            LabelAfter.ReadOnly = true;
            // 
            // DRMBefore
            // 
            DRMBefore.DataPropertyName = "DRMBefore";
            DRMBefore.HeaderText = "이전 DRM";
            DRMBefore.Name = "DRMBefore";
            DRMBefore.ReadOnly = true;
            // 
            // DRMAfter
            // 
            DRMAfter.DataPropertyName = "DRMAfter";
            DRMAfter.HeaderText = "DRM";
            DRMAfter.Name = "DRMAfter";
            DRMAfter.ReadOnly = true;
            // 
            // ProtectBefore
            // 
            ProtectBefore.DataPropertyName = "ProtectBefore";
            ProtectBefore.HeaderText = "이전 보호";
            ProtectBefore.Name = "ProtectBefore";
            ProtectBefore.ReadOnly = true;
            // 
            // ProtectAfter
            // 
            ProtectAfter.DataPropertyName = "ProtectAfter";
            ProtectAfter.HeaderText = "보호";
            ProtectAfter.Name = "ProtectAfter";
            ProtectAfter.ReadOnly = true;
            // 
            // Result
            // 
            Result.DataPropertyName = "Result";
            Result.HeaderText = "처리 결과";
            Result.Name = "Result";
            Result.ReadOnly = true;
            // 
            // Message
            // 
            Message.DataPropertyName = "Message";
            Message.HeaderText = "비고";
            Message.Name = "Message";
            Message.ReadOnly = true;
            // 
            // ReportPage
            // 
            AutoScaleDimensions = new SizeF(7F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(flpReportPage);
            Name = "ReportPage";
            Size = new Size(558, 542);
            tlpScanSummary.ResumeLayout(false);
            tlpScanSummary.PerformLayout();
            tlpScanDate.ResumeLayout(false);
            tlpScanDate.PerformLayout();
            flpReportPage.ResumeLayout(false);
            flpReportPage.PerformLayout();
            gbScanSummary.ResumeLayout(false);
            gbScanSummary.PerformLayout();
            gbScanRecordFilter.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ((ISupportInitialize)scanRecordsGrid).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
