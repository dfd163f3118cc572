/*
 * OtherInfo carries one setting, a PDF path, and OtherInfoManager stores it in an XML file shaped
 * その他の情報/セット/PDFPath at the path given to its constructor. Reads and writes show a message box on
 * failure and then rethrow, so callers still receive the exception.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace SolviTro.Module
{
    /// <summary>
    /// XMLファイルに保存するその他の情報を保持します。
    /// </summary>
    public class OtherInfo
    {
        public string PDFPath { get; set; }

        public OtherInfo()
        {
          
        }
    }

    public class OtherInfoManager
    {
        private string xmlFilePath;

        public OtherInfoManager(string filePath)
        {
            this.xmlFilePath = filePath;
        }

        // その他の情報を読み込む
        public OtherInfo ReadOtherInfo()
        {
            OtherInfo info = new OtherInfo();

            try
            {
                if (File.Exists(xmlFilePath))
                {
                    XDocument doc = XDocument.Load(xmlFilePath);
                    if (doc != null)
                    {
                        // A file without the その他の情報 root makes Element return null and the chained
                        // call throw, which the catch reports and rethrows; a missing セット or
                        // PDFPath leaves PDFPath null.
                        XElement setElement = doc.Element("その他の情報").Element("セット");
                        if (setElement != null)
                        {
                            info.PDFPath = setElement.Element("PDFPath")?.Value;
                        }
                    }
                }
                else
                {
                    throw new FileNotFoundException("XMLファイルが見つかりません。", xmlFilePath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("データの読み込み中にエラーが発生しました: " + ex.Message);
                throw;
            }

            return info;
        }

        // その他の情報を書き込む
        public void WriteOtherInfo(OtherInfo otherInfo)
        {
            try
            {
                // The whole file is replaced; a null PDFPath is written as an empty element and
                // reads back as an empty string.
                XElement newRoot = new XElement("その他の情報",
                        new XElement("セット",
                           new XElement("PDFPath", otherInfo.PDFPath)
                            )
                 );

                XDocument xDocument = new XDocument(newRoot);
                xDocument.Save(xmlFilePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("データの書き込み中にエラーが発生しました: " + ex.Message);
                throw;
            }
        }
    }
}
