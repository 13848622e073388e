/*
 * Reads an I/O section's statements into PinManager. VisitMethod sends each assignment either to
 * the base Matrix handler, to VisitResistor for Input_Resistor, or otherwise to
 * VisitArgumentStatement. VisitArgumentStatement treats the name as a pin and parses its "Key :
 * value" options with six regex matchers into the pin's argument dictionary. Resistor strength is
 * a single PinManager.InputResistor value rather than an entry in the pin dictionaries, so those
 * dictionaries hold only parsed options and later defaults. SetDefaultArguments runs last and
 * fills any option still unset on every pin.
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
    class NY6IOSectionVisitor : IOSectionVisitor
    {
        public NY6IOSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        /// <summary>
        /// Statements are handled in source order, so a pin defined twice keeps its first
        /// definition. Errors never stop the loop, and defaults are filled afterwards regardless.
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
                    ERROR_INVALID_EXPRESSION(stmt);
                }
            }
            this.SetDefaultArguments();

        }

        /// <summary>
        /// Checks the value shape, pin name, existence, prior definition and current use, in that
        /// order. It returns at the first failure, before any option is stored.
        /// </summary>
        void VisitArgumentStatement(CodeVariableAssignStatement stmt)
        {
            CodeArrayInitializerExpression ioExpr = stmt.InitExpression as CodeArrayInitializerExpression;
            if (ioExpr == null)
            {
                this.ERROR_INVALID_EXPRESSION(stmt);
                return;
            }

            IoPin pin;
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
            if (ioArgs == null)
            {
                ERROR_PIN_NOT_EXIST(stmt, pin);
                return;
            }
            // Any stored entry counts as an earlier definition. This visitor never writes resistor
            // strength into this dictionary.
            if (ioArgs.Count > 0)
            {
                ERROR_PIN_HAS_DEFINE(stmt, pin);
                return;
            }
            // Checked after the definition check, so a pin failing both reports only the
            // has-define error.
            if (pinType != IOPinUsedType.None)
            {
                ERROR_PIN_HAS_USED(stmt, pin);
                return;
            }

            foreach (CodeExpression subExpr in ioExpr.Initializers)
            {
                // The first matcher whose keyword fits claims the element. A bad value inside a
                // recognised option is reported by that matcher, which still returns true, so only
                // one error results.
                if (
                    !DIRECTION(subExpr, pin)
                    && !INPUT(subExpr, ioArgs)
                    && !TRIGGER(subExpr, ioArgs)
                    && !CURRENT_TYPE(subExpr, ioArgs)
                    && !INITIAL(subExpr, ioArgs)
                    && !BUSY(subExpr, ioArgs)
                    )
                {
                    // Elements that no matcher recognises, such as "Speed: 3", are reported here
                    // as invalid values.
                    ERROR_INVALID_VALUE(subExpr);
                }
            }

        }

        /// <summary>
        /// Input records GpioInput use on the pin. Output is accepted without any change, and other
        /// values are reported. Nothing is written to the option dictionary.
        /// </summary>
        bool DIRECTION(CodeExpression ioSubExpr, IoPin pin)
        {
            // Anchored and case-insensitive, so "Direction:Input" and "direction : Input" both
            // yield the value "Input".
            Match match = Regex.Match(ioSubExpr.ToString(), @"^Direction\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                string value = match.Result("${value}");
                if (IsMatch(value, "Input"))
                {
                    PinManager.SetPin(pin, IOPinUsedType.GpioInput, false);
                }
                else if (!IsMatch(value, "Output"))
                {
                    this.ERROR_INVALID_VALUE(ioSubExpr, IoDirectTokens.DIRECTION);
                }
            }
            return match.Success;
        }

        /// <summary>
        /// Handles "InputType : X". It lower-cases X and stores the IOArgumentType that
        /// EnumEx.GetValueFromDescription returns. Any exception during that lookup is caught and
        /// reported as an invalid value.
        /// </summary>
        bool INPUT(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), @"^InputType\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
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
        /// Same flow, for the Trigger keyword, stored under IoDirectTokens.TRIGGER.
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
        /// The keyword is Current, but the value is stored under CURRENT_TYPE.
        /// </summary>
        bool CURRENT_TYPE(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), @"^Current\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.CURRENT_TYPE] = EnumEx.GetValueFromDescription(value.ToLower(),typeof(IOArgumentType));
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
        /// Fills only missing keys on every pin in PinManager.IoPins, so explicit options always
        /// win. It uses info without a null check, so every listed pin needs a dictionary.
        /// </summary>
        void SetDefaultArguments()
        {
            foreach (var pin in PinManager.IoPins)
            {
                Dictionary<string, object> info;
                PinManager.GetPin(pin, out info);
                // Defaults are CMOS for input and _4mA for current, with EMPTY for trigger,
                // initial and busy.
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
        /// Reads the whole value as text. "weak" sets WEAK and returns. Anything else sets STRONG,
        /// reporting an error first unless the text is "strong". A later Input_Resistor statement
        /// overwrites an earlier one.
        /// </summary>
        void VisitResistor(CodeVariableAssignStatement stmt)
        {
            var value = stmt.InitExpression.ToString();

            if (IsMatch(value, "weak"))
            {
                PinManager.InputResistor = IOArgumentType.WEAK;
                return;
            }

            // Example: "medium" reports an invalid value yet still leaves STRONG in place.
            if (!IsMatch(value, "strong"))
            {
                ERROR_INVALID_VALUE(stmt);
            }
            PinManager.InputResistor = IOArgumentType.STRONG;
        }
    }
}
