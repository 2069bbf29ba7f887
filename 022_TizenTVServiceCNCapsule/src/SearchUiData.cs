/*
 * Holds the parsed data of a search screen and tells whether a spoken position number leads to a
 * multi-source entry. SetUiData parses the JSON into JData, records the bSourcePicker flag and
 * calls ParseData. CheckNavigation reads JData and that flag, so it depends on a prior successful
 * SetUiData.
 */
using System.Globalization;
using LitJson;
using CNCapsule;

namespace Tizen.TV.Service.CNCapsule
{
    public class SearchUiData : VoiceClickUiData
    {
        public static readonly SearchUiData Instance = new SearchUiData();

        //only for sourcePicker
        public string strIsSourcePicker;

        private SearchUiData()
        {
            sType = "Search";
        }

        public override void SetUiData(string strData)
        {
            try
            {
                Logger.E("");
                JData = JsonMapper.ToObject(strData);
                // Reset after parsing so an absent flag reads "null" instead of keeping an earlier
                // value; if ToObject throws, the earlier value stays.
                strIsSourcePicker = "null";

                if (null != JData && true == JData.ContainsKey("bSourcePicker") && null != JData["bSourcePicker"])
                {
                    strIsSourcePicker = JData["bSourcePicker"].ToString();
                }
                ParseData();
            }
            catch (JsonException e)
            {
                // Only JsonException is caught, and ParseData is then skipped; other exception
                // types reach the caller.
                Logger.E(e.ToString());
                return;
            }
        }

        public void CheckNavigation(string number, out string strMultiCp)
        {
            Logger.E("CheckNavigation");
            strMultiCp = "False";

            if (null == JData)
            {
                Logger.E("JData is null");
                return;
            }

            //This step checks if the position number is outside the range of cps on a page
            if (true == JData.ContainsKey("listData") && null != JData["listData"])
            {
                // number must be an integer string, since int.Parse throws otherwise. With three
                // listData entries, "0" or "4" give "True" and "2" goes on to the checks below.
                int nPos = int.Parse(number, CultureInfo.InvariantCulture);
                JsonData tJsonCpList = JData["listData"];
                if (nPos > tJsonCpList.Count || nPos <= 0)
                {
                    strMultiCp = "True";
                    return;
                }
            }

            // For a source picker, any in-range number gives "False" without looking at the
            // entries.
            if ("True" == strIsSourcePicker || null == JData)
            {
                Logger.E("coming");
                strMultiCp = "False";
                return;
            }

            //check if number is Navigation. if cp is bMulti cp, then should switch to next
            if (true == JData.ContainsKey("listData") && null != JData["listData"])
            {
                foreach (JsonData tJson in JData["listData"])
                {
                    string id = tJson["id"].ToString();
                    string strMulti = tJson["bMultiCp"].ToString();

                    // Matches ids by string form, so "02" passes the range check as 2 but finds no
                    // id written "2"; when no id matches, the result falls through to "False".
                    if (id == number)
                    {
                        Logger.E("find navigation number");
                        strMultiCp = strMulti;
                        return;
                    }
                }

                Logger.E("cannot find navigation number");
            }
            strMultiCp = "False";
            return;
        }
    }
}
