/*
 * Looks up a postal code in KEN_ALL.CSV in the application's base directory, and the constructor
 * runs the search at once, so a new instance already holds its results. GetAddressList reads the
 * whole Shift_JIS file line by line and compares the third field of each line with the given code.
 * Fields seven to nine of every match are collected into lst住所リスト. The first match also fills the
 * single-value properties and stops the timer, and misses and errors are shown in MessageBoxes
 * rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace SolviTro.Module
{
    class ClsPostalCsv
    {
        public ClsPostalCsv(string Yubinbango)
        {
            GetAddressList(Yubinbango);
        }

        public string FILE_NAME
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory + "\\" + CSV_FILE_NAME;
            }
        }

        /// <summary>
        /// These are set only from the first matching line; a call that finds nothing leaves them
        /// as they were, which is null for a fresh instance.
        /// </summary>
        public string str郵便番号 { get; set; }
        public string str都道府県 { get; set; }
        public string str市区町村 { get; set; }
        public string str町域名 { get; set; }
        public string str全住所 { get; set; }
        public string str検索時間 { get; set; }
        public List<string> lst住所リスト { get; set; }

        private const string CSV_FILE_NAME = "KEN_ALL.CSV";

        public void GetAddressList(string Code郵便番号)
        {
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
            bool blnIsFind = false;
            Stopwatch sw = new Stopwatch();
            List<string> lst = new List<string>();

            sw.Start();
            lst.Clear();

            try
            {
                using (StreamReader reader = new StreamReader(FILE_NAME, enc))
                {
                    string strLine = "";
                    int intCount = 0;

                    while ((strLine = reader.ReadLine()) != null)
                    {
                        string strTmp;
                        // The line is split on every comma, and surrounding double quotes are then
                        // trimmed from each field that is used.
                        string[] strColumns = strLine.Split(',');

                        strTmp = strColumns[2].Trim(new Char[] { '"' });
                        // Exact, ordinal comparison after the quotes are trimmed.
                        if (Code郵便番号 == strTmp)
                        {
                            blnIsFind = true;
                            lst.Add(strColumns[6].Trim(new char[] { '"' }) + " " + strColumns[7].Trim(new char[] { '"' }) + " " + strColumns[8].Trim(new char[] { '"' }));
                            intCount++;
                            // Reading continues after the first match so that every line sharing
                            // the code joins the list, but only that first line sets the
                            // properties and the elapsed time.
                            if (intCount == 1)
                            {
                                str郵便番号 = Code郵便番号;
                                str都道府県 = strColumns[6].Trim(new char[] { '"' });
                                str市区町村 = strColumns[7].Trim(new char[] { '"' });
                                str町域名 = strColumns[8].Trim(new char[] { '"' });
                                str全住所 = strColumns[6].Trim(new char[] { '"' }) + strColumns[7].Trim(new char[] { '"' }) + strColumns[8].Trim(new char[] { '"' });
                                sw.Stop();
                                // Seconds is only the seconds component of Elapsed, so 1.234 s
                                // gives "01秒234".
                                str検索時間 = sw.Elapsed.Seconds.ToString("00") + "秒" + sw.Elapsed.Milliseconds.ToString("000");
                            }
                        }
                    }
                    if (blnIsFind == false)
                    {
                        MessageBox.Show(@"入力された郵便番号は見つかりませんでした。", "該当の郵便番号なし", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any read error, including a line with too few fields for an index used above,
                // ends the scan here. The button choice is not used, and the list assigned below
                // keeps the matches gathered before the failure.
                MessageBox.Show(ex.Message, "ファイルエラー", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
            }

            lst住所リスト = lst;
        }
    }
}
