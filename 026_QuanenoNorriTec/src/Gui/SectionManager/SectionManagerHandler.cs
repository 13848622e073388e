/*
 * Holds static helpers for the section development page. One snaps a time value to the nearest
 * multiple of TimeBase and formats it as a whole number, one recognises mute sections by their
 * name, and one compares a length against the project's maximum mute length. The formatter writes
 * into a shared static string that each call overwrites.
 */
#region

using System.Windows.Forms;

using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;

using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui;
using Quaneno.NorriTec.Utility;
using Quaneno.NorriTec.Services.Project;

#endregion

namespace Quaneno.NorriTec.Gui.SectionManager
{
    /// <summary>
    /// 有關Section Development頁面的功能集合
    /// </summary>
    internal static class SectionManagerHandler
    {
        #region --- Fields ---

        /// <summary>
        /// Shared by every call of GetAlimentTextValue, and holds only the most recently formatted
        /// result.
        /// </summary>
        private static string tempString = "";

        #endregion

        #region --- Properties ---

        /// <summary>
        /// 單位時間
        /// </summary>
        public static double TimeBase { get; set; } = 7.8125;

        #endregion

        #region --- Methods ---

        /// <summary>
        /// 取得Aliment文字內容
        /// </summary>
        internal static string GetAlimentTextValue(double Value, bool Millesimal)
        {
            // 原Value內的比例整數
            double lNumberWithoutRadixPoint = (int)(Value / TimeBase) * TimeBase;

            // 下一個比例整數
            double lCloseToInteger = lNumberWithoutRadixPoint + TimeBase;

            // 判斷離Value近的整數
            double returnValue = 0.0;
            // Value is split into the multiples of TimeBase just below and just above it, and a
            // tie goes to the lower one. For example, 20 with TimeBase 7.8125 gives 15.625 and
            // 23.4375, at distances 4.375 and 3.4375, so 23.4375 is chosen.
            if ((Value - lNumberWithoutRadixPoint) <= (lCloseToInteger - Value))
            {
                returnValue = lNumberWithoutRadixPoint;
            }
            else
            {
                returnValue = lCloseToInteger;
            }

            // 是否以千分位呈現
            if (Millesimal)
            {
                // N0 adds group separators and F0 does not, and both round to zero decimals, so
                // under a culture using commas 1000 becomes "1,000" or "1000".
                tempString = returnValue.ToString("N0");
            }
            else
            {
                tempString = returnValue.ToString("F0");
            }

            return tempString;
        }

        /// <summary>
        /// 檢查某Section是否為MUTE Section
        /// </summary>
        internal static bool IsMuteSeciton(string Name)
        {
            // A mute name is "Mute" followed by one or more digits, matched case-sensitively:
            // "Mute12" passes, while "Mute", "mute1" and "Mute1a" do not.
            if (Name.Length > 4)
            {
                if (Name.Substring(0, 4) == "Mute")
                {
                    System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("^\\d+$");
                    if (r.IsMatch(Name.Substring(4, Name.Length - 4)))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 超出最大Mute長度
        /// </summary>
        internal static bool OverMaxMuteLength(double Length)
        {
            // Only a length strictly above the project maximum counts, so a length equal to the
            // maximum is allowed.
            if (Length > ProjectServices.GetMaxMuteLength())
            {
                return true;
            }

            return false;
        }

        #endregion


    }
}
