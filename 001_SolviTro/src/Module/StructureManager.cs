/*
 * Keeps lists of 種類 values under a category element named by the caller's wStructure argument in
 * an XML file, loaded once into doc by the constructor. Reads turn the values into a one-column
 * DataTable without duplicates. Additions, renames and removals change doc, rewrite the whole file
 * with Save and report through a MessageBox.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms; // MessageBoxを使用するために追加
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;

namespace SolviTro.Module
{
    public class StructureManager
    {
        private readonly string xmlFilePath;
        private readonly XDocument doc;

        public StructureManager(string filePath)
        {
            xmlFilePath = filePath;
            // Load throws if the file is missing or not well-formed XML, so no instance exists in
            // that case.
            doc = XDocument.Load(xmlFilePath);
        }

        //　取得
        private DataTable GetStructure(string wStructure)
        {
            var StructureData = new DataTable();
            StructureData.Columns.Add("種類", typeof(string));

            // Values from every element with this name at any depth are merged, and Distinct shows
            // a repeated value once; an unknown name gives an empty table.
            var StructureItem = doc.Descendants(wStructure).Elements("種類").Select(x => x.Value).Distinct();

            foreach (var item in StructureItem)
            {
                StructureData.Rows.Add(item);
            }
            return StructureData;
        }

        // 表示
        public DataTable DisplayStructure(string wStructure)
        {
            return GetStructure(wStructure);
        }

        // 追加
        public void AddStructure(string wStructure, string newStructure)
        {
            // 重複チェック
            var existingStructures = doc.Descendants(wStructure).Elements("種類").Select(x => x.Value).ToList();
            // The duplicate test is exact and case-sensitive across all such elements; on a hit
            // nothing is saved.
            if (existingStructures.Contains(newStructure))
            {
                MessageBox.Show("すでに存在する種別です。");
                return;
            }

            // 新しい種別を追加
            var newStructureElement = new XElement("種類", newStructure);
            // Added under the direct child of 業務データ with this name; a missing child makes Element
            // return null and Add throw.
            doc.Element("業務データ").Element(wStructure).Add(newStructureElement);
            doc.Save(xmlFilePath);
            MessageBox.Show(newStructure + "　を追加しました。");
        }

        // 修正
        public void UpdateStructure(string wStructure, string oldwStructure, string newStructure)
        {
            // Takes the first match in document order; the new name is not tested for duplicates,
            // and the message names the category rather than the new value.
            var StructureElement = doc.Descendants(wStructure).Elements("種類").FirstOrDefault(x => x.Value == oldwStructure);
            if (StructureElement != null)
            {
                StructureElement.Value = newStructure;
                doc.Save(xmlFilePath);
                MessageBox.Show(wStructure + "　を修正しました。");
            }
            else
            {
                MessageBox.Show("指定された" + wStructure + "は見つかりませんでした。");
            }
        }

        // 削除
        public void DeleteStructure(string wStructure, string structureToDelete)
        {
            var structureElement = doc.Descendants(wStructure).Elements("種類").FirstOrDefault(x => x.Value == structureToDelete);
            if (structureElement != null)
            {
                // Removes one element only, and other entries with the same value remain.
                structureElement.Remove();
                doc.Save(xmlFilePath);
                MessageBox.Show(structureToDelete + "　を削除しました。");
            }
            else
            {
                MessageBox.Show("指定された" + wStructure + "は見つかりませんでした。");
            }
        }
    }
}
