/*
 * Decodes a trim value from an option area in a word buffer by joining the bit fields of several
 * options. That value is then looked up in a table to get a frequency and a command. A value
 * missing from the table yields 0 for both.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Core
{
    internal class TrimInformation : ITrimInformation
    {
        internal TrimInformation(IOtpOption[] options, Dictionary<byte, TrimValueInformation> information)
        {
            this.Options = options;
            this.Information = information;
        }

        internal IOtpOption[] Options { get; }

        internal Dictionary<byte, TrimValueInformation> Information { get; }

        public int GetFrequency(byte[] buffer, long optionStartAddressByWord)
        {
            return this.GetFrequency(this.GetValue(buffer, optionStartAddressByWord));
        }

        public int GetFrequency(byte value)
        {
            if (!this.Information.ContainsKey(value))
            {
                return 0;
            }
            return this.Information[value].Frequency;
        }

        public byte GetCommnad(byte[] buffer, long optionStartAddressByWord)
        {
            byte value = this.GetValue(buffer, optionStartAddressByWord);
            if (!this.Information.ContainsKey(value))
            {
                return 0;
            }
            return this.Information[value].Commnad;
        }

        /// <summary>
        /// Each option's 16-bit word is read at byte offset (start + Address) * 2 in machine byte
        /// order, masked, and shifted down to bit 0. It is then placed above the bits already
        /// collected, so the first option forms the low bits. With field lengths 3 then 2, the
        /// fields fill bits 0–2 and 3–4. Only the low 8 bits survive the byte cast.
        /// </summary>
        private byte GetValue(byte[] buffer, long optionStartAddressByWord)
        {
            byte value = 0;
            int shiftedByte = 0;
            foreach (IOtpOption option in this.Options)
            {
                value |= (byte)((BitConverter.ToUInt16(buffer, (int)((optionStartAddressByWord + option.Address) * 2/* word size */)) & option.Mask) >> option.StartBit << shiftedByte);
                shiftedByte += option.Length;
            }
            return value;
        }
    }

    /// <summary>
    /// One table entry, pairing the command byte with the frequency for a decoded trim value.
    /// </summary>
    internal class TrimValueInformation
    {
        internal TrimValueInformation(byte commnad, int frequency)
        {
            this.Commnad = commnad;
            this.Frequency = frequency;
        }

        internal byte Commnad { get; }

        internal int Frequency { get; }
    }
}
