/*
 * Parses an I/O section into PinManager. VisitMethod walks the section's statements in order,
 * sending Matrix to the base handler, Input_Resistor to VisitResistor, and every other assignment
 * to VisitArgumentStatement. VisitArgumentStatement resolves the name to an IoPin and feeds each
 * "Key : value" element through six regex matchers that write into the pin's argument dictionary.
 * Direction is the only option that changes the pin's use type instead of writing to that
 * dictionary. Once all statements are read, SetDefaultArguments fills in defaults for any option
 * left unset on every pin.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.CodeDom.QCode;
using Quaneno.CodeDom;
using Quaneno.QCode.Core;
using System.Text.RegularExpressions;
using Quaneno.Util;

namespace Quaneno.QCode.Parser.Visitors
{
    /// <summary>
    /// Visitor for the I/O section of VALRATRA chip scripts, with pin options as in NY5+ and a single
    /// chip-wide Input_Resistor as in NY6.
    /// </summary>
    class NY7IOSectionVisitor : IOSectionVisitor
    {
        public NY7IOSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        /// <summary>
        /// Errors are reported per statement and never abort the loop, so one bad line does not
        /// hide errors in later lines. Defaults are then applied to every pin.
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
                    // Statements that are not assignments are reported and skipped.
                    ERROR_INVALID_EXPRESSION(stmt);
                }
            }
            this.SetDefaultArguments();
        }

        /// <summary>
        /// Rejects, in order: non-array values, names IoPin cannot parse, pins PinManager lacks,
        /// pins whose dictionary already has entries, and pins already in use. Options are applied
        /// only after all checks pass.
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
            // Any prior entry blocks the definition. Resistor strength lives in
            // PinManager.InputResistor, so it can never be that entry.
            if (ioArgs.Count > 0)
            {
                ERROR_PIN_HAS_DEFINE(stmt, pin);
                return;
            }
            // Example: a first definition "[Direction: Input]" leaves the dictionary empty but
            // sets GpioInput. A second definition of the same pin therefore passes the check above
            // and fails here.
            if (pinType != IOPinUsedType.None)
            {
                ERROR_PIN_HAS_USED(stmt, pin);
                return;
            }

            // Options apply in order, so a repeated key keeps the last value.
            foreach (CodeExpression subExpr in ioExpr.Initializers)
            {
                // Each element is claimed by the first matcher whose keyword fits. A matcher that
                // finds a bad value reports it itself and still returns true.
                if (
                    !DIRECTION(subExpr, pin)
                    && !INPUT(subExpr, ioArgs)
                    && !TRIGGER(subExpr, ioArgs)
                    && !CURRENT_TYPE(subExpr, ioArgs)
                    && !INITIAL(subExpr, ioArgs)
                    && !BUSY(subExpr, ioArgs)
                    )
                {
                    // Unrecognised keywords, such as "Speed: 3", are reported as unknown option
                    // names.
                    ERROR_UNKNOWN_OPTION_NAME(subExpr);
                }
            }

        }

        /// <summary>
        /// Input marks the pin as GpioInput. Output is accepted with no change, and any other value
        /// is reported.
        /// </summary>
        bool DIRECTION(CodeExpression expr, IoPin pin)
        {
            // RegexOptions.IgnoreCase lets "DIRECTION: output" match, giving the value "output".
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
                // Any exception during lookup becomes an invalid-value error. The method still
                // returns true, so no unknown-option error is added.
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
        /// Sets one value for the whole chip. "weak" gives WEAK. Anything else gives STRONG, and an
        /// error is reported under the Input_Resistor name unless the text is "strong". Each such
        /// statement overwrites the previous one.
        /// </summary>
        void VisitResistor(CodeVariableAssignStatement statement)
        {
            var value = statement.InitExpression.ToString();
            if (IsMatch(value, "weak"))
            {
                PinManager.InputResistor = IOArgumentType.WEAK;
                return;
            }

            if (!IsMatch(value, "strong"))
            {
                this.ERROR_INVALID_VALUE(statement, "Input_Resistor");
            }
            PinManager.InputResistor = IOArgumentType.STRONG;
        }

        /// <summary>
        /// Runs after every statement, so it adds only keys that are still missing. It does this on
        /// each pin in PinManager.IoPins, including pins never defined, and expects each to have a
        /// dictionary.
        /// </summary>
        void SetDefaultArguments()
        {
            foreach (var pin in PinManager.IoPins)
            {
                Dictionary<string, object> info;
                PinManager.GetPin(pin, out info);
                // Defaults are CMOS input and _4mA current, with EMPTY for trigger, initial and
                // busy.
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
    }
}
