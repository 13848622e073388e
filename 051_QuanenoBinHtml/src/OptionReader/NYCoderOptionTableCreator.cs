/*
 * Turns each configured custom option entry into one table row, without reading anything from the
 * binary file. CreateTableItem maps the entries in list order through Convert. Convert shows the
 * entry's text followed by the value written in binary with a fixed bit width, which GetBinary
 * produces.
 */
using Quaneno.Bin.Html.Xmls;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Html.OptionReader
{
    internal class NYCoderOptionTableCreator : ICustomOptionTableCreator
    {
        // カスタムのオプションデータ
        private readonly List<CustomOptionData> customOptionDatas;

        public NYCoderOptionTableCreator(List<CustomOptionData> customOptionDatas, ConfigData config)
        {
            this.customOptionDatas = customOptionDatas;
        }

        public IEnumerable<OptionTableItem> CreateTableItem(IBinFileWrap binfile)
        {
            var items = new List<OptionTableItem>();

            foreach (var item in customOptionDatas)
            {
                items.Add(Convert(item));
            }

            return items;
        }

        /// <summary>
        /// B'xxxx（x(0 | 1)がValueBitWidth桁)形式のテキストを生成し返す
        /// </summary>
        private OptionTableItem Convert(CustomOptionData item)
        {
            // The row name is the key followed by a colon, and the raw text is the integer value
            // in decimal.
            var age = string.Format("{0}:", item.KeyName);
            var bin = GetBinary(item.ValueInt, item.ValueBitWidth);

            // For example, text "On" with bits 0101 gives "On (B'0101')".
            var text = string.Format("{0} (B'{1}')", (item.ValueText), bin);

            // スタイルは省略
            return new OptionTableItem(age, item.KeyName, text, item.ValueInt.ToString());
        }

        /// <summary>
        /// Collects the lowest width bits, least significant first, then reverses them. For value 5
        /// and width 4 the bits 1,0,1,0 become "0101"; with width 2 the higher bits are dropped and
        /// it gives "01"; a width of zero or less gives an empty string.
        /// </summary>
        private string GetBinary(int value, int width)
        {
            var lst = new List<char>();

            while (width > 0)
            {
                var c = (value & 0x01) == 0 ? '0' : '1';

                lst.Add(c);

                width--;
                value >>= 1;
            }

            lst.Reverse();

            return string.Join("", lst);
        }
    }
}
