/*
 * Reads the statements of an I/O section and records per-pin settings in PinManager. VisitMethod
 * routes each assignment by its name: Matrix goes to the base handler, Input_Resistor goes to
 * VisitResistor, and any other name is treated as a pin. For a pin, VisitArgumentStatement parses
 * its array of "Key : value" options through six regex matchers. Parsed options are written into
 * the dictionary that PinManager.GetPin hands out for the pin. Resistor strength is stored per pin
 * in that same dictionary. After all statements are read, SetDefaultArguments fills every option
 * key that is still missing.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.Util;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors
{
    class IxbeZoIOSectionVisitor : IOSectionVisitor
    {
        public IxbeZoIOSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        /// <summary>
        /// Handles one pin definition such as "Name = [Direction: Input, ...]". It checks the value
        /// shape, the pin name, pin existence, any prior definition and current use, in that order.
        /// It returns at the first failure before any option is stored, so a rejected statement
        /// leaves the pin untouched.
        /// </summary>
        void VisitArgumentStatement(CodeVariableAssignStatement stmt)
        {
            CodeArrayInitializerExpression ioExpr = stmt.InitExpression as CodeArrayInitializerExpression;
            // A scalar value is not an option list, so it is rejected before the name is looked
            // at.
            if (ioExpr == null)
            {
                this.ERROR_INVALID_EXPRESSION(stmt);
                return;
            }

            IoPin pin;
            // Every name other than Matrix or Input_Resistor reaches this method, so a name that
            // IoPin cannot parse is reported as an unknown option.
            if (!IoPin.Create(stmt.Name, out pin))
            {
                ERROR_UNKNOWN_OPTION_NAME(stmt);
                return;
            }

            IOPinUsedType pinType;
            Dictionary<string, object> ioArgs;
            // The matchers below store parsed options only into ioArgs. The returned use type is
            // checked separately.
            pinType = PinManager.GetPin(pin, out ioArgs);
            // A null dictionary means the name parsed but PinManager holds no entry for that pin.
            if (ioArgs == null)
            {
                ERROR_PIN_NOT_EXIST(stmt, pin);
                return;
            }
            // Any existing entry other than a resistor setting means the pin was already configured,
            // so a second definition is rejected and leaves the first one intact.
            if (ioArgs.Count > (ioArgs.ContainsKey(IoDirectTokens.RESISTOR) ? 1 : 0))
            {
                ERROR_PIN_HAS_DEFINE(stmt, pin);
                return;
            }
            // This check runs after the definition check, so a pin that is both defined and in use
            // gets only the has-define error.
            if (pinType != IOPinUsedType.None)
            {
                ERROR_PIN_HAS_USED(stmt, pin);
                return;
            }

            // Options are applied in source order, so a repeated key overwrites its earlier value
            // in ioArgs.
            foreach (CodeExpression subExpr in ioExpr.Initializers)
            {
                // The && chain stops at the first matcher whose pattern fits, so each element is
                // handled by exactly one method. A matcher returns true even when its value is
                // bad, so a bad value yields only an invalid-value error and not an unknown-option
                // error as well.
                if (
                    !DIRECTION(subExpr, pin)
                    && !INPUT(subExpr, ioArgs)
                    && !TRIGGER(subExpr, ioArgs)
                    && !CURRENT_TYPE(subExpr, ioArgs)
                    && !INITIAL(subExpr, ioArgs)
                    && !BUSY(subExpr, ioArgs)
                    )
                {
                    // Reached only when no keyword matched, for example "Speed: 3".
                    ERROR_UNKNOWN_OPTION_NAME(subExpr);
                }
            }

        }

        /// <summary>
        /// Handles "Direction : X". Input marks the pin as GpioInput in PinManager. Output is
        /// accepted but changes neither the use type nor the option dictionary. Any other value is
        /// reported.
        /// </summary>
        bool DIRECTION(CodeExpression expr, IoPin pin)
        {
            // This is an anchored, case-insensitive match over the expression text. The group
            // takes everything after the colon and its spaces, so "direction : Output" gives
            // "Output".
            Match match = Regex.Match(expr.ToString(), @"^Direction\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                string value = match.Result("${value}");
                if (IsMatch(value, "Input"))
                {
                    PinManager.SetPin(pin, IOPinUsedType.GpioInput, false);
                }
                else if (!IsMatch(value, "Output"))
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.DIRECTION);
                }
            }
            return match.Success;
        }

        /// <summary>
        /// Handles "InputType : X". It lower-cases X and stores the IOArgumentType that
        /// EnumEx.GetValueFromDescription returns, under IoDirectTokens.INPUT.
        /// </summary>
        bool INPUT(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), @"^InputType\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                // Any exception from the lookup is caught and reported as an invalid value. The
                // method still returns true, so the caller adds no unknown-option error.
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.INPUT] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.INPUT);
                }
            }
            return match.Success;
        }

        /// <summary>
        /// Same flow as INPUT, for the Trigger keyword, stored under IoDirectTokens.TRIGGER.
        /// </summary>
        bool TRIGGER(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), @"^Trigger\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.TRIGGER] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.TRIGGER);
                }
            }
            return match.Success;
        }

        /// <summary>
        /// The keyword matched is Current, but the value is stored under
        /// IoDirectTokens.CURRENT_TYPE.
        /// </summary>
        bool CURRENT_TYPE(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), @"^Current\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.CURRENT_TYPE] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.CURRENT_TYPE);
                }
            }
            return match.Success;
        }

        /// <summary>
        /// Same flow, for the Initial keyword, stored under IoDirectTokens.INITIAL.
        /// </summary>
        bool INITIAL(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), @"^Initial\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.INITIAL] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.INITIAL);
                }
            }
            return match.Success;
        }

        /// <summary>
        /// Same flow, for the Busy keyword, stored under IoDirectTokens.BUSY.
        /// </summary>
        bool BUSY(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), @"^Busy\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.BUSY] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.BUSY);
                }
            }
            return match.Success;
        }

        /// <summary>
        /// Handles Input_Resistor, whose value is a list of [pin, strength] pairs. Each strength is
        /// written into that pin's dictionary under IoDirectTokens.RESISTOR. A bad entry is
        /// reported and skipped, and the remaining entries are still processed.
        /// </summary>
        void VisitResistor(CodeVariableAssignStatement stmt)
        {
            CodeArrayInitializerExpression valueArrays = stmt.InitExpression as CodeArrayInitializerExpression;
            if (valueArrays == null)
            {
                // Without an outer array, no pin gets a resistor setting.
                this.ERROR_INVALID_VALUE(stmt);
                return;
            }

            // Declared once and reassigned by each GetPin call inside the loop.
            Dictionary<string, object> pinInfo;

            for (var i = 0; i < valueArrays.Initializers.Count; i++)
            {
                // Each inner entry must be an array of at least two elements. Any other
                // shape is reported as an invalid value.
                CodeArrayInitializerExpression valueArray = valueArrays.Initializers[i] as CodeArrayInitializerExpression;
                if (valueArray == null || valueArray.Initializers.Count < 2)
                {
                    this.ERROR_INVALID_VALUE(valueArrays.Initializers[i], stmt.Name);
                    continue;
                }
                // Only the first two elements are read, and any extra ones are ignored. Only the
                // strength text is lower-cased before IsMatch compares it.
                string pinName = valueArray.Initializers[0].ToString();
                string pinValue = valueArray.Initializers[1].ToString().ToLower();                
                IoPin pin;
                if (!IoPin.Create(pinName, out pin))
                {
                    this.ERROR_INVALID_VALUE(valueArray, stmt.Name);
                    continue;
                }

                // The use type is discarded, so a resistor may be set on a pin whatever its use.
                // It may also be set before or after the pin's own definition, because
                // VisitArgumentStatement ignores the RESISTOR key when checking for a prior
                // definition.
                PinManager.GetPin(pin, out pinInfo);
                if (pinInfo == null)
                {
                    this.ERROR_PIN_NOT_EXIST(valueArray, pin);
                    continue;
                }

                // Example: [X, Weak] becomes "weak" and stores WEAK. [X, foo] stores STRONG and
                // also reports an invalid value, so an unrecognised strength still leaves a value
                // in place.
                if (IsMatch(pinValue, "weak"))
                {
                    pinInfo[IoDirectTokens.RESISTOR] = IOArgumentType.WEAK;
                }
                else
                {
                    pinInfo[IoDirectTokens.RESISTOR] = IOArgumentType.STRONG;
                    if (!IsMatch(pinValue, "strong"))
                    {
                        this.ERROR_INVALID_VALUE(valueArray, stmt.Name);
                    }
                }


            }
        }



        /// <summary>
        /// Runs after all statements, so it fills only keys that no statement set. It covers every
        /// pin in PinManager.IoPins, including pins never mentioned. It uses info without a null
        /// check, so each listed pin must have a dictionary. RESISTOR gets no default here.
        /// </summary>
        void SetDefaultArguments()
        {
            foreach (var pin in PinManager.IoPins)
            {
                Dictionary<string, object> info;
                PinManager.GetPin(pin, out info);
                // Defaults are CMOS for InputType and _4mA for Current, with EMPTY for Trigger,
                // Initial and Busy.
                if (!info.ContainsKey(IoDirectTokens.INPUT))
                    info[IoDirectTokens.INPUT] = IOArgumentType.CMOS;

                if (!info.ContainsKey(IoDirectTokens.TRIGGER))
                    info[IoDirectTokens.TRIGGER] = IOArgumentType.EMPTY;

                if (!info.ContainsKey(IoDirectTokens.CURRENT_TYPE))
                    info[IoDirectTokens.CURRENT_TYPE] = IOArgumentType._4mA;

                if (!info.ContainsKey(IoDirectTokens.INITIAL))
                    info[IoDirectTokens.INITIAL] = IOArgumentType.EMPTY;

                if (!info.ContainsKey(IoDirectTokens.BUSY))
                    info[IoDirectTokens.BUSY] = IOArgumentType.EMPTY;
            }
        }

        /// <summary>
        /// Statements are handled in source order, so when a pin is defined twice, the second
        /// definition is the one rejected. Errors never stop the loop.
        /// </summary>
        protected override void VisitMethod()
        {
            foreach (var stmt in CurrentSection.Statements)
            {
                var assignStmt = stmt as CodeVariableAssignStatement;
                if (assignStmt != null)
                {
                    if (IsMatch(assignStmt.Name, "Matrix"))
                    {
                        Matrix(assignStmt);
                    }
                    else if (IsMatch(assignStmt.Name, "Input_Resistor"))
                    {
                        this.VisitResistor(assignStmt);
                    }
                    else
                    {
                        VisitArgumentStatement(assignStmt);
                    }
                }
                else
                {
                    // Anything other than an assignment is reported and skipped.
                    ERROR_INVALID_EXPRESSION(stmt);
                }
            }
            // Defaults are applied even when errors were reported above.
            this.SetDefaultArguments();

        }
    }
}
