/*
 * Static helpers shared by the WinForms screens: Japanese reading and kanji conversion through the
 * MSIME.Japan COM IME, prefecture lookup from an address, process, file and folder operations,
 * DataGridView and ListBox setup and search, small XML helpers, fiscal-year and Japanese-era date
 * formatting, and lenient string-to-number parsing. The methods keep no state apart from two
 * read-only fields, so they can be called in any order. Many report failure by showing a
 * MessageBox and returning false or null, or by returning a sentinel such as an empty string, 0 or
 * DateTime.MinValue, so callers must check results.
 */
using CsvHelper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.FileIO;
using OfficeOpenXml.Drawing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace SolviTro.Module
{
    // ユーティリティメソッド
    public static class MyUtility
    {
        //IFE Language interface declaration

        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), System.Runtime.InteropServices.Guid("019F7152-E6DB-11d0-83C3-00C04FDDB82E")]
        public interface IFELanguage
        {
            //Method
            int Open();
            /// <summary>
            /// The interface uses the IUnknown vtable layout, so the methods must keep this exact
            /// order even though GetJMorphResult and GetConversionModeCaps are not called in this
            /// file; reordering or removing one would send later calls to the wrong COM method.
            /// </summary>
            int Close();
            int GetJMorphResult(uint dwRequest, uint dwCMode, int cwchInput, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwchInput, System.IntPtr pfCInfo, out object ppResult);
            int GetConversionModeCaps(ref uint pdwCaps);
            /// <summary>
            /// Both string methods marshal text as BSTR and report success through the HRESULT
            /// return value, with the converted text arriving in the out parameter.
            /// </summary>
            int GetPhonetic([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string @string, int start, int length, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    out string result);
            int GetConversion([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string @string, int start, int length, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    out string result);
        }

        /// <summary>
        /// Creates the MSIME.Japan COM object, opens it and either reads the input's phonetic
        /// reading (Dochi true) or converts it into kanji (Dochi false). The reading is
        /// post-processed to half-width katakana; the kanji conversion is returned unchanged. On a
        /// COMException an empty string is returned, so an empty result may mean either no output
        /// or a failure.
        /// </summary>
        public static string GetHiraKan(string hirakan, bool Dochi)
        {
            const string CLS_MSIME_JAPAN = "MSIME.Japan";
            IFELanguage objIME = null;
            int retValue;
            string strResult;
            string outPutData = "";
            try
            {
                //IDispatch COM Object MSIME.Japan instantiate
                objIME = Activator.CreateInstance(Type.GetTypeFromProgID(CLS_MSIME_JAPAN)) as IFELanguage;
                //Opening (Set a conversion mode)
                retValue = objIME.Open();
                // Open must succeed before GetPhonetic or GetConversion; a non-zero HRESULT
                // becomes an exception, and only COMException is handled below, so any other
                // exception type escapes to the caller.
                if (retValue != 0)
                {
                    //if not get in error Mode.
                    throw Marshal.GetExceptionForHR(retValue);
                }
                // Start position 1 and length -1 pass the whole input to the IME. The hiragana
                // reading is then converted twice with StrConv, first to full-width katakana and
                // then to narrow katakana, so a reading such as とうきょう ends up as ﾄｳｷｮｳ.
                if (Dochi == true)
                {
                    //GetPhonetic Hiragana
                    retValue = objIME.GetPhonetic(hirakan, 1, -1, out strResult);
                    if (retValue != 0)
                    {
                        //if not get in error Mode.
                        throw Marshal.GetExceptionForHR(retValue);
                    }
                    //Close
                    objIME.Close();
                    //Print out Result
                    outPutData = Strings.StrConv(Strings.StrConv(strResult, Microsoft.VisualBasic.VbStrConv.Katakana, 0), Microsoft.VisualBasic.VbStrConv.Narrow, 0);
                }
                else
                {
                    // The conversion branch returns the IME's kanji text exactly as produced, with
                    // no width or kana conversion.
                    retValue = objIME.GetConversion(hirakan, 1, -1, out strResult);
                    if (retValue != 0)
                    {
                        //if not get in error Mode.
                        throw Marshal.GetExceptionForHR(retValue);
                    }
                    //Close
                    objIME.Close();
                    //Print out Result
                    outPutData = strResult;
                }
            }
            catch (COMException)
            {
                //Close
                if (objIME != null)
                {
                    // Close is called whenever the object was created, even when Open itself was
                    // the failing call; the error is swallowed rather than rethrown.
                    objIME.Close();
                }
                outPutData = "";
            }
            return outPutData;
        }

        /// <summary>
        /// Same COM sequence and error handling as GetHiraKan, but with toHiragana true the reading
        /// is returned as the IME produced it, without the katakana and half-width conversions.
        /// </summary>
        public static string GetHiraKan2(string hirakan, bool toHiragana)
        {
            const string CLS_MSIME_JAPAN = "MSIME.Japan";
            IFELanguage objIME = null;
            int retValue;
            string strResult;
            string outPutData = "";
            try
            {
                //IDispatch COM Object MSIME.Japan instantiate
                objIME = Activator.CreateInstance(Type.GetTypeFromProgID(CLS_MSIME_JAPAN)) as IFELanguage;
                //Opening (Set a conversion mode)
                retValue = objIME.Open();
                if (retValue != 0)
                {
                    // Exception handling
                    throw Marshal.GetExceptionForHR(retValue);
                }
                if (toHiragana == true)
                {
                    // Get Phonetic Hiragana
                    retValue = objIME.GetPhonetic(hirakan, 1, -1, out strResult);
                    if (retValue != 0)
                    {
                        // Exception handling
                        throw Marshal.GetExceptionForHR(retValue);
                    }

                    // Close
                    objIME.Close();

                    // Output result
                    outPutData = strResult;
                }
                else
                {
                    // Get conversion
                    retValue = objIME.GetConversion(hirakan, 1, -1, out strResult);
                    if (retValue != 0)
                    {
                        // Exception handling
                        throw Marshal.GetExceptionForHR(retValue);
                    }

                    // Close
                    objIME.Close();

                    // Output result
                    outPutData = strResult;
                }
            }
            catch (COMException)
            {
                // Close
                if (objIME != null)
                {
                    objIME.Close();
                }

                outPutData = "";
            }

            return outPutData;
        }

        /// <summary>
        /// Default first month of the fiscal year used by FiscalYear when no starting month is
        /// passed; 4 means April starts a new fiscal year.
        /// </summary>
        private readonly static int FiscalYearStartingMonth = 4;
        /// <summary>
        /// The 47 names include their 都, 道, 府 or 県 suffix, because GetPrefectureFromAddress matches
        /// them as a literal prefix of the address.
        /// </summary>
        private static readonly List<string> Prefectures = new List<string>
        {
        "北海道", "青森県", "岩手県", "宮城県", "秋田県", "山形県", "福島県",
        "茨城県", "栃木県", "群馬県", "埼玉県", "千葉県", "東京都", "神奈川県",
        "新潟県", "富山県", "石川県", "福井県", "山梨県", "長野県", "岐阜県",
        "静岡県", "愛知県", "三重県", "滋賀県", "京都府", "大阪府", "兵庫県",
        "奈良県", "和歌山県", "鳥取県", "島根県", "岡山県", "広島県", "山口県",
        "徳島県", "香川県", "愛媛県", "高知県", "福岡県", "佐賀県", "長崎県",
        "熊本県", "大分県", "宮崎県", "鹿児島県", "沖縄県"
        };

        /// <summary>
        /// Returns the prefecture an address starts with, or null for null, blank or unmatched
        /// input. For example 東京都新宿区 returns 東京都, while 新宿区 or 東京新宿区, which lack the full
        /// prefecture name at the start, return null.
        /// </summary>
        public static string GetPrefectureFromAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
                return null;

            foreach (var prefecture in Prefectures)
            {
                if (address.StartsWith(prefecture))
                {
                    return prefecture;
                }
            }

            return null;
        }

        /// <summary>
        /// Reports whether any running process has a main window whose title contains the given
        /// text; it checks window titles, not executable names, and stops at the first hit.
        /// </summary>
        public static bool findApp(string appFilename)
        {
            bool isAlreadyRunning = false;
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                // Processes without a main window have an empty title and never match non-empty
                // text; an empty appFilename matches the first process, since every string
                // contains the empty string.
                if (process.MainWindowTitle.Contains(appFilename))
                {
                    isAlreadyRunning = true;
                    break;
                }
            }

            return isAlreadyRunning;
        }


        // スプレッドを開く
        public static void OpenFileWithDefaultApplication(string filePath)
        {
            try
            {
                // UseShellExecute lets the shell open the file with the application associated
                // with its extension; any failure is shown to the user and not rethrown.
                Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open the file: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //フォルダかどうか
        public static bool isFolder(string filepath)
        {
            // Returns true only for an existing directory; a file path, a missing path or an
            // invalid path gives false.
            return Directory.Exists(filepath);
        }

        // フォルダ選択ダイアログを開くメソッド
        public static string SelectFolder()
        {
            // Returns the chosen folder path, or null when the dialog is cancelled; the using
            // block disposes the dialog either way.
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                // ダイアログの説明文を設定
                folderDialog.Description = "フォルダを選択してください";
                // 新しいフォルダの作成を許可
                folderDialog.ShowNewFolderButton = true;

                // ダイアログを表示し、ユーザーがOKを押した場合にパスを返す
                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    return folderDialog.SelectedPath;
                }
                else return null;
            }
        }
        /// <summary>
        /// Returns the names from fileNames, in their given order, for which no file exists under
        /// folderPath; an empty list means every file is present.
        /// </summary>
        private static List<string> GetMissingFiles(string folderPath, string[] fileNames)
        {
            List<string> missingFiles = new List<string>();

            foreach (var fileName in fileNames)
            {
                string filePath = Path.Combine(folderPath, fileName);
                if (!File.Exists(filePath))
                {
                    missingFiles.Add(fileName);
                }
            }

            return missingFiles;
        }

        /// <summary>
        /// Shows one message listing all missing names and returns false, or returns true when
        /// every file exists; an empty fileNames array returns true.
        /// </summary>
        public static bool IsFileCheck(string folderPath, string[] fileNames)
        {
            List<string> missingFiles = GetMissingFiles(folderPath, fileNames);

            if (missingFiles.Count > 0)
            {
                MessageBox.Show("次のファイルが存在しません: " + string.Join(", ", missingFiles));
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Recursively copies every file and subfolder of sourceDir into destinationDir, creating
        /// folders as needed and overwriting same-named files; files already in the destination but
        /// not in the source are left alone. A missing source is reported by a message box and
        /// nothing is copied.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string destinationDir)
        {
            // ソースディレクトリが存在しない場合は何もしない
            if (!Directory.Exists(sourceDir))
            {
                MessageBox.Show("Source directory does not exist or could not be found: " + sourceDir);
                return;
            }

            // 宛先ディレクトリが存在しない場合は作成する
            if (!Directory.Exists(destinationDir))
            {
                Directory.CreateDirectory(destinationDir);
            }

            // ファイルをコピーする
            foreach (var filePath in Directory.GetFiles(sourceDir))
            {
                string destinationPath = Path.Combine(destinationDir, Path.GetFileName(filePath));
                File.Copy(filePath, destinationPath, true); // 上書きを許可
            }

            // サブディレクトリを再帰的にコピーする
            foreach (var subDirPath in Directory.GetDirectories(sourceDir))
            {
                string destinationSubDirPath = Path.Combine(destinationDir, Path.GetFileName(subDirPath));
                CopyDirectory(subDirPath, destinationSubDirPath);
            }
        }
        // ファイルを指定ディレクトリにコピー
        public static bool CopyFileToDirectory(string sourceFilePath, string destinationDirectory)
        {
            // ファイル情報
            try
            {
                // Copies the file into destinationDirectory under a name prefixed with today's
                // date as yyyyMMdd and an underscore, so report.xlsx becomes the 8-digit date, _
                // and report.xlsx. Any failure, including a destination folder that does not
                // exist, is written to the console and returns false.
                string fileName = Path.GetFileName(sourceFilePath);
                // 現在の日付を取得
                string dateStr = DateTime.Now.ToString("yyyyMMdd");

                // 変更後のファイル名を作成
                string newFileName = dateStr + "_" + fileName;

                // 新しいファイルパスを生成
                string newFilePath = Path.Combine(destinationDirectory, newFileName);

                // FileMode.Create overwrites a copy made earlier the same day, since the date
                // prefix is the only change to the name; FileShare.Read lets other processes read
                // the source during the copy.
                using (var sourceStream = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
                using (var destinationStream = new FileStream(newFilePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
                {
                    sourceStream.CopyTo(destinationStream);
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Moves or renames a file and returns true on success; a missing source or a failed move,
        /// for example when the destination already exists, is reported by a message box and
        /// returns false.
        /// </summary>
        public static bool RenameFile(string sourceFilePath, string destinationFilePath)
        {
            if (File.Exists(sourceFilePath))
            {
                try
                {
                    System.IO.File.Move(sourceFilePath, destinationFilePath);
                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"エラー: {ex.Message}");
                    return false;
                }
            }
            else
            {
                MessageBox.Show("指定されたファイルは存在しません。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Replaces the part of the file name before a final parenthesised group, keeping the group
        /// and the extension: old(001).xlsx with newName new becomes new(001).xlsx in the same
        /// folder. A name without parentheses directly before the extension is rejected with a
        /// message.
        /// </summary>
        public static void RenameXlsxFile(string originalFilePath, string newName)
        {
            // 拡張子の直前にある括弧内の文字を取得
            string pattern = @"^(.*?)(\([^\)]+\))(\.[^.]+)$";
            string originalFileName = Path.GetFileName(originalFilePath);
            // Group 1 lazily takes the leading text and is discarded, group 2 is the parenthesised
            // text directly before the extension and group 3 the extension itself.
            Match match = Regex.Match(originalFileName, pattern);

            if (match.Success)
            {
                // 新しいファイル名を作成
                string newFileName = newName + match.Groups[2].Value + match.Groups[3].Value;

                // 新しいファイルのフルパスを作成
                string newFilePath = Path.Combine(Path.GetDirectoryName(originalFilePath), newFileName);

                // Only IOException is handled, for example when the target name already exists;
                // other errors such as denied access propagate to the caller.
                try
                {
                    // ファイルをリネーム
                    File.Move(originalFilePath, newFilePath);
                }
                catch (IOException ex)
                {
                    // エラー処理
                    MessageBox.Show($"ファイル名の変更中にエラーが発生しました: {ex.Message}");
                }
            }
            else
            {
                MessageBox.Show("ファイル名の形式が正しくありません。");
            }
        }

        /// <summary>
        /// Makes the grid read-only and turns on the protected DoubleBuffered property through
        /// reflection, since it cannot be set from outside the control, to reduce flicker on
        /// redraw.
        /// </summary>
        public static void SetupDataGridView(DataGridView dataGridView)
        {
            // セルが飛ばないように
            dataGridView.ReadOnly = true;
            // フリッカー防止

            // ダブルバッファリングを有効にする
            typeof(DataGridView).InvokeMember(
                "DoubleBuffered",
                BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                null,
                dataGridView,
                new object[] { true });
        }

        // DataGridViewのソートを無効化
        public static void gridViewNoSort(DataGridView gridView)
        {
            // Only columns existing at call time are changed; columns added later keep their
            // default sort mode, so call this after the columns are set up.
            foreach (DataGridViewColumn column in gridView.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
        }

        // 指定列の合計を取る
        public static decimal GetColumnTotal(DataGridView dataGridView, string columnName)
        {
            // Sums every cell of the named column that parses as a decimal, skipping null and
            // non-numeric cells; an unknown column returns 0. For example cells 100, abc, empty
            // and 2.5 give 102.5.
            decimal sum = 0;

            // 列の存在を確認
            if (dataGridView.Columns.Contains(columnName))
            {
                int columnIndex = dataGridView.Columns[columnName].Index;

                // DataGridViewをループ
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    if (row.Cells[columnIndex].Value != null && decimal.TryParse(row.Cells[columnIndex].Value.ToString(), out decimal cellValue))
                    {
                        sum += cellValue;
                    }
                }
            }

            return sum;
        }

        /// <summary>
        /// Makes the first row whose 番号 cell text equals no current and selected; if no row matches
        /// nothing changes. The grid must have a column named 番号, otherwise indexing the cell
        /// throws.
        /// </summary>
        public static void SelectRowByNo(DataGridView dataGridView, string no)
        {
            // 番号が一致する行を見つける
            if (dataGridView.Rows.Count > 0)
            {
                DataGridViewRow row = dataGridView.Rows
                    .Cast<DataGridViewRow>()
                    .Where(r => r.Cells["番号"].Value?.ToString() == no)
                    .FirstOrDefault();

                if (row != null)
                {
                    // その行を選択する
                    dataGridView.CurrentCell = row.Cells["番号"];
                    row.Selected = true;
                }
            }
        }
        /// <summary>
        /// Returns the trimmed inner text of the first node matching the XPath, or an empty string,
        /// so a missing node and an empty node look the same.
        /// </summary>
        public static string GetNodeValue(XmlDocument xmlDoc, string xPath)
        {
            XmlNode node = xmlDoc.SelectSingleNode(xPath);
            return node != null ? node.InnerText.Trim() : string.Empty;
        }

        /// <summary>
        /// The element is created by xmlDoc, so parentElement must belong to the same document for
        /// AppendChild to accept it.
        /// </summary>
        public static void AddXmlElement(XmlDocument xmlDoc, XmlElement parentElement, string elementName, string elementValue)
        {
            XmlElement element = xmlDoc.CreateElement(elementName);
            element.InnerText = elementValue;
            parentElement.AppendChild(element);
        }

        /// <summary>
        /// Returns true when any item's text contains partialItem as a case-sensitive substring; an
        /// empty partialItem matches as soon as the list has an item.
        /// </summary>
        public static bool IsItemInListBox(ListBox listBox, string partialItem)
        {
            // nullチェック
            if (listBox == null) throw new ArgumentNullException(nameof(listBox), "ListBoxがnullです。");
            if (partialItem == null) throw new ArgumentNullException(nameof(partialItem), "検索する部分文字列がnullです。");

            // ListBocの中にアイテムが含まれているかどうか
            foreach (var item in listBox.Items)
            {
                if (item.ToString().Contains(partialItem))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares only the text before the first half-width ( of each item, ignoring case, and
        /// needs an exact match: 東京(本社) matches 東京 but not 東. A full-width （ is not treated as a
        /// bracket.
        /// </summary>
        public static bool IsItemInListBoxKakko(ListBox listBox, string partialItem)
        {
            if (listBox == null) throw new ArgumentNullException(nameof(listBox), "ListBoxがnullです。");
            if (partialItem == null) throw new ArgumentNullException(nameof(partialItem), "検索する部分文字列がnullです。");

            foreach (var item in listBox.Items)
            {
                // When ( is the first character, bracketPos is 0 and the whole item text is
                // compared instead of an empty string.
                string currentItem = item.ToString();

                // 括弧の開始位置を見つける
                int bracketPos = currentItem.IndexOf('(');

                // 括弧前のテキストを抽出する
                string beforeBracket = bracketPos > 0 ? currentItem.Substring(0, bracketPos) : currentItem;

                // 部分文字列と括弧前のテキストが完全に一致する場合
                if (beforeBracket.Equals(partialItem, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Extension method giving the fiscal year of a date: months before the starting month
        /// count toward the previous year. With the default start 4, March of year N gives N-1 and
        /// April gives N; passing 1 yields the calendar year.
        /// </summary>
        public static int FiscalYear(this DateTime dt, int? startingMonth = null)
        {
            return dt.Month < (startingMonth ?? FiscalYearStartingMonth)
                ? dt.Year - 1
                : dt.Year;
        }
        /// <summary>
        /// Formats a date as era name, era year, month and day, writing the first year of an era as
        /// 元年.
        /// </summary>
        public static string GetJapaneseDate(DateTime date)
        {
            // The table is ordered newest era first, which GetEraName relies on to return the
            // first era whose start is not after the date.
            var eraTable = new[]
            {
            ("令和", new DateTime(2019, 5, 1)),
            ("平成", new DateTime(1989, 1, 8)),
            ("昭和", new DateTime(1926, 12, 25)),
            ("大正", new DateTime(1912, 7, 30)),
            ("明治", new DateTime(1868, 9, 8)),
        };

            var eraName = GetEraName(date, eraTable);
            // A date before the 明治 start gives an empty era name, which has no row here, so First
            // throws InvalidOperationException.
            var (_, eraStart) = eraTable.First(e => e.Item1 == eraName);
            // The era year counts calendar years from the era's start year: a 2020 date in 令和
            // gives 2020 - 2019 + 1 = 2, and any 令和 date in 2019 gives 1, written 元年.
            int yearsSinceEraStart = date.Year - eraStart.Year + 1;

            string jpYear = yearsSinceEraStart == 1 ? "元年" : $"{yearsSinceEraStart}年";

            return $"{eraName}{jpYear}{date.Month}月{date.Day}日";
        }

        /// <summary>
        /// Returns the first era in table order whose start is on or before the date, or an empty
        /// string if none is; a table not sorted newest first would return an older era.
        /// </summary>
        public static string GetEraName(DateTime date, (string era, DateTime start)[] eraTable)
        {
            // 最初の一致するEraを見つける
            foreach (var (era, start) in eraTable)
            {
                if (date >= start)
                {
                    return era;
                }
            }

            return "";  // 該当するEraが見つからない場合
        }
        /// <summary>
        /// Same era thresholds as the table in GetJapaneseDate, checked from newest to oldest;
        /// returns an empty string for dates before the 明治 start.
        /// </summary>
        private static string GetJapaneseEraName(DateTime date)
        {
            new JapaneseCalendar().GetEra(date);

            // 開始日とEraの名前をマッピング
            // APIで取れないので、手動で定義
            DateTime meijiStart = new DateTime(1868, 9, 8);
            DateTime taishoStart = new DateTime(1912, 7, 30);
            DateTime showaStart = new DateTime(1926, 12, 25);
            DateTime heiseiStart = new DateTime(1989, 1, 8);
            DateTime reiwaStart = new DateTime(2019, 5, 1);

            if (date >= reiwaStart)
                return "令和";
            else if (date >= heiseiStart)
                return "平成";
            else if (date >= showaStart)
                return "昭和";
            else if (date >= taishoStart)
                return "大正";
            else if (date >= meijiStart)
                return "明治";

            return string.Empty;
        }

        /// <summary>
        /// Turns a value whose text parses as a date into era name plus two-digit era year, month
        /// and day separated by dots; null gives an empty string and unparsable text is returned
        /// unchanged.
        /// </summary>
        public static string ConvertToJapaneseEra(object cellValue)
        {
            if (cellValue == null)
            {
                return string.Empty;
            }
            string stringValue = cellValue.ToString();
            if (DateTime.TryParse(stringValue, out DateTime result))
            {
                // {0} is filled with the era name from GetJapaneseEraName, so a date in 令和 year 2
                // formats as 令和02.MM.dd with the month and day filled in.
                string format = "{0}yy.MM.dd";
                DateTimeFormatInfo jdfi = new CultureInfo("ja-JP", false).DateTimeFormat;
                // Assigning a JapaneseCalendar makes yy give the year within the era rather than
                // the Gregorian year.
                jdfi.Calendar = new JapaneseCalendar();

                string eraName = GetJapaneseEraName(result);
                if (!string.IsNullOrEmpty(eraName))
                {
                    format = string.Format(format, eraName);
                }
                else
                {
                    // Eraが見つからない場合
                    format = "yyyy.MM.dd";
                }

                return result.ToString(format, jdfi);
            }
            else
            {
                return stringValue; // 変換に失敗した場合は、元の文字列を返す
            }
        }

        /// <summary>
        /// Splits text such as X年Y月Z日 at 年, 月 and 日 into [X, Y, Z] without parsing the numbers; an
        /// era prefix stays in the first part. Empty pieces are dropped, and any other part count,
        /// for example from text after 日, returns null.
        /// </summary>
        public static string[] ParseJapaneseDateSplit(string input)
        {
            // 「年」「月」「日」を区切り文字として文字列を分割する
            string[] parts = input.Split(new[] { "年", "月", "日" }, StringSplitOptions.RemoveEmptyEntries);

            // 分割された部分が3つあるか確認
            if (parts.Length == 3)
            {
                return parts;
            }
            else
            {
                // 分割された部分が3つ以外（フォーマットが正しくない）
                return null;
            }
        }

        /// <summary>
        /// Parses with the current culture and returns DateTime.MinValue on failure, so callers
        /// must compare against MinValue to detect bad input.
        /// </summary>
        public static DateTime ConvertToDate(string dateString)
        {
            DateTime dateTimeResult;
            if (DateTime.TryParse(dateString, out dateTimeResult))
            {
                return dateTimeResult;
            }
            else
            {
                // 変換できない場合の処理
                return DateTime.MinValue; // 例: エラー値またはデフォルト日付
            }
        }


        // 括弧内の文字列を削除
        public static string RemoveParenthesesContent(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // Removes each half-width parenthesised group with its contents, so a(b)c(d) becomes
            // ac; nesting is not balanced, so a(b(c)d) becomes ad).
            string pattern = @"\([^)]*\)";
            string result = Regex.Replace(input, pattern, string.Empty);

            return result;
        }

        // 全てのスペースを削除（全角と半角）
        public static string RemoveAllSpaces(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // Removes every whitespace character, including tabs, line breaks and the full-width
            // ideographic space, not only ordinary spaces.
            string pattern = @"[\s　]";
            string result = Regex.Replace(input, pattern, string.Empty);

            return result;
        }

        /// <summary>
        /// Counts occurrences of c by the length lost when removing it: a-b-c with '-' gives 5 - 3
        /// = 2.
        /// </summary>
        public static int CountChar(string s, char c)
        {
            return s.Length - s.Replace(c.ToString(), "").Length;
        }


        /// <summary>
        /// Turns a floor count into a building label: 1 gives 平屋建, an integer above 1 gives the
        /// original text plus 階建, and anything else, including 0, text or a half- or full-width
        /// hyphen, gives an empty string.
        /// </summary>
        public static String ConvertKai(string input)
        {
            if (input.Contains("-"))
            {
                return "";
            }
            if(input.Contains("－"))
            {
                return "";
            }

            // Only the exact string 1 gets 平屋建; 01 parses to 1 and fails the kaisu > 1 check,
            // giving an empty string, while 03 keeps its text and becomes 03階建.
            if (input == "1")
            {
                return "平屋建";
            }
            else if (int.TryParse(input, out int kaisu) && kaisu > 1)
            {
                return input + "階建";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Same rules as ConvertKai with an F suffix: 1 gives 1F and 3 gives 3F.
        /// </summary>
        public static String ConvertKaiSokuryou(string input)
        {
            if (input.Contains("-"))
            {
                return "";
            }
            if (input.Contains("－"))
            {
                return "";
            }

            if (input == "1")
            {
                return "1F";
            }
            else if (int.TryParse(input, out int kaisu) && kaisu > 1)
            {
                return input + "F";
            }
            else
            {
                return "";
            }
        }

        public static bool TryConvertToDecimal(string input, out decimal result)
        {
            return decimal.TryParse(input, out result);
        }


        /// <summary>
        /// Returns 0 for text that is not an int, so a failed parse cannot be told apart from the
        /// text 0.
        /// </summary>
        public static int ConvertStringToInt(string numberString)
        {
            int result;
            if (!int.TryParse(numberString, out result))
            {
                result = 0;  // 変換できない場合は0を返す
            }
            return result;
        }

        /// <summary>
        /// Strips ㎡ and surrounding spaces and parses the rest, returning null when it is not a
        /// number; for example 120.5㎡ gives 120.5. A null input throws from Replace.
        /// </summary>
        public static decimal? ParseToDecimal(string input)
        {
            // "㎡"を削除する
            input = input.Replace("㎡", "").Trim();

            decimal result;
            if (decimal.TryParse(input, out result))
            {
                return result;
            }
            return null;
        }


        // "㎡"を削除してdecimalに変換するメソッド
        public static decimal RemoveSquareMeterAndConvertToDecimal(string input)
        {
            // Same parsing as ParseToDecimal, but returns 0 instead of null for unparsable text
            // and rejects null input with ArgumentNullException.
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            decimal result;
            if (decimal.TryParse(input.Replace("㎡", "").Trim(), out result))
            {
                return result;
            }
            else
            {
                return 0m;
            }
        }

    }
}
