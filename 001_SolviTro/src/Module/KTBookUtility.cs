/*
 * Static helpers with no shared state, so they can be called in any order. The text parsers pull
 * values out of half- and full-width parentheses, 【】 brackets, comma lists and ㎡ figures. Other
 * helpers find or reset WinForms controls named with a numbered pattern, load four master
 * worksheets of an Excel workbook into DataTables, and wrap CompanyInfoReader so that a
 * CompanyInfo always comes back. Several parsers signal failure by returning 0 or a fixed Japanese
 * message string instead of throwing, so callers have to compare against those values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;

namespace SolviTro.Module
{
    public static class KTBookUtility
    {
        // 引数はBnoのstring型変数
        public static string ConvertNumber(string originalNumber)
        {
            // 3文字目以降を取得して数値に変換し、+1する
            int numberPart = int.Parse(originalNumber.Substring(2));
            // The first two characters are the fiscal year and the rest is the serial. For
            // example, "241000" becomes "241001". D4 is a minimum width, so 9999 becomes "10000".
            // A non-numeric tail makes int.Parse throw.
            numberPart += 1;
            // 4桁の文字列に変換し、足りない部分は0で補う
            string newNumberPart = numberPart.ToString("D4");
            // 元の最初の2桁と新しい最後の4桁を返す
            return originalNumber.Substring(0, 2) + newNumberPart;
        }

        /// <summary>
        /// Splits on commas, not parentheses. It returns the trimmed first item and the n-th item
        /// (counting from 1) as a decimal. Example: "abc, 12.5, 3" with n = 2 gives ("abc", 12.5).
        /// With n = 1 the first item itself is parsed, which gives 0 for text, and any n outside 1
        /// to the item count also gives 0.
        /// </summary>
        public static (string, decimal) GetNthParenthesesContentAsDecimal(string input, int n)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return (string.Empty, 0); // 空の場合は空文字列と0を返す
            }

            // カンマで文字列を分割
            string[] parts = input.Split(',');

            // 最初の要素は文字列のまま取得
            string stringValue = parts[0].Trim(); // 最初の要素（文字列）

            // n番目の要素をdecimalに変換
            decimal decimalValue = 0;
            if (n >= 1 && n <= parts.Length) // 範囲内の場合のみ
            {
                decimalValue = ConvertToDecimal(parts[n - 1]); // n番目の要素（decimal）
            }

            // タプルで返す
            return (stringValue, decimalValue);
        }

        /// <summary>
        /// Splits on '\n' only, so a '\r' left at a line end stays in place. Only lines holding
        /// exactly four half-width (…) groups are kept, so the rows of the result no longer match
        /// input line positions. Example: "(a)(b)(c)(d)" gives one row {"a","b","c","d"}. An empty
        /// "()" never matches, and null input throws.
        /// </summary>
        public static string[][] GetTextInsideParentheses(string input)
        {
            // 改行を基準に文字列を分割
            var lines = input.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

            var result = new List<string[]>();

            foreach (var line in lines)
            {
                Regex regex = new Regex(@"\(([^)]+)\)");
                MatchCollection matches = regex.Matches(line);

                // 正確に4つの()が見つかったか確認
                if (matches.Count == 4)
                {
                    var extractedParts = new string[4];
                    for (int i = 0; i < 4; i++)
                    {
                        extractedParts[i] = matches[i].Groups[1].Value.Trim(); // 括弧内のテキストを取得
                    }
                    result.Add(extractedParts); // 各行の結果をリストに追加
                }
            }

            // リストを2次元配列に変換して返す
            return result.ToArray();
        }

        /// <summary>
        /// Parses with the current culture's number format. Any failure, including null, gives 0,
        /// so a real 0 and bad input look the same.
        /// </summary>
        public static decimal ConvertToDecimal(string input)
        {
            decimal number;
            if (decimal.TryParse(input, out number))
            {
                return number;
            }
            return 0;
        }

        /// <summary>
        /// Removes every CR and LF without putting anything in their place, so "a\r\nb" becomes
        /// "ab"; null input throws.
        /// </summary>
        public static string RemoveNewLines(string input)
        {
            return input.Replace("\n", "").Replace("\r", "");
        }

        public static string RemoveBrackets(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }

            // The lazy .*? removes each 【…】 pair on its own, so "【注】本文【備考】" becomes "本文". Because
            // . does not match '\n', a pair that spans lines is left in place.
            return Regex.Replace(text, @"【.*?】", string.Empty);
        }

        /// <summary>
        /// Finds full-width （…） groups that contain no nested parentheses, and returns the text of
        /// the third one with （, ） and half-width spaces trimmed from both ends. Example: "（a）（b）（
        /// c ）" gives "c". With fewer than three groups it returns a fixed message instead, which a
        /// caller can only detect by comparing strings.
        /// </summary>
        public static string GetTextInThirdParenthesis(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return "";
            }

            // 正規表現で括弧内の文字列を検索するためのパターン
            Regex regex = new Regex(@"\（[^\（\）]*\）");
            MatchCollection matches = regex.Matches(input);

            // 3番目の括弧があるか確認
            if (matches.Count >= 3)
            {
                // 3番目の括弧内のテキストを全角括弧を除去して返す
                return matches[2].Value.Trim(new char[] { '（', '）', ' ' });
            }
            else
            {
                return "3番目の括弧が見つかりませんでした。";
            }
        }

        /// <summary>
        /// Reads the no-th full-width （…） group (counting from 1, so no must be at least 1),
        /// removes half-width commas and parses the result. Example: "（1,234）（56）" with no = 1
        /// gives 1234. Blank input returns 0, but too few groups or text that is not a number
        /// throws InvalidOperationException.
        /// </summary>
        public static decimal GetSecondParenthesesContentAsDecimal(string input, int no)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return 0;
            }

            string pattern = @"（([^）]+)）";
            MatchCollection matches = Regex.Matches(input, pattern);

            if (matches.Count >= no && decimal.TryParse(matches[no - 1].Groups[1].Value.Replace(",", ""), out decimal result))
            {
                return result;
            }
            else
            {
                throw new InvalidOperationException(no.ToString() + "番目の()内の文字列を取得できませんでした。");
            }
        }

        /// <summary>
        /// Searches only for the first full-width closing parenthesis and returns the trimmed text
        /// after it, whatever came before. Example: "（注）本文 " gives "本文". Without a '）' it returns a
        /// fixed message string.
        /// </summary>
        public static string GetNonParenthesisText(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return "";
            }

            //（括弧）の位置を見つける
            int parenthesisIndex = input.IndexOf('）');

            // 括弧が見つかった場合、括弧より後ろの部分を切り出し
            if (parenthesisIndex != -1)
            {
                // 括弧より後ろの文字列を取得し、trimで前後の空白を除去して返す
                return input.Substring(parenthesisIndex + 1).Trim();
            }
            else
            {
                return "括弧が見つかりませんでした。";
            }
        }

        /// <summary>
        /// Reads queries in groups of four; in each group, offset 2 is the start marker and offset
        /// 3 is the end marker, so the length should be a multiple of four. Both markers are
        /// searched from the start of text, so the first end marker must not come before the end of
        /// the start marker, or Substring throws. Example: text "A[x]B" with markers "[" and "]"
        /// gives f = 1, s = 2, e = 3 and "x".
        /// </summary>
        public static string[] GetStringsBetween(string text, string[] queries)
        {
            string[] result = new string[queries.Length / 4];

            for (int i = 0; i < queries.Length; i += 4)
            {
                int f = text.IndexOf(queries[i + 2]);
                int s = f + queries[i + 2].Length;
                int e = text.IndexOf(queries[i + 3]);

                // A missing start marker, or an end marker at position 0, counts as not found, and the result is "".
                if (f >= 0 && s > 0 && e > 0)
                {
                    result[i / 4] = text.Substring(s, e - s);
                }
                else
                {
                    result[i / 4] = "";
                }
            }

            return result;
        }

        public static string ConvertUpperCaseNumbersToLowercase(string input)
        {
            // Maps each of ０–９ to its ASCII digit by code-point offset, so "１０" becomes "10".
            return Regex.Replace(input, "[０-９]", match => ((char)(match.Value[0] - '０' + '0')).ToString());
        }

        /// <summary>
        /// Collects the number in front of each ㎡, with spaces allowed before it, as strings in
        /// order of appearance: "120.5 ㎡ と 80㎡" gives {"120.5", "80"}. A comma breaks the number,
        /// so "1,200㎡" gives "200". No match gives an empty array.
        /// </summary>
        public static string[] ExtractSquareMeters(string input)
        {
            // 正規表現パターンを作成し、数値と「㎡」をキャプチャグループとして指定
            var matches = Regex.Matches(input, @"(\d+(\.\d+)?)\s*㎡");

            // マッチした数値を登録する配列を作成
            string[] result = new string[matches.Count];

            // マッチした部分を配列に格納
            for (int i = 0; i < matches.Count; i++)
            {
                result[i] = matches[i].Groups[1].Value; // 数値の部分を取得
            }

            return result;
        }

        /// <summary>
        /// Returns the text inside each full-width （…） group in order. The lazy match stops at the
        /// first closing mark, so "（a（b）c）" gives "a（b", and "（）" gives an empty string.
        /// </summary>
        public static string[] GetStringsInParentheses(string input)
        {
            string pattern = @"（(.*?)）";
            var matches = Regex.Matches(input, pattern);

            string[] result = new string[matches.Count];

            for (int i = 0; i < matches.Count; i++)
            {
                result[i] = matches[i].Groups[1].Value;
            }

            return result;
        }

        /// <summary>
        /// Splits on half-width spaces only. Runs of spaces are collapsed, but full-width spaces
        /// and tabs stay inside the words.
        /// </summary>
        public static string[] GetWordsSeparatedBySpace(string input)
        {
            return input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Depth-first search, in Controls order, for a TextBox named "txtF" followed by the
        /// number; for example, order 3 finds "txtF3". Each control's children are searched before
        /// its later siblings, and null is returned when nothing matches.
        /// </summary>
        public static TextBox FindTextBoxByOrder(Control parent, int order)
        {
            foreach (Control control in parent.Controls)
            {
                // TextBoxが見つかったかどうかの判定
                if (control is TextBox textBox && textBox.Name == $"txtF{order}")
                {
                    return textBox;
                }

                // 子コントロールがあれば再帰的に検索
                if (control.HasChildren)
                {
                    TextBox foundTextBox = FindTextBoxByOrder(control, order);
                    if (foundTextBox != null)
                    {
                        return foundTextBox;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The same depth-first search as FindTextBoxByOrder, but for a NumericUpDown named "ndF"
        /// followed by the number, such as "ndF12".
        /// </summary>
        public static NumericUpDown FindNDownByOrder(Control parent, int order)
        {
            foreach (Control control in parent.Controls)
            {
                // NumericUpDownが見つかったかどうかの判定
                if (control is NumericUpDown nDown && nDown.Name == $"ndF{order}")
                {
                    return nDown;
                }

                // 子コントロールがあれば再帰的に検索
                if (control.HasChildren)
                {
                    NumericUpDown foundNDown = FindNDownByOrder(control, order);
                    if (foundNDown != null)
                    {
                        return foundNDown;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Walks every nested control and resets each NumericUpDown. Setting Value to 0 throws
        /// ArgumentOutOfRangeException when Minimum is above 0. Clearing Text afterwards leaves the
        /// box blank while Value stays 0.
        /// </summary>
        public static void ClearNumericUpDown(Control hParent)
        {
            foreach (Control hControl in hParent.Controls)
            {
                // 子コントロールを再帰的に処理
                if (hControl.HasChildren)
                {
                    ClearNumericUpDown(hControl);
                }

                // NumericUpDownの値をクリア
                if (hControl is NumericUpDown dv)
                {
                    dv.Value = 0;
                    dv.Text = "";
                }
            }
        }

        /// <summary>
        /// Opens the workbook with EPPlus and copies the sheets 顧客, 設計者, 施工者 and 委託先, in that
        /// order, into the four returned tables. Row 1 is treated as a header and skipped. Each
        /// later row up to the used range is copied cell by cell, by position, and kept unless its
        /// marker cell holds exactly "*"; an empty marker cell keeps the row. A sheet whose used
        /// range is wider than the columns defined for it makes the row indexer throw.
        /// </summary>
        public static (DataTable, DataTable, DataTable, DataTable) KakuData_Set(string _excelBaseFileName)
        {
            DataTable dtbKaku = new DataTable();
            DataTable dtbSekkei = new DataTable();
            DataTable dtbSekou = new DataTable();
            DataTable dtbItaku = new DataTable();
            int nRow = 0;
            int nCol = 0;

            using (var excelPackageAppoint = new ExcelPackage(new FileInfo(_excelBaseFileName)))
            {

                #region //-- datatable 顧客
                dtbKaku = new DataTable();
                DataRow row = null;
                var excelWorksheetCustomers = excelPackageAppoint.Workbook.Worksheets["顧客"];
                nRow = excelWorksheetCustomers.Dimension.End.Row;
                nCol = excelWorksheetCustomers.Dimension.End.Column;
                dtbKaku.Columns.Add("KCD", typeof(int));
                dtbKaku.Columns.Add("KSimei", typeof(string));
                dtbKaku.Columns.Add("KFurigana", typeof(string));
                dtbKaku.Columns.Add("KZip", typeof(string));
                dtbKaku.Columns.Add("KAddress", typeof(string));
                dtbKaku.Columns.Add("KTell", typeof(string));
                dtbKaku.Columns.Add("KDel", typeof(string));
                for (int i = 2; i <= nRow; i++) //-- 2行から
                {
                    row = dtbKaku.NewRow();
                    for (int j = 1; j <= nCol; j++)
                    {
                        row[j - 1] = excelWorksheetCustomers.Cells[i, j].Value;
                    }
                    // The marker is read from the last used column, which lines up with KDel only
                    // when the sheet uses exactly seven columns.
                    if (excelWorksheetCustomers.Cells[i, nCol].Value?.ToString() != "*")
                    {
                        dtbKaku.Rows.Add(row);
                    }
                }
                #endregion

                #region //-- datatable 設計者
                dtbSekkei = new DataTable();
                row = null;
                var excelWorksheetDesigners = excelPackageAppoint.Workbook.Worksheets["設計者"];
                nRow = excelWorksheetDesigners.Dimension.End.Row;
                nCol = excelWorksheetDesigners.Dimension.End.Column;
                dtbSekkei.Columns.Add("SKCD", typeof(int));
                dtbSekkei.Columns.Add("SKSikaku", typeof(string));
                dtbSekkei.Columns.Add("SKTouroku", typeof(string));
                dtbSekkei.Columns.Add("SKBan", typeof(string));
                dtbSekkei.Columns.Add("SKName", typeof(string));
                dtbSekkei.Columns.Add("SKJSikaku", typeof(string));
                dtbSekkei.Columns.Add("SKKen", typeof(string));
                dtbSekkei.Columns.Add("SKChigi", typeof(string));
                dtbSekkei.Columns.Add("SKJName", typeof(string));
                dtbSekkei.Columns.Add("SKZip", typeof(string));
                dtbSekkei.Columns.Add("SKAddress", typeof(string));
                dtbSekkei.Columns.Add("SKTell", typeof(string));
                dtbSekkei.Columns.Add("SKKzNo", typeof(string));
                dtbSekkei.Columns.Add("SKSbNo", typeof(string));
                dtbSekkei.Columns.Add("SKDel", typeof(string));
                dtbSekkei.Columns.Add("SKTodo", typeof(string));
                dtbSekkei.Columns.Add("SKKsDay1", typeof(string));
                dtbSekkei.Columns.Add("SKKsDay2", typeof(string));
                for (int i = 2; i <= nRow; i++) //-- 2行から
                {
                    row = dtbSekkei.NewRow();
                    for (int j = 1; j <= nCol; j++)
                    {
                        object cellValue = excelWorksheetDesigners.Cells[i, j].Value;
                        row[j - 1] = cellValue ?? DBNull.Value; // ?? は、null の場合に DBNull.Value を設定
                    }
                    // On this sheet the marker is fixed at column 15, the position of SKDel among
                    // the 18 defined columns, whatever the used width.
                    if (excelWorksheetDesigners.Cells[i, 15].Value?.ToString() != "*")
                    {
                        dtbSekkei.Rows.Add(row);
                    }
                }
                #endregion

                #region //-- datatable 施工者
                dtbSekou = new DataTable();
                row = null;
                var excelWorksheetKensetsu = excelPackageAppoint.Workbook.Worksheets["施工者"];
                nRow = excelWorksheetKensetsu.Dimension.End.Row;
                nCol = excelWorksheetKensetsu.Dimension.End.Column;
                dtbSekou.Columns.Add("SCD", typeof(int));
                dtbSekou.Columns.Add("SSimei", typeof(string));
                dtbSekou.Columns.Add("SFurigana", typeof(string));
                dtbSekou.Columns.Add("SKen", typeof(string));
                dtbSekou.Columns.Add("STNo", typeof(string));
                dtbSekou.Columns.Add("SDNme", typeof(string));
                dtbSekou.Columns.Add("KZip", typeof(string));
                dtbSekou.Columns.Add("KAddress", typeof(string));
                dtbSekou.Columns.Add("KTell", typeof(string));
                dtbSekou.Columns.Add("TokuHan", typeof(string));
                dtbSekou.Columns.Add("Del", typeof(string));
                for (int i = 2; i <= nRow; i++) //-- 2行から
                {
                    row = dtbSekou.NewRow();
                    for (int j = 1; j <= nCol; j++)
                    {
                        row[j - 1] = excelWorksheetKensetsu.Cells[i, j].Value;
                    }
                    // The marker comes from the last used column, which is Del only when the sheet
                    // uses exactly eleven columns.
                    if (excelWorksheetKensetsu.Cells[i, nCol].Value?.ToString() != "*")
                    {
                        dtbSekou.Rows.Add(row);
                    }
                }
                #endregion

                #region //-- datatable 委託先
                dtbItaku = new DataTable();
                row = null;
                var excelWorksheetOto = excelPackageAppoint.Workbook.Worksheets["委託先"];
                nRow = excelWorksheetOto.Dimension.End.Row;
                nCol = excelWorksheetOto.Dimension.End.Column;
                dtbItaku.Columns.Add("ICD", typeof(int));
                dtbItaku.Columns.Add("ISimei", typeof(string));
                dtbItaku.Columns.Add("IFurigana", typeof(string));
                dtbItaku.Columns.Add("IDNme", typeof(string));
                dtbItaku.Columns.Add("IZip", typeof(string));
                dtbItaku.Columns.Add("IAddress", typeof(string));
                dtbItaku.Columns.Add("ITell", typeof(string));
                dtbItaku.Columns.Add("IDel", typeof(string));
                for (int i = 2; i <= nRow; i++) //-- 2行から
                {
                    row = dtbItaku.NewRow();
                    for (int j = 1; j <= nCol; j++)
                    {
                        row[j - 1] = excelWorksheetOto.Cells[i, j].Value;
                    }
                    // The marker comes from the last used column, which is IDel only when the
                    // sheet uses exactly eight columns.
                    if (excelWorksheetOto.Cells[i, nCol].Value?.ToString() != "*")
                    {
                        dtbItaku.Rows.Add(row);
                    }
                }
                #endregion
                return (dtbKaku, dtbSekkei, dtbSekou, dtbItaku);
            }
        }

        /// <summary>
        /// Never returns null. Fields start as empty strings and stay that way, after a message
        /// box, when the reader returns null or throws. Otherwise each value is copied from the
        /// reader's result, including any that are null there.
        /// </summary>
        public static CompanyInfo LoadCompanyInfo(string filePath)
        {
            string dateTime = "";
            string name = "";
            string furigana = "";
            string zipCode = "";
            string address = "";
            string phoneNumber = "";
            string designer = "";
            string registrationClass = "";
            string registrationPrefecture = "";
            string registrationNumber = "";
            string openingCompanyName = "";
            string openingPersonName = "";
            string managingArchitectClass = "";
            string managingArchitectName = "";
            string ministerRegistrationNumber = "";
            string validityStartDate = "";
            string validityEndDate = "";

            try
            {
                CompanyInfoReader reader = new CompanyInfoReader(filePath);
                CompanyInfo info = reader.ReadCompanyInfo();

                if (info != null)
                {
                    dateTime = info.UpdateDate;
                    name = info.Name;
                    furigana = info.Furigana;
                    designer = info.Representative;
                    zipCode = info.ZipCode;
                    address = info.Address;
                    phoneNumber = info.PhoneNumber;
                    registrationClass = info.RegistrationClass;
                    registrationPrefecture = info.RegistrationPrefecture;
                    registrationNumber = info.RegistrationNumber;
                    openingCompanyName = info.OpeningCompanyName;
                    openingPersonName = info.OpeningPersonName;
                    managingArchitectClass = info.ManagingArchitectClass;
                    managingArchitectName = info.ManagingArchitectName;
                    ministerRegistrationNumber = info.MinisterRegistrationNumber;
                    validityStartDate = info.ValidityStartDate;
                    validityEndDate = info.ValidityEndDate;
                }
                else
                {
                    MessageBox.Show("自社情報.xmlデータの読み込み中にエラーが発生しました。");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("自社情報.xmlデータの読み込み中にエラーが発生しました: " + ex.Message);
            }

            // A new object is built even on success, so the caller never holds the instance the
            // reader produced.
            return new CompanyInfo
            {
                UpdateDate = dateTime,
                Name = name,
                Furigana = furigana,
                Representative = designer,
                ZipCode = zipCode,
                Address = address,
                PhoneNumber = phoneNumber,
                RegistrationClass = registrationClass,
                RegistrationPrefecture = registrationPrefecture,
                RegistrationNumber = registrationNumber,
                OpeningCompanyName = openingCompanyName,
                OpeningPersonName = openingPersonName,
                ManagingArchitectClass = managingArchitectClass,
                ManagingArchitectName = managingArchitectName,
                MinisterRegistrationNumber = ministerRegistrationNumber,
                ValidityStartDate = validityStartDate,
                ValidityEndDate = validityEndDate
            };
        }
    }
}
