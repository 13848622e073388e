/*
 * Maps each option item to the register that decodes it, and turns raw chip data into a list of
 * option values, one per mapped item.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 基本Bin檔選項暫存器屬性，與Bin檔屬性對應
    /// </summary>
    internal class BaseOptionRegister : Dictionary<OptionItem, BaseRegister>
    {
        internal OptionList GetOption(byte[] datas, ChipSeries chipSeries)
        {
            OptionList optionList = new OptionList();
            // Each register decodes its own item from the whole array for the given chip series;
            // an empty map yields an empty list.
            foreach (KeyValuePair<OptionItem, BaseRegister> entry in this)
            {
                optionList.Add(entry.Key, entry.Value.GetOption(datas, chipSeries, entry.Key));
            }

            return optionList;
        }

        internal OptionList GetOption(ushort[] datas, ChipSeries chipSeries)
        {
            OptionList optionList = new OptionList();
            foreach (KeyValuePair<OptionItem, BaseRegister> entry in this)
            {
                optionList.Add(entry.Key, entry.Value.GetOption(datas, chipSeries, entry.Key));
            }

            return optionList;
        }
    }
}
