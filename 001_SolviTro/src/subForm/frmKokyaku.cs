/*
 * Shows the customer table handed in by the main form in a read-only grid, lets the user filter it
 * by name, and on double-click copies the chosen row into text boxes on the main form, picked by
 * which button opened this form. Window state, location and size are stored in application
 * settings on close and restored on load. Delete writes "*" into column 7 of the 顧客 sheet of the
 * workbook, saves it after confirmation, then rebuilds the table from that sheet without marked
 * rows and rebinds the grid. The workbook path is set in Load, so delete relies on Load having
 * run.
 */
using OfficeOpenXml;
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace SolviTro.subForm
{
    public partial class frmKokyaku : Form
    {
        /// <summary>
        /// Main form whose text boxes receive the selected row on double-click.
        /// </summary>
        private frmMain fmMain;
        /// <summary>
        /// Full path of the workbook under the Data folder next to the executable; assigned in Load
        /// and used by delete and reload.
        /// </summary>
        string _excelBaseFileName;
        /// <summary>
        /// Bound to the grid in Shown; Kokyaku_Set replaces it with a new table, and the table the
        /// caller passed in keeps its old rows.
        /// </summary>
        private DataTable _dtKokyaku;
        /// <summary>
        /// Name of the button that opened this form; compared against fixed names in the
        /// double-click handler to choose the target fields.
        /// </summary>
        private string _senderName;

        public frmKokyaku(frmMain f, DataTable dtKokyaku, string senderName)
        {
            fmMain = f;
            _dtKokyaku = dtKokyaku;
            _senderName = senderName;
            InitializeComponent();
        }

        private void frmKokyaku_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When the form is maximized or minimized, RestoreBounds is stored instead, so the
            // next open gets the normal-size bounds rather than the full-screen or minimized ones.
            Properties.Settings.Default.fKokState = this.WindowState;
            if (this.WindowState == FormWindowState.Normal)
            {
                Properties.Settings.Default.fKokLocation = this.Location;
                Properties.Settings.Default.fKokSize = this.Size;
            }
            else
            {
                Properties.Settings.Default.fKokLocation = this.RestoreBounds.Location;
                Properties.Settings.Default.fKokSize = this.RestoreBounds.Size;
            }
            Properties.Settings.Default.Save();
        }

        private void frmKokyaku_Load(object sender, EventArgs e)
        {
            // A zero width means nothing was stored, so Upgrade is tried first; bounds are applied
            // only if width and height are both nonzero afterwards, otherwise the designer size is
            // kept.
            if (Properties.Settings.Default.fKokSize.Width == 0)
            {
                Properties.Settings.Default.Upgrade();
            }
            if (Properties.Settings.Default.fKokSize.Width != 0 && Properties.Settings.Default.fKokSize.Height != 0)
            {
                this.WindowState = Properties.Settings.Default.fKokState;
                if (this.WindowState == FormWindowState.Minimized)
                {
                    // Opening minimized would hide the form, so a saved Minimized state opens as
                    // Normal.
                    this.WindowState = FormWindowState.Normal;
                }
                this.Location = Properties.Settings.Default.fKokLocation;
                this.Size = Properties.Settings.Default.fKokSize;
            }

            //フォント('メイリオ',10)
            dataGridView1.DefaultCellStyle.Font = new System.Drawing.Font("メイリオ", 10);
            //ミリオン対策１ついかここから
            //typeof是クラスの名前を参照するという働きなんだそうです
            System.Reflection.PropertyInfo doubleBuffered = typeof(System.Windows.Forms.DataGridView).GetProperty(
                "DoubleBuffered",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            // DataGridViewのDoubleBufferedプロパティにtrueを設定
            doubleBuffered.SetValue(this.dataGridView1, true, null);
            //ミリオン対策１ついかここまで

            //EXCELファイル指定
            string szEXEPath = Application.StartupPath + "\\Data\\";

            // Example: startup path C:\App gives C:\App\Data\マスタ.xlsx.
            _excelBaseFileName = szEXEPath + "マスタ.xlsx";
        }

        private void frmKokyaku_Shown(object sender, EventArgs e)
        {
            dataGridView1.DataSource = _dtKokyaku;
            // With zero rows the label keeps its designer text.
            if (dataGridView1.RowCount > 0)
                this.lblCount.Text = dataGridView1.RowCount.ToString();

        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void dataGridView1_DoubleClick(object sender, EventArgs e)
        {

            // Rows whose name cell is null or DBNull are ignored.
            if (dataGridView1.CurrentRow.Cells[1].Value as string == null)
            {
                return;
            }

            // Cell indexes follow the designer column order: 0 code, 1 name, 2 furigana, 3 postal
            // code, 4 address, 5 phone. DBNull cells become "". A sender name matching no branch
            // closes the form without writing anything.
            if (_senderName == "btnKkyakuDisp")
            {
                //受注
                fmMain.txtNameFuri.Text = dataGridView1.CurrentRow.Cells[2].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[2].Value : "";
                fmMain.txtName.Text = dataGridView1.CurrentRow.Cells[1].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[1].Value : "";
                fmMain.txtYubin.Text = dataGridView1.CurrentRow.Cells[3].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[3].Value : "";
                fmMain.txtAdress.Text = dataGridView1.CurrentRow.Cells[4].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[4].Value : "";
                fmMain.txtTell.Text = dataGridView1.CurrentRow.Cells[5].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[5].Value : "";
            }
            // Both orderer buttons fill their own orderer box and then the same customer fields as
            // the first branch.
            if (_senderName == "btnOrderer1List" || _senderName == "btnOrderer2List")
            {
                //Orderer1,2
                if (_senderName == "btnOrderer1List")
                {
                    fmMain.txtOrderer1.Text = dataGridView1.CurrentRow.Cells[1].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[1].Value : "";
                }
                if (_senderName == "btnOrderer2List")
                {
                    fmMain.txtOrderer2.Text = dataGridView1.CurrentRow.Cells[1].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[1].Value : "";
                }

                fmMain.txtNameFuri.Text = dataGridView1.CurrentRow.Cells[2].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[2].Value : "";
                fmMain.txtName.Text = dataGridView1.CurrentRow.Cells[1].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[1].Value : "";
                fmMain.txtYubin.Text = dataGridView1.CurrentRow.Cells[3].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[3].Value : "";
                fmMain.txtAdress.Text = dataGridView1.CurrentRow.Cells[4].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[4].Value : "";
                fmMain.txtTell.Text = dataGridView1.CurrentRow.Cells[5].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[5].Value : "";
            }
            // The contractor branch writes to the second set of boxes (suffix 2) and leaves the
            // first set untouched.
            if (_senderName == "btnContractorList")
            {
                //施工
                fmMain.txtContractor.Text = dataGridView1.CurrentRow.Cells[1].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[1].Value : "";
                fmMain.txtAdress2.Text = dataGridView1.CurrentRow.Cells[4].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[4].Value : "";
                fmMain.txtNameFuri2.Text = dataGridView1.CurrentRow.Cells[2].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[2].Value : "";
                fmMain.txtYubin2.Text = dataGridView1.CurrentRow.Cells[3].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[3].Value : "";
                fmMain.txtTell2.Text = dataGridView1.CurrentRow.Cells[5].Value != System.DBNull.Value ? (string)dataGridView1.CurrentRow.Cells[5].Value : "";
            }

            Close();
        }

        /// <summary>
        /// Filters the bound table's DefaultView, which the grid displays, to names containing the
        /// search text. A reload in Kokyaku_Set binds a new table, so the filter does not carry
        /// over.
        /// </summary>
        private void DataGridViewFilter()
        {
            DataTable dt = (DataTable)dataGridView1.DataSource;
            if (dt != null)
            {
                var sb = new System.Text.StringBuilder();
                foreach (char ch in this.txtSearch.Text)
                {
                    // Wildcard and bracket characters are wrapped in brackets so they match
                    // literally, and a quote is doubled to stay inside the string literal.
                    // Example: "50%" gives KSimei like '%50[%]%', and "O'Neil" gives KSimei like
                    // '%O''Neil%'.
                    if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                        sb.Append('[').Append(ch).Append(']');
                    else if (ch == '\'')
                        sb.Append("''");
                    else
                        sb.Append(ch);
                }
                string strFilter = "KSimei like " + "'%" + sb.ToString() + "%'";
                dt.DefaultView.RowFilter = strFilter;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            DataGridViewFilter();
        }

        /// <summary>
        /// Shared by both scroll buttons, which the designer wires to this one handler; the
        /// button's Name picks the direction. Only the scroll position changes, not the selected
        /// row.
        /// </summary>
        private void btnlast_Click(object sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count > 0)
            {
                if (((Button)sender).Name == "btnlast")
                {
                    dataGridView1.FirstDisplayedScrollingRowIndex = dataGridView1.Rows.Count - 1;
                }
                if (((Button)sender).Name == "btnFirst")
                {
                    dataGridView1.FirstDisplayedScrollingRowIndex = 0;
                }
            }
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            if (dataGridView1.RowCount < 1)
            {
                return;
            }

            //指定のexcelファイルを開く
            using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(_excelBaseFileName)))
            {
                //ExcelWorksheet型の変数を用意
                ExcelWorksheet workSheet = excelPackage.Workbook.Worksheets["顧客"];
                // The customer code doubles as a sheet row: row 1 is the header, so code n is
                // stored on row n+1. Example: code 5 marks cell (6, 7), the deletion column.
                int intRow = 0;
                int intColumn = 0;
                // The name is read before the dialog so the confirmation can show it.
                string strName = dataGridView1.CurrentRow.Cells[1].Value.ToString();

                intRow = (int)dataGridView1.CurrentRow.Cells[0].Value;
                intColumn = 7;
                workSheet.Cells[intRow + 1, intColumn].Value = "*";


                //メッセージボックスを表示する
                if (MessageBox.Show(strName + "を削除しますか？", "確認",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2)
                    == DialogResult.Yes)
                {
                    // The mark is only written to the in-memory package until this save. Choosing
                    // No discards it when the package is disposed.
                    //指定のexcelファイルを保存する
                    excelPackage.SaveAs(new FileInfo(_excelBaseFileName));

                    // Rereads the saved workbook so the marked row drops out of the grid.
                    Kokyaku_Set(_excelBaseFileName);

                    // Reselects the grid row at index code-1 when that index exists; e.g. code 5
                    // selects the fifth row of the reloaded grid.
                    if (intRow - 1 < dataGridView1.RowCount)
                    {
                        dataGridView1.CurrentCell = dataGridView1[0, intRow - 1];
                    }

                    MessageBox.Show("削除終了。");
                }
            }
        }

        /// <summary>
        /// The parameter has the same name as the field, so the path passed in is the one read.
        /// </summary>
        private void Kokyaku_Set(string _excelBaseFileName)
        {
            using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(_excelBaseFileName)))
            {
                //対象Sheetの読込。
                _dtKokyaku = new DataTable();
                DataRow mydr = null;
                // Bounds come from the sheet's used range, so rows and columns past the last used
                // cell are not read.
                int iMRow = 0;
                int iMCol = 0;

                //Sheet設定
                ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets["顧客"];
                ExcelAddressBase dimension = worksheet.Dimension;

                //最大行列の取得
                iMRow = dimension.End.Row;
                iMCol = dimension.End.Column;

                //行列の数だけ読込
                _dtKokyaku.Columns.Add("KCD", typeof(int));
                _dtKokyaku.Columns.Add("KSimei", typeof(string));
                _dtKokyaku.Columns.Add("KFurigana", typeof(string));
                _dtKokyaku.Columns.Add("KZip", typeof(string));
                _dtKokyaku.Columns.Add("KAddress", typeof(string));
                _dtKokyaku.Columns.Add("KTell", typeof(string));
                _dtKokyaku.Columns.Add("KDel", typeof(string));

                // Starts at row 2 to skip the header. Cell j goes to table column j-1, so the
                // sheet must not use more than the seven columns added above.
                for (int i = 2; i <= iMRow; i++)
                {
                    mydr = _dtKokyaku.NewRow();
                    for (int j = 1; j <= iMCol; j++)
                    {
                        mydr[j - 1] = worksheet.Cells[i, j].Value;
                    }

                    // The deletion test reads the last used column, which is the mark column when
                    // the sheet is seven columns wide; rows marked "*" are built but never added.
                    string strDel = worksheet.Cells[i, iMCol].Value?.ToString() ?? "";
                    if (strDel != "*")
                    {
                        _dtKokyaku.Rows.Add(mydr);
                    }

                }

                dataGridView1.DataSource = _dtKokyaku;
                // Unlike Shown, the count is always written here, so it can show 0.
                this.lblCount.Text = dataGridView1.RowCount.ToString();

            }
        }
    }
}
