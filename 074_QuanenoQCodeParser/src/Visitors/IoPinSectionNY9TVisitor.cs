/*
 * Handles the IO pin section for one chip family. VisitMethod marks touch pins, runs VisitDirect,
 * then parses the Input_Mode and Output_Mode arrays. Each array element applies to the next pin in
 * a list that the pin manager returns by usage. Each mode string is upper-cased and matched
 * against the regex tables, and the named groups are translated through the lookup dictionaries
 * into IOArgumentType values stored in the pin's argument dictionary. Output modes also give the
 * pin GPIO or PWM usage, and PWM is checked against rules specific to NU16F208BH.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors
{
    internal class IoPinSectionNY9TVisitor : IoPinSectionVisitor
    {
        private const RegexOptions ConstRegexOptions = RegexOptions.Compiled | RegexOptions.IgnoreCase;

        /// <summary>
        /// Input mode patterns keyed by pull type: F maps to FLOAT, P:S to STRONG and P:W to WEAK.
        /// Each pattern requires an OD or CMOS type and a sink code, with an optional current
        /// suffix. Example: P:W:CMOS:LS_50 matches the WEAK pattern with type CMOS, sink LS and
        /// current 50.
        /// </summary>
        private readonly IDictionary<Regex, IOArgumentType> _inputRegexColl =
            new Dictionary<Regex, IOArgumentType>
            {
                { new Regex(@"^F:(?<type>(OD|CMOS)):(?<sink>(CS|CD|LS|D|N))(_(?<current>(33|50|83|100)))?$", ConstRegexOptions), IOArgumentType.FLOAT },
                { new Regex(@"^P:S:(?<type>(OD|CMOS)):(?<sink>(CS|CD|LS|D|N))(_(?<current>(33|50|83|100)))?$", ConstRegexOptions), IOArgumentType.STRONG },
                { new Regex(@"^P:W:(?<type>(OD|CMOS)):(?<sink>(CS|CD|LS|D|N))(_(?<current>(33|50|83|100)))?$", ConstRegexOptions), IOArgumentType.WEAK },
            };

        /// <summary>
        /// Output mode patterns keyed by the usage they assign. The in/out form is input:output, an
        /// optional sink with optional current, an initial level, then a trailing colon with an
        /// optional busy level, as in P:S:CMOS:CD_100:H:BL or F:OD:L:. The PWM form is PWM, a sink
        /// with optional current and a level, as in PWM:LS:H; that level is not captured.
        /// </summary>
        private readonly IDictionary<IOPinUsedType, Regex> _outputRegexColl =
            new Dictionary<IOPinUsedType, Regex>
            {
                { (IOPinUsedType.GpioInput | IOPinUsedType.GpioOutput), new Regex(@"^(?<input>(P:W|P:S|F)):(?<output>(OD|CMOS))(:(?<sink>(CS|CD|LS|D|N))(_(?<current>(33|50|83|100)))?)?:(?<init>[LH]):(?<busy>(BL|BH))?$", ConstRegexOptions) },
                { IOPinUsedType.PWM, new Regex(@"^PWM:(?<sink>(CS|CD|LS|D|N))(_(?<current>(33|50|83|100)))?:[LH]$", ConstRegexOptions) }
            };

        /// <summary>
        /// Maps a sink code to its CONNECT value: D and CD map to an arbitrary connection, and the
        /// other codes map to none.
        /// </summary>
        private readonly IDictionary<string, IOArgumentType> _connectDict =
            new Dictionary<string, IOArgumentType> 
                {
                    { "N" , IOArgumentType.ConnectCmosNone },
                    { "D" , IOArgumentType.ConnectCmosArbitrary },
                    { "CD", IOArgumentType.ConnectCmosArbitrary },
                    { "CS", IOArgumentType.ConnectCmosNone },
                    { "LS", IOArgumentType.ConnectCmosNone }
                };

        /// <summary>
        /// Translates captured group text into argument values. Sink codes map here to a
        /// CURRENT_TYPE, which is separate from their CONNECT value in _connectDict. An unmatched
        /// optional group yields empty text, which is not a key, and callers rely on this to skip
        /// absent parts.
        /// </summary>
        private readonly IDictionary<string, IOArgumentType> _dict =
            new Dictionary<string, IOArgumentType>
            {
                { "100", IOArgumentType.S100 },
                { "83" , IOArgumentType.S83 },
                { "50" , IOArgumentType.S50 },
                { "33" , IOArgumentType.S33 },
                { "CS" , IOArgumentType.CurrentCmosArbitrary },
                { "CD" , IOArgumentType.CurrentCmosArbitrary },
                { "LS" , IOArgumentType.CurrentCmosActive },
                { "D"  , IOArgumentType.CurrentCmosNone },
                { "N"  , IOArgumentType.CurrentCmosNone },
                { "H"  , IOArgumentType.HIGH },
                { "L"  , IOArgumentType.LOW },
                { "BH" , IOArgumentType.HIGH },
                { "BL" , IOArgumentType.LOW },
                { "P:W", IOArgumentType.WEAK },
                { "P:S", IOArgumentType.STRONG },
                { "F"  , IOArgumentType.FLOAT },
                { "CMOS", IOArgumentType.CMOS },
                { "OD" , IOArgumentType.OPEN_DRAIN }
            };

        public IoPinSectionNY9TVisitor(QCodeCodeVisitor visitor) : base(visitor)
        { }

        private void VisitTouchStatement()
        {
            // On NU16F208BH, Port0 pin 0 is marked as a touch pin before the Touch count is
            // applied.
            if (Visitor.ParseInfo.CurrentChip.ChipType == MaskRomId.NU16F208BH)
            {
                Visitor.IoPinManager.SetPin(new IoPin(MicronPort.Port0, 0), IOPinUsedType.Touch, false);
            }

            CodeVariableAssignStatement touchStmt;
            // Touch gives how many touch-capable pins to use. A value that is not an integer, or
            // lies outside 0 to the number of capable pins, reports InvalidValue and marks no
            // pins. A value that is not a snippet expression is ignored.
            if (FindStatement(CurrentSection, "^Touch$", out touchStmt))
            {
                var initVal = touchStmt.InitExpression;
                if (initVal is CodeSnippetExpression)
                {
                    string value = (initVal as CodeSnippetExpression).Value;
                    var touchPins = Visitor.IoPinManager.GetPinsByCapability(IOPinUsedType.Touch);

                    bool isError = false;
                    int nums;
                    if (int.TryParse(value, out nums))
                    {
                        if (nums < 0 || nums > touchPins.Count)
                        {
                            nums = touchPins.Count;
                            isError = true;
                        }
                    }
                    else
                    {
                        isError = true;
                    }

                    if (isError)
                    {
                        this.Error(ErrorId.InvalidValue, initVal);
                        return;
                    }

                    // Marks the first nums capable pins in list order. With 3 capable pins and
                    // Touch = 2, the first two are marked and the third is left unchanged here.
                    for (int i = 0; i < nums; i++)
                    {
                        Visitor.IoPinManager.SetPin(touchPins[i], IOPinUsedType.Touch, false);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the i-th Input_Mode element to the i-th pin returned for the combined GPIO input
        /// and output usage. Elements beyond the pin count are reported, and an element that
        /// matches no pattern adds nothing.
        /// </summary>
        protected override void VisitInputMode()
        {
            CodeVariableAssignStatement outputModeStmt;
            if (FindStatement(CurrentSection, "^Input_Mode$", out outputModeStmt))
            {
                var initVal = outputModeStmt.InitExpression;
                if (initVal is CodeIOModeArrayInitializersExpression)
                {
                    IList<IoPin> pins = Visitor.IoPinManager.GetPins((IOPinUsedType.GpioInput | IOPinUsedType.GpioOutput) | IOPinUsedType.GpioInput);
                    var inputModeExpressions = ((initVal as CodeIOModeArrayInitializersExpression) as CodeArrayInitializerExpression).Initializers;
                    for (int i = 0; i < inputModeExpressions.Count; i++)
                    {
                        CodeExpression inputMode = inputModeExpressions[i];
                        if (i >= pins.Count)
                        {
                            ERROR_INTPUT_EXCEED_LIMIT(inputMode);
                            continue;
                        }

                        Dictionary<string, object> pinMask = GetPinArguments(pins[i]);

                        // 尝试匹配
                        foreach (var regexTypePair in _inputRegexColl)
                        {
                            // The text is upper-cased before matching even though the options
                            // ignore case. This keeps the captured groups upper-case, so they
                            // match the dictionary keys, which the default comparer compares
                            // case-sensitively.
                            var currMatch = regexTypePair.Key.Match(inputMode.ToString().ToUpper());
                            if (currMatch.Success)
                            {
                                // P:W and P:S
                                if (regexTypePair.Value == IOArgumentType.WEAK ||
                                    regexTypePair.Value == IOArgumentType.STRONG)
                                {
                                    // A pulled input is stored as PULL_HIGH with its strength in
                                    // RESISTOR; a float input stores FLOAT directly. These keys
                                    // must be absent from the pin's dictionary, because
                                    // Dictionary.Add throws on a duplicate key.
                                    pinMask.Add(IoDirectTokens.INPUT, IOArgumentType.PULL_HIGH);
                                    pinMask.Add(IoDirectTokens.RESISTOR, regexTypePair.Value);
                                }
                                else
                                {
                                    pinMask.Add(IoDirectTokens.INPUT, regexTypePair.Value);
                                }

                                // Type
                                pinMask.Add(IoDirectTokens.OUTPUT, this._dict[currMatch.Result("${type}")]);

                                // Sink                    
                                string cmosSink = currMatch.Result("${sink}");
                                // The sink code sets both CONNECT and CURRENT_TYPE. For
                                // P:W:CMOS:LS_50 these become ConnectCmosNone and
                                // CurrentCmosActive, and CURRENT becomes S50.
                                if (_connectDict.ContainsKey(cmosSink))
                                {
                                    pinMask.Add(IoDirectTokens.CONNECT, _connectDict[cmosSink]);
                                }

                                if (_dict.ContainsKey(cmosSink))
                                {
                                    pinMask.Add(IoDirectTokens.CURRENT_TYPE, _dict[cmosSink]);
                                }

                                // Current
                                string currValue = currMatch.Result("${current}");
                                // Without a current suffix the group is empty, so CURRENT is left
                                // unset. In either case the loop stops at the first matching
                                // pattern.
                                if (!_dict.ContainsKey(currValue))
                                {
                                    break;
                                }
                                pinMask.Add(IoDirectTokens.CURRENT, _dict[currValue]);

                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the i-th Output_Mode element to the i-th pin that has no usage yet and passes
        /// each match to the in/out or PWM handler. Extra elements are reported, and an element
        /// that matches no pattern leaves its pin unchanged in this loop.
        /// </summary>
        protected override void VisitOutputMode()
        {
            CodeVariableAssignStatement outputModeStmt;
            
            if (FindStatement(CurrentSection, "^Output_Mode$", out outputModeStmt))
            {
                var initVal = outputModeStmt.InitExpression;
                if (initVal is CodeIOModeArrayInitializersExpression)
                {
                    var sPins = Visitor.IoPinManager.GetPins(IOPinUsedType.None);
                    // 设置 IO 模式
                    var outputModeExpressions = ((initVal as CodeIOModeArrayInitializersExpression) as CodeArrayInitializerExpression).Initializers;
                    int columns = outputModeExpressions.Count;
                    for (int i = 0; i < columns; i++)
                    {
                        CodeExpression outputMode = outputModeExpressions[i];
                        if (i >= sPins.Count)
                        {
                            this.ERROR_OUTPUT_MODE_USAGE_EXCEED_LIMIT(outputMode);
                            continue;
                        }

                        foreach (var regexUsagePair in _outputRegexColl)
                        {
                            var currMatch = regexUsagePair.Value.Match(outputMode.ToString().ToUpper());
                            var currPin = sPins[i];
                            if (currMatch.Success)
                            {
                                if (regexUsagePair.Key == (IOPinUsedType.GpioInput | IOPinUsedType.GpioOutput))
                                {
                                    VisitOutputArg_InOut(currMatch, currPin, outputMode);
                                    break;
                                }
                                else if (regexUsagePair.Key == IOPinUsedType.PWM)
                                {
                                    VisitOutputArg_PWM(currMatch, currPin, outputMode);
                                    break;
                                }
                            }
                        }
                    }

                    // Free pins left without an Output_Mode element default to PWM. With 4 free
                    // pins and 2 elements, the pins at index 2 and 3 become PWM.
                    for (int i = columns; i < sPins.Count; i++)
                    {
                        Visitor.IoPinManager.SetPin(sPins[i], IOPinUsedType.PWM, false);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the pin's arguments from an in/out match, then records its usage, which works out
        /// to the combined input and output flags.
        /// </summary>
        private void VisitOutputArg_InOut(Match match, IoPin pin, CodeExpression ioSubExpr)
        {
            Dictionary<string, object> args = GetPinArguments(pin);
            var inputMode = _dict[match.Result("${input}")];

            // 不同模式设置：P:W（P:S）或者 F
            if (inputMode == IOArgumentType.WEAK || inputMode == IOArgumentType.STRONG)
            {
                args.Add(IoDirectTokens.INPUT, IOArgumentType.PULL_HIGH);
                args.Add(IoDirectTokens.RESISTOR, inputMode);
            }
            else
            {
                args.Add(IoDirectTokens.INPUT, inputMode);
            }

            // 不同类型：OD 或者 CMOS
            args.Add(IoDirectTokens.OUTPUT, _dict[match.Result("${output}")]);

            // INITIAL and BUSY are assigned through the indexer, so they overwrite earlier values,
            // while the other keys use Add. For P:S:CMOS:CD_100:H:BL this gives INITIAL HIGH and
            // BUSY LOW; with F:OD:L: the busy group is empty and BUSY is not set.
            string initValue = match.Result("${init}");
            if (_dict.ContainsKey(initValue))
            {
                args[IoDirectTokens.INITIAL] = _dict[initValue];
            }

            string busyValue = match.Result("${busy}");
            if (_dict.ContainsKey(busyValue))
            {
                args[IoDirectTokens.BUSY] = _dict[busyValue];
            }

            // CMOS 输出模块配置
            string cmosSink = match.Result("${sink}");
            // Sink and current are optional in this pattern, so each is stored only when present.
            // For example, CD_100 yields ConnectCmosArbitrary, CurrentCmosArbitrary and S100.
            if (_connectDict.ContainsKey(cmosSink))
            {
                args.Add(IoDirectTokens.CONNECT, _connectDict[cmosSink]);
            }
            if (_dict.ContainsKey(cmosSink))
            {
                args.Add(IoDirectTokens.CURRENT_TYPE, _dict[cmosSink]);
            }

            // Current
            string currValue = match.Result("${current}");
            if (_dict.ContainsKey(currValue))
            {
                args.Add(IoDirectTokens.CURRENT, _dict[currValue]);
            }

            Visitor.IoPinManager.SetPin(pin, (IOPinUsedType.GpioInput | IOPinUsedType.GpioOutput) | IOPinUsedType.GpioOutput, false);
        }

        /// <summary>
        /// Fills the pin's arguments from a PWM match, records PWM usage, then checks chip limits.
        /// The errors are reported after the usage is recorded, so a rejected pin still counts as
        /// PWM.
        /// </summary>
        private void VisitOutputArg_PWM(Match match, IoPin pin, CodeExpression ioSubExpr)
        {
            Dictionary<string, object> dict;
            // Here the arguments come from PinManager.GetPin rather than GetPinArguments.
            PinManager.GetPin(pin, out dict);

            // CMOS 输出模块配置
            string cmosSink = match.Result("${sink}");
            if (_connectDict.ContainsKey(cmosSink))
            {
                dict.Add(IoDirectTokens.CONNECT, _connectDict[cmosSink]);
            }
            if (_dict.ContainsKey(cmosSink))
            {
                dict.Add(IoDirectTokens.CURRENT_TYPE, _dict[cmosSink]);
            }

            // Current
            string currValue = match.Result("${current}");
            if (_dict.ContainsKey(currValue))
            {
                dict.Add(IoDirectTokens.CURRENT, _dict[currValue]);
            }

            Visitor.IoPinManager.SetPin(pin, IOPinUsedType.PWM, false);

            // Nu16F208BH
            if ((cmosSink == "CD") && (ParseInfo.CurrentChip.ChipType != MaskRomId.NU16F208BH))
            {
                this.ERROR_INVALID_VALUE(ioSubExpr, "Output_Mode");
            }

            // Nu16F208BH.B 256 模式
            if ((ParseInfo.CurrentChip.ChipType == MaskRomId.NU16F208BH) &&
                (ParseInfo.Options.PWMFrameRate == PwmFrameRate.B256))
            {
                if (pin.Port != MicronPort.Port4)
                {
                    this.ERROR_INVALID_VALUE(ioSubExpr, "Output_Mode");
                }
                if (Visitor.IoPinManager.GetPins(IOPinUsedType.PWM).Count > 1)
                {
                    this.ERROR_INVALID_VALUE(ioSubExpr, "Output_Mode");
                }
            }
        }

        /// <summary>
        /// Touch pins are marked first, so the later passes see their touch usage when they query
        /// pins by usage. Input modes are parsed before output modes.
        /// </summary>
        protected override void VisitMethod()
        {
            VisitTouchStatement();
            VisitDirect();
            VisitInputMode();
            VisitOutputMode();
        }
    }
}
