/*
 * Keeps a list of 建築士 records in an XML file. The constructor loads the whole document once into
 * doc, and every method then reads or changes that in-memory tree. Each change is followed by a
 * Save that rewrites the entire file at xmlFilePath. Records are found by the text of their コード
 * child, taking the first match in document order among the direct children of the 業務データ root,
 * while DisplayArchitectsDataTable gathers 建築士 elements at any depth. Results come back as a
 * return value, console output or a MessageBox, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms; // MessageBoxを使用するために追加
using System.Data;

namespace SolviTro.Module
{
    public class ArchitectManager
    {
        private readonly string xmlFilePath;
        /// <summary>
        /// Loaded once and never reloaded, so changes written to the file by anything else after
        /// construction are not seen here and are replaced by this instance's next Save.
        /// </summary>
        private readonly XDocument doc;

        public ArchitectManager(string filePath)
        {
            xmlFilePath = filePath;
            // XDocument.Load throws on a missing or malformed file, so a failed load leaves no
            // instance to call.
            doc = XDocument.Load(xmlFilePath);
        }

        // 建築士を追加
        public void AddArchitect(string code, string name, string architectName ,string registrationNumber, string prefecture, string trainingDate13, string structureEquipment, string issueNumber, string trainingDate45)
        {
            // All nine children are written even when an argument is null (giving an empty
            // element), because later methods read them with Element(...).Value and would throw on
            // a missing child.
            var newArchitect = new XElement("建築士",
                new XElement("コード", code),
                new XElement("氏名", name),
                new XElement("建築士名", architectName),
                new XElement("登録番号", registrationNumber),
                new XElement("都道府県", prefecture),
                new XElement("講習日13", trainingDate13),
                new XElement("構造設備", structureEquipment),
                new XElement("交付番号", issueNumber),
                new XElement("講習日45", trainingDate45)
            );

            // No check is made for an existing コード, so adding the same code twice gives two
            // records, and later lookups by code act only on the first; the root must be 業務データ or
            // Element returns null and Add throws.
            doc.Element("業務データ").Add(newArchitect);
            doc.Save(xmlFilePath);
        }

        // 建築士を更新
        public void UpdateArchitect(string code, string name, string architectName, string registrationNumber, string prefecture, string trainingDate13, string structureEquipment, string issueNumber, string trainingDate45)
        {
            // Matches by exact, case-sensitive equality on コード, and a 建築士 without a コード child
            // makes this predicate throw; the code is the key and is never changed here.
            var architectToUpdate = doc.Element("業務データ").Elements("建築士")
                .FirstOrDefault(x => x.Element("コード").Value == code);

            if (architectToUpdate != null)
            {
                architectToUpdate.Element("氏名").Value = name;
                architectToUpdate.Element("建築士名").Value = architectName;
                architectToUpdate.Element("登録番号").Value = registrationNumber;
                architectToUpdate.Element("都道府県").Value = prefecture;
                architectToUpdate.Element("講習日13").Value = trainingDate13;
                architectToUpdate.Element("構造設備").Value = structureEquipment;
                architectToUpdate.Element("交付番号").Value = issueNumber;
                architectToUpdate.Element("講習日45").Value = trainingDate45;
                doc.Save(xmlFilePath);
            }
            else
            {
                // When no record matches, nothing is saved and the user is told, not the caller;
                // the method returns normally either way.
                MessageBox.Show("建築士が見つかりませんでした。");
            }
        }

        // 建築士を削除
        public void DeleteArchitect(string code)
        {
            // Unlike UpdateArchitect, a missing code is silent here: no message and no save.
            var architectToDelete = doc.Element("業務データ").Elements("建築士")
                .FirstOrDefault(x => x.Element("コード").Value == code);

            if (architectToDelete != null)
            {
                architectToDelete?.Remove();
                doc.Save(xmlFilePath);
            }
        }

        /// <summary>
        /// Writes every 建築士 directly under 業務データ to the console, one labelled line per field with a
        /// separator after each record.
        /// </summary>
        public void DisplayArchitects()
        {
            var architects = doc.Element("業務データ").Elements("建築士");
            foreach (var architect in architects)
            {
                Console.WriteLine("コード: " + architect.Element("コード").Value);
                Console.WriteLine("氏名: " + architect.Element("氏名").Value);
                Console.WriteLine("建築士名: " + architect.Element("建築士名").Value);
                Console.WriteLine("登録番号: " + architect.Element("登録番号").Value);
                Console.WriteLine("都道府県: " + architect.Element("都道府県").Value);
                Console.WriteLine("講習日13: " + architect.Element("講習日13").Value);
                Console.WriteLine("構造設備: " + architect.Element("構造設備").Value);
                Console.WriteLine("交付番号: " + architect.Element("交付番号").Value);
                Console.WriteLine("講習日45: " + architect.Element("講習日45").Value);
                Console.WriteLine("---------------------------------------------");
            }
        }

        /// <summary>
        /// Builds a detached table of string columns, so editing its rows does not change doc;
        /// Descendants picks up 建築士 nested anywhere in the document, not only those under 業務データ
        /// that the other methods see.
        /// </summary>
        public DataTable DisplayArchitectsDataTable()
        {
            var dataTable = new DataTable();
            dataTable.Columns.Add("コード", typeof(string));
            dataTable.Columns.Add("氏名", typeof(string));
            dataTable.Columns.Add("建築士名", typeof(string));
            dataTable.Columns.Add("登録番号", typeof(string));
            dataTable.Columns.Add("都道府県", typeof(string));
            dataTable.Columns.Add("講習日13", typeof(string));
            dataTable.Columns.Add("構造設備", typeof(string));
            dataTable.Columns.Add("交付番号", typeof(string));
            dataTable.Columns.Add("講習日45", typeof(string));

            var architects = doc.Descendants("建築士");
            foreach (var architect in architects)
            {
                // Rows.Add maps values by position, so this argument order must stay in step with
                // the column order above.
                dataTable.Rows.Add(
                    architect.Element("コード").Value,
                    architect.Element("氏名").Value,
                    architect.Element("建築士名").Value,
                    architect.Element("登録番号").Value,
                    architect.Element("都道府県").Value,
                    architect.Element("講習日13").Value,
                    architect.Element("構造設備").Value,
                    architect.Element("交付番号").Value,
                    architect.Element("講習日45").Value
                );
            }
            return dataTable;
        }

        /// <summary>
        /// Same lookup as UpdateArchitect, but the found record is printed to the console while a
        /// miss is shown in a MessageBox.
        /// </summary>
        public void SearchArchitectByCode(string code)
        {
            var architectToFind = doc.Element("業務データ").Elements("建築士")
                .FirstOrDefault(x => x.Element("コード").Value == code);

            if (architectToFind != null)
            {
                Console.WriteLine("コード: " + architectToFind.Element("コード").Value);
                Console.WriteLine("氏名: " + architectToFind.Element("氏名").Value);
                Console.WriteLine("建築士名:" + architectToFind.Element("建築士名").Value);
                Console.WriteLine("登録番号: " + architectToFind.Element("登録番号").Value);
                Console.WriteLine("都道府県: " + architectToFind.Element("都道府県").Value);
                Console.WriteLine("講習日13: " + architectToFind.Element("講習日13").Value);
                Console.WriteLine("構造設備: " + architectToFind.Element("構造設備").Value);
                Console.WriteLine("交付番号: " + architectToFind.Element("交付番号").Value);
                Console.WriteLine("講習日45: " + architectToFind.Element("講習日45").Value);
            }
            else
            {
                MessageBox.Show("指定されたコードの建築士が見つかりませんでした。");
            }
        }

        /// <summary>
        /// Returns true only when a record with this code exists. Because of the null-conditional
        /// access, a missing 業務データ root gives false, and a record without コード is skipped for any
        /// non-null code; any other exception is shown to the user and reported as false.
        /// </summary>
        public bool SearchArchitectByCodeHit(string code)
        {
            try
            {
                // XMLがnullでないことを確認
                if (doc == null)
                {
                    MessageBox.Show("XMLファイルが読み込まれていません。");
                    return false;
                }

                var architectToFind = doc.Element("業務データ")?.Elements("建築士")
                    .FirstOrDefault(x => x.Element("コード")?.Value == code);

                return architectToFind != null;
            }
            catch (Exception ex)
            {
                MessageBox.Show("建築士の検索中にエラーが発生しました: " + ex.Message);
                return false;
            }
        }
    }
}
