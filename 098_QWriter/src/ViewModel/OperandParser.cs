/*
 * Classifies every instruction word of a bin file's OTP image, so callers can ask what instruction
 * sits at a given word address. The constructor reads the OTP buffer built with a fresh
 * WriterConfigData and packs byte pairs into little-endian 16-bit words. It tags each word as Nop,
 * Retia, Movia or Other, using the 16-bit opcode patterns for Na14-generation chips.
 * GetOperandTypeByAddress then looks up that table, and OperandResult reports the type and whether
 * the word's low byte is 0xFF.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;
using System.Collections.Generic;

namespace Q_Writer.ViewModel
{
    internal class NY8OperandParser
    {
        /// <summary>
        /// Holds one entry per word, with the index equal to the word address, because both parsers
        /// add exactly one entry per word in order.
        /// </summary>
        private readonly List<OperandInfo> _usedOperandList = new List<OperandInfo>();
        internal NY8OperandParser(IBinFile binFile)
        {
            GetOperandInfo(binFile);
        }

        private void GetOperandInfo(IBinFile binFile)
        {
            var buff = binFile.GetOtpBuffer(binFile.Chip.OtpPN, new WriterConfigData(binFile)).Buffer;
            // Copies the buffer element by element into a plain byte array for Byte2Short.
            var bytes = new byte[(int) buff.Length];
            for (var i = 0; i < buff.Length; i++)
            {
                bytes[i] = buff[i];
            }
            var datas = Byte2Short(bytes);
            if (OtpManager.GetBody(binFile.Chip.OtpPN).Generation == ChipGeneration.Na14)
            {
                Parse16bits(datas);
            }
            else
            {
                Parse(datas);
            }
        }

        /// <summary>
        /// The 0x3F00 mask ignores the top two bits and the low byte. So 0x1F2A is Retia, 0x1E05 is
        /// Movia, and an all-ones word (short -1) is Nop.
        /// </summary>
        private void Parse(IList<short> datas)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                if ((datas[i] & 0xffff) == 0xffff)
                    _usedOperandList.Add(new OperandInfo(i,datas[i],OperandType.Nop));
                else if ((datas[i] & 0x3f00) == 0x1f00)
                {
                    _usedOperandList.Add(new OperandInfo(i, datas[i], OperandType.Retia));
                }
                else if ((datas[i] & 0x3f00) == 0x1e00)
                {
                    _usedOperandList.Add(new OperandInfo(i, datas[i], OperandType.Movia));
                }
                else
                {
                    _usedOperandList.Add(new OperandInfo(i, datas[i], OperandType.Other));
                }

            }
        }

        /// <summary>
        /// Matches the whole high byte, so 0xD312 is Retia_16bit and 0xD7FF is Movia_16bit.
        /// Negative shorts sign-extend to int, which leaves the masked bits unchanged.
        /// </summary>
        private void Parse16bits(IList<short> datas)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                if ((datas[i] & 0xffff) == 0xffff)
                    _usedOperandList.Add(new OperandInfo(i, datas[i], OperandType.Nop));
                else if ((datas[i] & 0xFF00) == 0xD300)
                {
                    _usedOperandList.Add(new OperandInfo(i, datas[i], OperandType.Retia_16bit));
                }
                else if ((datas[i] & 0xFF00) == 0xD700)
                {
                    _usedOperandList.Add(new OperandInfo(i, datas[i], OperandType.Movia_16bit));
                }
                else
                {
                    _usedOperandList.Add(new OperandInfo(i, datas[i], OperandType.Other));
                }

            }
        }

        /// <summary>
        /// Addresses outside the table yield Other with value 0, whose EmptyValue is false.
        /// </summary>
        internal OperandResult GetOperandTypeByAddress(int address)
        {
            if (address >= _usedOperandList.Count || address < 0)
            {
                return new OperandResult(OperandType.Other, 0);
            }
            return new OperandResult(_usedOperandList[address].OperandType, _usedOperandList[address].RawData);
        }

        /// <summary>
        /// Little-endian: bytes 0x2A, 0x1F give 0x1F2A. An odd trailing byte is dropped.
        /// </summary>
        static short[] Byte2Short(byte[] inbuf)
        {
            short[] temp = new short[inbuf.Length / 2];
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = (short)((inbuf[i * 2]) | (inbuf[(i * 2) + 1] << 8));
            }
            return temp;
        }
    }

    class OperandInfo
    {
        public OperandInfo(int address, int rawData, OperandType operandType)
        {
            Address = address;
            RawData = rawData;
            OperandType = operandType;
        }
        public int Address { get; }
        public int RawData { get; }
        public OperandType OperandType { get; }
    }

    class OperandResult
    {
        private readonly int _value;
        public OperandResult(OperandType operandType,int value)
        {
            OperandType = operandType;
            _value = value;
        }

        public OperandType OperandType { get; }

        /// <summary>
        /// True when the low byte is 0xFF, as in raw 0x1EFF. The high byte is ignored.
        /// </summary>
        public bool EmptyValue => (_value & 0xff) == 0xff;
    }
}
