/*
 * Converts the IO pin section of parsed QCode into pin settings for two chip families, with one
 * visitor class per family, both deriving from IoPinSectionVisitor. Each class's VisitMethod runs
 * a fixed sequence: GND usage, the Matrix statement, direct settings, the input pull-high
 * resistor, then the Input_Mode and Output_Mode lists. The Matrix, resistor and mode steps each
 * look up one named assignment in CurrentSection with FindStatement and do nothing if it is
 * absent. Matrix handling reserves pins in PinManager as key-matrix inputs and outputs. The mode
 * lists write parsed tokens into the per-pin argument map returned by GetPinArguments, pairing
 * list entry i with the i-th pin that GetPins(IOPinUsedType.None) returns, and report bad values
 * through the inherited error helpers.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.CodeDom;
using System.Collections;

namespace Quaneno.QCode.Parser.Visitors
{
    /// <summary>
    /// IoPinSection Visitor for Quaneno5.
    /// </summary>
    class IoPinSectionNY5Visitor : IoPinSectionVisitor
    {
        #region NY5 constants

        /// <summary>
        /// NY5 input arguments of parenthesized list.
        /// </summary>
        readonly IDictionary<IOArgumentType, Regex> _inputRegexs = new Dictionary<IOArgumentType, Regex> {
            { IOArgumentType.PULL_HIGH, new Regex(@"^P$",          RegexOptions.Compiled | RegexOptions.IgnoreCase) },
            { IOArgumentType.FALL, new Regex(@"^F:(?<state>(LT|HT))$",  RegexOptions.Compiled | RegexOptions.IgnoreCase) },
            { IOArgumentType.PULL_CHK, new Regex(@"^I/O:P:(?<current>(N|LS)):(?<state>(L|H))$", RegexOptions.Compiled | RegexOptions.IgnoreCase) },
            { IOArgumentType.OD_CHK,   new Regex(@"^I/O:OD:(?<current>(N|LS)):(?<state>(L|H))$", RegexOptions.Compiled | RegexOptions.IgnoreCase) }
        };

        /// <summary>
        /// NY5 output arguments of parenthesized list.
        /// </summary>
        readonly IDictionary<IOArgumentType, Regex> _outputRegexs = new Dictionary<IOArgumentType, Regex>
        {
            { IOArgumentType.NORMAL, new Regex(@"^N:(?<state>[LH]):(?<busy>(BH|BL))$", RegexOptions.Compiled | RegexOptions.IgnoreCase) },
            { IOArgumentType.LEVEL_SHIFT, new Regex(@"^LS:(?<state>[LH]):(?<busy>(BH|BL))$", RegexOptions.Compiled | RegexOptions.IgnoreCase) }
        };

        /// <summary>
        /// initial value mapper.
        /// </summary>
        readonly IDictionary<string, IOArgumentType> _dict = new Dictionary<string, IOArgumentType> { 
            { "LS", IOArgumentType.LEVEL_SHIFT }, 
            { "H",  IOArgumentType.HIGH },
            { "L",  IOArgumentType.LOW },
            { "BH", IOArgumentType.BUSY_H },
            { "BL", IOArgumentType.BUSY_L },
            { "LT", IOArgumentType.FIXED_LT },
            { "HT", IOArgumentType.FIXED_HT }
        };
        #endregion

        /// <summary>
        /// Passes the enclosing QCode visitor to the base class; the NY5 pattern tables and token
        /// map above are instance fields built for each visitor.
        /// </summary>
        public IoPinSectionNY5Visitor(QCodeCodeVisitor visitor) : base(visitor)
        {
        }

        /// <summary>
        /// Turns the Matrix tag into a DeviceManager compatible format.
        /// </summary>
        /// <exception cref="Quaneno.QCode.Parser.ParserException">
        /// Matrix tag values exceed limit.
        /// </exception>
        private void VisitMatrix()
        {
            CodeVariableAssignStatement cvas;
            // Only a statement named exactly Matrix runs this step, and its value must be a binary
            // operator expression whose two operands give the input and output counts; any other
            // expression kind ends the step without an error.
            if (FindStatement(CurrentSection, @"^Matrix$", out cvas))
            {
                CodeBinaryOperatorExpression cboe = cvas.InitExpression as CodeBinaryOperatorExpression;
                if (cboe != null)
                {
                    var valueLeft = cboe.Left;
                    var valueRight = cboe.Right;
                    // Each operand's primitive value is unboxed as a double and truncated to int,
                    // so a literal stored as 3.0 becomes 3 and 2.9 becomes 2.
                    int left = (int)(double)(valueLeft as CodePrimitiveExpression).Value;
                    int right = (int)(double)(valueRight as CodePrimitiveExpression).Value;

                    // The pins reported for IOPinUsedType.None set the capacity limit checked
                    // below and form the candidate list that the per-chip allocators draw from.
                    var allOutPins = PinManager.GetPins(IOPinUsedType.None);

                    // Each count must be at least 1; the failing operand itself is reported, and
                    // the step stops before any pin is touched.
                    if (left < 1)
                    {
                        //The left pin(s) will used as an INPUT port must >= 1 
                        Error_INVALID_MATRIX_VALUE(valueLeft);
                        return;
                    }
                    if (right < 1)
                    {
                        //The right pin(s) will used as an OUTPUT port must >= 1 
                        Error_INVALID_MATRIX_VALUE(valueRight);
                        return;
                    }
                    // With both counts at least 1, the product falls short of the sum whenever
                    // either count is 1: 1 x 5 gives 5 < 6 and is rejected, while 2 x 2 gives 4 =
                    // 4 and passes. In effect, both counts must be at least 2.
                    if (left * right < left + right)
                    {
                        //It is impossible that the total number of input and output are smaller than TOTAL.
                        Error_INVALID_MATRIX_VALUE(cboe);
                        return;
                    }
                    // Compares the requested pins with the available ones plus GND. For example,
                    // with 10 pins and a GND of 1, 6 + 5 = 11 passes, but 6 + 6 = 12 is reported.
                    if (left + right > allOutPins.Count + GND)
                    {
                        //Total number of input and output must less or equal than available pins.
                        Error_INVALID_MATRIX_VALUE(cboe);
                    }
                    // The allocator is chosen by PinManager.PinCount: 8 and 15 each have their own
                    // routine, and every other count uses the 16-pin one. A false result from any
                    // of them is reported against the whole Matrix expression.
                    if (PinManager.PinCount == 8)
                    {
                        if (!VisitMatrix_8Pin(allOutPins, left, right))
                        {
                            Error_INVALID_MATRIX_VALUE(cboe);
                            return;
                        }
                    }
                    else if (PinManager.PinCount == 15)
                    {
                        if (!VisitMatrix_15Pin(allOutPins, left, right))
                        {
                            Error_INVALID_MATRIX_VALUE(cboe);
                            return;
                        }
                    }
                    else
                    {
                        if (!VisitMatrix_16Pin(allOutPins, left, right))
                        {
                            Error_INVALID_MATRIX_VALUE(cboe);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the Input Pull High tag into a DeviceManager compatible format.
        /// </summary>
        /// <exception cref="Quaneno.QCode.Parser.ParserException">
        /// Invalid values. 
        /// </exception>
        private void VisitInputPullHighR()
        {
            CodeVariableAssignStatement cvas;
            // Input_Pull_High_R accepts W or S, compared ignoring case, which set
            // PinManager.InputResistor to WEAK or STRONG. Other snippet text is reported, and a
            // value that is not a snippet expression is skipped without an error.
            if (FindStatement(CurrentSection, @"^Input_Pull_High_R$", out cvas))
            {
                CodeSnippetExpression cse = cvas.InitExpression as CodeSnippetExpression;
                if (cse != null)
                {
                    if (string.Compare(cse.Value, @"W", true) == 0)
                    {
                        PinManager.InputResistor = IOArgumentType.WEAK;
                    }
                    else if (string.Compare(cse.Value, @"S", true) == 0)
                    {
                        PinManager.InputResistor = IOArgumentType.STRONG;
                    }
                    else
                    {
                        ERROR_INVALID_VALUE(cse, @"Input_Pull_High_R");
                    }
                }
            }
        }

        /// <summary>
        /// Visits the matrix15 pin.
        /// </summary>
        /// <param name="pins">The pins.</param>
        /// <param name="input">The input.</param>
        /// <param name="output">The output.</param>
        /// <returns></returns>
        private bool VisitMatrix_15Pin(IList<IoPin> pins, int input, int output)
        {
            // We have to define the PIN AVAILABLE of GND
            output -= GND;

            // Walks the pins in list order after GND has been taken off the output count. Pins on
            // PORT_0 or PORT_1 can only become inputs and all other pins can only become outputs,
            // so a pin whose role is already filled is passed over.
            foreach (var pin in pins)
            {
                // Checked at the top of each pass so that allocation stops as soon as both counts
                // are met, leaving the remaining pins unmarked.
                if (input == 0 && output == 0)
                {
                    return true;
                }
                MicronPort port = pin.Port;
                if (port == MicronPort.PORT_0 || port == MicronPort.PORT_1)
                {
                    if (input > 0)
                    {
                        // Each chosen pin is marked both as a matrix line and as RESERVE in
                        // PinManager and appended to the matching matrix list, so MatrixInputs and
                        // MatrixOutputs keep the order of the pin list.
                        PinManager.SetPin(pin, IOPinUsedType.KeyMatrixInput | IOPinUsedType.RESERVE);
                        PinManager.MatrixInputs.Add(pin);
                        input--;
                    }
                }
                else if (output > 0)
                {
                    PinManager.SetPin(pin, IOPinUsedType.KeyMatrixOutput | IOPinUsedType.RESERVE);
                    PinManager.MatrixOutputs.Add(pin);
                    output--;
                }

            }

            // Reaching this point means the pins ran out before the early return. Any count left
            // over yields false, and so does an output count pushed below zero by subtracting GND;
            // pins already marked stay marked. Example: input 2, output 3 and GND 1 leave output
            // at 2, and with only one pin outside ports 0 and 1, output ends at 1 and the call
            // fails.
            if (output != 0)
            {
                //If output does NOT equal to 0, there must be error occurred.
                return false;
            }
            return input == 0;
        }

        /// <summary>
        /// Visits the IoPin Input Mode Statement.
        /// </summary>
        /// <exception cref="Quaneno.QCode.Parser.ParserException">
        /// Input error. Please refer to each error code.
        /// </exception>
        protected override void VisitInputMode()
        {
            CodeVariableAssignStatement cvas;
            if (FindStatement(CurrentSection, @"^Input_Mode$", out cvas))
            {
                CodeIOModeArrayInitializersExpression inputs = cvas.InitExpression as CodeIOModeArrayInitializersExpression;
                if (inputs != null)
                {
                    var inputCollection = inputs.Initializers;

                    // Get all available pins which can be defined in "Input_Mode" statement
                    var avaiLablePins = PinManager.GetPins(IOPinUsedType.None);

                    for (int i = 0; i < inputCollection.Count; i++)
                    {
                        var item = inputCollection[i];
                        // Entry i of the Input_Mode list configures the i-th available pin. Each
                        // entry past the end of the pin list raises the exceed-limit error, and
                        // the loop keeps going so that every extra entry is reported.
                        if (i >= avaiLablePins.Count)
                        {
                            ERROR_INTPUT_EXCEED_LIMIT(item);
                        }
                        else
                        {
                            #region Parse pins' input mode
                            // attribs is this pin's argument map. The input patterns are anchored
                            // and begin with distinct prefixes (P, F:, I/O:P:, I/O:OD:), so at
                            // most one can match and the dictionary's enumeration order does not
                            // change the outcome.
                            var attribs = GetPinArguments(avaiLablePins[i]);
                            bool hasErrValue = true;
                            foreach (var regexPair in _inputRegexs)
                            {
                                var result = regexPair.Value.Match(item.ToString());
                                if (result.Success)
                                {
                                    // F:LT or F:HT stores FIXED_LT or FIXED_HT as the trigger; a
                                    // plain P matches only the first pattern and sets nothing but
                                    // the input type.
                                    if (regexPair.Key == IOArgumentType.FALL)
                                    {
                                        string trigger = result.Result("${state}");
                                        attribs[IoDirectTokens.TRIGGER] = _dict.ContainsKey(trigger) ? _dict[trigger] : IOArgumentType.EMPTY;
                                    }

                                    // For the I/O forms, the state letter gives the initial level
                                    // and the current group gives the current type. The type falls
                                    // back to NORMAL for N because N has no entry in _dict.
                                    // Example: I/O:P:LS:H gives INITIAL HIGH, CURRENT_TYPE
                                    // LEVEL_SHIFT and INPUT PULL_CHK; I/O:OD:N:L gives INITIAL LOW
                                    // and CURRENT_TYPE NORMAL.
                                    if (regexPair.Key == IOArgumentType.PULL_CHK ||
                                        regexPair.Key == IOArgumentType.OD_CHK)
                                    {
                                        string state = result.Result("${state}");
                                        attribs[IoDirectTokens.INITIAL] = _dict.ContainsKey(state) ? _dict[state] : IOArgumentType.EMPTY;
                                        string current = result.Result("${current}");
                                        attribs[IoDirectTokens.CURRENT_TYPE] = _dict.ContainsKey(current) ? _dict[current] : IOArgumentType.NORMAL;
                                    }

                                    // The capability check comes after the initial level and
                                    // current type have been written, so an OD entry on a chip
                                    // without FAST_OD_INPUT keeps those values and only its INPUT
                                    // setting differs.
                                    if (regexPair.Key == IOArgumentType.OD_CHK && !ParseInfo.CurrentChip.Supports(HardwareFunction.FAST_OD_INPUT))
                                    {
                                        attribs[IoDirectTokens.INPUT] = IOArgumentType.PULL_HIGH; // Parse as PULL if there's no FAST_OD_INPUT capability.
                                        break;
                                    }

                                    attribs[IoDirectTokens.INPUT] = regexPair.Key;
                                    hasErrValue = false;
                                    break;
                                }
                            }

                            // Runs whenever the pattern loop ended without clearing hasErrValue;
                            // the entry is reported against Input_Mode and the remaining entries
                            // are still processed.
                            if (hasErrValue)
                            {
                                ERROR_INVALID_VALUE(item, @"Input_Mode");
                            }
                            #endregion
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To turn OUTPUT_MODE statement into attributes.
        /// </summary>
        protected override void VisitOutputMode()
        {
            CodeVariableAssignStatement cvas;
            if (FindStatement(CurrentSection, @"^Output_Mode$", out cvas))
            {
                CodeIOModeArrayInitializersExpression outputs = cvas.InitExpression as CodeIOModeArrayInitializersExpression;
                if (outputs != null)
                {
                    var outputCollection = outputs.Initializers;
                    var availableOutputPins = PinManager.GetPins(IOPinUsedType.None);   // use NONE to get all pin  

                    // Output_Mode pairs entry i with the i-th pin returned by
                    // GetPins(IOPinUsedType.None), the same query Input_Mode uses; entries beyond
                    // that count each raise the output exceed-limit error.
                    for (int i = 0; i < outputCollection.Count; i++)
                    {
                        var item = outputCollection[i];
                        if (i >= availableOutputPins.Count)
                        {
                            ERROR_OUTPUT_MODE_USAGE_EXCEED_LIMIT(item);
                        }
                        else
                        {
                            var attribs = GetPinArguments(availableOutputPins[i]);
                            bool hasErrValue = true;
                            // NY5 output entries need all three parts: current type, level and
                            // busy polarity. LS:H:BL gives CURRENT_TYPE LEVEL_SHIFT, CONNECT
                            // EMPTY, INITIAL HIGH and BUSY BUSY_L. N:L:BH gives NORMAL, LOW and
                            // BUSY_H and leaves CONNECT as it was. A bare N or LS fails both
                            // patterns and is reported.
                            foreach (var regexPair in _outputRegexs)
                            {
                                var result = regexPair.Value.Match(item.ToString());
                                if (result.Success)
                                {
                                    attribs[IoDirectTokens.CURRENT_TYPE] = regexPair.Key;
                                    if (regexPair.Key == IOArgumentType.SINK || regexPair.Key == IOArgumentType.LEVEL_SHIFT)
                                    {
                                        // no param in "CS" or "LS"
                                        attribs[IoDirectTokens.CONNECT] = IOArgumentType.EMPTY;
                                    }

                                    string state = result.Result("${state}");
                                    attribs[IoDirectTokens.INITIAL] = _dict.ContainsKey(state) ? _dict[state] : IOArgumentType.EMPTY;
                                    string busy = result.Result("${busy}");
                                    attribs[IoDirectTokens.BUSY] = _dict.ContainsKey(busy) ? _dict[busy] : IOArgumentType.EMPTY;
                                    hasErrValue = false;
                                    break;
                                }
                            }

                            if (hasErrValue)
                            {
                                ERROR_INVALID_VALUE(item, @"Output_Mode");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// VisitUseGnd runs first, ahead of VisitMatrix, which reads GND in its capacity check and,
        /// on 15-pin parts, in its output count. The matrix step also runs before the mode lists,
        /// so any pins it reserves are already marked when Input_Mode and Output_Mode query
        /// GetPins(IOPinUsedType.None).
        /// </summary>
        protected override void VisitMethod()
        {
            VisitUseGnd();
            VisitMatrix();
            VisitDirect();
            VisitInputPullHighR();
            VisitInputMode();
            VisitOutputMode();
        }
    }

    /// <summary>
    /// IoPinSection Visitor for Quaneno7.
    /// </summary>
    class IoPinSectionNY7Visitor : IoPinSectionVisitor
    {
        #region VALRATRA constants
        /// <summary>
        /// VALRATRA input arguments of parenthesized list.
        /// </summary>
        readonly IDictionary<IOArgumentType, Regex> _ny7InputRegexColl = new Dictionary<IOArgumentType, Regex>
        {
            { IOArgumentType.PULL_HIGH, new Regex(@"^P:(?<state>(LT|HT))$",    RegexOptions.Compiled | RegexOptions.IgnoreCase) },
            { IOArgumentType.FALL, new Regex(@"^F:(?<state>(LT|HT))$",    RegexOptions.Compiled | RegexOptions.IgnoreCase) },
            { IOArgumentType.FAST_PULL, new Regex(@"^PF:(?<state>(LT))$", RegexOptions.Compiled | RegexOptions.IgnoreCase) }
        };

        /// <summary>
        /// VALRATRA output arguments of parenthesized list.
        /// </summary>
        readonly IDictionary<IOArgumentType, Regex> _ny7OutputRegexColl = new Dictionary<IOArgumentType, Regex>
        {
            { IOArgumentType.NORMAL,      new Regex(@"^N:(?<state>[LH])(:(?<busy>(BH|BL)))?$",  RegexOptions.Compiled | RegexOptions.IgnoreCase) },
            { IOArgumentType.LEVEL_SHIFT, new Regex(@"^LS:(?<state>[LH])(:(?<busy>(BH|BL)))?$", RegexOptions.Compiled | RegexOptions.IgnoreCase) },
            { IOArgumentType.SINK,     new Regex(@"^CS:(?<state>[LH])(:(?<busy>(BH|BL)))?$", RegexOptions.Compiled | RegexOptions.IgnoreCase) }
        };

        /// <summary>
        /// initial value mapper.
        /// </summary>
        readonly IDictionary<string, IOArgumentType> _dict = new Dictionary<string, IOArgumentType> { 
            { "H",  IOArgumentType.HIGH },
            { "L",  IOArgumentType.LOW },
            { "BH", IOArgumentType.BUSY_H },
            { "BL", IOArgumentType.BUSY_L },
            { "LT", IOArgumentType.FIXED_LT },
            { "HT", IOArgumentType.FIXED_HT }
        };
        #endregion

        /// <summary>
        /// Passes the enclosing visitor to the base. The NY7 tables differ from NY5: they allow a
        /// threshold on P, add the PF input and the CS output, make the busy part optional, and
        /// have no I/O input forms.
        /// </summary>
        public IoPinSectionNY7Visitor(QCodeCodeVisitor visitor) : base(visitor)
        {
        }

        /// <summary>
        /// Turns the Input Pull High tag into a DeviceManager compatible format.
        /// </summary>
        /// <exception cref="Quaneno.QCode.Parser.ParserException">
        /// Invalid values.
        /// </exception>
        private void VisitInputPullHighR()
        {
            CodeVariableAssignStatement cvas;
            // Same rule as the NY5 version: W or S, ignoring case, selects WEAK or STRONG; other
            // snippet text is reported, and non-snippet values are skipped.
            if (FindStatement(CurrentSection, @"^Input_Pull_High_R$", out cvas))
            {
                CodeExpression initExpression = cvas.InitExpression;
                if (initExpression != null && initExpression is CodeSnippetExpression)
                {
                    string valueStr = ((CodeSnippetExpression)initExpression).Value;
                    if (string.Compare(valueStr, @"W", true) == 0)
                    {
                        PinManager.InputResistor = IOArgumentType.WEAK;
                    }
                    else if (string.Compare(valueStr, @"S", true) == 0)
                    {
                        PinManager.InputResistor = IOArgumentType.STRONG;
                    }
                    else
                    {
                        ERROR_INVALID_VALUE(initExpression, @"Input_Pull_High_R");
                    }
                }
            }
        }

        /// <summary>
        /// Turns the NQ7 Matrix tag into a DeviceManager compatible format.
        /// </summary>
        /// <exception cref="Quaneno.QCode.Parser.ParserException">
        /// Matrix tag values exceed limit.
        /// </exception>
        private void VisitMatrix()
        {
            CodeVariableAssignStatement cvas = null;
            // Follows the NY5 matrix checks, with two differences. Exceeding the available pins
            // plus GND is reported through error code 501. There is no 15-pin branch, so any pin
            // count other than 8 goes to the 16-pin allocator.
            if (FindStatement(CurrentSection, @"^Matrix$", out cvas))
            {
                CodeExpression initExpression = cvas.InitExpression;
                if (initExpression != null && initExpression is CodeBinaryOperatorExpression)
                {
                    var valueLeft = ((CodeBinaryOperatorExpression)initExpression).Left;
                    var valueRight = ((CodeBinaryOperatorExpression)initExpression).Right;

                    int left = (int)(double)(valueLeft as CodePrimitiveExpression).Value;
                    int right = (int)(double)(valueRight as CodePrimitiveExpression).Value;

                    var allOutPins = PinManager.GetPins(IOPinUsedType.None);

                    if (left < 1)
                    {
                        //The left pin(s) will used as an INPUT port must >= 1 
                        Error_INVALID_MATRIX_VALUE(valueLeft);
                        return;
                    }
                    if (right < 1)
                    {
                        //The right pin(s) will used as an OUTPUT port must >= 1 
                        Error_INVALID_MATRIX_VALUE(valueRight);
                        return;
                    }

                    // Same shape rule as NY5: any matrix with a dimension of 1, such as 1 x 4 (4 <
                    // 5), is rejected before pins are allocated.
                    if (left * right < left + right)
                    {
                        //It is impossible that the total number of input and output are smaller than TOTAL.
                        Error_INVALID_MATRIX_VALUE(initExpression);
                        return;
                    }

                    if (left + right > allOutPins.Count + GND)
                    {
                        this.Error(501, initExpression);
                    }

                    if (PinManager.PinCount == 8)
                    {
                        if (!VisitMatrix_8Pin(allOutPins, left, right))
                        {                            
                            Error_INVALID_MATRIX_VALUE(initExpression);
                            return;
                        }
                    }
                    else
                    {                        
                        if (!VisitMatrix_16Pin(allOutPins, left, right))
                        {
                            Error_INVALID_MATRIX_VALUE(initExpression);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Visits the IoPin Input Mode Statement.
        /// </summary>
        /// <exception cref="Quaneno.QCode.Parser.ParserException">
        /// Input_Mode tag error.
        /// </exception>
        protected override void VisitInputMode()
        {
            CodeVariableAssignStatement cvas;
            if (FindStatement(CurrentSection, @"^Input_Mode$", out cvas))
            {
                CodeExpression initExpression = cvas.InitExpression;
                // Anything other than an IO mode array initializer is ignored. As in NY5, list
                // entries pair with the available pins by index, and extra entries each raise the
                // exceed-limit error.
                if (initExpression is CodeIOModeArrayInitializersExpression)
                {
                    // Get the collection from the initExpree
                    var inputCollection = ((CodeIOModeArrayInitializersExpression)(initExpression as CodeIOModeArrayInitializersExpression)).Initializers;

                    // Get all available pins which can be defined in "Input_Mode" statement
                    var avaiLablePins = PinManager.GetPins(IOPinUsedType.None);

                    for (int i = 0; i < inputCollection.Count; i++)
                    {
                        var item = inputCollection[i];
                        if (i >= avaiLablePins.Count)
                        {
                            ERROR_INTPUT_EXCEED_LIMIT(item);
                        }
                        else
                        {
                            #region Parse pins' input mode

                            var attribs = GetPinArguments(avaiLablePins[i]);
                            bool hasErrValue = true;
                            // Bare tokens are compared exactly and case-sensitively before any
                            // pattern is tried. P, F and PF set the input type and clear the
                            // trigger to EMPTY. A lowercase p falls through to the pattern loop,
                            // matches nothing there because every pattern needs a colon, and is
                            // reported.
                            if (item.ToString() == @"P")
                            {
                                attribs[IoDirectTokens.INPUT] = IOArgumentType.PULL_HIGH;
                                attribs[IoDirectTokens.TRIGGER] = IOArgumentType.EMPTY;
                                hasErrValue = false;
                            }
                            else if (item.ToString() == @"F")
                            {
                                attribs[IoDirectTokens.INPUT] = IOArgumentType.FALL;
                                attribs[IoDirectTokens.TRIGGER] = IOArgumentType.EMPTY;
                                hasErrValue = false;
                            }
                            else if (item.ToString() == @"PF")
                            {
                                attribs[IoDirectTokens.INPUT] = IOArgumentType.FAST_PULL;
                                attribs[IoDirectTokens.TRIGGER] = IOArgumentType.EMPTY;
                                hasErrValue = false;
                            }
                            else
                            {
                                // With a threshold suffix, the trigger comes from _dict: P:HT
                                // gives PULL_HIGH with FIXED_HT, and PF:LT gives FAST_PULL with
                                // FIXED_LT. PF:HT matches no pattern and is reported. The prefixes
                                // P:, F: and PF: cannot overlap, so at most one pattern matches.
                                foreach (var regexPair in _ny7InputRegexColl)
                                {
                                    var result = regexPair.Value.Match(item.ToString());
                                    if (result.Success)
                                    {
                                        attribs[IoDirectTokens.INPUT] = regexPair.Key;

                                        string state = result.Result("${state}");
                                        attribs[IoDirectTokens.TRIGGER] = _dict.ContainsKey(state) ? _dict[state] : IOArgumentType.EMPTY;
                                        hasErrValue = false;
                                        break;
                                    }
                                }
                            }

                            if (hasErrValue)
                            {
                                ERROR_INVALID_VALUE(item, @"Input_Mode");
                            }
                            #endregion
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To turn OUTPUT_MODE statement into attributes.
        /// </summary>
        protected override void VisitOutputMode()
        {
            CodeVariableAssignStatement cvas;
            if (FindStatement(CurrentSection, @"^Output_Mode$", out cvas))
            {
                CodeExpression initExpression = cvas.InitExpression;
                if (initExpression is CodeIOModeArrayInitializersExpression)
                {
                    // Get the collection from the initExpree
                    var outputCollection = ((CodeIOModeArrayInitializersExpression)(initExpression as CodeIOModeArrayInitializersExpression)).Initializers;
                    var availableOutputPins = PinManager.GetPins(IOPinUsedType.None);   // use NONE to get all pin  

                    for (int i = 0; i < outputCollection.Count; i++)
                    {
                        var item = outputCollection[i];
                        if (i >= availableOutputPins.Count)
                        {
                            ERROR_OUTPUT_MODE_USAGE_EXCEED_LIMIT(item);
                        }
                        else
                        {
                            var attribs = GetPinArguments(availableOutputPins[i]);
                            bool hasErrValue = true;

                            // Bare N, CS and LS set the current type and clear INITIAL and BUSY to
                            // EMPTY. CS and LS also clear CONNECT, while N leaves whatever CONNECT
                            // value the pin already has.
                            if (item.ToString() == @"N")
                            {
                                attribs[IoDirectTokens.CURRENT_TYPE] = IOArgumentType.NORMAL;
                                attribs[IoDirectTokens.INITIAL] = IOArgumentType.EMPTY;
                                attribs[IoDirectTokens.BUSY] = IOArgumentType.EMPTY;
                                hasErrValue = false;
                            }
                            else if (item.ToString() == @"CS")
                            {
                                attribs[IoDirectTokens.CURRENT_TYPE] = IOArgumentType.SINK;
                                attribs[IoDirectTokens.CONNECT] = IOArgumentType.EMPTY;
                                attribs[IoDirectTokens.INITIAL] = IOArgumentType.EMPTY;
                                attribs[IoDirectTokens.BUSY] = IOArgumentType.EMPTY;
                                hasErrValue = false;
                            }
                            else if (item.ToString() == @"LS")
                            {
                                attribs[IoDirectTokens.CURRENT_TYPE] = IOArgumentType.LEVEL_SHIFT;
                                attribs[IoDirectTokens.CONNECT] = IOArgumentType.EMPTY;
                                attribs[IoDirectTokens.INITIAL] = IOArgumentType.EMPTY;
                                attribs[IoDirectTokens.BUSY] = IOArgumentType.EMPTY;
                                hasErrValue = false;
                            }
                            else
                            {
                                // With a level, the busy part is optional. CS:L gives SINK,
                                // CONNECT EMPTY and INITIAL LOW; the unmatched busy group makes
                                // Result return an empty string, which is not in _dict, so BUSY
                                // becomes EMPTY. N:H:BH gives NORMAL, HIGH and BUSY_H.
                                foreach (var regexPair in _ny7OutputRegexColl)
                                {
                                    var result = regexPair.Value.Match(item.ToString());
                                    if (result.Success)
                                    {
                                        attribs[IoDirectTokens.CURRENT_TYPE] = regexPair.Key;

                                        if (regexPair.Key == IOArgumentType.SINK || regexPair.Key == IOArgumentType.LEVEL_SHIFT)
                                        {
                                            // no param in "CS" or "LS"
                                            attribs[IoDirectTokens.CONNECT] = IOArgumentType.EMPTY;
                                        }

                                        string state = result.Result("${state}");
                                        attribs[IoDirectTokens.INITIAL] = _dict.ContainsKey(state) ? _dict[state] : IOArgumentType.EMPTY;
                                        string busy = result.Result("${busy}");
                                        attribs[IoDirectTokens.BUSY] = _dict.ContainsKey(busy) ? _dict[busy] : IOArgumentType.EMPTY;
                                        hasErrValue = false;
                                        break;
                                    }
                                }
                            }

                            // Runs when neither a bare token nor any pattern matched; the entry is
                            // reported against Output_Mode and later entries are still handled.
                            if (hasErrValue)
                            {
                                ERROR_INVALID_VALUE(item, @"Output_Mode");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same step order as NY5, and for the same reasons: GND comes before the matrix, and pin
        /// reservation comes before the mode lists. The matrix, resistor and mode steps called here
        /// are the NY7 versions defined above.
        /// </summary>
        protected override void VisitMethod()
        {
            VisitUseGnd();
            VisitMatrix();
            VisitDirect();
            VisitInputPullHighR();
            VisitInputMode();
            VisitOutputMode();
        }
    }
}
