/*
 * Warns W32797 when a relocated instruction would clear LVREN, bit 3 of PCON. Three cases trigger
 * the warning: a clrr of PCON, a bcr of that bit, or a movar to PCON whose accumulator value has
 * bit 3 clear, where the value is found by walking back through the earlier instructions. The
 * instruction descriptions this needs are looked up by mnemonic from the chip's instruction set
 * once, in the constructor.
 */
using System;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Linker.Core.Relocs.Validator
{
    internal class NY8LvrDisableRule : ValidateRule
    {
        private const int REG_BIT_LVREN = 0x3; // bit 3
        private const int REG_PCON = 0x8; //reg page p
        private readonly IRiscInstruction bcr;
        private readonly IRiscInstruction movia;
        private readonly IRiscInstruction movar;
        private readonly IRiscInstruction btrsc;
        private readonly IRiscInstruction btrss;
        private readonly IRiscInstruction clra;
        private readonly IRiscInstruction clrr;
        private readonly IRiscInstruction iost;
        private readonly IRiscInstruction sfun;
        private readonly IRiscInstruction nop;

        public NY8LvrDisableRule(LinkContext context)
            : base(context)
        {
            var chip = MicronChipManager.GetChip(context.IcBody.Id);
            var instSet = (RiscInstructionSet)chip.InstructionSet;
            bcr = instSet.Get("bcr");
            movia = instSet.Get("movia");
            movar = instSet.Get("movar");
            btrsc = instSet.Get("btrsc");
            btrss = instSet.Get("btrss");
            clra = instSet.Get("clra");
            clrr = instSet.Get("clrr");
            iost = instSet.Get("iost");
            sfun = instSet.Get("sfun");
            nop = instSet.Get("nop");
        }

        protected override void ExecuteRule(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName)
        {
            if (LVR_DisableByCode(data, offset, code))
            {
                RelocError(sectionOffset + offset, MessageCode.W32797);
            }
        }

        protected bool IsSkipInst(int code)
        {
            return IsInstruction(btrss, code) || IsInstruction(btrsc, code);
        }

        /// <summary>
        /// Only bit 3 (mask 8) is tested, the same bit as REG_BIT_LVREN; for example, 0x00 or 0xF7
        /// give true and 0x08 gives false.
        /// </summary>
        private bool IsTheValueInAccCanDisableLvr(int code)
        {
            return ((code & 8) == 0);
        }

        private bool LVR_DisableByCode(byte[] data, int offset, int code)
        {
            // If the accumulator value cannot be worked out, the movar case gives no warning.
            if (IsInstruction(movar, code))
            {
                if (GetOperand1(movar, code) == REG_PCON
                    && TryGuessAccValue(data, offset - 2, out var guessAcc) && IsTheValueInAccCanDisableLvr(guessAcc))
                {
                    return true;
                }
            }
            else if (IsInstruction(bcr, code))
            {
                int operand1 = GetOperand1(bcr, code);
                int operand2 = GetOperand2(bcr, code);
                if (operand1 == REG_PCON && operand2 == REG_BIT_LVREN)
                {
                    return true;
                }
            }
            else if (IsInstruction(clrr, code))
            {
                if (GetOperand1(clrr, code) == REG_PCON)
                {
                    return true;
                }
            }

            return false;
        }

        private bool TryGuessAccValue(byte[] data, int offset, out int guessAcc)
        {
            // Walking back past the start of the data means no value can be found.
            if (offset < 0)
            {
                guessAcc = 0;
                return false;
            }

            // Instructions are two bytes wide, so the caller starts at offset - 2 and each step
            // back moves two more bytes.
            var lastInst = System.BitConverter.ToUInt16(data, offset);
            if (IsInstruction(clra, lastInst))
            {
                guessAcc = 0;
                return true;
            }

            if (IsInstruction(movia, lastInst))
            {
                guessAcc = GetOperand1(movia, lastInst);
                return true;
            }

            // These instructions are treated as leaving the accumulator unchanged, so the search
            // steps over them; for example, movia 0x00, nop, movar PCON resolves to 0 and warns.
            if (IsInstruction(movar, lastInst) || IsInstruction(iost, lastInst) || IsInstruction(sfun, lastInst) ||
                IsInstruction(nop, lastInst))
            {
                return TryGuessAccValue(data, offset - 2, out guessAcc);
            }

            // Any other instruction ends the search with no known value.
            guessAcc = 0;
            return false;
        }
    }
}
