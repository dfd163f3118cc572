/*
 * Pins each helper in EPPlusUtility, KTBookUtility and MyUtility to expected outputs, including
 * the fallback it gives on bad input: 0, null, an empty string, a message string or an exception.
 * Excel helpers run on in-memory EPPlus sheets, form helpers on live WinForms controls, and file
 * helpers on a folder from Dialogs.NewFolder. Dialogs.Answer catches the message box that
 * IsFileCheck shows, so its text can be checked.
 */
using SolviTro.Module;
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>SolviTro's helper functions: Excel, text and dates, forms and files.</summary>
    public class UtilityTests
    {
        [Fact]
        public void ExcelHelpersFindLastCellsAndConvertColumnLetters()
        {
            using (var package = new ExcelPackage())
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.Add("台帳");
                sheet.Cells["A1"].Value = "番号";
                sheet.Cells["B1"].Value = "物件名";
                sheet.Cells["A2"].Value = 1;
                sheet.Cells["A3"].Value = 2;
                sheet.Cells["B2"].Value = "A邸";
                // An empty-string cell at D4 does not raise the last used row past 3.
                sheet.Cells["D4"].Value = "";

                // Row 1 has values in A and B, giving 2; column A has values down to row 3.
                Assert.Equal(2, EPPlusUtility.GetLastColumn(sheet, 1));
                Assert.Equal(3, EPPlusUtility.GetLastRow(sheet, 1));
                Assert.Equal(3, EPPlusUtility.GetLastUsedRow(sheet));
                Assert.Equal(2, sheet.GetColumnByName("物件名"));

                // A styled header cell with no value is passed over.
                ExcelWorksheet styled = package.Workbook.Worksheets.Add("書式");
                // A1 has a style but no value, so the search passes over it and finds 用途 in column
                // 2.
                styled.Cells["A1"].Style.Font.Bold = true;
                styled.Cells["B1"].Value = "用途";
                Assert.Equal(2, styled.GetColumnByName("用途"));
            }
            // The expected values follow bijective base 26: 52 = 1*26 + 26 gives A then Z, 28 =
            // 1*26 + 2 gives AB, and ColumnNumber turns AB back into 28.
            Assert.Equal("Z", EPPlusUtility.ColumnAdress(26));
            Assert.Equal("AZ", EPPlusUtility.ColumnAdress(52));
            Assert.Equal("AB", EPPlusUtility.ColumnAdress(28));
            Assert.Equal(28, EPPlusUtility.ColumnNumber("AB"));
        }

        [Fact]
        public void TextParsersTakeThePartsTheyName()
        {
            // The input is split on commas: the first part comes back as text and the part at the
            // 1-based position as a decimal; a position past the end gives 0.
            Assert.Equal(("abc", 12m), KTBookUtility.GetNthParenthesesContentAsDecimal("abc, 12, x", 2));
            Assert.Equal(("abc", 0m), KTBookUtility.GetNthParenthesesContentAsDecimal("abc, 12", 5));
            // Values are trimmed, as ( 2 ) shows, and the two-group (x)(y) line is left out, so
            // only the four-group lines remain.
            string[][] rows = KTBookUtility.GetTextInsideParentheses("(a)(b)(c)(d)\n(x)(y)\n(1)( 2 )(3)(4)");
            Assert.Equal(new[] { "a", "b", "c", "d" }, rows[0]);
            Assert.Equal(new[] { "1", "2", "3", "4" }, rows[1]);
            Assert.Equal(2, rows.Length);
            Assert.Equal("abc", KTBookUtility.RemoveBrackets("a【x】b【y】c"));
            Assert.Equal("ab", KTBookUtility.RemoveNewLines("a\r\nb"));
            // These work on full-width parentheses; with fewer than three groups, a message string
            // is returned instead of an exception.
            Assert.Equal("木造", KTBookUtility.GetTextInThirdParenthesis("（新築）（住宅）（木造）"));
            Assert.Equal("3番目の括弧が見つかりませんでした。", KTBookUtility.GetTextInThirdParenthesis("（新築）"));
            // Takes the group at the given position; 1,234 loses its comma and becomes 1234.
            Assert.Equal(1234m, KTBookUtility.GetSecondParenthesesContentAsDecimal("（面積）（1,234）", 2));
            Assert.Equal(5m, KTBookUtility.GetSecondParenthesesContentAsDecimal("（5）", 1));
            Assert.Throws<InvalidOperationException>(() => KTBookUtility.GetSecondParenthesesContentAsDecimal("（面積）（広い）", 2));
            Assert.Equal("abc", KTBookUtility.GetNonParenthesisText("（注）abc "));
            Assert.Equal(new[] { "山田", "" }, KTBookUtility.GetStringsBetween("氏名:山田;住所:東京", new[] { "", "", "氏名:", ";", "", "", "住所:", "。" }));
            Assert.Equal(new[] { "", "山田邸" }, KTBookUtility.GetStringsBetween("物件名：山田邸　所在地：東京都千代田区　用途", new[] { "構造", "", "構造：", "　用途", "", "", "物件名：", "　所在地" }));
            Assert.Equal("10 23", KTBookUtility.ConvertUpperCaseNumbersToLowercase("１０ ２３"));
            // Numbers before ㎡ are taken with or without a space before the unit.
            Assert.Equal(new[] { "120.5", "80" }, KTBookUtility.ExtractSquareMeters("建築面積120.5㎡ 延床80 ㎡"));
            Assert.Equal(new[] { "a", "" }, KTBookUtility.GetStringsInParentheses("（a）（）"));
            Assert.Equal(new[] { "a", "b　c" }, KTBookUtility.GetWordsSeparatedBySpace(" a  b　c "));
            Assert.Equal(0m, KTBookUtility.ConvertToDecimal("x"));
        }

        [Fact]
        public void StringAndNumberHelpersConvertAsNamed()
        {
            Assert.Equal("神奈川県", MyUtility.GetPrefectureFromAddress("神奈川県横浜市"));
            Assert.Null(MyUtility.GetPrefectureFromAddress("横浜市"));
            Assert.Equal("ab", MyUtility.RemoveParenthesesContent("a(x)b"));
            Assert.Equal("abc", MyUtility.RemoveAllSpaces(" a　b c"));
            Assert.Equal(2, MyUtility.CountChar("a-b-c", '-'));
            // 1 becomes 平屋建 and other numbers become n階建; a full-width dash gives "", as the
            // half-width dash does for ConvertKaiSokuryou.
            Assert.Equal("平屋建", MyUtility.ConvertKai("1"));
            Assert.Equal("3階建", MyUtility.ConvertKai("3"));
            Assert.Equal("", MyUtility.ConvertKai("－"));
            Assert.Equal("1F", MyUtility.ConvertKaiSokuryou("1"));
            Assert.Equal("2F", MyUtility.ConvertKaiSokuryou("2"));
            Assert.Equal("", MyUtility.ConvertKaiSokuryou("-"));
            // The fallbacks differ: ParseToDecimal strips ㎡ and returns null for non-numbers,
            // while RemoveSquareMeterAndConvertToDecimal returns 0.
            Assert.Equal(0, MyUtility.ConvertStringToInt("x"));
            Assert.Equal(12.5m, MyUtility.ParseToDecimal("12.5㎡"));
            Assert.Null(MyUtility.ParseToDecimal("広い"));
            Assert.Equal(0m, MyUtility.RemoveSquareMeterAndConvertToDecimal("広い㎡"));
            Assert.True(MyUtility.TryConvertToDecimal("1.5", out decimal value) && value == 1.5m);
        }

        [Fact]
        public void JapaneseDatesFollowTheEraAndTheFiscalYear()
        {
            // The fiscal year starts on April 1, so 2024-03-31 still belongs to 2023.
            Assert.Equal(2023, new DateTime(2024, 3, 31).FiscalYear());
            Assert.Equal(2024, new DateTime(2024, 4, 1).FiscalYear());
            // The era changes on 2019-05-01, and a first year is written 元年.
            Assert.Equal("令和元年5月1日", MyUtility.GetJapaneseDate(new DateTime(2019, 5, 1)));
            Assert.Equal("平成31年4月30日", MyUtility.GetJapaneseDate(new DateTime(2019, 4, 30)));
            Assert.Equal("大正9年1月1日", MyUtility.GetJapaneseDate(new DateTime(1920, 1, 1)));
            // null gives "", and text that is not a date comes back unchanged.
            Assert.Equal("", MyUtility.ConvertToJapaneseEra(null));
            Assert.Equal("未定", MyUtility.ConvertToJapaneseEra("未定"));
            Assert.StartsWith("令和", MyUtility.ConvertToJapaneseEra("2024/4/1"));
            // The era name stays attached to its year; a date without a day gives null.
            Assert.Equal(new[] { "令和6", "4", "1" }, MyUtility.ParseJapaneseDateSplit("令和6年4月1日"));
            Assert.Null(MyUtility.ParseJapaneseDateSplit("令和6年4月"));
            Assert.Equal(new DateTime(2024, 4, 1), MyUtility.ConvertToDate("2024/04/01"));
            Assert.Equal(DateTime.MinValue, MyUtility.ConvertToDate("未定"));
        }

        [Fact]
        public void FormHelpersFindClearAndReadControls()
        {
            using (var form = new Form())
            {
                // The controls sit inside a panel, so finding txtF2 for order 2 shows the search
                // reaches nested controls; order 3 gives null.
                var panel = new Panel();
                panel.Controls.Add(new TextBox { Name = "txtF2" });
                panel.Controls.Add(new NumericUpDown { Name = "ndF2", Value = 5 });
                form.Controls.Add(panel);
                Assert.Same(panel.Controls[0], KTBookUtility.FindTextBoxByOrder(form, 2));
                Assert.Null(KTBookUtility.FindTextBoxByOrder(form, 3));
                NumericUpDown number = KTBookUtility.FindNDownByOrder(form, 2);
                KTBookUtility.ClearNumericUpDown(form);
                Assert.Equal(0m, number.Value);

                var table = new DataTable();
                table.Columns.Add("番号");
                table.Columns.Add("報酬額");
                table.Rows.Add("240001", "1000");
                table.Rows.Add("240002", "2500.5");
                // 未定 cannot be parsed and is skipped in the total: 1000 + 2500.5 = 3500.5.
                table.Rows.Add("240003", "未定");
                var grid = new DataGridView { DataSource = table };
                form.Controls.Add(grid);
                // A DataGridView builds columns from its DataSource only once it has a binding
                // context, so the form is shown before the column checks.
                form.Show();
                MyUtility.SetupDataGridView(grid);
                MyUtility.gridViewNoSort(grid);
                Assert.True(grid.ReadOnly);
                Assert.Equal(DataGridViewColumnSortMode.NotSortable, grid.Columns[0].SortMode);
                Assert.Equal(3500.5m, MyUtility.GetColumnTotal(grid, "報酬額"));
                // A column name missing from the grid totals 0.
                Assert.Equal(0m, MyUtility.GetColumnTotal(grid, "なし"));
                MyUtility.SelectRowByNo(grid, "240002");
                Assert.Equal(1, grid.CurrentCell.RowIndex);

                var list = new ListBox();
                list.Items.AddRange(new object[] { "田中(一級)", "伊藤" });
                // IsItemInListBox matches any part of an item, so 一級 in 田中(一級) counts;
                // IsItemInListBoxKakko compares only the text before the parenthesis.
                Assert.True(MyUtility.IsItemInListBox(list, "一級"));
                Assert.True(MyUtility.IsItemInListBoxKakko(list, "田中"));
                Assert.False(MyUtility.IsItemInListBoxKakko(list, "一級"));
            }

            var xml = new XmlDocument();
            xml.LoadXml("<設定/>");
            // The value is trimmed on write, and a path with no node reads as "".
            MyUtility.AddXmlElement(xml, xml.DocumentElement, "PDF", " C:\\out ");
            Assert.Equal("C:\\out", MyUtility.GetNodeValue(xml, "/設定/PDF"));
            Assert.Equal("", MyUtility.GetNodeValue(xml, "/設定/なし"));
        }

        [Fact]
        public void FileHelpersCopyRenameAndCheck()
        {
            string folder = Dialogs.NewFolder();
            string source = Path.Combine(folder, "src");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "a");
            File.WriteAllText(Path.Combine(source, "見積(2024).xlsx"), "x");

            string copy = Path.Combine(folder, "copy");
            MyUtility.CopyDirectory(source, copy);
            Assert.Equal("a", File.ReadAllText(Path.Combine(copy, "sub", "a.txt")));
            Assert.True(MyUtility.isFolder(copy));
            Assert.True(MyUtility.IsFileCheck(copy, new[] { "見積(2024).xlsx" }));
            // With a file missing, IsFileCheck returns false and shows a dialog naming none.txt.
            var messages = Dialogs.Answer(() => Assert.False(MyUtility.IsFileCheck(copy, new[] { "見積(2024).xlsx", "none.txt" })), Dialogs.Reply(DialogResult.OK));
            Assert.Contains("none.txt", messages[0]);

            // The copy's name is today's date as yyyyMMdd, an underscore, then the original name.
            Assert.True(MyUtility.CopyFileToDirectory(Path.Combine(copy, "sub", "a.txt"), folder));
            Assert.True(File.Exists(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + "_a.txt")));
            // RenameFile can also move the file, here from sub up into copy.
            Assert.True(MyUtility.RenameFile(Path.Combine(copy, "sub", "a.txt"), Path.Combine(copy, "b.txt")));
            Assert.True(File.Exists(Path.Combine(copy, "b.txt")));
            // The part before the parenthesis is replaced: 見積(2024).xlsx becomes 請求(2024).xlsx.
            MyUtility.RenameXlsxFile(Path.Combine(copy, "見積(2024).xlsx"), "請求");
            Assert.True(File.Exists(Path.Combine(copy, "請求(2024).xlsx")));
        }
    }
}
