/*
 * Provides the ICpu operations the linker needs for one chip description: splitting RAM addresses
 * into bank and in-bank parts, encoding the few instructions used for RAM setup and bank
 * switching, and recognising call and goto words in ROM images. The constructor takes the bank
 * register and its BK0 and BK1 bits from the chip's register list, and picks the in-bank address
 * width from the chip's maximum user RAM. It also looks up the goto and call variants in the
 * instruction set; variants that are missing stay null and are skipped by the recognisers.
 */
using Quaneno.Assembly.Chips;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Quaneno.Assembly.Linker.Core.Cinit
{
    internal class NY8Cpu2 : ICpu
    {
        readonly NY8RegisterXmlReg bankReg;
        readonly NY8RegisterXmlRegBit bk0;
        readonly NY8RegisterXmlRegBit bk1;

        readonly bool hasFGOTO;

        readonly IRiscInstruction instCALL;
        readonly IRiscInstruction instLCALL;
        readonly IRiscInstruction instGOTO;
        readonly IRiscInstruction instLGOTO;

        readonly RiscInstructionSet isa;
        readonly NY8RegisterXmlIc xmlIc;

        /// <summary>
        /// This is the number of low address bits that address within a bank; the bits above them
        /// hold the bank number.
        /// </summary>
        readonly int ramAddressBit;

        public NY8Cpu2(NY8RegisterXmlIc xmlIc, RiscInstructionSet isa)
        {
            this.xmlIc = xmlIc;
            this.isa = isa;

            // get bank register
            // because there is an only one register having bit by name "BK0"
            foreach (var reg in xmlIc.Registers)
            {
                if (reg.Bit == null)
                {
                    continue;
                }

                var bk0 = reg.Bit.FirstOrDefault(bit => bit.Name == "BK0");

                if (bk0 == null)
                {
                    continue;
                }

                this.bankReg = reg;
                this.bk0 = bk0;
                this.bk1 = reg.Bit.FirstOrDefault(bit => bit.Name == "BK1");

                break;
            }

            // A MaxUserRam of 63 or less selects 6 in-bank bits; anything larger selects 7.
            if (xmlIc.MaxUserRam <= 63)
            {
                this.ramAddressBit = 6; // RAMADDRESS = (0~3F)
            }
            else
            {
                this.ramAddressBit = 7;
            }

            isa.TryGet("goto", out instGOTO);
            isa.TryGet("lgoto", out instLGOTO);
            isa.TryGet("call", out instCALL);
            isa.TryGet("lcall", out instLCALL);

            // Only the presence of fgoto matters here; it decides how IsCallInst and IsGotoInst
            // treat the long call and goto forms.
            this.hasFGOTO = isa.TryGet("fgoto", out var _);
        }

        public int BankCount
        {
            get { return this.xmlIc.Bank; }
        }

        public int GetAddressBank(int address)
        {
            // Two bits above the in-bank part are kept, so banks range from 0 to 3. With 7 in-bank
            // bits, address 0x1A5 gives bank 3, and GetAddressWithoutBank gives 0x25.
            return (address >> this.ramAddressBit) & 0x03;
        }

        public int GetAddressWithoutBank(int address)
        {
            return address & ((1 << this.ramAddressBit) - 1);
        }

        public byte[] Inst(string name, int arg1)
        {
            ushort opcode;

            if (name == "MOVIA")
            {
                // MOVIA, MOVAR and CLRR are encoded directly as a fixed base plus the operand;
                // MOVIA takes the full byte value, while the other two take the low 7 address
                // bits.
                opcode = (ushort)(8448 + (byte)arg1);
            }
            else if (name == "MOVAR")
            {
                opcode = (ushort)(128 + (arg1 & 0x7F));
            }
            else if (name == "CLRR")
            {
                opcode = (ushort)(640 + (arg1 & 0x7F));
            }
            else
            {
                IRiscInstruction inst;

                // A _R or _A suffix is stripped, the rest is looked up in the instruction set, and
                // 1 or 0 is passed as the second operand; an unknown name throws
                // ArgumentException.
                if (name.EndsWith("_R"))
                {
                    if (!this.isa.TryGet(name.Substring(0, name.Length - 2), out inst))
                    {
                        throw new ArgumentException("name", "not support instruction");
                    }

                    return inst.CombineOpCode(arg1 & 0x7F, 1);
                }
                else if (name.EndsWith("_A"))
                {
                    if (!this.isa.TryGet(name.Substring(0, name.Length - 2), out inst))
                    {
                        throw new ArgumentException("name", "not support instruction");
                    }

                    return inst.CombineOpCode(arg1 & 0x7F, 0);
                }
                else
                {
                    if (!this.isa.TryGet(name, out inst))
                    {
                        throw new ArgumentException("name", "not support instruction");
                    }

                    return inst.CombineOpCode(arg1);
                }
            }

            // BitConverter writes the 16-bit word in the platform's byte order.
            return BitConverter.GetBytes(opcode);
        }

        public byte[] InstBankSel(int origBank, int newBank, int instWordLeng)
        {
            byte[] result;

            // With -1, only the bits that differ between the old and new bank are written, and an
            // origBank of -1 means the current bank is unknown, so both bits are written. For
            // example, going from 1 to 3 leaves BK0 alone and sets BK1, while going from 0 to 0
            // emits nothing. BK1 is touched only when the chip has at least four banks.
            if (instWordLeng == -1)
            {
                var ret = new List<byte>();
                bool invBk0 = (((origBank ^ newBank) & 1) == 0) && (origBank != -1);
                bool invBk1 = (((origBank ^ newBank) & 2) == 0) && (origBank != -1);

                if (!invBk0)
                {
                    ret.AddRange(this.InstBankSelBK0(newBank));
                }
                if (this.BankCount >= 4 && !invBk1)
                {
                    ret.AddRange(this.InstBankSelBK1(newBank));
                }
                return ret.ToArray();
            }
            else if (instWordLeng == 1)
            {
                return this.InstBankSelBK0(newBank);
            }
            else
            {
                result = new byte[4];
                this.InstBankSelBK0(newBank).CopyTo(result, 0);
                this.InstBankSelBK1(newBank).CopyTo(result, 2);
                return result;
            }
        }

        public byte[] InstBankSelBK0(int bank)
        {
            // Bit 0 of the bank number picks BSR when set and BCR when clear, applied to the BK0
            // bit of the bank register; InstBankSelBK1 does the same with bit 1 and BK1.
            return (bank & 1) == 1
                ? this.isa.Get("BSR").CombineOpCode(bankReg.Address, bk0.Offset)
                : this.isa.Get("BCR").CombineOpCode(bankReg.Address, bk0.Offset);
        }

        public byte[] InstBankSelBK1(int bank)
        {
            return (bank & 2) == 2
                ? this.isa.Get("BSR").CombineOpCode(bankReg.Address, bk1.Offset)
                : this.isa.Get("BCR").CombineOpCode(bankReg.Address, bk1.Offset);
        }

        public byte[] InstNOP()
        {
            return this.isa.Get("NOP").CombineOpCode();
        }

        public byte[] InstRET()
        {
            return this.isa.Get("RET").CombineOpCode();
        }

        /// <summary>
        /// Reads the 16-bit word at byte offset addr and tests it against each available call
        /// form's opcode under that form's mask.
        /// </summary>
        public bool IsCallInst(byte[] data, int addr)
        {
            var inst = BitConverter.ToUInt16(data, addr);
            if (instCALL != null)
            {
                var mask = (ushort)instCALL.GetOpcodeMask();
                if ((inst & mask) == (ushort)instCALL.Opcode)
                {
                    return true;
                }
            }

            // When fgoto exists, a long call may follow a prefix word. A word counts as a long
            // call if the word before it does not match the IsSetMSB pattern. A word that matches
            // the pattern counts as a call when the following word matches the long call opcode.
            if (instLCALL != null && this.hasFGOTO)
            {
                var mask = (ushort)instLCALL.GetOpcodeMask();
                if (!this.IsSetMSB(data, addr - 2) && (inst & mask) == (ushort)instLCALL.Opcode)
                {
                    return true;
                }
                else if (this.IsSetMSB(data, addr) && addr + 2 < data.Length)
                {
                    inst = BitConverter.ToUInt16(data, addr + 2);
                    if ((inst & mask) == (ushort)instLCALL.Opcode)
                    {
                        return true;
                    }
                }
            }

            if (instLCALL != null && !this.hasFGOTO)
            {
                var mask = (ushort)instLCALL.GetOpcodeMask();
                if ((inst & mask) == (ushort)instLCALL.Opcode)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same steps as IsCallInst, using the goto and long goto forms.
        /// </summary>
        public bool IsGotoInst(byte[] data, int addr)
        {
            var inst = BitConverter.ToUInt16(data, addr);
            if (instGOTO != null)
            {
                var mask = (ushort)instGOTO.GetOpcodeMask();
                if ((inst & mask) == (ushort)instGOTO.Opcode)
                {
                    return true;
                }
            }

            if (instLGOTO != null && this.hasFGOTO)
            {
                var mask = (ushort)instLGOTO.GetOpcodeMask();
                if (!this.IsSetMSB(data, addr - 2) && (inst & mask) == (ushort)instLGOTO.Opcode)
                {
                    return true;
                }
                else if (this.IsSetMSB(data, addr) && addr + 2 < data.Length)
                {
                    inst = BitConverter.ToUInt16(data, addr + 2);
                    if ((inst & mask) == (ushort)instLGOTO.Opcode)
                    {
                        return true;
                    }
                }
            }

            if (instLGOTO != null && !this.hasFGOTO)
            {
                var mask = (ushort)instLGOTO.GetOpcodeMask();
                if ((inst & mask) == (ushort)instLGOTO.Opcode)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsSetMSB(byte[] data, int addr)
        {
            // A negative offset means there is no previous word, so the first word of an image is
            // never treated as following the pattern.
            if (addr < 0)
            {
                return false;
            }

            var inst = BitConverter.ToUInt16(data, addr);

            return (inst & 0x3FFC) == 0x0020;
        }
    }
}
