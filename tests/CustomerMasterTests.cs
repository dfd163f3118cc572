using SolviTro;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program reads Data/マスタ.xlsx beside its executable. In a test run that executable is
    /// the test host, so the workbook is laid there for the run and taken away after it. Mono keeps
    /// user settings under XDG_DATA_HOME: a new folder for the run starts it as a new install.
    /// </summary>
    public sealed class ProgramFolder : IDisposable
    {
        public static readonly string Data = Path.Combine(Application.StartupPath, "Data");
        private readonly bool created = !Directory.Exists(Data);
        private readonly string home = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public ProgramFolder()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Dialogs.NewFolder());
            Directory.CreateDirectory(Data);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "マスタ.xlsx"), Path.Combine(Data, "マスタ.xlsx"), true);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            if (created)
                Directory.Delete(Data, true);
        }
    }

    public class CustomerMasterTests : IClassFixture<ProgramFolder>
    {
        private static readonly string Master = Path.Combine(ProgramFolder.Data, "マスタ.xlsx");

        // Opens the customer list the way the main form's button does, works it, then closes it.
        private static frmMain OpenList(string button, Func<Form, DialogResult> inside)
        {
            var main = new frmMain();
            main.Show();
            Dialogs.Answer(() => Dialogs.Field<Button>(main, button).PerformClick(), inside);
            return main;
        }

        private static DataGridView Grid(Form f) => Dialogs.Field<DataGridView>(f, "dataGridView1");

        [Theory]
        [InlineData("btnKkyakuDisp", "txtName", "txtAdress")]
        [InlineData("btnOrderer1List", "txtOrderer1", "txtAdress")]
        [InlineData("btnOrderer2List", "txtOrderer2", "txtAdress")]
        [InlineData("btnContractorList", "txtContractor", "txtAdress2")]
        public void DoubleClickFillsTheBoxesOfTheButton(string button, string nameBox, string addressBox)
        {
            using (frmMain main = OpenList(button, f =>
            {
                Grid(f).CurrentCell = Grid(f)[1, 1];
                Dialogs.Call(f, "dataGridView1_DoubleClick", Grid(f), EventArgs.Empty);
                return DialogResult.None;
            }))
            {
                Assert.Equal("佐藤 花子", Dialogs.Field<TextBox>(main, nameBox).Text);
                Assert.Equal("大阪府大阪市北区梅田2-2", Dialogs.Field<TextBox>(main, addressBox).Text);
            }
        }

        [Fact]
        public void DoubleClickOnARowWithoutANameIsIgnored()
        {
            using (frmMain main = OpenList("btnKkyakuDisp", f =>
            {
                ((System.Data.DataTable)Grid(f).DataSource).Rows[Grid(f).CurrentRow.Index]["KSimei"] = DBNull.Value;
                Dialogs.Call(f, "dataGridView1_DoubleClick", Grid(f), EventArgs.Empty);
                return DialogResult.Cancel;
            }))
            {
                Assert.Equal("", Dialogs.Field<TextBox>(main, "txtAdress").Text);
            }
        }

        [Fact]
        public void SearchMatchesPartOfTheNameAndTakesPatternCharactersLiterally()
        {
            var counts = new System.Collections.Generic.List<int>();
            OpenList("btnKkyakuDisp", f =>
            {
                foreach (string text in new[] { "藤", "*", "%", "[", "]", "'", "" })
                {
                    Dialogs.Field<TextBox>(f, "txtSearch").Text = text;
                    Dialogs.Field<Button>(f, "btnSearch").PerformClick();
                    counts.Add(Grid(f).RowCount);
                }
                return DialogResult.Cancel;
            }).Dispose();
            Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 4 }, counts);
        }

        [Fact]
        public void FirstAndLastButtonsScrollToTheEnds()
        {
            int last = -1, first = -1;
            OpenList("btnKkyakuDisp", f =>
            {
                f.Size = new Size(600, 170);
                Dialogs.Field<Button>(f, "btnlast").PerformClick();
                last = Grid(f).FirstDisplayedScrollingRowIndex;
                Dialogs.Field<Button>(f, "btnFirst").PerformClick();
                first = Grid(f).FirstDisplayedScrollingRowIndex;
                return DialogResult.Cancel;
            }).Dispose();
            Assert.Equal(3, last);
            Assert.Equal(0, first);
        }

        [Fact]
        public void DeleteLeavesTheFileOnNoAndMarksTheRowOnYes()
        {
            byte[] original = File.ReadAllBytes(Master);
            try
            {
                int rowsAfterNo = 0, rowsAfterYes = 0;
                byte[] afterNo = null;
                OpenList("btnKkyakuDisp", f =>
                {
                    // The last customer, so that btnDel leaves the current row alone after the reload:
                    // moving it there throws inside Mono's grid under the test host, though not in
                    // the running program.
                    Grid(f).CurrentCell = Grid(f)[1, 3];
                    Dialogs.Answer(() => Dialogs.Field<Button>(f, "btnDel").PerformClick(), Dialogs.Reply(DialogResult.No));
                    rowsAfterNo = Grid(f).RowCount;
                    afterNo = File.ReadAllBytes(Master);
                    var messages = Dialogs.Answer(() => Dialogs.Field<Button>(f, "btnDel").PerformClick(),
                        Dialogs.Reply(DialogResult.Yes), Dialogs.Reply(DialogResult.OK));
                    Assert.Contains("高橋 一郎を削除しますか？", messages[0]);
                    rowsAfterYes = Grid(f).RowCount;
                    return DialogResult.Cancel;
                }).Dispose();
                Assert.Equal(original, afterNo);
                Assert.Equal(4, rowsAfterNo);
                Assert.Equal(3, rowsAfterYes);
                using (var package = new ExcelPackage(new FileInfo(Master)))
                {
                    Assert.Equal("*", package.Workbook.Worksheets["顧客"].Cells[5, 7].Value);
                    Assert.Null(package.Workbook.Worksheets["顧客"].Cells[3, 7].Value);
                }
            }
            finally
            {
                File.WriteAllBytes(Master, original);
            }
        }

        // Each start runs SolviTro.exe in an application domain of its own, so the bounds come
        // back only through SolviTro.exe.config and the user settings file that it saves.
        [Fact]
        public void TheListReopensWhereItWasClosedAfterARestart()
        {
            var bounds = new Rectangle(40, 50, 700, 400);
            Assert.NotEqual(bounds, Start(bounds));
            Assert.Equal(bounds, Start(Rectangle.Empty));
        }

        private static Rectangle Start(Rectangle bounds)
        {
            AppDomain domain = AppDomain.CreateDomain("SolviTro", null, AppDomain.CurrentDomain.BaseDirectory, null, false);
            try
            {
                var run = (ProgramRun)domain.CreateInstanceAndUnwrap(typeof(ProgramRun).Assembly.FullName, typeof(ProgramRun).FullName);
                return run.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SolviTro.exe"), bounds);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }

    public sealed class ProgramRun : MarshalByRefObject
    {
        // Runs the program; once its main form is up, opens the customer list, moves it to bounds
        // unless they are empty and quits. Returns the bounds the list opened with.
        public Rectangle Start(string exe, Rectangle bounds)
        {
            Rectangle opened = Rectangle.Empty;
            string failure = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                frmMain main = Application.OpenForms.OfType<frmMain>().FirstOrDefault();
                if (main == null)
                    return;
                Application.Idle -= idle;
                try
                {
                    Dialogs.Answer(() => Dialogs.Field<Button>(main, "btnKkyakuDisp").PerformClick(), f =>
                    {
                        opened = f.Bounds;
                        if (!bounds.IsEmpty)
                            f.Bounds = bounds;
                        return DialogResult.Cancel;
                    });
                }
                catch (Exception ex)
                {
                    // Thrown out of the program's message loop it would open an error dialog.
                    failure = ex.ToString();
                }
                main.Close();
            };
            Application.Idle += idle;
            AppDomain.CurrentDomain.ExecuteAssembly(exe);
            if (failure != null)
                throw new InvalidOperationException(failure);
            return opened;
        }
    }
}
