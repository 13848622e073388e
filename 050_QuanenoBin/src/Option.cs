/*
 * Holds a typed option value together with its display text and a digital value, both passed to
 * BaseOption. The text is built once, at construction. With both a chip series and an option item
 * it comes from OptionFactory; otherwise it comes from the value itself, using an enum's
 * description and an optional format string.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Factory;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;

    /// <summary>選項</summary>
    /// <typeparam name="T">設定內容值型別</typeparam>
    public class Option<T> : BaseOption
    {
        /// <summary>選項</summary>
        /// <param name="value">數值</param>
        /// <param name="digital">數位 (0 when not given)</param>
        /// <param name="chipSeries">晶片系列</param>
        /// <param name="optionItem">選項項目</param>
        /// <param name="format">敘述轉換</param>
        internal Option(T value, long digital = 0, ChipSeries? chipSeries = null, OptionItem? optionItem = null, string format = null)
            : base(GetText(value, format, chipSeries, optionItem), digital)
        {
            // Set after the base constructor has already stored the text derived from value; the
            // parameterless constructor leaves Value at default(T).
            this.Value = value;
        }

        /// <summary>空的選項：無文字敘述，數位為 0，數值為預設值</summary>
        public Option()
            : base(string.Empty, 0)
        {
        }

        /// <summary>數值</summary>
        public T Value { get; private set; }

        /// <summary>取得文字敘述</summary>
        /// <param name="value">數值</param>
        /// <param name="format">文字敘述的格式</param>
        /// <param name="chipSeries">晶片系列</param>
        /// <param name="optionItem">選項項目</param>
        /// <returns>文字敘述</returns>
        private static string GetText(T value, string format, ChipSeries? chipSeries, OptionItem? optionItem)
        {
            // 無特別需直接廻傳文字 || 可不可以使用文字代表的專案
            if (!chipSeries.HasValue || !optionItem.HasValue)
            {
                // 當是列舉
                Enum enumData = value as Enum;

                // 無其他設定
                if (string.IsNullOrEmpty(format))
                {
                    // Example: int 5 with no format gives "5"; with format "{0} ms" the other
                    // branch gives "5 ms".
                    return enumData == null ? value.ToString() : enumData.GetDescription();
                }
                else
                {
                    // 依設定轉換
                    return enumData == null ? string.Format(format, value) : string.Format(format, enumData.GetDescription());
                }
            }
            else
            {
                // 取得選項文字敘述
                return OptionFactory.OptionDescription(chipSeries.Value, optionItem.Value, value, format);
            }
        }
    }
}
