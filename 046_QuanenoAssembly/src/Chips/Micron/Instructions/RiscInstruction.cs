/*
 * Checks and encodes one instruction described by an IC profile entry. The constructor builds one
 * relocation record per profile operand. Setting Ic pushes the ROM bus width into those records
 * and supplies the SFR table and bus widths that the checks and the encoder read, so Ic must be
 * set before Validate or CombineOpCode. Validate demands an exact operand count, then runs a width
 * check and the SFR checks that each operand's flags ask for; it throws instead of returning
 * false. CombineOpCode ORs each masked, shifted operand into the base opcode and splits the result
 * into bus-width words, high word first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Chips.Icprofile;
using Quaneno.Assembly.Chips.Micron.Instructions.Exceptions;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class RiscInstruction : IRiscInstImpl
    {
        /// <summary>
        /// Profile entry that supplies the name, base opcode, word length and operand layout.
        /// </summary>
        private readonly Icprofile.Instruction _inst;

        public RiscInstruction(Icprofile.Instruction inst)
        {
            _inst = inst;
            // Records are added in operand order, so GetRelocInfo's index matches the operand
            // index. InstBusWidth stays zero until Ic is assigned.
            foreach (var operand in inst.Operand)
            {
                var relocInfo = new RiscRelocInfo(operand, inst.WordLength);
                _relocInfos.Add(relocInfo);
            }
        }

        public string Mnemonic
        {
            get { return _inst.Name; }
        }

        public bool Validate(params int[] parameters)
        {
            CheckParamCount(parameters.Length);
            // CheckParamCount has already made parameters the same length as the operand list, so
            // this indexing stays in range. The method returns true or throws; it never returns
            // false.
            for (int i = 0; i < _inst.Operand.Count; i++)
            {
                CheckOperand(i, _inst.Operand[i], parameters[i]);
            }
            return true;
        }

        private readonly List<RiscRelocInfo> _relocInfos = new List<RiscRelocInfo>();

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            // An index past the last operand gives null rather than an exception.
            if (operandIndex < _relocInfos.Count)
            {
                return _relocInfos[operandIndex];
            }
            return null;
        }

        public byte[] CombineOpCode(params int[] parameters)
        {
            long opCode = _inst.Opcode;
            for(int op = 0; op < parameters.Length; op ++)
            {
                // Extra parameters beyond the profile's operands are ignored. CombineOpCode does
                // not call Validate itself, so the count is not enforced here.
                if(op >= _inst.Operand.Count)
                {
                    break;
                }
                var operand = _inst.Operand[op];
                var parameter = parameters[op];
                opCode |= GetOperand(operand, parameter);
            }
            // Each instruction word takes two output bytes, whatever the bus width.
            var length = _inst.WordLength * 2;
            // Keeps the low RomBusWidth bits of each word; a width of 14 gives 0x3FFF.
            var mask = (1 << Ic.MaskRom.RomBusWidth) - 1;
            var result = new byte[length];
            // Words are written high word first. With WordLength 2 and bus width 14, i=1 puts
            // opCode>>14 into bytes 0 and 1, and i=0 puts the low 14 bits into bytes 2 and 3.
            // BitConverter uses platform byte order, so each word is low byte first on
            // little-endian machines.
            for(int i = _inst.WordLength - 1; i >= 0; i--)
            {
                var word = System.BitConverter.GetBytes(
                    (ushort)((ushort)(opCode >> (i * Ic.MaskRom.RomBusWidth)) & mask)
                );
                result[length - i * 2 - 2] = word[0];
                result[length - i * 2 - 1] = word[1];
            }
            return result;
        }

        Icprofile.IcProfile _ic;
        /// <summary>
        /// Assigning a profile copies its ROM bus width into every relocation record. A later
        /// change to that width reaches the records only if Ic is assigned again.
        /// </summary>
        public IcProfile Ic
        {
            get
            {
                return _ic;
            }
            set
            {
                _ic = value;
                foreach(var relocInfo in _relocInfos)
                {
                    relocInfo.InstBusWidth = Ic.MaskRom.RomBusWidth;
                }
            }
        }

        /// <summary>
        /// An operand index past the last operand reports no page-crossing check instead of
        /// throwing.
        /// </summary>
        public bool CheckCrossPage(int operandIdx)
        {
            if (operandIdx >= _inst.Operand.Count)
            {
                return false;
            }
            return _inst.Operand[operandIdx].CheckCrossingPage;
        }

        public int GetWordLength()
        {
            return _inst.WordLength;
        }

        /// <summary>
        /// ORs every operand's bit field into one mask and returns its complement, so ANDing an
        /// encoded word with the result keeps only the fixed opcode bits. For example, width 7 at
        /// offset 0 plus width 3 at offset 7 gives 0x3FF, returned as ~0x3FF. The int complement is
        /// sign-extended when widened to long, so all upper bits are set.
        /// </summary>
        public long GetOpcodeMask()
        {
            int mask = 0;
            foreach (var operand in _inst.Operand)
            {
                var opMask = ((1 << operand.Width) - 1) << operand.Offset;
                mask |= opMask;
            }
            return ~mask;
        }

        public IList<Operand> GetOperands()
        {
            return _inst.Operand;
        }

        public long Opcode
        {
            get { return this._inst.Opcode; }
        }

        private const string ErrorOperandWidthStringFmt = "opernad{0}={1} exceeds the max value ({2} bits). truncated from MSB";
        /// <summary>
        /// The width check always runs first. The three SFR checks follow in a fixed order, each
        /// only when its flag is set on the operand. The first check that throws ends validation.
        /// </summary>
        private void CheckOperand(int index, Icprofile.Operand operand, int param)
        {
            CheckOperandWidth(index, operand, param);
            if(operand.CheckAllSfrUnimp)
            {
                CheckAllSfrUnimp(index, operand, param);
            }
            if(operand.CheckBitUnimp)
            {
                CheckBitUnimp(index, param);
            }
            if(operand.CheckSomeSfrUnimp)
            {
                CheckSomeSfrUnimp(index, operand, param);
            }
        }

        private void CheckOperandWidth(int index, Icprofile.Operand operand, int param)
        {
            if(operand.NotCheckWidth)
            {
                return;
            }
            // Any set bit above the operand width triggers the warning: width 7 gives mask 0x7F,
            // so 0x80 fails and 0x7F passes. For a negative param the masked result keeps the sign
            // bit and is not greater than zero, so it passes this check.
            var mask = (1 << operand.Width) - 1;
            if((param & ~mask) > 0)
            {
                throw new OperandWarning(string.Format(
                    ErrorOperandWidthStringFmt, index + 1, param, operand.Width
                    ));
            }
        }

        private const string ErrOperandSomeSfrUnimpStringFmt = "operand {0} accesses the partial implemented SFR(0x{1:X})";
        /// <summary>
        /// A param outside the SFR list is not a partially implemented SFR, so it passes here.
        /// </summary>
        private void CheckSomeSfrUnimp(int index, Icprofile.Operand operand, int param)
        {
            if(param < 0 || param >= Ic.Sfrs.Sfr.Count)
            {
                return;
            }
            // AccessRules is read one character per bit for the first RamBusWidth positions. The
            // first '0' found raises the warning.
            var sfrRule = Ic.Sfrs.Sfr[param].AccessRules;
            for(int bit = 0; bit < Ic.MaskRom.RamBusWidth; bit++)
            {
                if(sfrRule[bit] == '0')
                {
                    throw new OperandWarning(string.Format(ErrOperandSomeSfrUnimpStringFmt, index + 1, param));
                }
            }
        }

        private const string ErrOperandBitUnimpStringFmt = "operand {0}={1:X} points out of the implemented SRAM size (0x{2:X})";
        private void CheckBitUnimp(int index, int param)
        {
            // Any param at or beyond the number of SFR entries warns. With 0x40 entries, 0x40
            // fails and 0x3F passes; negative values are not caught here.
            if(param >= Ic.Sfrs.Sfr.Count)
            {
                throw new OperandWarning(
                    string.Format(ErrOperandBitUnimpStringFmt, index + 1, param, Ic.Sfrs.Sfr.Count)
                    );
            }
        }

        private const string ErrOperandUnimpStringFmt = "operand {0} try to access the unimplemented SFR(0x{1:X})";
        private const string ErrorOperandWriteOnlySfr = "operand {0}={1} try to read the write-only SFR";
        private const string ErrorOperandReadOnlySfr = "operand {0}={1} try to write the read-only SFR";
        /// <summary>
        /// Unlike CheckSomeSfrUnimp, an index past the SFR list raises a warning instead of being
        /// skipped.
        /// </summary>
        private void CheckAllSfrUnimp(int index, Icprofile.Operand operand, int param)
        {
            if(param >= Ic.Sfrs.Sfr.Count)
            {
                throw new OperandWarning(string.Format(ErrOperandUnimpStringFmt, index + 1, param));
            }

            var sfrRule = Ic.Sfrs.Sfr[param].AccessRules;
            int writeOnly = 0;
            int readyOnly = 0;
            // Counts bits by their access-rule character: '4' adds to writeOnly and '2' adds to
            // readyOnly. '0', '1', '3', '5', '6' and any other character count toward neither.
            for(int bit = 0; bit < Ic.MaskRom.RamBusWidth; bit++)
            {
                switch(sfrRule[bit])
                {
                    case '0':
                    case '1':
                    case '3':
                        continue;
                    case '4':
                        writeOnly ++;
                        continue;
                    case '5':
                    case '6':
                        // writable and readable
                        break;
                    case '2':
                        readyOnly ++;
                        continue;
                }
            }
            // A warning is raised only when the operand asks for that check and at least one bit
            // of that kind was counted. The read-only test runs before the write-only test.
            if(operand.CheckReadOnly && readyOnly > 0)
            {
                throw new OperandWarning(string.Format(ErrorOperandWriteOnlySfr, index + 1, param));
            }
            if(operand.CheckWriteOnly && writeOnly > 0)
            {
                throw new OperandWarning(string.Format(ErrorOperandReadOnlySfr, index + 1, param));
            }
        }

        /// <summary>
        /// Masks the value to the operand width before shifting, so extra high bits are dropped
        /// without error. For width 4, offset 8 and value 0x1F, the result is 0xF00.
        /// </summary>
        private long GetOperand(Icprofile.Operand operand, int value)
        {
            var mask = (1 << operand.Width) - 1;
            var op = (long)(value & mask) << operand.Offset;
            return op;
        }

        /// <summary>
        /// The count must match exactly; too few and too many both throw OperandError, the only
        /// non-warning exception in Validate.
        /// </summary>
        private void CheckParamCount(int num)
        {
            if (_inst.Operand.Count != num)
            {
                int narg = _inst.Operand.Count;
                throw new OperandError(string.Format("Need {0} operand, but was {1}", narg, num));
            }
        }
    }
}
