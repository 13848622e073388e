using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Assembly.Chips
{
    /// <summary>
    /// One chip of the NY8 register table (ny8-register.xml): its limits, its registers and its
    /// RAM ranges, as read by NY8RegisterXmlSource.
    /// </summary>
    internal class NY8RegisterXmlIc
    {
        public MaskRomId Id;

        /// <summary>
        /// Highest special function register address.
        /// </summary>
        public int MaxSfr;

        /// <summary>
        /// Highest user RAM address of a bank.
        /// </summary>
        public int MaxUserRam;

        /// <summary>
        /// Number of RAM banks.
        /// </summary>
        public int Bank;

        /// <summary>
        /// Depth of the hardware stack.
        /// </summary>
        public int Stk;

        public List<NY8RegisterXmlReg> Registers = new List<NY8RegisterXmlReg>();

        public List<NY8RegisterXmlRam> Ram = new List<NY8RegisterXmlRam>();
    }

    /// <summary>
    /// A register: its name, its page (R, S, T or F) and address, how it may be accessed, and its
    /// named bits (null when it has none).
    /// </summary>
    internal class NY8RegisterXmlReg
    {
        public string Name;

        public string Page;

        public int Address;

        public SPageAccessRight Access;

        public List<NY8RegisterXmlRegBit> Bit;
    }

    /// <summary>
    /// A named bit of a register and its position.
    /// </summary>
    internal class NY8RegisterXmlRegBit
    {
        public string Name;

        public int Offset;
    }

    /// <summary>
    /// A RAM range of one bank, or of every bank (Bank -1, the shared bank); Start and End are
    /// inclusive addresses.
    /// </summary>
    internal class NY8RegisterXmlRam
    {
        public int Bank;

        public int Start;

        public int End;

        public override string ToString()
        {
            return string.Format("bank {0}: 0x{1:X}-0x{2:X}", Bank, Start, End);
        }
    }

    /// <summary>
    /// Facts of the NY8 instruction encoding and register map used by the checks and the
    /// optimizer.
    /// </summary>
    internal static class NY8RegisterDefinition
    {
        /// <summary>
        /// Register INDF: an access to it goes through the FSR pointer.
        /// </summary>
        private const int IndfAddress = 0x00;

        /// <summary>
        /// True for the opcode field (bits 8 to 13, the operand bits cleared) of the instructions
        /// whose result can go to the register (destination bit 7 set): movr, addar, subar, incr,
        /// decr, comr, andar, iorar, xorar, rrr, rlr, swapr, incrsz, decrsz, adcar and sbcar.
        /// </summary>
        public static bool IsOpcodeCanMov_R_To_R(int opcode)
        {
            switch (opcode & 0x3F00)
            {
                case 0x0100:
                case 0x0300:
                case 0x0400:
                case 0x0500:
                case 0x0600:
                case 0x0700:
                case 0x1000:
                case 0x1100:
                case 0x1200:
                case 0x1300:
                case 0x1400:
                case 0x1500:
                case 0x1600:
                case 0x1700:
                case 0x3400:
                case 0x3500:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when an instruction word has a register operand (the low 7 bits) and that register
        /// is INDF.
        /// </summary>
        public static bool IsAccessINDF(int code)
        {
            if ((code & 0x7F) != IndfAddress)
            {
                return false;
            }
            return HasRegisterOperand(code);
        }

        /// <summary>
        /// True when the shared RAM range (bank -1) lies above the RAM of the banks, so the shared
        /// variables are placed from its top end.
        /// </summary>
        public static bool IsShareBankInBottom(NY8RegisterXmlIc ic)
        {
            NY8RegisterXmlRam shared = null;
            var lowestBanked = int.MaxValue;
            foreach (var ram in ic.Ram)
            {
                if (ram.Bank == -1)
                {
                    shared = ram;
                }
                else if (ram.Start < lowestBanked)
                {
                    lowestBanked = ram.Start;
                }
            }
            return shared != null && lowestBanked != int.MaxValue && shared.Start > lowestBanked;
        }

        private static bool HasRegisterOperand(int code)
        {
            switch (code & 0x3F80)
            {
                case 0x0080: // movar
                case 0x0280: // clrr
                case 0x3680: // cmpar
                    return true;
            }
            if (IsOpcodeCanMov_R_To_R(code))
            {
                return true;
            }
            switch (code & 0x3C00)
            {
                case 0x0800: // btrss
                case 0x0C00: // btrsc
                case 0x1800: // bsr
                case 0x1C00: // bcr
                    return true;
            }
            return false;
        }
    }
}
