/*
 * Maintains lists of 種類 values grouped under a category element whose name the caller passes in as
 * wBusiness, stored in an XML file that the constructor loads once into doc. Each edit changes the
 * in-memory tree, saves the whole file and reports the outcome in a MessageBox. Reads return a
 * one-column DataTable of distinct values.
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
    public class BusinessManager
    {
        private readonly string xmlFilePath;
        private readonly XDocument doc;

        public BusinessManager(string filePath)
        {
            xmlFilePath = filePath;
            doc = XDocument.Load(xmlFilePath);
        }

        //　取得
        private DataTable GetBusiness(string wBusiness)
        {
            var BusinessData = new DataTable();
            BusinessData.Columns.Add("種類", typeof(string));

            // Descendants finds category elements at any depth, and Distinct collapses repeated
            // values, so a value stored twice shows once; an unknown category name yields an empty
            // table.
            var BussinessItem = doc.Descendants(wBusiness).Elements("種類").Select(x => x.Value).Distinct();
                
            foreach (var item in BussinessItem)
            {
                BusinessData.Rows.Add(item);
            }
            return BusinessData;
        }

        // 表示
        public DataTable DisplayBusiness(string wBusiness)
        {
            return GetBusiness(wBusiness);
        }

        // 追加
        public void AddBusiness(string wBusiness, string newBusiness)
        {
            // 重複チェック
            var existingBusinesses = doc.Descendants(wBusiness).Elements("種類").Select(x => x.Value).ToList();
            // Compares whole values with ordinal, case-sensitive equality across every matching
            // category element in the document; on a hit nothing is changed or saved.
            if (existingBusinesses.Contains(newBusiness))
            {
                MessageBox.Show("すでに存在する業務です。");
                return;
            }

            // 新しい業務を追加
            var newBusinessElement = new XElement("種類", newBusiness);
            // The new entry goes only under the category that is a direct child of 業務データ; if that
            // element is missing, Element returns null and Add throws.
            doc.Element("業務データ").Element(wBusiness).Add(newBusinessElement);
            doc.Save(xmlFilePath);
            MessageBox.Show(newBusiness + "　を追加しました。");
        }

        // 修正
        public void UpdateBusiness(string wBusiness, string oldwBusiness, string newBusiness)
        {
            var businessElement = doc.Descendants(wBusiness).Elements("種類").FirstOrDefault(x => x.Value == oldwBusiness);
            if (businessElement != null)
            {
                // The new value is not checked against existing entries, so a rename can create a
                // duplicate that GetBusiness then shows once; the message names the category, not
                // the new value.
                businessElement.Value = newBusiness;
                doc.Save(xmlFilePath);
                MessageBox.Show(wBusiness + "　を修正しました。");
            }
            else
            {
                MessageBox.Show("指定された" + wBusiness + "は見つかりませんでした。");
            }
        }

        // 削除
        public void DeleteBusiness(string wBusiness, string businessToDelete)
        {
            var businessElement = doc.Descendants(wBusiness).Elements("種類").FirstOrDefault(x => x.Value == businessToDelete);
            if (businessElement != null)
            {
                // Only the first match in document order is removed, and any other entry with the
                // same value stays.
                businessElement.Remove();
                doc.Save(xmlFilePath);
                MessageBox.Show(businessToDelete + "　を削除しました。");
            }
            else
            {
                MessageBox.Show("指定された" + wBusiness + "は見つかりませんでした。");
            }
        }
    }
}
