/*
 * Record type for one row of a ledger CSV, with a CsvHelper class map from its Japanese header
 * names to the properties, and a helper that works out the next record number. GetNextBno reads
 * every row through that map and produces numbers made of a two-digit fiscal year followed by a
 * serial, starting at 0001.
 */
using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SolviTro.Module
{
    public class ibook
    {
        public string Bno { get; set; }
        public string Prefectures { get; set; }
        public string PropertyName { get; set; }
        public string Btype { get; set; }
        public string Business { get; set; }
        public string Orderer1 { get; set; }
        public string Orderer2 { get; set; }
        public string Contractor { get; set; }
        public string Outsourced { get; set; }
        public decimal RewardAmount { get; set; }
        public DateTime? ContractedDate { get; set; }
        public DateTime? ContractDate { get; set; }
        public DateTime? CompletionDate { get; set; }
        public string Usage { get; set; }
        public string WorkType { get; set; }
        public string Structure { get; set; }
        public string Ground { get; set; }
        public string Underground { get; set; }
        public string BuildingArea { get; set; }
        public string TotalFloorSpace { get; set; }
        public string ConstructionPerson { get; set; }
        public string ResponsibleArchitect { get; set; }
        public string Architect { get; set; }
        public string ManagerOpinion { get; set; }
        public DateTime? ManagerOpinionDay { get; set; }
        public string Contract { get; set; }

        /// <summary>
        /// Columns are matched by header name, so their order in the file does not matter; the
        /// three dates with a Format parse as yyyy/M/d, which accepts both "2024/4/1" and
        /// "2024/04/01".
        /// </summary>
        public sealed class CustomCsvMapping : ClassMap<ibook>
        {
            public CustomCsvMapping()
            {
                Map(m => m.Bno).Name("番号");
                Map(m => m.Prefectures).Name("都道府県");
                Map(m => m.PropertyName).Name("物件名");
                Map(m => m.Btype).Name("種別");
                Map(m => m.Business).Name("業務");
                Map(m => m.Orderer1).Name("発注者１");
                Map(m => m.Orderer2).Name("発注者２");
                Map(m => m.Contractor).Name("契約者");
                Map(m => m.Outsourced).Name("外注");
                Map(m => m.RewardAmount).Name("報酬額");
                Map(m => m.ContractedDate).Name("受託日").TypeConverterOption.Format("yyyy/M/d");
                Map(m => m.ContractDate).Name("契約日").TypeConverterOption.Format("yyyy/M/d");
                Map(m => m.CompletionDate).Name("完了日").TypeConverterOption.Format("yyyy/M/d");
                Map(m => m.Usage).Name("用途");
                Map(m => m.WorkType).Name("工種");
                Map(m => m.Structure).Name("構造");
                Map(m => m.Ground).Name("地上");
                Map(m => m.Underground).Name("地下");
                Map(m => m.BuildingArea).Name("建築面積");
                Map(m => m.TotalFloorSpace).Name("延床面積");
                Map(m => m.ConstructionPerson).Name("施工者");
                Map(m => m.ResponsibleArchitect).Name("担当建築士");
                Map(m => m.Architect).Name("建築士");
                Map(m => m.ManagerOpinion).Name("管理者の意見");
                // No format is given here, so this date falls back to CsvHelper's default parsing
                // with the invariant culture.
                Map(m => m.ManagerOpinionDay).Name("管理者の意見を聞いた日");
                Map(m => m.Contract).Name("請負");
            }
        }

        public static string GetNextBno(string filePath, string nendo)
        {
            // Characters 2 and 3 of nendo, so "2024" gives "24"; nendo needs at least four
            // characters.
            var FY = nendo.Substring(2, 2);
            List<ibook> records;
            // With MissingFieldFound set to null, a row lacking a mapped column does not throw,
            // and that property keeps its default.
            using (var reader = new StreamReader(filePath))
            using (var csv = new CsvReader(reader, new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = true,
                MissingFieldFound = null,
            }, false))
            {
                csv.Context.RegisterClassMap<CustomCsvMapping>();
                records = csv.GetRecords<ibook>().ToList();
                if (records.Count == 0)
                {
                    // An empty ledger starts the year at serial 0001, e.g. "240001".
                    return FY + "0001";
                }
                else
                {
                    // Bno is parsed as an int, so leading zeros drop out; int.Parse throws on an
                    // empty or non-numeric Bno, and nothing here catches it.
                    var lastRecord = records.Max(r => int.Parse(r.Bno));
                    // Compares the first two digits of the largest number with FY: a maximum of
                    // 230045 and FY "24" gives 23 < 24, so numbering restarts at "240001".
                    if (Convert.ToInt32(lastRecord.ToString().Substring(0, 2)) < Convert.ToInt32(FY))
                    {
                        return FY + "0001";
                    }
                    else
                    {
                        // Otherwise the largest number, in its int string form, is passed to
                        // ConvertNumber to produce the result.
                        return KTBookUtility.ConvertNumber(lastRecord.ToString());
                    }
                }
            }
        }
    }
}
