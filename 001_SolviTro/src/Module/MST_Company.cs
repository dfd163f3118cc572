/*
 * Reads the company's office details from an XML file into CompanyInfo, a plain holder of string
 * values. CompanyInfoReader only stores the path when constructed, and each ReadCompanyInfo call
 * loads the file anew, so edits to the file show up on the next call. Every value is copied as raw
 * element text, and nothing is parsed or validated, dates included.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace SolviTro.Module
{
    // 会社情報（事務所情報）のプロパティを持つクラス
    public class CompanyInfo
    {
        /// <summary>
        /// Each property holds the text of one child of 自社情報/事務所 exactly as stored, so dates and
        /// numbers keep whatever format the file uses.
        /// </summary>
        public string UpdateDate { get; set; }
        public string Name { get; set; }
        public string Furigana { get; set; }
        public string Representative { get; set; }
        public string ZipCode { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string RegistrationClass { get; set; }
        public string RegistrationPrefecture { get; set; }
        public string RegistrationNumber { get; set; }
        public string OpeningCompanyName { get; set; }
        public string OpeningPersonName { get; set; }
        public string ManagingArchitectClass { get; set; }
        public string ManagingArchitectName { get; set; }
        public string MinisterRegistrationNumber { get; set; }
        public string ValidityStartDate { get; set; }
        public string ValidityEndDate { get; set; }
    }

    // XMLファイルから会社情報を読み込むクラス
    public class CompanyInfoReader
    {
        /// <summary>
        /// Stored as given; the file is not opened until ReadCompanyInfo runs.
        /// </summary>
        private string xmlFilePath;

        public CompanyInfoReader(string filePath)
        {
            this.xmlFilePath = filePath;
        }
        /// <summary>
        /// Returns an object whose properties stay null when the 自社情報 root, its 事務所 element
        /// or any child is missing.
        /// </summary>
        public CompanyInfo ReadCompanyInfo()
        {
            CompanyInfo companyInfo = new CompanyInfo();

            // Missing files and load errors are both logged to the console and then rethrown with
            // throw;, which keeps the original stack trace, so callers must handle them. Only a
            // missing root, office or child element is tolerated.
            try
            {
                // ファイルの存在確認
                if (File.Exists(xmlFilePath))
                {
                    // XMLファイルを読み込む
                    XDocument xDoc = XDocument.Load(xmlFilePath);

                    // XDocumentがnullでないことを確認
                    if (xDoc != null)
                    {
                        // 会社情報（事務所情報）を取得
                        var officeElement = xDoc.Element("自社情報")?.Element("事務所");

                        // Each child is read on its own with ?., so any subset may be absent
                        // without affecting the others.
                        if (officeElement != null)
                        {
                            companyInfo.UpdateDate = officeElement.Element("更新日")?.Value;
                            companyInfo.Name = officeElement.Element("名称")?.Value;
                            companyInfo.Furigana = officeElement.Element("ふりがな")?.Value;
                            companyInfo.Representative = officeElement.Element("代表者")?.Value;
                            companyInfo.ZipCode = officeElement.Element("郵便番号")?.Value;
                            companyInfo.Address = officeElement.Element("所在地")?.Value;
                            companyInfo.PhoneNumber = officeElement.Element("電話番号")?.Value;
                            companyInfo.RegistrationClass = officeElement.Element("登録クラス")?.Value;
                            companyInfo.RegistrationPrefecture = officeElement.Element("登録都道府県")?.Value;
                            companyInfo.RegistrationNumber = officeElement.Element("登録番号")?.Value;
                            companyInfo.OpeningCompanyName = officeElement.Element("開設者名称")?.Value;
                            companyInfo.OpeningPersonName = officeElement.Element("開設者氏名")?.Value;
                            companyInfo.ManagingArchitectClass = officeElement.Element("管理建築士クラス")?.Value;
                            companyInfo.ManagingArchitectName = officeElement.Element("管理建築士氏名")?.Value;
                            companyInfo.MinisterRegistrationNumber = officeElement.Element("大臣登録番号")?.Value;
                            companyInfo.ValidityStartDate = officeElement.Element("有効期間開始日")?.Value;
                            companyInfo.ValidityEndDate = officeElement.Element("有効期間終了日")?.Value;
                        }
                    }
                }
                else
                {
                    // Thrown inside the try so it passes through the same console log as other
                    // failures before reaching the caller.
                    throw new FileNotFoundException("XMLファイルが見つかりません。", xmlFilePath);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("データの読み込み中にエラーが発生しました: " + ex.Message);
                throw;
            }

            // When no exception occurs, an instance is returned rather than null, so callers need
            // no null check on the result itself.
            return companyInfo;
        }
    }
}
