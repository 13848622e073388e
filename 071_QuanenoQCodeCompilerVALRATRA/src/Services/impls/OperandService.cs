/*
 * Looks up operands in the program and checks one operand against the chosen chip, adding problems
 * to the error collector instead of throwing. validateOperand branches on SymbolType. Ports and
 * pins are matched against the mask ROM's pin list. 16-bit and X registers are looked up in the
 * register map, and the message is picked from maxRegister. Bit indexes are range-checked. Several
 * errors can be added for a single operand, for example a missing register plus a bit index out of
 * range.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.Service;

    class OperandService : IOperandService
    {
        private QCodeProgram prog;

        public OperandService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public Operand findOperand(Operand op)
        {
            return prog.findOperand(op);
        }

        public void validateOperand(IErrorCollect ec, Operand op)
        {
            // Register8 and Register8Bit always get one length error. The second chain below has
            // no branch for these types, so nothing more is added for them.
            if (op.Type == SymbolType.Register8)
            {
                ec.Add(op.Location, QCodeErrorId.ThisRegisterIs8BitsLength, op.RegisterValue);
            }
            else if (op.Type == SymbolType.Register8Bit)
            {
                // The message argument joins register and bit, so register "r3" with bit 5 becomes
                // "r3.5".
                ec.Add(op.Location, QCodeErrorId.ThisRegisterIs8BitsLength, op.RegisterValue + "." + op.RegisterBitValue.ToString());
            }
            if (op.Type == SymbolType.Port)
            {
                // Without an IMicronMaskRom body there is no pin list to search, so the port or
                // pin is always reported as missing.
                var mr = prog.Option.Body as IMicronMaskRom;

                if (mr != null)
                {
                    // A port counts as present when any pin of the mask ROM lies on it.
                    if (!mr.Pins.Any(pin => pin.Port == op.PortValue))
                    {
                        ec.Add(op.Location, QCodeErrorId.PortPinNotExist, op.PortValue.ToString());
                    }
                }
                else
                {
                    ec.Add(op.Location, QCodeErrorId.PortPinNotExist, op.PortValue.ToString());
                }
            }
            else if (op.Type == SymbolType.PIN)
            {
                var mr = prog.Option.Body as IMicronMaskRom;

                if (mr != null)
                {
                    // A pin must match on both Port and Feet.
                    if (!mr.Pins.Any(pin => pin.Port == op.PinValue.Port
                        && pin.Feet == op.PinValue.Feet))
                    {
                        ec.Add(op.Location, QCodeErrorId.PinNameNotExist, op.PinValue.ToString());
                    }
                }
                else
                {
                    ec.Add(op.Location, QCodeErrorId.PinNameNotExist, op.PinValue.ToString());
                }

            }
            else if (op.Type == SymbolType.Register16
                || op.Type == SymbolType.Register16Bit)
            {
                // The prefix test is ordinal and lower-case, so only names starting with "r" enter
                // this branch. Names starting with "x" and ending in "h" or "l" take the next
                // branch. Any other name gets no register error.
                if (op.RegisterValue.StartsWith("r", StringComparison.Ordinal))
                {
                    // Register map keys are lower-case "r" names.
                    if (!prog.registerMap.ContainsKey(op.RegisterValue.ToLower()))
                    {
                        // maxRegister picks the message. -1 gives no RAM register, 0 gives all
                        // used, and 1 suggests R1. Above 1, both an R and an X name are suggested:
                        // 6 gives "R6" and "X" + (5/2) = "X2", and 7 gives "R7" and "X" + 7/2 =
                        // "X3".
                        if (prog.maxRegister == -1)
                        {
                            ec.Add(op.Location, QCodeErrorId.YourChipHasNoRamRegister, op.RegisterValue);
                        }
                        else if (prog.maxRegister == 0)
                        {
                            ec.Add(op.Location, QCodeErrorId.AllRamHaveBeenUsedRegister, op.RegisterValue);
                        }
                        else if (prog.maxRegister == 1)
                        {
                            ec.Add(op.Location, QCodeErrorId.NotRamRegisterCanBeUsedRegister, op.RegisterValue, "R" + prog.maxRegister.ToString());
                        }
                        else if (prog.maxRegister % 2 == 0)
                        {
                            ec.Add(op.Location, QCodeErrorId.NotRamRegisterCanBeUsedRegisterCandidate, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + ((prog.maxRegister - 1) / 2).ToString());
                        }
                        else
                        {
                            ec.Add(op.Location, QCodeErrorId.NotRamRegisterCanBeUsedRegisterCandidate, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + (prog.maxRegister / 2).ToString());
                        }
                    }

                    if (op.Type == SymbolType.Register16Bit)
                    {
                        // Register16Bit allows bits 0 to 3. A higher index is reported with "3" as
                        // the expected limit.
                        if (op.RegisterBitValue > 3)
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterExpectButActuall, op.RegisterValue, "3");
                        }
                    }
                }
                else if (op.RegisterValue.StartsWith("x", StringComparison.Ordinal)
                    && (op.RegisterValue.EndsWith("h", StringComparison.Ordinal) || op.RegisterValue.EndsWith("l", StringComparison.Ordinal)))
                {
                    // Removes every x, h and l character and parses the rest, so "x3h" becomes "3"
                    // and then 3. The second argument 1024 is passed to ParseInteger as it stands.
                    int index = StringUtils.ParseInteger(op.RegisterValue.ToLower().Replace("x", "").Replace("h", "").Replace("l", ""), 1024);
                    // Doubling checks an X name through register r(2n), so "x3h" is looked up as
                    // "r6".
                    index *= 2;
                    if (!prog.registerMap.ContainsKey("r" + index.ToString()))
                    {
                        if (prog.maxRegister == -1)
                        {
                            ec.Add(op.Location, QCodeErrorId.YourChipHasNoRamRegister, op.RegisterValue);
                        }
                        else if (prog.maxRegister == 0)
                        {
                            ec.Add(op.Location, QCodeErrorId.AllRamHaveBeenUsedRegister, op.RegisterValue);
                        }
                        else if (prog.maxRegister == 1)
                        {
                            ec.Add(op.Location, QCodeErrorId.NotRamRegisterCanBeUsedRegister, op.RegisterValue, "R" + prog.maxRegister.ToString());
                        }
                        else if (prog.maxRegister % 2 == 0)
                        {
                            ec.Add(op.Location, QCodeErrorId.NotRamRegisterCanBeUsedRegisterCandidate, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + ((prog.maxRegister - 1) / 2).ToString());
                        }
                        else
                        {
                            ec.Add(op.Location, QCodeErrorId.NotRamRegisterCanBeUsedRegisterCandidate, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + (prog.maxRegister / 2).ToString());
                        }
                    }

                    if (op.Type == SymbolType.Register16Bit)
                    {
                        if (op.RegisterBitValue > 3)
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterExpectButActuall, op.RegisterValue, "3");
                        }
                    }
                }
            }
            else if (op.Type == SymbolType.XRegister || op.Type == SymbolType.XRegisterBit)
            {
                // Only "x" is removed here, with no lower-casing, so "x5" parses to 5 and is
                // checked as "r10".
                int index = StringUtils.ParseInteger(op.RegisterValue.Replace(
                    "x", ""), 1024);
                index *= 2;
                if (!prog.registerMap.ContainsKey("r" + index.ToString()))
                {
                    if (prog.maxRegister == -1)
                    {
                        ec.Add(op.Location, QCodeErrorId.YourChipHasNoRamRegister, op.RegisterValue);
                    }
                    else if (prog.maxRegister == 0)
                    {
                        ec.Add(op.Location, QCodeErrorId.AllRamHaveBeenUsedRegister, op.RegisterValue);
                    }
                    else if (prog.maxRegister == 1)
                    {
                        ec.Add(op.Location, QCodeErrorId.NotRamRegisterCanBeUsedRegister, op.RegisterValue, "R" + prog.maxRegister.ToString());
                    }
                    else if (prog.maxRegister % 2 == 0)
                    {
                        ec.Add(op.Location, QCodeErrorId.NotRamRegisterCanBeUsedRegisterCandidate, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + ((prog.maxRegister - 1) / 2).ToString());
                    }
                    else
                    {
                        ec.Add(op.Location, QCodeErrorId.NotRamRegisterCanBeUsedRegisterCandidate, op.RegisterValue, "R" + prog.maxRegister.ToString(), "X" + (prog.maxRegister / 2).ToString());
                    }
                }

                if (op.Type == SymbolType.XRegisterBit)
                {
                    // X register bits allow indexes 0 to 7, unlike 16-bit register bits, which
                    // stop at 3.
                    if (op.RegisterBitValue > 7)
                    {
                        ec.Add(op.Location, QCodeErrorId.RegisterExpectButActuall, op.RegisterValue, "7");
                    }
                }
            }
            else if (op.Type == SymbolType.PowerBitName || op.Type == SymbolType.DebouceBitName)
            {
                // Only DebouceBitName operands on "pam" or "pbm" get a bit check, with a limit of
                // 3. PowerBitName operands and other names pass with no error.
                if (op.Type == SymbolType.DebouceBitName)
                {
                    if (op.RegisterValue == "pam" || op.RegisterValue == "pbm")
                    {
                        if (op.RegisterBitValue > 3)
                        {
                            ec.Add(op.Location, QCodeErrorId.RegisterExpectButActuall, op.RegisterValue, "3");
                        }
                    }
                }
            }
        }
    }
}
