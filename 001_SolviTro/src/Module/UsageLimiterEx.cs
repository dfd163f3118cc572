/*
 * Tracks a usage count against a limit stored encrypted in an XML file. GetUsageNum reloads the
 * decrypted targetos, maxnumber and useednumber values into fields, and CheckUsage and
 * RegisterUser call it first. IncreaseUsage only changes the in-memory count, so UpdateKTSus must
 * follow to re-encrypt and save all three fields.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace SolviTro.Module
{
    public class UsageLimiterEx
    {
        private string _FilePath;

        private int Useage;

        private int maxUsage;
        private int currentUsage;
        public UsageLimiterEx(string filepath)
        {
            _FilePath = filepath;
            currentUsage = 0;
        }

        private void GetUsageNum()
        {

            string targetData = "";
            string maxData = "";
            string usedData = "";

            // Each members element overwrites the values read from the previous one, so the last
            // in the file wins; a missing child element throws.
            foreach (XElement e in from item in XElement.Load(_FilePath).Elements("members") select item)
            {

                targetData = Encryption(e.Element("targetos").Value, false);
                maxData = Encryption(e.Element("maxnumber").Value, false);
                usedData = Encryption(e.Element("useednumber").Value, false);
            }

            // Values that are not integers after decryption become 0, so an unreadable maxnumber
            // makes CheckUsage return false.
            if (int.TryParse(targetData, out int result))
            {
                Useage = int.Parse(targetData);
            }
            else
            {
                Useage = 0;
            }

            if (int.TryParse(maxData, out int result2))
            {
                maxUsage = int.Parse(maxData);
            }
            else
            {
                maxUsage = 0;
            }

            if (int.TryParse(usedData, out int result3))
            {
                currentUsage = int.Parse(usedData);
            }
            else
            {
                currentUsage = 0;
            }

        }

        public bool CheckUsage()
        {
            GetUsageNum();

            // Usage is allowed while the count is strictly below the limit: with max 10, counts 0
            // to 9 return true and 10 returns false.
            if (currentUsage <  maxUsage)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public void IncreaseUsage()
        {
            currentUsage++;
        }

        public int RemainingNum()
        {
            // Uses the values from the last load or initValueSet, and goes negative when the count
            // exceeds the limit.
            return maxUsage - currentUsage;
        }


        public bool RegisterUser()
        {
            GetUsageNum();

            if (Useage == 99)
            {
                return true;
            } else
            {
                return false;
            }
        }

	
	    /// <summary>
	    /// flg true encrypts and false decrypts, both through KtClass with the same fixed key and
	    /// IV, so values saved by UpdateKTSus can be read back by GetUsageNum.
	    /// </summary>
	    private string Encryption(string enctp1, bool flg)
        {
            byte[] key = Encoding.UTF8.GetBytes("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
            byte[] iv = Encoding.UTF8.GetBytes("bbbbbbbbbbbbbbbb");
            string sourceTxt = enctp1;

            if (flg == true)
            {
                return KtClass.MyEncrypt(sourceTxt, key, iv);
            }
            else
            {
                return KtClass.MyDecrypt(sourceTxt, key, iv);
            }
        }
    

        public void initValueSet(int useage, int maxusage, int currentusage)
        {
            Useage = useage;
            maxUsage = maxusage;
            currentUsage = currentusage;
        }




        public void UpdateKTSus()
        {
            string sUseage = Encryption(Useage.ToString(), true);
            string smaxUsage = Encryption(maxUsage.ToString(), true);
            string scurrentUsage = Encryption(currentUsage.ToString(), true);

            XElement document = XElement.Load(_FilePath);
            // Writes to the single members element whose targetno is 1; Single throws if there is
            // none or more than one.
            XElement e = (from item in document.Elements("members")
                          where item.Element("targetno").Value == "1"
                          select item).Single();

            e.Element("targetos").Value = sUseage;
            e.Element("maxnumber").Value = smaxUsage;
            e.Element("useednumber").Value = scurrentUsage;

            document.Save(_FilePath);

        }
    }
}
