namespace Quaneno.Bin.Core
{
    using System.Collections;
    using System.Collections.Generic;
    using Quaneno.Core;

    /// <summary>選項清單</summary>
    internal class OptionList : IEnumerable<KeyValuePair<OptionItem, BaseOption>>
    {
        /// <summary>清單</summary>
        private readonly Dictionary<OptionItem, BaseOption> list;

        /// <summary>選項清單</summary>
        internal OptionList()
        {
            this.list = new Dictionary<OptionItem, BaseOption>();
        }

        /// <summary>判斷是否有指定的索引鍵</summary>
        /// <param name="key">索引鍵</param>
        /// <returns>是否包含指定的索引鍵</returns>
        internal bool ContainsKey(OptionItem key)
        {
            return this.list.ContainsKey(key);
        }

        /// <summary>增加設定</summary>
        /// <param name="key">索引鍵</param>
        /// <param name="value">數值</param>
        internal void Add(OptionItem key, BaseOption value)
        {
            // Adding a key that already exists replaces its value, so Add never throws on
            // duplicates.
            if (this.list.ContainsKey(key))
            {
                this.list[key] = value;
            }
            else
            {
                this.list.Add(key, value);
            }
        }

        /// <summary>增加設定</summary>
        /// <typeparam name="T">型別</typeparam>
        /// <param name="key">索引鍵</param>
        /// <param name="value">數值</param>
        /// <param name="digital">數位</param>
        /// <param name="format">敘述轉換</param>
        internal void Add<T>(OptionItem key, T value, long digital, string format = null)
        {
            // Only the option item is passed without a chip series, so the text is built locally
            // from the format string.
            this.Add(key, new Option<T>(value, digital, null, key, format));
        }

        /// <summary>增加設定 (數位為 0)</summary>
        /// <typeparam name="T">型別</typeparam>
        /// <param name="key">索引鍵</param>
        /// <param name="value">數值</param>
        /// <remarks>
        /// Limited to value types (enums, bool, numbers), so an option object passed in still goes
        /// to Add(OptionItem, BaseOption) and is not wrapped again.
        /// </remarks>
        internal void Add<T>(OptionItem key, T value) where T : struct
        {
            this.Add(key, value, 0);
        }

        /// <summary>增加設定</summary>
        /// <typeparam name="T">型別</typeparam>
        /// <param name="key">索引鍵</param>
        /// <param name="value">數值</param>
        /// <param name="digital">數位</param>
        /// <param name="chipSeries">晶片系列</param>
        internal void Add<T>(OptionItem key, T value, long digital, ChipSeries chipSeries)
        {
            // Passing the chip series makes the option's text come from the chip-specific
            // description.
            this.Add(key, new Option<T>(value, digital, chipSeries, key));
        }

        /// <summary>增加設定</summary>
        /// <param name="key">索引鍵</param>
        /// <param name="value">數值</param>
        internal void Add(OptionItem key, string value)
        {
            // Plain text options always carry a digital value of 0.
            this.Add(key, new Option<string>(value, 0, null, key));
        }

        /// <summary>增加設定</summary>
        /// <param name="key">索引鍵</param>
        /// <param name="value">數值</param>
        /// <param name="datas">資料</param>
        /// <param name="chipSeries">晶片系列</param>
        internal void Add(OptionItem key, BaseRegister value, ushort[] datas, ChipSeries chipSeries)
        {
            this.Add(key, value.GetOption(datas, chipSeries, key));
        }

        /// <summary>增加設定</summary>
        /// <param name="key">索引鍵</param>
        /// <param name="value">數值</param>
        /// <param name="datas">資料</param>
        /// <param name="chipSeries">晶片系列</param>
        internal void Add(OptionItem key, BaseRegister value, byte[] datas, ChipSeries chipSeries)
        {
            this.Add(key, value.GetOption(datas, chipSeries, key));
        }

        /// <summary>取得 KeyValuePair 的列舉值</summary>
        /// <returns>列舉值</returns>
        public IEnumerator<KeyValuePair<OptionItem, BaseOption>> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        /// <summary>取得 ArrayList 的列舉值</summary>
        /// <returns>列舉值</returns>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>取得或設定內容值</summary>
        /// <param name="key">索引鍵</param>
        /// <returns>內容值</returns>
        internal BaseOption this[OptionItem key]
        {
            // Reading a missing key throws; use TryGetValue when the key may be absent.
            get { return this.list[key]; }
            set { this.list[key] = value; }
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">索引鍵</param>
        /// <param name="value">數值</param>
        /// <returns>判斷是否有設該值</returns>
        internal bool TryGetValue(OptionItem key, out BaseOption value)
        {
            return this.list.TryGetValue(key, out value);
        }

        /// <summary>
        /// Removes the value with the specified key.
        /// </summary>
        /// <param name="key">索引鍵</param>
        /// <returns>判斷是否有找到該項目以移除</returns>
        internal bool Remove(OptionItem key)
        {
            // Removing a missing key returns false without changing the list.
            return this.list.ContainsKey(key) && this.list.Remove(key);
        }
    }
}
