/*
 * Edits the 種類 entries of the category element named by wType in an XML file that the constructor
 * loads into doc once. Each change is made in memory, and then the whole file is rewritten with
 * Save and the result shown in a MessageBox. DisplayKWorkTypes returns the distinct values as a
 * one-column DataTable. Changes made to the file by anything else after construction are not seen
 * and are overwritten by the next save.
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
    public class WorkTypeKManager
    {
        private readonly string xmlFilePath;
        private readonly XDocument doc;

        public WorkTypeKManager(string filePath)
        {
            xmlFilePath = filePath;
            doc = XDocument.Load(xmlFilePath);
        }

        //　取得
        private DataTable GetKWorkTypes(string wType)
        {
            var KWorkTypesData = new DataTable();
            KWorkTypesData.Columns.Add("種類", typeof(string));

            // Searches at any depth, so same-named elements elsewhere in the file are merged into
            // one list, and Distinct drops repeats.
            var KWorkTypes = doc.Descendants(wType).Elements("種類").Select(x => x.Value).Distinct();

            foreach (var item in KWorkTypes)
            {
                KWorkTypesData.Rows.Add(item);
            }
            return KWorkTypesData;
        }


        public DataTable DisplayKWorkTypes(string wType)
        {
            return GetKWorkTypes(wType);
        }

        // 追加
        public void AddKWorkType(string wType, string newType)
        {
            // 重複チェック
            var existingWorkType = doc.Descendants(wType).Elements("種類").Select(x => x.Value).ToList();
            // Whole-value, case-sensitive match; an existing value returns before any change or
            // save.
            if (existingWorkType.Contains(newType))
            {
                MessageBox.Show("すでに存在する工種です。");
                return;
            }

            // 新しいWorkTypeを追加
            var newwTypeElement = new XElement("種類", newType);
            // The category must exist as a direct child of 業務データ, otherwise Element returns null
            // and Add throws.
            doc.Element("業務データ").Element(wType).Add(newwTypeElement);
            doc.Save(xmlFilePath);
            MessageBox.Show(newType + "　を追加しました。");
        }

        // 修正
        public void UpdateKWorkType(string wType, string oldType, string newType)
        {
            var kworkTypeElement = doc.Descendants(wType).Elements("種類").FirstOrDefault(x => x.Value == oldType);
            if (kworkTypeElement != null)
            {
                // Renames the first matching entry only, without checking whether newType is
                // already present.
                kworkTypeElement.Value = newType;
                doc.Save(xmlFilePath);
                MessageBox.Show(wType + "　を修正しました。");
            }
            else
            {
                MessageBox.Show("指定された" + wType + "は見つかりませんでした。");
            }
        }

        // 削除
        public void DeleteKWorkType(string wType, string typeToDelete)
        {
            var kworkTypeElement = doc.Descendants(wType).Elements("種類").FirstOrDefault(x => x.Value == typeToDelete);
            if (kworkTypeElement != null)
            {
                // Removes just the first match, so duplicates of the same value survive.
                kworkTypeElement.Remove();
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
