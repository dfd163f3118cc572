/*
 * Keeps the business ledger CSV as an in-memory list of ibook records, which is read once when the
 * manager is built and searched by the Bno field. AddIBook, UpdateIBook and DeleteIBook change
 * that list, and then SaveChanges rewrites the whole file from it, so after each successful edit
 * the file matches the list. LoadIBookList and both DataTable loaders read the file again on every
 * call; they neither use nor refresh the cached list. Read failures are reported in a message box
 * instead of being thrown, but write failures reach the caller.
 */
using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace SolviTro.Module
{
    public class IBookManager
    {
        private readonly string csvFilePath;
        /// <summary>
        /// Null when the file exists but could not be read; every method that uses the list then
        /// throws before it reaches the file.
        /// </summary>
        private List<ibook> iBooks;

        public IBookManager(string filePath)
        {
            this.csvFilePath = filePath;
            // If loading fails, only a message box is shown and the constructor still returns. A
            // missing ledger starts empty; one that exists but can't be read stays unloaded, so
            // that no add overwrites it.
            LoadIBooks();
        }

        // 業務台帳を読み込み
        private void LoadIBooks()
        {
            try
            {
                using (StreamReader sr = new StreamReader(csvFilePath, System.Text.Encoding.UTF8))
                using (var csv = new CsvReader(sr, CultureInfo.InvariantCulture, false))
                {
                    csv.Context.RegisterClassMap<ibook.CustomCsvMapping>();
                    // GetRecords is lazy, so ToList must run while the reader is still open;
                    // enumerating after the using blocks end would fail.
                    iBooks = csv.GetRecords<ibook>().ToList();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("業務台帳の読み込み中にエラーが発生しました: " + ex.Message);
                if (!File.Exists(csvFilePath))
                    iBooks = new List<ibook>();
            }
        }

        // 入力された番号が存在するかをチェック
        public bool CheckNumberExists(string number)
        {
            // String == is an ordinal comparison, so case, width and surrounding spaces must match
            // the stored Bno exactly.
            return iBooks.Any(ibook => ibook.Bno == number);
        }

        // 指定された番号の業務台帳を取得
        public ibook GetIBookByNumber(string bno)
        {
            // Returns the first record with that Bno, or null. The object returned is the one held
            // in the list, so changing it alters the cached data without saving it.
            return iBooks.FirstOrDefault(ib => ib.Bno == bno);
        }

        /// <summary>
        /// Reads a new list from the file on each call and returns null, not an empty list, when
        /// reading fails.
        /// </summary>
        public List<ibook> LoadIBookList()
        {
            try
            {
                using (StreamReader sr = new StreamReader(csvFilePath, System.Text.Encoding.UTF8))
                using (var csv = new CsvReader(sr, CultureInfo.InvariantCulture, false))
                {
                    // ibookにカスタムクラスマッピングを登録
                    csv.Context.RegisterClassMap<ibook.CustomCsvMapping>();

                    // CSVファイルを読み込んでibookオブジェクトのリストを返す
                    return csv.GetRecords<ibook>().ToList();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("業務台帳の読み込み中にエラーが発生しました: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds an untyped table straight from the CSV text, with one column per header and one
        /// row per record, sorted by the 番号 column. Returns null if reading or sorting fails, which
        /// includes a file with no 番号 header.
        /// </summary>
        public DataTable LoadIBookListAsDataTable()
        {
            DataTable dataTable = new DataTable();
            DataTable sortedDataTable = null;

            try
            {
                using (StreamReader sr = new StreamReader(csvFilePath, System.Text.Encoding.UTF8))
                using (var csv = new CsvReader(sr, CultureInfo.InvariantCulture, false))
                {
                    // ibookにカスタムクラスマッピングを登録
                    csv.Context.RegisterClassMap<ibook.CustomCsvMapping>();

                    // ヘッダーを読み込む
                    csv.Read();
                    // Read must come first, because ReadHeader takes the header from the row just
                    // read; HeaderRecord is filled only after both calls.
                    csv.ReadHeader();

                    // ヘッダーを列として追加
                    string[] headers = csv.HeaderRecord;
                    foreach (var header in headers)
                    {
                        // A column added with no type holds strings, so the later sort compares
                        // text and puts "10" before "9".
                        dataTable.Columns.Add(header);
                    }

                    // データを読み込み
                    while (csv.Read())
                    {
                        var row = dataTable.NewRow();
                        for (int i = 0; i < headers.Length; i++)
                        {
                            row[i] = csv.GetField(i);
                        }
                        dataTable.Rows.Add(row);
                    }
                }

                // データを番号で昇順で並び替え
                dataTable.DefaultView.Sort = "番号 ASC";
                // ToTable copies the rows in view order, so the result is a standalone table that
                // is already sorted.
                sortedDataTable = dataTable.DefaultView.ToTable();
            }
            catch (Exception ex)
            {
                MessageBox.Show("業務台帳の読み込み中にエラーが発生しました: " + ex.Message);
            }

            return sortedDataTable;
        }

        /// <summary>
        /// Loads the same file through CsvDataReader, and DataTable.Load builds the columns from
        /// the header row. Unlike LoadIBookListAsDataTable, the rows are not sorted, and on failure
        /// a table comes back instead of null.
        /// </summary>
        public DataTable LoadIBookListAsDataTable2()
        {
            DataTable dataTable = new DataTable();

            try
            {
                var csvConfig = new CsvConfiguration(CultureInfo.InvariantCulture)
                {
                    HasHeaderRecord = true  // ヘッダーを有効にする
                };
                using (StreamReader sr = new StreamReader(csvFilePath))
                using (CsvReader csv = new CsvReader(sr, csvConfig, false))
                {
                    csv.Context.RegisterClassMap<ibook.CustomCsvMapping>();
                    using (var reader = new CsvDataReader(csv))
                    {
                        dataTable.Load(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("業務台帳の読み込み中にエラーが発生しました: " + ex.Message);
            }

            return dataTable;
        }

        // 業務台帳データの追加
        public void AddIBook(ibook newIBook)
        {
            // The record is appended before saving, so if the write throws, the list keeps the
            // record but the file does not. Duplicate Bno values are not checked here.
            iBooks.Add(newIBook);
            SaveChanges();
        }

        // 業務台帳データを更新
        public void UpdateIBook(ibook updatedIBook)
        {
            // Only the first record with a matching Bno is updated. Bno is the key and is not
            // copied.
            var ibook = iBooks.FirstOrDefault(ib => ib.Bno == updatedIBook.Bno);

            if (ibook != null)
            {
                ibook.Prefectures = updatedIBook.Prefectures;
                ibook.PropertyName = updatedIBook.PropertyName;
                ibook.Btype = updatedIBook.Btype;
                ibook.Business = updatedIBook.Business;
                ibook.Orderer1 = updatedIBook.Orderer1;
                ibook.Orderer2 = updatedIBook.Orderer2;
                ibook.Contractor = updatedIBook.Contractor;
                ibook.Outsourced = updatedIBook.Outsourced;
                ibook.RewardAmount = updatedIBook.RewardAmount;
                ibook.ContractedDate = updatedIBook.ContractedDate;
                ibook.ContractDate = updatedIBook.ContractDate;
                ibook.CompletionDate = updatedIBook.CompletionDate;
                ibook.Usage = updatedIBook.Usage;
                ibook.WorkType = updatedIBook.WorkType;
                ibook.Structure = updatedIBook.Structure;
                ibook.Ground = updatedIBook.Ground;
                ibook.Underground = updatedIBook.Underground;
                ibook.BuildingArea = updatedIBook.BuildingArea;
                ibook.TotalFloorSpace = updatedIBook.TotalFloorSpace;
                ibook.ConstructionPerson = updatedIBook.ConstructionPerson;
                ibook.ResponsibleArchitect = updatedIBook.ResponsibleArchitect;
                ibook.Architect = updatedIBook.Architect;
                ibook.ManagerOpinion = updatedIBook.ManagerOpinion;
                ibook.ManagerOpinionDay = updatedIBook.ManagerOpinionDay;
                ibook.Contract = updatedIBook.Contract;

                // The file is rewritten only on a match; a miss leaves both the list and the file
                // unchanged.
                SaveChanges();
            }
            else
            {
                MessageBox.Show("業務台帳が見つかりませんでした。");
            }
        }

        // 指定された番号の業務台帳を削除
        public void DeleteIBook(string bno)
        {
            var ibook = iBooks.FirstOrDefault(ib => ib.Bno == bno);

            if (ibook != null)
            {
                // Only this first match is removed; other records with the same Bno stay and are
                // saved.
                iBooks.Remove(ibook);
                SaveChanges();
            }
            else
            {
                MessageBox.Show("業務台帳.csvに「" + bno + "」が見つかりませんでした。");
            }
        }

        // 変更をCSVファイルに保存
        private void SaveChanges()
        {
            // The whole file is truncated and rewritten from iBooks, so any change made to the
            // file by other means since it was loaded is lost.
            using (var writer = new StreamWriter(csvFilePath))
            using (var csv = new CsvWriter(writer, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = true }, false))
            {
                // 日付フォーマットを設定
                csv.Context.TypeConverterOptionsCache.GetOptions<DateTime?>().Formats = new[] { "yyyy/M/d" };

                // ibookにカスタムクラスマッピングを登録
                csv.Context.RegisterClassMap<ibook.CustomCsvMapping>();

                // Writes the header row, then one line per record in list order.
                csv.WriteRecords(iBooks);
            }
        }
    }
}
