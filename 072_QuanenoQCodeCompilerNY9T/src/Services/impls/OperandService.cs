/*
 * Resolves and checks NY9T operands against the shared QCodeProgram. findOperand works in place on
 * an operand whose type is still UNKNOWN or UNKNOWN_BIT. It first tries the program's symbol
 * table, then fixed name patterns: ports, numbered R registers, high or low X halves, 8-bit X
 * registers, two status names and port-mode system variables. A bit-indexed form becomes a pin,
 * register-bit or sysvar-bit type. validateOperand then reports, through the error collector,
 * names still unresolved, ports and pins missing from the selected mask ROM, registers beyond the
 * declared range, bit indexes out of range, and bad status or sysvar names. findOperand must run
 * first, since validateOperand only inspects the type it leaves behind.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using MicronMaskRomModel = Quaneno.Core.MaskRomId;

    internal class OperandService : IOperandService
    {
        #region Fields

        private QCodeProgram prog;

        #endregion Fields

        #region Constructors

        public OperandService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Any type other than the two unknown ones returns at once, so calling this again on a
        /// resolved operand changes nothing. A name that matches no symbol and no pattern keeps its
        /// unknown type; validateOperand later reports it as SymbolNotFound.
        /// </summary>
        public void findOperand(NY9TOperand op)
        {
            // already found!
            if (op.NY9TType != NY9TSymbolType.UNKNOWN && op.NY9TType != NY9TSymbolType.UNKNOWN_BIT)
            {
                return;
            }

            // The regexes are built on every call. Examples of names they accept: pRegex "pc",
            // rRegex "r12", xHLRegex "x3h", xxRegex "x3" and sysvarRegex "pam".
            Regex pRegex = new Regex(@"^[Pp][a-fA-F]$");
            Regex rRegex = new Regex(@"(^[Rr](?<Index>[0-9]+)$)");
            Regex xHLRegex = new Regex(@"(^[Xx](?<Index>[0-9]+)(?<LH>[LlHh])$)");
            Regex xxRegex = new Regex(@"^[Xx](?<Index>[0-9]+)$");
            Regex sysvarRegex = new Regex(@"^[Pp][a-fA-F][Mm]$");

            // The name is trimmed and lower-cased before the symbol lookup. Only symbol keys
            // stored in lower case can match.
            string name = op.RegisterValue.ToLower().Trim();

            // The symbol table is checked before the built-in patterns. A symbol whose name looks
            // like "r1" therefore resolves as that symbol, not as register r1.
            if (op.NY9TType == NY9TSymbolType.UNKNOWN && this.prog.Symbols.ContainsKey(name))
            {
                NY9TQCodeSymbol sym = this.prog.Symbols[name];
                // A symbol of any other type leaves the operand UNKNOWN, and it is reported later.
                switch (sym.Type)
                {
                    case NY9TSymbolType.NUMBER:
                        op.NY9TType = NY9TSymbolType.NUMBER;
                        op.NumberValue = sym.NumberValue;
                        break;

                    case NY9TSymbolType.PORT:
                        op.NY9TType = NY9TSymbolType.PORT;
                        op.PortValue = sym.PortValue;
                        break;

                    case NY9TSymbolType.REGISTER:
                        op.NY9TType = NY9TSymbolType.REGISTER;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;

                    case NY9TSymbolType.REGISTER8:
                        op.NY9TType = NY9TSymbolType.REGISTER8;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;
                }
            }
            else if (op.NY9TType == NY9TSymbolType.UNKNOWN_BIT && this.prog.Symbols.ContainsKey(name))
            {
                NY9TQCodeSymbol sym = this.prog.Symbols[name];
                switch (sym.Type)
                {
                    case NY9TSymbolType.NUMBER:
                        op.NY9TType = NY9TSymbolType.NUMBER;
                        // A number symbol read with a bit index becomes 0 or 1. Example: value 10
                        // (binary 1010) at bit 1 gives 10 & 2 = 2, so 1. At bit 2 it gives 10 & 4
                        // = 0, so 0.
                        op.NumberValue = sym.NumberValue & (1 << op.RegisterBitValue);
                        if (op.NumberValue == 0)
                        {
                            op.NumberValue = 0;
                        }
                        else
                        {
                            op.NumberValue = 1;
                        }
                        break;

                    case NY9TSymbolType.PORT:
                        // A port symbol with a bit index becomes a single pin, built from the
                        // symbol's port and the operand's bit.
                        op.NY9TType = NY9TSymbolType.PIN;
                        op.PinValue = PinName.Get(sym.PortValue, op.RegisterBitValue);
                        break;

                    case NY9TSymbolType.REGISTER:
                        // For register symbols, only the type changes to its bit variant; the bit
                        // index stays in RegisterBitValue.
                        op.NY9TType = NY9TSymbolType.REGISTER_BIT;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;

                    case NY9TSymbolType.REGISTER8:
                        op.NY9TType = NY9TSymbolType.REGISTER8_BIT;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;
                }
            }
            else if (op.NY9TType == NY9TSymbolType.UNKNOWN)
            {
                // matches Pa, Pb...Pf
                if (pRegex.IsMatch(name))
                {
                    // The name is lower case and matched pRegex, so it is exactly one of "pa" to
                    // "pf", and the switch always sets a port.
                    op.NY9TType = NY9TSymbolType.PORT;
                    switch (name)
                    {
                        case "pa": op.PortValue = MicronPort.PortA; break;
                        case "pb": op.PortValue = MicronPort.PortB; break;
                        case "pc": op.PortValue = MicronPort.PortC; break;
                        case "pd": op.PortValue = MicronPort.PortD; break;
                        case "pe": op.PortValue = MicronPort.PortE; break;
                        case "pf": op.PortValue = MicronPort.PortF; break;
                    }
                }
                else if (rRegex.IsMatch(name))
                {
                    // r0, r1, r2 or any r reg
                    op.NY9TType = NY9TSymbolType.REGISTER;
                    // Parsing and reformatting drops leading zeros, so "r007" becomes "r7". A
                    // digit run too long for int makes int.Parse throw.
                    int index = int.Parse(rRegex.Match(name).Groups["Index"].Value);
                    op.RegisterValue = string.Format("r{0}", index);
                }
                else if (xHLRegex.IsMatch(name))
                {
                    op.NY9TType = NY9TSymbolType.REGISTER;
                    var match = xHLRegex.Match(name);
                    int index = int.Parse(match.Groups["Index"].Value);
                    // The H or L suffix is kept as matched, which is lower case here. For example,
                    // "x03l" becomes "x3l", still typed as a 16-bit REGISTER.
                    op.RegisterValue = string.Format("x{0}{1}", index, match.Groups["LH"].Value);
                }
                else if (xxRegex.IsMatch(name))
                {
                    // A bare X index without an H or L suffix is the 8-bit register form.
                    op.NY9TType = NY9TSymbolType.REGISTER8;
                    int index = int.Parse(xxRegex.Match(name).Groups["Index"].Value);
                    op.RegisterValue = string.Format("x{0}", index);
                }
                else if (name == "@delay")
                {
                    // "@delay" and "checksum" exist only in the plain form. With a bit index they
                    // match nothing below and stay UNKNOWN_BIT.
                    op.RegisterValue = "@delay";
                    op.NY9TType = NY9TSymbolType.STATUS;
                }
                else if (name == "checksum")
                {
                    op.RegisterValue = "checksum";
                    op.NY9TType = NY9TSymbolType.STATUS;
                }
                else if (sysvarRegex.IsMatch(name))
                {
                    op.NY9TType = NY9TSymbolType.SYSVAR;
                    op.RegisterValue = name.ToLower();  // 統一小寫, 之後比較比較快
                }
            }
            else if (op.NY9TType == NY9TSymbolType.UNKNOWN_BIT)
            {
                // matches Pa, Pb...Pf
                if (pRegex.IsMatch(name))
                {
                    op.NY9TType = NY9TSymbolType.PIN;
                    // The -1 value is replaced in every case, because pRegex only lets "pa" to
                    // "pf" through.
                    MicronPort port = (MicronPort)(-1);
                    switch (name)
                    {
                        case "pa": port = MicronPort.PortA; break;
                        case "pb": port = MicronPort.PortB; break;
                        case "pc": port = MicronPort.PortC; break;
                        case "pd": port = MicronPort.PortD; break;
                        case "pe": port = MicronPort.PortE; break;
                        case "pf": port = MicronPort.PortF; break;
                    }

                    // The pin is built from the port and the operand's bit index; whether that pin
                    // exists is checked in validateOperand.
                    op.PinValue = PinName.Get(port, op.RegisterBitValue);
                }
                else if (rRegex.IsMatch(name))
                {
                    // r0, r1, r2 or any r reg
                    op.NY9TType = NY9TSymbolType.REGISTER_BIT;
                    int index = int.Parse(rRegex.Match(name).Groups["Index"].Value);
                    op.RegisterValue = string.Format("r{0}", index);
                }
                else if (xHLRegex.IsMatch(name))
                {
                    op.NY9TType = NY9TSymbolType.REGISTER_BIT;
                    var match = xHLRegex.Match(name);
                    int index = int.Parse(match.Groups["Index"].Value);
                    op.RegisterValue = string.Format("x{0}{1}", index, match.Groups["LH"].Value);
                }
                else if (xxRegex.IsMatch(name))
                {
                    // An 8-bit X register with a bit index becomes REGISTER8_BIT; its bit limit of
                    // 7 is checked in validateOperand.
                    op.NY9TType = NY9TSymbolType.REGISTER8_BIT;
                    int index = int.Parse(xxRegex.Match(name).Groups["Index"].Value);
                    op.RegisterValue = string.Format("x{0}", index);
                }
                else if (sysvarRegex.IsMatch(name))
                {
                    // RegisterValue is stored trimmed and lower-cased, so later checks see the
                    // normalised name.
                    op.NY9TType = NY9TSymbolType.SYSVAR_BIT;
                    op.RegisterValue = name;
                }
            }
        }

        /// <summary>
        /// Errors are collected, not thrown, so one call can add more than one error for the same
        /// operand.
        /// </summary>
        public void validateOperand(IErrorCollect ec, NY9TOperand op)
        {
            // The unknown types match none of the later branches, so an unresolved operand gets
            // exactly one error.
            if (op.NY9TType == NY9TSymbolType.UNKNOWN)
            {
                ec.Add(op.Location, QCodeErrorId.SymbolNotFound, op.RegisterValue);
            }
            else if (op.NY9TType == NY9TSymbolType.UNKNOWN_BIT)
            {
                // The reported name includes the bit, for example "foo.3".
                ec.Add(op.Location, QCodeErrorId.SymbolNotFound, op.RegisterValue + "." + op.RegisterBitValue);
            }
            if (op.NY9TType == NY9TSymbolType.PORT)
            {
                // Port and pin existence is checked only when the Mask option is set; without it,
                // any port or pin passes.
                if (prog.Option.IsOptionSet(OptionId.Mask))
                {
                    IMicronMaskRom maskRom = prog.Option.Body as IMicronMaskRom;
                    // A port is rejected when the mask ROM has no pin on it. For MP2032100SOWo, a
                    // port whose enum value is 0 is also rejected.
                    if (!maskRom.Pins.Any(o => o.Port == op.PortValue) || (maskRom.Id == MicronMaskRomModel.MP2032100SOWo && op.PortValue == 0))
                    {
                        ec.Add(op.Location, QCodeErrorId.SymbolPortNotFound, op.PortValue.ToString());
                    }
                }
            }
            else if (op.NY9TType == NY9TSymbolType.PIN)
            {
                if (prog.Option.IsOptionSet(OptionId.Mask))
                {
                    IMicronMaskRom maskRom = prog.Option.Body as IMicronMaskRom;
                    // GetPin returning null means the mask ROM has no such port and bit.
                    // MP2032100SOWo also rejects port 0, bit 0.
                    var p = maskRom.GetPin(op.PinValue.Port, op.PinValue.Feet);
                    if (p == null)
                    {
                        ec.Add(op.Location, QCodeErrorId.SymbolPinNotFound, op.PinValue.ToString());
                    }
                    else if (maskRom.Id == MicronMaskRomModel.MP2032100SOWo && p.Port == 0 && p.Feet == 0)
                    {
                        ec.Add(op.Location, QCodeErrorId.SymbolPinNotFound, op.PinValue.ToString());
                    }
                }
            }
            else if (op.NY9TType == NY9TSymbolType.REGISTER || op.NY9TType == NY9TSymbolType.REGISTER_BIT)
            {
                // 判斷是否是 r 暫存器
                if (op.RegisterValue.ToLower().StartsWith("r"))
                {
                    // registerMap is keyed by lower-case "r<n>" names; a missing key means the
                    // register is not declared. The error depends on maxRegister: -1 gives
                    // RegisterUnavailable, three mask ROM ids get R8RangeError_V2, 0 gives
                    // R1NotDeclared and 1 gives RegisterRangeError. Any other value reports both
                    // the highest R and the highest X: 6 gives "R6" and "X" + (6-1)/2 = "X2",
                    // while 7 gives "R7" and "X" + 7/2 = "X3".
                    if (!prog.registerMap.ContainsKey(op.RegisterValue.ToLower()))
                    {
                        if (prog.maxRegister == -1)
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterUnavailable, op.RegisterValue);
                        }
                        else
                        {
                            if (prog.Option.Body.Id == MicronMaskRomModel.MP2032100SOWo || 
                                prog.Option.Body.Id == MicronMaskRomModel.MP2040100YCMo || 
                                prog.Option.Body.Id == MicronMaskRomModel.MP2052100Yo)
                            {
                                ec.Add(op.Location, QCodeErrorId.R8RangeError_V2, op.RegisterValue, "R" + prog.maxRegister);
                            }
                            else if (prog.maxRegister == 0)
                            {
                                ec.Add(op.Location, QCodeErrorId.R1NotDeclared, op.RegisterValue);
                            }
                            else if (prog.maxRegister == 1)
                            {
                                ec.Add(op.Location, QCodeErrorId.RegisterRangeError, op.RegisterValue, "R" + prog.maxRegister);
                            }
                            else if (prog.maxRegister % 2 == 0)
                            {
                                ec.Add(op.Location, QCodeErrorId.RegisterRangeError_V2, op.RegisterValue, "R" + prog.maxRegister, "X" + ((prog.maxRegister - 1) / 2));
                            }
                            else
                            {
                                ec.Add(op.Location, QCodeErrorId.RegisterRangeError_V2, op.RegisterValue, "R" + prog.maxRegister, "X" + (prog.maxRegister / 2));
                            }
                        }
                    }
                    if (op.NY9TType == NY9TSymbolType.REGISTER_BIT)
                    {
                        // A 4-bit register has bits 0 to 3, so any bit above 3 is reported.
                        if (op.RegisterBitValue > 3)
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterBitRangeError, op.RegisterValue, "3");
                        }
                    }
                }
                else if (op.RegisterValue.ToLower().StartsWith("x") && (op.RegisterValue.ToLower().EndsWith("h") || op.RegisterValue.ToLower().EndsWith("l")))
                {
                    // Removing every x, h and l leaves only the digits, for example "x3l" becomes
                    // "3".
                    int xx = StringUtils.ParseInteger(op.RegisterValue.ToLower().Replace("x", "").Replace("h", "").Replace("l", ""), 1024);
                    // Xn is checked through register r(2n): "x3l" becomes 6, so only "r6" is
                    // looked up.
                    xx *= 2;
                    if (!prog.registerMap.ContainsKey("r" + xx))
                    {
                        if (prog.maxRegister == -1)
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterUnavailable, op.RegisterValue);
                        }
                        else if (prog.maxRegister == 0)
                        {
                            ec.Add(op.Location, QCodeErrorId.R1NotDeclared, op.RegisterValue);
                        }
                        else if (prog.maxRegister == 1)
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterRangeError, op.RegisterValue, "R" + prog.maxRegister);
                        }
                        else if (prog.maxRegister % 2 == 0)
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterRangeError_V2, op.RegisterValue, "R" + prog.maxRegister, "X" + ((prog.maxRegister - 1) / 2));
                        }
                        else
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterRangeError_V2, op.RegisterValue, "R" + prog.maxRegister, "X" + (prog.maxRegister / 2));
                        }
                    }

                    if (op.NY9TType == NY9TSymbolType.REGISTER_BIT)
                    {
                        // Each X half takes the same 0 to 3 bit limit as an R register.
                        if (op.RegisterBitValue > 3)
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterBitRangeError, op.RegisterValue, "3");
                        }
                    }
                }
            }
            else if (op.NY9TType == NY9TSymbolType.REGISTER8 || op.NY9TType == NY9TSymbolType.REGISTER8_BIT)
            {
                // x開頭, 8 bit register
                int xx = StringUtils.ParseInteger(op.RegisterValue.Replace("x", ""), 1024);
                // The same rule holds for 8-bit registers, so "x5" is checked as "r10".
                // findOperand already stored the value in lower case, so Replace only needs to
                // remove "x".
                xx *= 2;
                if (!prog.registerMap.ContainsKey("r" + xx))
                {
                    if (prog.maxRegister == -1)
                    {
                        ec.Add(op.Location, QCodeErrorId.RegisterUnavailable, op.RegisterValue);
                    }
                    else if (prog.maxRegister == 0)
                    {
                        ec.Add(op.Location, QCodeErrorId.R1NotDeclared, op.RegisterValue);
                    }
                    else if (prog.maxRegister == 1)
                    {
                        ec.Add(op.Location, QCodeErrorId.RegisterRangeError, op.RegisterValue, "R" + prog.maxRegister);
                    }
                    else if (prog.maxRegister % 2 == 0)
                    {
                        ec.Add(op.Location, QCodeErrorId.RegisterRangeError_V2, op.RegisterValue, "R" + prog.maxRegister, "X" + ((prog.maxRegister - 1) / 2));
                    }
                    else
                    {
                        ec.Add(op.Location, QCodeErrorId.RegisterRangeError_V2, op.RegisterValue, "R" + prog.maxRegister, "X" + (prog.maxRegister / 2));
                    }
                }

                if (op.NY9TType == NY9TSymbolType.REGISTER8_BIT)
                {
                    // An 8-bit register has bits 0 to 7.
                    if (op.RegisterBitValue > 7)
                    {
                        ec.Add(op.Location, QCodeErrorId.RegisterBitRangeError, op.RegisterValue, "7");
                    }
                }
            }
            else if (op.NY9TType == NY9TSymbolType.STATUS)
            {
                // These two names are the only status values findOperand produces.
                if (op.RegisterValue != "@delay" && op.RegisterValue != "checksum")
                {
                    ec.Add(op.Location, QCodeErrorId.InvalidStatus, op.RegisterValue);
                }
            }
            else if (op.NY9TType == NY9TSymbolType.SYSVAR || op.NY9TType == NY9TSymbolType.SYSVAR_BIT)
            {
                // Both patterns ignore case and are not anchored, so a match can come from
                // anywhere in the value. A SYSVAR that is not a port-mode name passes only if it
                // contains "random", "randoml" or "randomh".
                Regex sysvarRegex = new Regex(@"p[a-f]m", RegexOptions.IgnoreCase);
                Regex sysvarRandomRegex = new Regex(@"random[lh]?", RegexOptions.IgnoreCase);
                if (sysvarRegex.IsMatch(op.RegisterValue))
                {
                    MicronPort port = (MicronPort)(-1);
                    switch (op.RegisterValue.ToLower())
                    {
                        case "pam": port = MicronPort.PortA; break;
                        case "pbm": port = MicronPort.PortB; break;
                        case "pcm": port = MicronPort.PortC; break;
                        case "pdm": port = MicronPort.PortD; break;
                        case "pem": port = MicronPort.PortE; break;
                        case "pfm": port = MicronPort.PortF; break;
                    }

                    // if defined, check if defined in option
                    if (prog.Option.IsOptionSet(OptionId.Mask))
                    {
                        IMicronMaskRom maskRom = (IMicronMaskRom)prog.Option.Body;
                        // A plain sysvar needs some pin on its port. A bit sysvar needs a pin at
                        // that exact port and bit.
                        if (op.NY9TType == NY9TSymbolType.SYSVAR)
                        {
                            if (!maskRom.Pins.Any(o => o.Port == port))
                            {
                                ec.Add(op.Location, QCodeErrorId.InvalidSysVarName, op.RegisterValue);
                            }
                        }
                        else if (op.NY9TType == NY9TSymbolType.SYSVAR_BIT)
                        {
                            if (!maskRom.Pins.Any(o => o.Port == port && o.Feet == op.RegisterBitValue))
                            {
                                ec.Add(op.Location, QCodeErrorId.InvalidSysVarName, op.RegisterValue + "." + op.RegisterBitValue);
                            }
                        }
                        // This check is separate from the one above. A port-0 sysvar on
                        // MP2032100SOWo that also has no pins can therefore get two errors.
                        if (maskRom.Id == MicronMaskRomModel.MP2032100SOWo && port == 0)
                        {
                            if (op.NY9TType == NY9TSymbolType.SYSVAR)
                            {
                                ec.Add(op.Location, QCodeErrorId.InvalidSysVarName, op.RegisterValue);
                            }
                            else if (op.NY9TType == NY9TSymbolType.SYSVAR_BIT)
                            {
                                ec.Add(op.Location, QCodeErrorId.InvalidSysVarName, op.RegisterValue + "." + op.RegisterBitValue);
                            }
                        }

                    }
                    if (op.NY9TType == NY9TSymbolType.SYSVAR_BIT)
                    {
                        // Port-mode bits are limited to 0 to 3, and this is checked whether or not
                        // the Mask option is set.
                        if ((op.RegisterValue == "pam" || op.RegisterValue == "pbm" || op.RegisterValue == "pcm" || op.RegisterValue == "pdm" || op.RegisterValue == "pem" || op.RegisterValue == "pfm") && op.RegisterBitValue > 3)
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterBitRangeError, op.RegisterValue, "3");
                        }
                    }
                }
                else if (!sysvarRandomRegex.IsMatch(op.RegisterValue))
                {
                    ec.Add(op.Location, QCodeErrorId.InvalidSysVarName, op.RegisterValue);
                }
            }
        }

        #endregion Methods
    }
}
