using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;
using Quaneno.Util;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// 文章のデモ設定保持クラス
    /// </summary>
    public class SentenceDemoDictionary : ObservableDictionary<StepTableType, Trim_ListOption>
    {
        /// <summary>
        /// Every StepTableType key starts at TA0 (+0%), so lookups by any key never miss.
        /// </summary>
        public SentenceDemoDictionary()
        {
            foreach (StepTableType key in Enum.GetValues(typeof(StepTableType)))
            {
                Add(key, new Trim_ListOption(Trim.TA0));
            }
        }

        /// <summary>
        /// Resets the values in place instead of replacing the entries, so existing bindings to
        /// each option stay valid.
        /// </summary>
        public void Initialize()
        {
            foreach (var deme in this)
            {
                deme.Value.Value = Trim.TA0;
            }
        }
    }
}
