/*
 * Helpers for EPPlus worksheets: finding the last non-empty cell in a row, a column or the whole
 * used range, converting between column numbers and letter addresses (1 = A, 27 = AA), finding a
 * column by its header text in row 1, and writing each table of a DataSet to its own sheet. The
 * scans start at the end of the sheet's Dimension and walk backwards, so they need a sheet with a
 * Dimension, and they fall through to 0 when the line is empty.
 */
using OfficeOpenXml;
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace SolviTro.Module
{
    public static class EPPlusUtility
    {
        /// <summary>
        /// 指定した行の最後のセルを特定
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="row"></param>
        public static int GetLastColumn(ExcelWorksheet sheet, int row)
        {
            // Walks right to left from the last used column and stops at the first cell whose
            // value text is non-empty; returns 0 if the row has none.
            int lastCol = sheet.Dimension.End.Column;
            for (; lastCol > 0; lastCol--)
            {
                var c = sheet.Cells[row, lastCol];
                if (c.Value != null && !string.IsNullOrEmpty(c.Value.ToString()))
                {
                    break;
                }
            }

            return lastCol;
        }

        /// <summary>
        /// 指定した列の最後のセルを特定
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="column"></param>
        public static int GetLastRow(ExcelWorksheet sheet, int column)
        {
            // Same backward scan as GetLastColumn, but bottom to top down one column.
            int lastRow = sheet.Dimension.End.Row;
            for (; lastRow > 0; lastRow--)
            {
                var c = sheet.Cells[lastRow, column];
                if (c.Value != null && !string.IsNullOrEmpty(c.Value.ToString()))
                {
                    break;
                }
            }

            return lastRow;
        }

        public static int GetLastUsedRow(ExcelWorksheet sheet)
        {
            int lastRow = sheet.Dimension.End.Row;
            for (; lastRow >= 1; lastRow--)
            {
                // A row counts as used when any cell from column 1 to the last used column has
                // non-empty displayed Text, unlike the two scans above, which test Value.
                if (sheet.Cells[lastRow, 1, lastRow, sheet.Dimension.End.Column].Any(c => !string.IsNullOrEmpty(c.Text)))
                {
                    break;
                }
            }

            return lastRow;
        }

        public static string ColumnAdress(int col)
        {
            if (col <= 26)
            {
                // 1 to 26 map to "A" to "Z" through character code col + 64.
                return Convert.ToChar(col + 64).ToString();
            }

            int div = col / 26;
            int mod = col % 26;
            // Letter numbering has no zero digit, so a remainder of 0 means the last letter is Z
            // and one is borrowed from div: 52 gives div 2, mod 0, then div 1, mod 26, so "A" +
            // "Z" = "AZ"; 28 gives div 1, mod 2, so "AB".
            if (mod == 0)
            {
                mod = 26;
                div--;
            }
            return ColumnAdress(div) + ColumnAdress(mod);
        }

        /// <summary>
        /// アルファベット列から列番号を返す。
        /// </summary>
        public static int ColumnNumber(string colAdress)
        {
            int[] iAlph = new int[colAdress.Length];
            for (int i = 0; i < colAdress.Length; i++)
            {
                // Expects uppercase letters, each turned into 1 to 26.
                iAlph[i] = Convert.ToInt32(colAdress[i]) - 64;
            }

            int weight = 1;
            int ret = 0;
            // Weights run 1, 26, 676 from the rightmost letter, so "AB" = 1*26 + 2 = 28.
            for (int i = iAlph.Length - 1; i >= 0; i--)
            {
                ret += iAlph[i] * weight;
                weight *= 26;
            }
            return ret;
        }

        private static void DataSetToExcel(DataSet dataSet, string filePath)
        {
            using (var excelPackage = new ExcelPackage())
            {
                foreach (DataTable table in dataSet.Tables)
                {
                    // Each table becomes a sheet named by its TableName, with its header row at
                    // A1.
                    var worksheet = excelPackage.Workbook.Worksheets.Add(table.TableName);
                    worksheet.Cells["A1"].LoadFromDataTable(table, true);
                }

                excelPackage.SaveAs(new FileInfo(filePath));
            }
        }

        /// <summary>
        /// 列名を元に列番号を返す
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static int GetColumnByName(this ExcelWorksheet ws, string columnName)
        {
            if (ws == null) throw new System.ArgumentNullException(nameof(ws));
            // Takes the first row-1 cell whose value text equals columnName exactly; First throws
            // InvalidOperationException when no cell matches.
            return ws.Cells["1:1"].First(c => c.Value?.ToString() == columnName).Start.Column;
        }
    }
}
