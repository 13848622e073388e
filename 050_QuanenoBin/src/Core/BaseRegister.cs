/*
 * Describes one register field as a run of Length bits that starts at bit StartBit of the element
 * at Address in a data array. Subclasses decode that field from byte or ushort arrays, map a value
 * back to its option, and move values between the field and a byte array, using the two static
 * helpers to build their masks.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    abstract class BaseRegister
    {
        #region 建構子

        /// <summary>
        /// LCDBinFile 檔案的暫存器
        /// </summary>
        /// <param name="address">暫存器的位置 (0 ~ )</param>
        /// <param name="startBit">Bit 的開始位置 (0 ~ )</param>
        /// <param name="length">Bit 的長度</param>
        protected BaseRegister(int address, int startBit = 0, int length = 0x01)
        {
            // All three checks run before any property is set, so no instance exists with a
            // negative position or an empty field; no upper bound is placed on StartBit or Length.
            if (address < 0)
                throw new System.ArgumentException("位置要大於等於 0 。", nameof(address));

            if (startBit < 0)
                throw new System.ArgumentException("開始 Bit 要大於等於 0 。", nameof(startBit));

            if (length <= 0)
                throw new System.ArgumentException("長度要大於 0 。", nameof(length));

            this.Address = address;
            this.StartBit = startBit;
            this.Length = length;
        }

        #endregion 建構子

        #region 欄位

        /// <summary>
        /// 暫存器的位置
        /// </summary>
        internal int Address { get; }

        /// <summary>
        /// Bit 的開始位置
        /// </summary>
        internal int StartBit { get; }

        /// <summary>
        /// Bit 的長度
        /// </summary>
        internal int Length { get; }

        #endregion 欄位

        #region 方法

        internal abstract BaseOption GetOption(byte[] datas, ChipSeries chipSeries, OptionItem optionItem);
        internal abstract BaseOption GetOption(ushort[] datas, ChipSeries chipSeries, OptionItem optionItem);
        internal abstract BaseOption GetOption(object value);

        internal abstract void GetValue(byte[] datas, object value);
        internal abstract void SetValue(byte[] datas, out object value);

        #endregion 方法

        #region 靜態方法

        /// <summary>
        /// Sets one low bit per step, so length 3 gives 0x07. The byte cast drops bits above bit 7,
        /// so any length of 8 or more gives 0xFF, and a length of 0 gives 0x00.
        /// </summary>
        protected static byte GetByteMask(int length)
        {
            byte mask = 0x00;
            for (int i = 0; i < length; i++)
                mask |= (byte)(1 << i);
            
            return mask;
        }

        /// <summary>
        /// Works the same way as GetByteMask but with 16 bits: length 10 gives 0x03FF, and any
        /// length of 16 or more stops at 0xFFFF.
        /// </summary>
        protected static ushort GetUshortMask(int length)
        {
            ushort mask = 0x0000;
            for (int i = 0; i < length; i++)
                mask |= (ushort)(1 << i);

            return mask;
        }

        #endregion 靜態方法
    }
}
