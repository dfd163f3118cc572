/*
 * Keeps a list of category names in one CSV file, whose path is fixed at construction, and also
 * loads a headered CSV into a DataTable. Reads and the append go through CsvHelper with invariant
 * culture, while update and delete rewrite the file as raw text lines, so they match a category
 * only when a whole line equals it exactly. Each method opens and closes the file itself, so calls
 * need no particular order. Any exception is shown in a message box and swallowed, and the method
 * returns whatever it had built so far.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using CsvHelper;
using CsvHelper.Configuration;

namespace SolviTro.Module
{
    public class CSVManager
    {
        /// <summary>
        /// Path used by every method; being readonly, it cannot change after the constructor sets
        /// it.
        /// </summary>
        private readonly string csvFilePath;

        public CSVManager(string filePath)
        {
            csvFilePath = filePath;
        }

        public List<string> ReadCSVList()
        {
            List<string> data = new List<string>();

            try
            {
                using (StreamReader reader = new StreamReader(csvFilePath))
                {
                    // Read() is called without ReadHeader, so the first line counts as a category
                    // like every other line; only field 0 of each record is kept.
                    using (var csv = new CsvReader(reader, new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture), false))
                    {
                        while (csv.Read())
                        {
                            string categoryName = csv.GetField<string>(0);
                            data.Add(categoryName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On error the rows read before the failure are still returned.
                MessageBox.Show("CSVの読み込み中にエラーが発生しました: " + ex.Message);
            }

            return data;
        }

        public bool IsCategoryExists(string category)
        {
            try
            {
                using (StreamReader reader = new StreamReader(csvFilePath))
                {
                    using (var csv = new CsvReader(reader, new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture), false))
                    {
                        while (csv.Read())
                        {
                            // Both sides are trimmed, so " Design " matches "Design"; the
                            // comparison stays case-sensitive, and the loop returns on the first
                            // match without reading further.
                            if (csv.GetField<string>(0).Trim() == category.Trim())
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("CSVの読み込み中にエラーが発生しました: " + ex.Message);
            }

            // False both when no row matched and when reading failed.
            return false;
        }

        public DataTable ReadCsvToDataTable()
        {
            DataTable table = new DataTable();
            try
            {
                // With HasHeaderRecord the first row supplies the DataTable column names.
                var config = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
                {
                    HasHeaderRecord = true,
                };

                using (StreamReader reader = new StreamReader(csvFilePath))
                {
                    using (CsvReader csv = new CsvReader(reader, config, false))
                    {
                        using (CsvDataReader csvDataReader = new CsvDataReader(csv))
                        {
                            // DataTable.Load takes the columns from the reader's schema and adds
                            // each following row.
                            table.Load(csvDataReader);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("業務台帳の読み込み中にエラーが発生しました: " + ex.Message);
            }

            return table;
        }

        public void AddCategory(string category)
        {
            try
            {
                // The true argument opens in append mode, so the category goes after the last
                // line; nothing here checks for duplicates, which IsCategoryExists can do
                // beforehand.
                using (StreamWriter writer = new StreamWriter(csvFilePath, true))
                {
                    using (var csv = new CsvWriter(writer, new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture), false))
                    {
                        // CsvWriter quotes the value when it contains a comma, quote or line
                        // break.
                        csv.WriteField(category);
                        csv.NextRecord();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("CSVへのカテゴリーの追加中にエラーが発生しました: " + ex.Message);
            }
        }

        public void UpdateCategory(string oldCategory, string newCategory)
        {
            try
            {
                string[] lines = File.ReadAllLines(csvFilePath);
                for (int i = 0; i < lines.Length; i++)
                {
                    // Plain line comparison without trimming; only the first equal line is
                    // replaced, and the file is rewritten even when nothing matched.
                    if (lines[i] == oldCategory)
                    {
                        lines[i] = newCategory;
                        break;
                    }
                }
                File.WriteAllLines(csvFilePath, lines);
            }
            catch (Exception ex)
            {
                MessageBox.Show("CSVのカテゴリーの更新中にエラーが発生しました: " + ex.Message);
            }
        }

        public void DeleteCategory(string category)
        {
            try
            {
                string[] lines = File.ReadAllLines(csvFilePath);
                List<string> newLines = new List<string>();
                foreach (string line in lines)
                {
                    // Every line equal to the category is dropped, so duplicates are all removed.
                    if (line != category)
                    {
                        newLines.Add(line);
                    }
                }
                File.WriteAllLines(csvFilePath, newLines);
            }
            catch (Exception ex)
            {
                MessageBox.Show("CSVからのカテゴリーの削除中にエラーが発生しました: " + ex.Message);
            }
        }
    }
}
