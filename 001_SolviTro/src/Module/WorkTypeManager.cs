/*
 * Holds lists of 種類 strings under category elements named by the caller as wType in one XML file,
 * which the constructor reads into doc a single time. Display builds a one-column DataTable of
 * distinct values. Add, update and delete change doc, save the entire file back to xmlFilePath and
 * tell the user the result in a MessageBox.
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
    public class WorkTypeManager
    {
        private readonly string xmlFilePath;
        private readonly XDocument doc;

        public WorkTypeManager(string filePath)
        {
            xmlFilePath = filePath;
            // The tree is kept for the instance's lifetime, and two instances on the same file
            // each save their own copy, so the later save wins.
            doc = XDocument.Load(xmlFilePath);
        }

        //　取得
        private DataTable GetWorkTypes(string wType)
        {
            var WorkTypesData = new DataTable();
            WorkTypesData.Columns.Add("種類", typeof(string));

            // Descendants collects matching category elements at any depth and Distinct removes
            // repeated values; for example two entries "A" and one "B" give two rows.
            var WorkTypes = doc.Descendants(wType).Elements("種類").Select(x => x.Value).Distinct();

            foreach (var item in WorkTypes)
            {
                WorkTypesData.Rows.Add(item);
            }
            return WorkTypesData;
        }


        public DataTable DisplayWorkTypes(string wType)
        {
            return GetWorkTypes(wType);
        }

        // 追加
        public void AddWorkType(string wType, string newType)
        {
            // 重複チェック
            var existingWorkType = doc.Descendants(wType).Elements("種類").Select(x => x.Value).ToList();
            // Exact ordinal match against all current values; a duplicate stops the add with a
            // message and no save.
            if (existingWorkType.Contains(newType))
            {
                MessageBox.Show("すでに存在する種別です。");
                return;
            }

            // 新しいWorkTypeを追加
            var newwTypeElement = new XElement("種類", newType);
            // Appends to the category directly under 業務データ, which must already exist or Add throws
            // on the null from Element.
            doc.Element("業務データ").Element(wType).Add(newwTypeElement);
            doc.Save(xmlFilePath);
            MessageBox.Show(newType + "　を追加しました。");
        }

        // 修正
        public void UpdateWorkType(string wType, string oldType, string newType)
        {
            var workTypeElement = doc.Descendants(wType).Elements("種類").FirstOrDefault(x => x.Value == oldType);
            if (workTypeElement != null)
            {
                // Only the first match in document order is renamed, and newType is not checked
                // for duplicates.
                workTypeElement.Value = newType;
                doc.Save(xmlFilePath);
                MessageBox.Show(wType + "　を修正しました。");
            }
            else
            {
                MessageBox.Show("指定された" + wType + "は見つかりませんでした。");
            }
        }

        // 削除
        public void DeleteWorkType(string wType, string typeToDelete)
        {
            var workTypeElement = doc.Descendants(wType).Elements("種類").FirstOrDefault(x => x.Value == typeToDelete);
            if (workTypeElement != null)
            {
                // Only one element is removed, and other entries with the same text stay.
                workTypeElement.Remove();
                doc.Save(xmlFilePath);
                MessageBox.Show(typeToDelete + "　を削除しました。");
            }
            else
            {
                MessageBox.Show("指定された" + wType + "は見つかりませんでした。");
            }
        }
    }
}
