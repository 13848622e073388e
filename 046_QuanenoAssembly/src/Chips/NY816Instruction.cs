/*
 * Encodes one NY816 instruction from an InstructionMacro, using only the macro's first
 * instruction. The constructor builds one RiscRelocInfo per operand, with a relocation type mapped
 * from the operand type. Setting Ic copies the mask ROM's bus width into each of them, and
 * CombineOpCode also reads that width, so Ic must be set before encoding. CombineOpCode ORs each
 * operand, placed by GetOperand, into the opcode and splits the value into 16-bit words.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using System.Linq;
using QUT;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.Assembly.Chips;
using Quaneno.Tools;
using Quaneno.Assembly.Asm;

namespace Quaneno.Assembly.Chips
{
    class NY816Instruction : IRiscInstImpl
    {
        private readonly Instruction inst;
        private readonly List<RiscRelocInfo> relocInfos = new List<RiscRelocInfo>();

        public NY816Instruction(InstructionMacro im)
        {
            inst = im.InstList[0];
            foreach (Operand operand in inst.Operand)
            {
                var relocInfo = new RiscRelocInfo(operand, inst.WordLength);
                // Operand types with no NY816 mapping fall back to RelocType.Absolute.
                relocInfo.RelType = GetRelType(operand.Type);
                relocInfos.Add(relocInfo);
            }
        }

        RelocType GetRelType(OperandType type)
        {
            switch (type)
            {
                case OperandType.NY816_K13:
                    return RelocType.NY816_K13;
                case OperandType.NY816_K8:
                    return RelocType.NY816_K8;
                case OperandType.NY816_REG9:
                    return RelocType.NY816_REG9;
                case OperandType.NY816_REGBIT3:
                    return RelocType.NY816_REGBIT3;
                case OperandType.NY816_REGD:
                    return RelocType.NY816_REGD;
                default:
                    return RelocType.Absolute;
            }
        }

        private IcProfile ic;
        public IcProfile Ic
        {
            get
            {
                return ic;
            }
            set
            {
                ic = value;
                // Relocation infos built in the constructor have no bus width until this setter
                // runs.
                foreach (RiscRelocInfo reloc in this.relocInfos)
                {
                    reloc.InstBusWidth = Ic.MaskRom.RomBusWidth;
                }
            }
        }

        public bool IsSkip
        {
            get { return inst.IsSkip; }
        }

        public string Mnemonic
        {
            get { return inst.Name; }
        }

        public long Opcode
        {
            get { return inst.Opcode; }
        }

        public bool CheckCrossPage(int operandIdx)
        {
            return false;
        }

        /// <summary>
        /// Operands are ORed into the base opcode in order. Parameters beyond the operand count are
        /// ignored, and an operand with no parameter leaves its opcode bits as they are.
        /// </summary>
        public byte[] CombineOpCode(params int[] parameters)
        {
            long value = inst.Opcode;
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i >= inst.Operand.Count)
                {
                    break;
                }
                value |= GetOperand(inst.Operand[i], parameters[i]);
            }

            int byte_length = inst.WordLength * 2;//单位从字变为字节
            int wordBitMask = (1 << Ic.MaskRom.RomBusWidth) - 1;

            byte[] result = new byte[byte_length];
            // Words are written most significant first, each as two bytes from BitConverter in
            // machine byte order. Example: WordLength 2, bus width 16, value 0x12345678. j=1 puts
            // 0x1234 in bytes 0-1 and j=0 puts 0x5678 in bytes 2-3, giving 34 12 78 56 on a
            // little-endian machine.
            for (int j = inst.WordLength - 1; j >= 0; j--)
            {
                byte[] words = BitConverter.GetBytes((ushort)(((ushort)(value >> (j * Ic.MaskRom.RomBusWidth))) & wordBitMask));
                result[byte_length - j * 2 - 2] = words[0];
                result[byte_length - j * 2 - 1] = words[1];
            }
            return result;
        }

        /// <summary>
        /// Marks each operand's Width bits at its Offset, then inverts the mask, so only fixed
        /// opcode bits stay set. The mask is built as an int and widened on return, so bits above
        /// 31 come back as ones. For example, one operand of width 8 at offset 0 gives 0xFFFFFF00,
        /// sign-extended.
        /// </summary>
        public long GetOpcodeMask()
        {
            int mask = 0;
            foreach (Operand operand in inst.Operand)
            {
                int operand_mask = ((1 << operand.Width) - 1) << operand.Offset;
                mask |= operand_mask;
            }

            return ~mask;
        }

        public List<Operand> GetOperands()
        {
            return inst.Operand;
        }

        /// <summary>
        /// An index past the last operand returns null instead of throwing.
        /// </summary>
        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            if (operandIndex < relocInfos.Count)
            {
                return relocInfos[operandIndex];
            }

            return null;
        }

        public int GetWordLength()
        {
            return inst.WordLength;
        }

        /// <summary>
        /// A wrong operand count adds an error and returns false. With no relocation the widths are
        /// checked, but an oversized value only adds a message and still returns true.
        /// </summary>
        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if (!CheckParamCount(ec, loc, parameters.Length))
            {
                return false;
            }
            for (int i = 0; i < inst.Operand.Count; i++)
            {
                if (!hasRelocation)
                {
                    CheckOperand(ec, loc, i, inst.Operand[i], parameters[i]);
                }
            }
            return true;
        }

        void CheckOperand(IErrorCollect ec, ISrcLoc loc, int index, Operand operand, int param)
        {
            CheckOperandWidth(ec, loc, index, operand, param);
        }

        private void CheckOperandWidth(IErrorCollect ec, ISrcLoc loc, int index, Operand operand, int param)
        {
            if(operand.NotCheckWidth)
            {
                return;
            }

            // Example: width 7 gives the mask 0x7F. A param of 0x85 leaves 0x80 outside the mask
            // and adds W20017 with the one-based operand index.
            int operand_mask = (1 << operand.Width) - 1;
            if ((param & ~operand_mask) > 0)
            {
                ec.AddMessage(loc, MessageCode.W20017, (index + 1).ToString(), string.Format("0x{0:X}", param), operand.Width.ToString());
            }
        }

        bool CheckParamCount(IErrorCollect ec, ISrcLoc loc, int num)
        {
            if (inst.Operand.Count != num)
            {
                int operandCount = inst.Operand.Count;
                ec.AddMessage(loc, MessageCode.E11236, operandCount.ToString(), num.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// The value is first cut to the operand's width and then placed by type, without using
        /// operand.Offset. REG9 moves bits 7-8 to bits 14-15 and keeps bits 0-6, so 0x1A5 gives
        /// 0xC000 | 0x25 = 0xC025. REGD and REGBIT3 shift left by 7. K13 moves bits 11-12 to 14-15,
        /// so 0x1FFF gives 0xC7FF.
        /// </summary>
        long GetOperand(Operand operand, int value)
        {
            int operand_mask = (1 << operand.Width) - 1;
            long v = value & operand_mask;

            switch (operand.Type)
            {
                case OperandType.NY816_REG9:
                    long k = ((v >> 7) & 3) << 14;
                    long r = v & 0x7f;
                    return k | r;
                case OperandType.NY816_REGD:
                    return v << 7;
                case OperandType.NY816_REGBIT3:
                    return v << 7;
                case OperandType.NY816_K8:
                    return v;
                case OperandType.NY816_K13:
                    long k13 = ((v >> 11) & 3) << 14;
                    long remain = v & 0x7ff;
                    return k13 | remain;
                default:
                    return v;
            }
        }
    }
}
