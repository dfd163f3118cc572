/*
 * Exercises the module's record stores against real files: a workbook read into four DataTables,
 * XML registers, CSV lists and ledgers, postal lookups and password-based file encoding. Each test
 * seeds a file, drives the class under test, and often opens a second instance on the same path,
 * so the assertions show that data reached the file and not only memory. Calls that show message
 * boxes run inside Dialogs.Answer with OK replies passed in, and the returned messages are checked
 * for their Japanese text.
 */
using SolviTro.Module;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>SolviTro's stores: the master workbook, the XML registers and the CSV files.</summary>
    public class RecordsTests
    {
        /// <summary>
        /// xUnit builds a new RecordsTests for each test, so this initializer runs per test; tests
        /// can reuse file names such as 業務台帳.csv because each one writes into the folder returned
        /// here.
        /// </summary>
        private readonly string folder = Dialogs.NewFolder();

        /// <summary>
        /// Reply for DialogResult.OK, passed to Dialogs.Answer once for each dialog a call is
        /// expected to show.
        /// </summary>
        private static Func<Form, DialogResult> Ok => Dialogs.Reply(DialogResult.OK);

        [Fact]
        public void KakuDataSetReadsTheFourSheetsLeavingOutMarkedRows()
        {
            string path = Path.Combine(folder, "マスタ.xlsx");
            using (var package = new ExcelPackage())
            {
                // sheet, width, delete-mark column
                foreach (var (name, width, mark) in new[] { ("顧客", 7, 7), ("設計者", 18, 15), ("施工者", 11, 11), ("委託先", 8, 8) })
                {
                    ExcelWorksheet sheet = package.Workbook.Worksheets.Add(name);
                    // Row 1 gets a placeholder header across the full width; rows 2 to 4 hold ids
                    // 1 to 3 in column 1 and names like 顧客1 in column 2.
                    for (int c = 1; c <= width; c++)
                        sheet.Cells[1, c].Value = "h" + c;
                    for (int r = 2; r <= 4; r++)
                    {
                        sheet.Cells[r, 1].Value = r - 1;
                        sheet.Cells[r, 2].Value = name + (r - 1);
                    }
                    // Marks row 3 (id 2) in the delete column; for 設計者 that is column 15 of 18, so
                    // the mark is not simply the last column.
                    sheet.Cells[3, mark].Value = "*";
                }
                package.SaveAs(new FileInfo(path));
            }

            var (kaku, sekkei, sekou, itaku) = KTBookUtility.KakuData_Set(path);

            foreach (var (table, name) in new[] { (kaku, "顧客"), (sekkei, "設計者"), (sekou, "施工者"), (itaku, "委託先") })
            {
                // Only names 1 and 3 remain, so the marked row is dropped and the header never
                // appears as data.
                Assert.Equal(new[] { name + "1", name + "3" }, table.Rows.Cast<DataRow>().Select(r => (string)r[1]));
                // The second remaining row still carries id 3, so rows are filtered without
                // renumbering.
                Assert.Equal(3, table.Rows[1][0]);
            }
        }

        [Fact]
        public void CompanyInfoIsReadFromItsXmlAndIsBlankWhenTheFileIsMissing()
        {
            string path = Path.Combine(folder, "自社情報.xml");
            new XElement("自社情報", new XElement("事務所",
                new XElement("名称", "山田設計事務所"), new XElement("郵便番号", "100-0001"), new XElement("有効期間終了日", "2029/3/31"))).Save(path);

            CompanyInfo info = KTBookUtility.LoadCompanyInfo(path);
            Assert.Equal("山田設計事務所", info.Name);
            Assert.Equal("100-0001", info.ZipCode);
            Assert.Equal("2029/3/31", info.ValidityEndDate);
            // CompanyInfoReader gives null for an element absent from the file, while
            // LoadCompanyInfo on a missing file gives empty strings.
            Assert.Null(new CompanyInfoReader(path).ReadCompanyInfo().Address);

            CompanyInfo blank = null;
            // A missing file shows an error dialog, yet LoadCompanyInfo still returns an object
            // whose fields are empty strings.
            var messages = Dialogs.Answer(() => blank = KTBookUtility.LoadCompanyInfo(Path.Combine(folder, "none.xml")), Ok);
            Assert.Contains("自社情報.xmlデータの読み込み中にエラーが発生しました", messages[0]);
            Assert.Equal("", blank.Name);
            Assert.Equal("", blank.ValidityEndDate);
        }

        [Fact]
        public void OtherInfoIsWrittenAndReadBack()
        {
            var manager = new OtherInfoManager(Path.Combine(folder, "その他.xml"));
            manager.WriteOtherInfo(new OtherInfo { PDFPath = @"C:\PDF\出力" });
            Assert.Equal(@"C:\PDF\出力", manager.ReadOtherInfo().PDFPath);
        }

        [Fact]
        public void ArchitectsAreAddedUpdatedListedFoundAndDeleted()
        {
            string path = Path.Combine(folder, "建築士.xml");
            new XDocument(new XElement("業務データ")).Save(path);
            var manager = new ArchitectManager(path);
            manager.AddArchitect("1", "田中 一郎", "一級", "123456", "東京都", "2024/4/1", "有", "A-1", "2024/5/1");
            manager.AddArchitect("2", "伊藤 二郎", "二級", "654321", "大阪府", "2023/4/1", "無", "B-2", "2023/5/1");
            manager.UpdateArchitect("2", "伊藤 次郎", "一級", "654321", "大阪府", "2023/4/1", "有", "B-2", "2023/5/1");
            manager.DeleteArchitect("1");

            // A fresh manager on the same path shows that the add, update and delete reached the
            // file.
            DataTable table = new ArchitectManager(path).DisplayArchitectsDataTable();
            Assert.Equal(1, table.Rows.Count);
            Assert.Equal("伊藤 次郎", table.Rows[0]["氏名"]);
            Assert.Equal("有", table.Rows[0]["構造設備"]);
            Assert.True(manager.SearchArchitectByCodeHit("2"));
            Assert.False(manager.SearchArchitectByCodeHit("1"));
            // An unknown code shows a not-found dialog instead of throwing.
            var messages = Dialogs.Answer(() => manager.UpdateArchitect("9", "", "", "", "", "", "", "", ""), Ok);
            Assert.Contains("建築士が見つかりませんでした。", messages[0]);
        }

        /// <summary>
        /// Each type is built from the file path and has methods starting with Add, Update, Delete
        /// and Display that take the group name first.
        /// </summary>
        public static TheoryData<Type> KindManagers => new TheoryData<Type>
        {
            typeof(BusinessManager), typeof(StructureManager), typeof(WorkTypeManager), typeof(WorkTypeKManager),
        };

        [Theory]
        [MemberData(nameof(KindManagers))]
        public void KindListsRefuseADuplicateAndAddUpdateAndDelete(Type managerType)
        {
            string path = Path.Combine(folder, "業務データ.xml");
            new XElement("業務データ", new XElement("用途", new XElement("種類", "住宅"))).Save(path);
            object manager = Activator.CreateInstance(managerType, path);
            // Single requires exactly one public method per verb prefix; it throws if a manager
            // has none or several. Exceptions from the call arrive wrapped in
            // TargetInvocationException.
            object Do(string verb, params object[] args) =>
                managerType.GetMethods().Single(m => m.Name.StartsWith(verb)).Invoke(manager, args);
            // Captures the variable manager, so once it is reassigned below, Do and Kinds use the
            // new instance.
            string[] Kinds() =>
                ((DataTable)Do("Display", "用途")).Rows.Cast<DataRow>().Select(r => (string)r["種類"]).ToArray();

            // Adding 住宅 again under 用途 is refused with a dialog, and the list is left unchanged.
            var messages = Dialogs.Answer(() => Do("Add", "用途", "住宅"), Ok);
            Assert.Contains("すでに存在する", messages[0]);
            Assert.Equal(new[] { "住宅" }, Kinds());

            // Trace: [住宅] becomes [住宅, 店舗], then [住宅, 事務所], then [事務所]; three OK replies are
            // supplied with the three calls.
            Dialogs.Answer(() =>
            {
                Do("Add", "用途", "店舗");
                Do("Update", "用途", "店舗", "事務所");
                Do("Delete", "用途", "住宅");
            }, Ok, Ok, Ok);
            // A new instance rereads the file, so the final list proves the changes were saved.
            manager = Activator.CreateInstance(managerType, path);
            Assert.Equal(new[] { "事務所" }, Kinds());
        }

        [Fact]
        public void CategoryCsvIsListedSearchedAndEdited()
        {
            string path = Path.Combine(folder, "分類.csv");
            File.WriteAllText(path, "分類\r\n住宅\r\n店舗\r\n");
            var manager = new CSVManager(path);

            // Trace: [分類, 住宅, 店舗] gains 倉庫 at the end, 店舗 is replaced in place by 事務所, and
            // removing 住宅 leaves [分類, 事務所, 倉庫].
            manager.AddCategory("倉庫");
            manager.UpdateCategory("店舗", "事務所");
            manager.DeleteCategory("住宅");

            // ReadCSVList returns every line, header included, while the DataTable uses the header
            // as its column name and holds only the entries.
            Assert.Equal(new[] { "分類", "事務所", "倉庫" }, manager.ReadCSVList());
            // The padded " 倉庫 " still matches, so surrounding spaces are ignored.
            Assert.True(manager.IsCategoryExists(" 倉庫 "));
            Assert.False(manager.IsCategoryExists("住宅"));
            DataTable table = manager.ReadCsvToDataTable();
            Assert.Equal(new[] { "事務所", "倉庫" }, table.Rows.Cast<DataRow>().Select(r => (string)r["分類"]));
        }

        /// <summary>
        /// The 26 ledger column names in order; writing this line alone creates an empty ledger.
        /// </summary>
        private const string LedgerHeader = "番号,都道府県,物件名,種別,業務,発注者１,発注者２,契約者,外注,報酬額,受託日,契約日,完了日,用途,工種,構造,地上,地下,建築面積,延床面積,施工者,担当建築士,建築士,管理者の意見,管理者の意見を聞いた日,請負";

        [Fact]
        public void LedgerEntriesAreAddedFoundUpdatedListedAndDeleted()
        {
            string path = Path.Combine(folder, "業務台帳.csv");
            File.WriteAllText(path, LedgerHeader + "\r\n");
            var manager = new IBookManager(path);
            // Added out of number order, 240002 first, so the sorted check further down is
            // meaningful.
            manager.AddIBook(new ibook { Bno = "240002", PropertyName = "B邸", RewardAmount = 200000m, ContractDate = new DateTime(2024, 6, 1) });
            manager.AddIBook(new ibook { Bno = "240001", PropertyName = "A邸", RewardAmount = 100000m });
            manager.UpdateIBook(new ibook { Bno = "240002", PropertyName = "B邸改", RewardAmount = 250000m, ContractDate = new DateTime(2024, 7, 2) });

            Assert.True(manager.CheckNumberExists("240001"));
            Assert.Equal("B邸改", manager.GetIBookByNumber("240002").PropertyName);
            // A second manager rereads the file, so the decimal amount and the date must survive
            // the CSV round trip.
            ibook reread = new IBookManager(path).LoadIBookList().Single(b => b.Bno == "240002");
            Assert.Equal(250000m, reread.RewardAmount);
            Assert.Equal(new DateTime(2024, 7, 2), reread.ContractDate);
            // The date is stored as 2024/7/2, without leading zeros.
            Assert.Contains("2024/7/2", File.ReadAllText(path));
            DataTable sorted = manager.LoadIBookListAsDataTable();
            // Rows come back ordered by 番号 even though the file holds 240002 first.
            Assert.Equal(new[] { "240001", "240002" }, sorted.Rows.Cast<DataRow>().Select(r => (string)r["番号"]));
            Assert.Equal(2, manager.LoadIBookListAsDataTable2().Rows.Count);

            manager.DeleteIBook("240001");
            Assert.False(new IBookManager(path).CheckNumberExists("240001"));
            var messages = Dialogs.Answer(() => manager.DeleteIBook("240001"), Ok);
            Assert.Contains("「240001」が見つかりませんでした", messages[0]);

            // A ledger that is not there yet starts empty.
            string missing = Path.Combine(folder, "新規.csv");
            IBookManager fresh = null;
            // A path with no file shows a dialog but still gives an empty ledger, and the first
            // AddIBook creates a file that a new manager can read.
            Dialogs.Answer(() => fresh = new IBookManager(missing), Ok);
            Assert.False(fresh.CheckNumberExists("240001"));
            fresh.AddIBook(new ibook { Bno = "240001" });
            Assert.True(new IBookManager(missing).CheckNumberExists("240001"));
        }

        [Fact]
        public void NextLedgerNumberFollowsTheLastOneOrStartsTheFiscalYear()
        {
            string path = Path.Combine(folder, "業務台帳.csv");
            File.WriteAllText(path, LedgerHeader + "\r\n");
            // With no entries, the number is the year's last two digits followed by 0001.
            Assert.Equal("240001", ibook.GetNextBno(path, "2024"));

            var manager = new IBookManager(path);
            manager.AddIBook(new ibook { Bno = "240999" });
            manager.AddIBook(new ibook { Bno = "241000" });
            // Trace: the last number 241000 plus one gives 241001, so the serial runs past 999.
            Assert.Equal("241001", ibook.GetNextBno(path, "2024"));
            // Another year restarts at 0001 even though entries for 2024 exist.
            Assert.Equal("250001", ibook.GetNextBno(path, "2025"));
        }

        [Fact]
        public void PostalCodeGivesItsAddressesAndAnUnknownOneGivesNone()
        {
            var postal = new ClsPostalCsv("8100001");
            Assert.Equal("福岡県", postal.str都道府県);
            Assert.Equal("福岡県福岡市中央区天神", postal.str全住所);
            // str全住所 joins the first address without spaces, while list entries separate
            // prefecture, city and town with spaces.
            Assert.Equal(new[] { "福岡県 福岡市中央区 天神", "福岡県 福岡市中央区 天神二丁目" }, postal.lst住所リスト);

            ClsPostalCsv unknown = null;
            // An unknown code shows a dialog and leaves an empty list and a null prefecture
            // instead of throwing.
            var messages = Dialogs.Answer(() => unknown = new ClsPostalCsv("9999999"), Ok);
            Assert.Contains("見つかりませんでした", messages[0]);
            Assert.Empty(unknown.lst住所リスト);
            Assert.Null(unknown.str都道府県);
        }

        [Fact]
        public void EncodedFileDecodesWithItsPasswordOnly()
        {
            string source = Path.Combine(folder, "見積書.txt");
            File.WriteAllText(source, string.Join("\n", Enumerable.Repeat("秘密の見積 12,345円", 500)));
            string encoded = Path.Combine(folder, "見積書.enc");
            EncodeFiles.EncodeFile(source, encoded, "pass-1234");
            Assert.NotEqual(File.ReadAllBytes(source), File.ReadAllBytes(encoded));

            // A wrong password returns false and writes nothing into the target folder.
            Assert.False(EncodeFiles.DecodeFile(encoded, Path.Combine(folder, "wrong"), "pass-9999"));
            Assert.False(File.Exists(Path.Combine(folder, "wrong", "見積書.txt")));

            string output = Path.Combine(folder, "out");
            // The right password restores the bytes exactly, under the source name 見積書.txt rather
            // than the .enc name.
            Assert.True(EncodeFiles.DecodeFile(encoded, output, "pass-1234"));
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(Path.Combine(output, "見積書.txt")));
        }
    }
}
