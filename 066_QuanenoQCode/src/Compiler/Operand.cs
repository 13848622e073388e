/*
 * Represents one operand of a QCode instruction, tagged by Type: a number, a port, a pin, a system
 * variable or other register name, or one bit of a name. The constructors choose Type from the
 * kind of argument. For a name, they match it case-insensitively against a fixed list of system
 * variables. BitWidth, MaxValue and MinValue then work out the operand's size and value range from
 * Type, VariableType and the stored name or port. ToString turns the operand back into source
 * text.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// No constructor sets VariableType or Location, so those keep their defaults until something
    /// assigns them.
    /// </summary>
    class Operand
    {
        public Operand(int number)
        {
            Type = SymbolType.NUMBER;
            NumberValue = number;
        }

        public Operand(MicronPort port)
        {
            Type = SymbolType.PORT;
            PortValue = port;
        }

        public Operand(PinName pin)
        {
            Type = SymbolType.PIN;
            PinValue = pin;
        }

        public Operand(string reg)
        {
            switch (reg.ToLower())
            {
                case "vol":
                case "pam":
                case "pbm":
                case "pcm":
                case "pdm":
                case "pem":
                case "pfm":
                case "v_ch0_vol":
                case "v_ch1_vol":
                case "v_ch2_vol":
                case "v_ch3_vol":
                case "v_ch4_vol":
                case "v_ch5_vol":
                case "v_ch6_vol":
                case "v_ch7_vol":
                case "m_ch0_vol":
                case "m_ch1_vol":
                case "m_ch2_vol":
                case "m_ch3_vol":
                case "m_ch4_vol":
                case "m_ch5_vol":
                case "m_ch6_vol":
                case "m_ch7_vol":
                case "m_ch8_vol":
                case "m_ch9_vol":
                case "m_ch10_vol":
                case "m_ch11_vol":
                case "m_ch12_vol":
                case "m_ch13_vol":
                case "m_ch14_vol":
                case "m_ch15_vol":
                case "spivol":
                case "random":
                case "randoml":
                case "randomh":
                case "exp0_p0m":
                case "exp0_p1m":
                case "exp1_p0m":
                case "exp1_p1m":
                case "exp2_p0m":
                case "exp2_p1m":
                case "exp3_p0m":
                case "exp3_p1m":
                    Type = SymbolType.SYSVAR;
                    RegisterValue = reg.ToLower();
                    break;
                case "@vol":
                    Type = SymbolType.SYSVAR;
                    RegisterValue = "vol";
                    break;
                default:
                    Type = SymbolType.UNKNOWN;
                    RegisterValue = reg.ToLower();
                    break;
            }
        }

        /// <summary>
        /// Builds a bit reference such as ("Flags", 3), which ToString shows as "flags.3". The name
        /// is not checked against the system variable list and the bit index is not range-checked,
        /// so the result is always UNKNOWN_BIT.
        /// </summary>
        public Operand(string reg, int bit)
        {
            Type = SymbolType.UNKNOWN_BIT;
            RegisterValue = reg.ToLower();
            RegisterBitValue = bit;
        }

        /// <summary>
        /// Returns the width of the operand's value in bits. It gives -1 for numbers too large to
        /// size, and 0 for UNKNOWN, UNKNOWN_BIT and any other type not listed.
        /// </summary>
        public virtual int BitWidth
        {
            get
            {
                switch (Type)
                {
                    case SymbolType.NUMBER:
                        // Numbers are sized by thresholds. Anything at or below 1, negatives
                        // included, takes 1 bit, 12 takes 4, 200 takes 8, and 300 gives -1.
                        if (NumberValue <= 1)
                            return 1;
                        else if (NumberValue < 4 * 4)       //< 16
                            return 4;
                        else if (NumberValue < 16 * 16)     //< 256
                            return 8;
                        else
                            return -1;
                    case SymbolType.PIN:
                        return 1;
                    case SymbolType.PORT:
                        // The vt_nil check comes before the expander check, so an expander port
                        // reports 6 bits only once VariableType is set.
                        if (VariableType == QCodeVariableType.vt_nil)
                            return 4;
                        if (IoExpanderHelper.IsExpanderPort(PortValue))
                            return 6;
                        return EnumHelper.GetBitWidth(VariableType);
                    case SymbolType.REGISTER:
                        if (VariableType == QCodeVariableType.vt_nil)
                            return 4;
                        return EnumHelper.GetBitWidth(VariableType);
                    case SymbolType.REGISTER_BIT:
                        return 1;
                    case SymbolType.REGISTER8:
                        return 8;
                    case SymbolType.REGISTER8_BIT:
                        return 1;
                    case SymbolType.STATUS:
                        return 4;
                    case SymbolType.SYSVAR:
                        // For system variables, the width depends only on the stored lowercase
                        // name. A name outside these lists throws ArgumentException. The string
                        // constructor never produces such a name, so this can only happen if Type
                        // or RegisterValue is changed through the setters.
                        switch (RegisterValue)
                        {
                            case "vol":
                            case "pam":
                            case "pbm":
                            case "pcm":
                            case "pdm":
                            case "pem":
                            case "pfm":
                            case "m_ch0_vol":
                            case "m_ch1_vol":
                            case "m_ch2_vol":
                            case "m_ch3_vol":
                            case "m_ch4_vol":
                            case "m_ch5_vol":
                            case "m_ch6_vol":
                            case "m_ch7_vol":
                            case "m_ch8_vol":
                            case "m_ch9_vol":
                            case "m_ch10_vol":
                            case "m_ch11_vol":
                            case "m_ch12_vol":
                            case "m_ch13_vol":
                            case "m_ch14_vol":
                            case "m_ch15_vol":
                            case "spivol":
                            case "randoml":
                            case "randomh":
                                return 4;
                            case "exp0_p0m":
                            case "exp0_p1m":
                            case "exp1_p0m":
                            case "exp1_p1m":
                            case "exp2_p0m":
                            case "exp2_p1m":
                            case "exp3_p0m":
                            case "exp3_p1m":
                                return 6;
                            case "v_ch0_vol":
                            case "v_ch1_vol":
                            case "v_ch2_vol":
                            case "v_ch3_vol":
                            case "v_ch4_vol":
                            case "v_ch5_vol":
                            case "v_ch6_vol":
                            case "v_ch7_vol":
                            case "random":
                            case "tempo":
                                return 8;
                            default:
                                throw new ArgumentException("unknown syvar: " + RegisterValue);
                        }

                    case SymbolType.SYSVAR_BIT:
                        return 1;
                    default:
                        return 0;
                }
            }
        }

        public ITextLocation Location { get; set; }

        /// <summary>
        /// Returns the largest unsigned value the operand can hold. Registers, system variables,
        /// status and ports with vt_nil cap at 15. A typed expander port and REGISTER8 cap at 255.
        /// Pins, all bit kinds and every other type, NUMBER and UNKNOWN included, cap at 1.
        /// </summary>
        public uint MaxValue
        {
            get
            {
                switch (Type)
                {
                    case SymbolType.REGISTER:
                    // For SYSVAR the limit follows VariableType rather than the name-based width
                    // that BitWidth uses.
                    case SymbolType.SYSVAR:
                    case SymbolType.STATUS:
                        if (VariableType == QCodeVariableType.vt_nil)
                            return 4 * 4 - 1;
                        return EnumHelper.GetMaxValue(VariableType);
                    case SymbolType.PORT:
                        if (VariableType == QCodeVariableType.vt_nil)
                            return 4 * 4 - 1;
                        if (IoExpanderHelper.IsExpanderPort(PortValue))
                            return 16 * 16 - 1;
                        return EnumHelper.GetMaxValue(VariableType);
                    case SymbolType.REGISTER8:
                        return 16 * 16 - 1;
                    case SymbolType.PIN:
                    case SymbolType.REGISTER_BIT:
                    case SymbolType.REGISTER8_BIT:
                    case SymbolType.SYSVAR_BIT:
                        return 1;
                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// Returns the smallest value the operand can hold. Only REGISTER takes a signed minimum
        /// from VariableType, and REGISTER8 is fixed at -128. All other types, NUMBER and UNKNOWN
        /// included, return 0.
        /// </summary>
        public int MinValue
        {
            get
            {
                switch (Type)
                {
                    case SymbolType.REGISTER:
                        return EnumHelper.GetSignedMinValue(VariableType);
                    case SymbolType.PORT:
                    case SymbolType.SYSVAR:
                    case SymbolType.STATUS:
                        return 0;
                    case SymbolType.REGISTER8:
                        return -128;//-SIGN_BIT_8
                    case SymbolType.PIN:
                    case SymbolType.REGISTER_BIT:
                    case SymbolType.REGISTER8_BIT:
                    case SymbolType.SYSVAR_BIT:
                        return 0;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Each value property matters only for its matching Type: NumberValue for NUMBER, PinValue
        /// for PIN, PortValue for PORT, RegisterValue for the name-based kinds, and
        /// RegisterBitValue for the bit kinds.
        /// </summary>
        public int NumberValue { get; set; }

        public PinName PinValue { get; set; }

        public MicronPort PortValue { get; set; }

        public int RegisterBitValue { get; set; }

        public string RegisterValue { get; set; }

        /// <summary>
        /// Type has a public setter, and no constructor produces REGISTER, REGISTER8, STATUS,
        /// REGISTER_BIT, REGISTER8_BIT or SYSVAR_BIT. An operand only has one of those types if
        /// Type is assigned after construction.
        /// </summary>
        public SymbolType Type { get; set; }

        public QCodeVariableType VariableType { get; set; }

        /// <summary>
        /// Names are printed lowercased, as stored, and bit forms are printed as name.bit, such as
        /// "vol.2". Any Type outside the listed cases throws ArgumentException.
        /// </summary>
        public override string ToString()
        {
            switch (Type)
            {
                case SymbolType.NUMBER:
                    return NumberValue.ToString();
                case SymbolType.PIN:
                    return PinValue.ToString();
                case SymbolType.PORT:
                    return PortValue.ToString();
                case SymbolType.REGISTER:
                case SymbolType.REGISTER8:
                case SymbolType.SYSVAR:
                case SymbolType.STATUS:
                case SymbolType.UNKNOWN:
                    return RegisterValue;
                case SymbolType.REGISTER_BIT:
                case SymbolType.REGISTER8_BIT:
                case SymbolType.SYSVAR_BIT:
                case SymbolType.UNKNOWN_BIT:
                    return string.Format("{0}.{1}", RegisterValue, RegisterBitValue);
                default:
                    throw new ArgumentException("unknown operand type");
            }
        }
    }
}
