/*
 * Turns bit fields in register data into option objects and writes chosen values back into a byte
 * array. Register<T> maps one field's raw number to a T through ValueList, and IntRegister exposes
 * that raw number unchanged. MultiRegister<T> and MultiIntRegister chain several IntRegister
 * fields into one number, with the first register in the lowest bits. The writing and reading
 * members take a byte array whose layout matches the Address, StartBit and Length of each field.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Maps the raw number of one field to a value of type T, and falls back to DefaultValue when
    /// the number has no entry in ValueList.
    /// </summary>
    class Register<T> : BaseRegister
    {
        internal Register(T defaultValue, Dictionary<int, T> valueList, int address, int startBit = 0, int length = 0x01) : base(address, startBit, length)
        {
            this.DefaultValue = defaultValue;
            this.ValueList = valueList;
        }

        internal T DefaultValue { get; }
        internal Dictionary<int, T> ValueList { get; }

        internal override BaseOption GetOption(byte[] datas, ChipSeries chipSeries, OptionItem optionItem)
        {
            if (datas.Length <= this.Address)
                throw new Exception("資料長度不足");

            // Shifts the field down to bit 0 and masks it. For example, a byte of 0xB4 with
            // StartBit 2 and Length 3 gives 0xB4 >> 2 = 0x2D, and 0x2D & 0x07 = 5.
            int value = (datas[this.Address] >> this.StartBit) & GetByteMask(this.Length);

            // An unknown raw number still gives an option, built from DefaultValue with null
            // series and item and the text "N/A". A known number gives the mapped value with the
            // caller's series and item.
            return this.ValueList.ContainsKey(value) == false
                ? new Option<T>(this.DefaultValue, value, null, null, "N/A")
                : new Option<T>(this.ValueList[value], value, chipSeries, optionItem);
        }

        internal override BaseOption GetOption(ushort[] datas, ChipSeries chipSeries, OptionItem optionItem)
        {
            if (datas.Length <= this.Address)
                throw new Exception("資料長度不足");

            // Same decoding as the byte overload, but the element is 16 bits wide and the mask
            // comes from GetUshortMask.
            int value = (datas[this.Address] >> this.StartBit) & GetUshortMask(this.Length);

            return this.ValueList.ContainsKey(value) == false
                ? new Option<T>(this.DefaultValue, value, null, null, "N/A")
                : new Option<T>(this.ValueList[value], value, chipSeries, optionItem);
        }

        /// <summary>
        /// Reverse lookup: returns an option for the first ValueList entry whose value equals the
        /// argument, or null when no entry matches.
        /// </summary>
        internal override BaseOption GetOption(object value)
        {
            return this.ValueList
                .Where(list => list.Value.Equals(value))
                .Select(list => new Option<T>(list.Value, list.Key))
                .FirstOrDefault();
        }

        /// <summary>
        /// Encodes value into the field: it finds the key of the matching ValueList entry and
        /// writes that key into the bits of datas[Address]. If value has no match, the key of
        /// DefaultValue is used instead. The method throws only when neither of them is found.
        /// </summary>
        internal override void GetValue(byte[] datas, object value)
        {
            int target = -1;

            // Dictionary values are compared by their contents through TryCheckDictionary instead
            // of Equals. The fallback to DefaultValue also applies only when DefaultValue is
            // itself a dictionary.
            if(value is IDictionary sourceDictionary)
            {
                foreach (var list in this.ValueList.Where(list => TryCheckDictionary(sourceDictionary, list.Value as IDictionary)))
                {
                    target = list.Key;
                    break;
                }

                if(target == -1
                    && this.DefaultValue is IDictionary defaultDictionary)
                {
                    foreach (var list in this.ValueList.Where(list => TryCheckDictionary(defaultDictionary, list.Value as IDictionary)))
                    {
                        target = list.Key;
                        break;
                    }
                }
            }
            else
            {
                foreach (var list in this.ValueList.Where(list => list.Value.Equals(value)))
                {
                    target = list.Key;
                    break;
                }

                if (target == -1)
                    foreach (var list in this.ValueList.Where(list => list.Value.Equals(this.DefaultValue)))
                    {
                        target = list.Key;
                        break;
                    }
            }

            // A target of -1 means that neither the value nor the default matched any entry, so
            // nothing is written.
            if (target == -1)
                throw new Exception("錯誤的值");

            // First clears only the field's bits, then ORs in the key. For example, with StartBit
            // 2, Length 3 and key 5, a byte of 0xFF becomes 0xFF & 0xE3 = 0xE3, then 0xE3 | 0x14 =
            // 0xF7. The other bits of the byte are kept.
            datas[this.Address] &= (byte)~(GetByteMask(this.Length) << this.StartBit);
            datas[this.Address] |= (byte)((target & GetByteMask(this.Length)) << this.StartBit);
        }

        /// <summary>
        /// Two dictionaries match when they have the same count and every key of the source maps to
        /// a value that Equals the target's value. A null target has a null count, so it never
        /// matches.
        /// </summary>
        private bool TryCheckDictionary(IDictionary sourceDictionary, IDictionary targetDictionary)
        {
            if (sourceDictionary.Count != targetDictionary?.Count)
                return false;

            return sourceDictionary.Keys.Cast<object>().All(key => sourceDictionary[key].Equals(targetDictionary[key]));
        }

        /// <summary>
        /// Reads the field out of datas in the same way as GetOption, and returns the mapped T
        /// through the out parameter. An unmapped number returns DefaultValue.
        /// </summary>
        internal override void SetValue(byte[] datas, out object value)
        {
            if (datas.Length <= this.Address)
                throw new Exception("資料長度不足");

            T result = this.ValueList.ContainsKey((datas[this.Address] >> this.StartBit) & GetByteMask(this.Length))
                ? this.ValueList[(datas[this.Address] >> this.StartBit) & GetByteMask(this.Length)]
                : this.DefaultValue;

            value = result;
        }
    }

    /// <summary>
    /// Exposes a field's raw number as an int option with an optional format string. It has no
    /// value table, so its reverse lookup, write and read members throw.
    /// </summary>
    class IntRegister : BaseRegister
    {
        internal string Format { get; }

        internal IntRegister(int address, int startBit = 0, int length = 0x01, string format = null) : base(address, startBit, length)
        {
            this.Format = format;
        }

        internal override BaseOption GetOption(byte[] datas, ChipSeries chipSeries, OptionItem optionItem)
        {
            if (datas.Length <= this.Address)
                throw new Exception("資料長度不足");

            int value = (datas[this.Address] >> this.StartBit) & GetByteMask(this.Length);
            return new Option<int>(value, value, chipSeries, optionItem, this.Format);
        }

        internal override BaseOption GetOption(ushort[] datas, ChipSeries chipSeries, OptionItem optionItem)
        {
            if (datas.Length <= this.Address)
                throw new Exception("資料長度不足");

            int value = (datas[this.Address] >> this.StartBit) & GetUshortMask(this.Length);
            return new Option<int>(value, value, chipSeries, optionItem, this.Format);
        }

        internal override BaseOption GetOption(object value)
        {
            throw new Exception("錯誤的值");
        }

        internal override void GetValue(byte[] datas, object value)
        {
            throw new Exception("錯誤的值");
        }

        internal override void SetValue(byte[] datas, out object value)
        {
            throw new Exception("錯誤的值");
        }
    }

    /// <summary>
    /// Joins the fields of several IntRegister parts into one number and maps it through ValueList.
    /// The base address and bits are fixed at 0, 0 and 1, and the members below read only the
    /// parts' own positions.
    /// </summary>
    class MultiRegister<T> : BaseRegister
    {
        internal T DefaultValue { get; }
        internal Dictionary<int, T> ValueList { get; }
        internal IntRegister[] Registers { get; }

        internal MultiRegister(T defaultValue, Dictionary<int, T> valueList, params IntRegister[] registers) : base(0, 0, 1)
        {
            this.DefaultValue = defaultValue;
            this.ValueList = valueList;
            this.Registers = registers;
        }

        internal override BaseOption GetOption(byte[] datas, ChipSeries chipSeries, OptionItem optionItem)
        {
            if (this.Registers.Length == 0)
                throw new Exception("沒有設定任何暫存器");

            byte value = 0;
            byte length = 0;

            foreach (var register in this.Registers)
            {
                if (datas.Length <= register.Address)
                    throw new Exception("資料長度不足");

                // Each part's field is shifted left by the total length of the parts before it.
                // For example, parts of length 2 and 3 with fields 0b10 and 0b011 give 0b10 |
                // (0b011 << 2) = 14. The sum is held in a byte, so bits beyond bit 7 are lost.
                value |= (byte)(((datas[register.Address] >> register.StartBit) & GetByteMask(register.Length)) << length);
                length += (byte)register.Length;
            }

            return ValueList.ContainsKey(value) == false
                ? new Option<T>(this.DefaultValue, value, null, null, "N/A")
                : new Option<T>(ValueList[value], value, chipSeries, optionItem);
        }

        internal override BaseOption GetOption(ushort[] datas, ChipSeries chipSeries, OptionItem optionItem)
        {
            if (this.Registers.Length == 0)
                throw new Exception("沒有設定任何暫存器");

            ushort value = 0;
            ushort length = 0;

            foreach (var register in this.Registers)
            {
                if (datas.Length <= register.Address)
                    throw new Exception("資料長度不足");

                // Builds the number in the same way, but in 16 bits. Each part's mask still comes
                // from GetByteMask, so any single part adds at most 8 bits.
                value |= (ushort)(((datas[register.Address] >> register.StartBit) & GetByteMask(register.Length)) << length);
                length += (ushort)register.Length;
            }

            return ValueList.ContainsKey(value) == false
                ? new Option<T>(this.DefaultValue, value, null, null, "N/A")
                : new Option<T>(ValueList[value], value, chipSeries, optionItem);
        }

        /// <summary>
        /// The key is chosen as in Register&lt;T&gt;.GetValue: the first entry equal to value,
        /// otherwise the entry equal to DefaultValue; dictionaries get no special comparison here.
        /// </summary>
        internal override void GetValue(byte[] datas, object value)
        {
            int target = -1;

            foreach (var list in this.ValueList.Where(list => list.Value.Equals(value)))
            {
                target = list.Key;
                break;
            }

            if (target == -1)
                foreach (var list in this.ValueList.Where(list => list.Value.Equals(this.DefaultValue)))
                {
                    target = list.Key;
                    break;
                }

            if (target == -1)
                throw new Exception("錯誤的值");

            // Splits the key back across the parts in the same order used for reading: each part
            // takes the low Length bits, then the key is shifted right. For example, key 14 over
            // lengths 2 and 3 writes 2 into the first part, then 3 into the second.
            foreach (var register in this.Registers)
            {
                datas[register.Address] &= (byte)~(GetByteMask(register.Length) << register.StartBit);
                datas[register.Address] |= (byte)((target & GetByteMask(register.Length)) << register.StartBit);
                target >>= register.Length;
            }
        }

        /// <summary>
        /// Joins the parts into a byte exactly as the byte overload of GetOption does, then returns
        /// the mapped T, or DefaultValue when the number has no entry.
        /// </summary>
        internal override void SetValue(byte[] datas, out object value)
        {
            if (this.Registers.Length == 0)
                throw new Exception("沒有設定任何暫存器");

            byte result = 0;
            byte length = 0;

            foreach (var register in this.Registers)
            {
                if (datas.Length <= register.Address)
                    throw new Exception("資料長度不足");

                result |= (byte)(((datas[register.Address] >> register.StartBit) & GetByteMask(register.Length)) << length);
                length += (byte)register.Length;
            }

            value = this.ValueList.ContainsKey(result)
                ? this.ValueList[result]
                : this.DefaultValue;
        }

        internal override BaseOption GetOption(object value)
        {
            return this.ValueList
                .Where(list => list.Value.Equals(value))
                .Select(list => new Option<T>(list.Value, list.Key))
                .FirstOrDefault();
        }
    }

    /// <summary>
    /// Joins the fields of several IntRegister parts into one int option with an optional format,
    /// without any value table.
    /// </summary>
    class MultiIntRegister : BaseRegister
    {
        internal int DefaultValue { get; }
        internal IntRegister[] Registers { get; }
        internal string Format { get; }

        internal MultiIntRegister(int defaultValue, string format = null, params IntRegister[] registers) : base(0, 0, 1)
        {
            this.DefaultValue = defaultValue;
            this.Registers = registers;
            this.Format = format;
        }

        internal override BaseOption GetOption(byte[] datas, ChipSeries chipSeries, OptionItem optionItem)
        {
            if (this.Registers.Length == 0)
                throw new Exception("沒有設定任何暫存器");

            byte value = 0;
            byte length = 0;

            foreach (var register in this.Registers)
            {
                if (datas.Length <= register.Address)
                    throw new Exception("資料長度不足");

                value |= (byte)(((datas[register.Address] >> register.StartBit) & GetByteMask(register.Length)) << length);
                length += (byte)register.Length;
            }

            // The joined number is both the value and the raw number of the option. Because it is
            // built in a byte, a combined width over 8 bits keeps only the low 8 bits.
            return new Option<int>(value, value, chipSeries, optionItem, this.Format);
        }

        internal override BaseOption GetOption(ushort[] datas, ChipSeries chipSeries, OptionItem optionItem)
        {
            if (this.Registers.Length == 0)
                throw new Exception("沒有設定任何暫存器");

            ushort value = 0;
            ushort length = 0;

            foreach (var register in this.Registers)
            {
                if (datas.Length <= register.Address)
                    throw new Exception("資料長度不足");

                value |= (ushort)(((datas[register.Address] >> register.StartBit) & GetByteMask(register.Length)) << length);
                length += (ushort)register.Length;
            }

            return new Option<int>(value, value, chipSeries, optionItem, this.Format);
        }

        /// <summary>
        /// With no value table, writing, reading and reverse lookup are not supported, and each of
        /// these members throws.
        /// </summary>
        internal override void GetValue(byte[] datas, object value)
        {
            throw new Exception("錯誤的值");
        }

        internal override void SetValue(byte[] datas, out object value)
        {
            throw new Exception("錯誤的值");
        }

        internal override BaseOption GetOption(object value)
        {
            throw new Exception("錯誤的值");
        }
    }
}
