/*
 * Validates the action section of a QCode source and copies its settings into ParseInfo.Action.
 * The constructor builds a statement service over five action tokens. Visit first reports every
 * statement that is not a variable assignment accepted by that service. It then runs one handler
 * per token in a fixed order; each handler fetches its statement through Service.GetStatement and
 * does nothing when the statement is absent. Each handler converts and range-checks its value,
 * then either writes the result or reports an error through the inherited helpers, and Visit
 * returns the errors collected in Errhdr.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom.QCode;
using Quaneno.CodeDom;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors
{
    // For NX1/2 ONLY !!!!
    internal class ActionSectionVisitor_NX1
        : CodeVariableSectionVisitor
    {
        public ActionSectionVisitor_NX1(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // Only these five tokens are accepted in this section, and the same token strings are
            // later used to fetch each statement, so adding a setting means adding its token here
            // and a handler call in Visit.
            Service = new CodeVariableAssignStmtService()
            {
                TokenTable = new List<string>()
				{
					Core.Token.Tokens_Action.FrameRate,
					Core.Token.Tokens_Action.TimeBase,
					Core.Token.Tokens_Action.Timer,
                    Core.Token.Tokens_Action.HW_PWM_Pins,
                    Core.Token.Tokens_Action.PWM_Frame_Rate
                }
            };
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            CurrentSection = section;
            // This pass only reports bad statements and does not stop; the handlers below still
            // run on whatever statements the service matched.
            foreach (var stmt in CurrentSection.Statements)
            {
                var varStmt = stmt as CodeVariableAssignStatement;
                if (varStmt == null || !Service.IsMatch(varStmt))
                {
                    Error(MessageId.InvalidExpression, stmt);
                }
            }

            // Handlers run in this fixed order; VisitTimer reads ParseInfo.CurrentChip, so the
            // chip must already be set when this visitor runs.
            VisitFrameRate();
            VisitTimeBase();
            VisitTimer();
            VisitPwmPins();
            VisitPwmFrameRate();

            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
            };
        }

        private void VisitFrameRate()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Core.Token.Tokens_Action.FrameRate, out stmt))
            {
                int value;
                // FrameRate takes any integer the service can read; no range is checked here.
                if (CodeVariableAssignStmtService.GetValue(stmt, out value))
                {
                    ParseInfo.Action.FrameRate = value;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void VisitTimeBase()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Core.Token.Tokens_Action.TimeBase, out stmt))
            {
                return;
            }

            float value;
            // Only three exact values are accepted: 1 gives TimeMode_1, 0.25 gives TimeMode_2_8
            // and 0.0625 gives TimeMode_3. They compare exactly because all three are exact binary
            // fractions. Any other value, or one GetMS cannot read, falls through to the error
            // below.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value))
            {
                if (value == 1f)
                {
                    ParseInfo.Action.TimeBase = Core.TimeBaseMode.TimeMode_1;
                    return;
                }
                else if (value == 0.25)
                {
                    ParseInfo.Action.TimeBase = Core.TimeBaseMode.TimeMode_2_8;
                    return;
                }
                else if (value == 0.0625)
                {
                    ParseInfo.Action.TimeBase = Core.TimeBaseMode.TimeMode_3;
                    return;
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }

        private void VisitTimer()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Core.Token.Tokens_Action.Timer, out stmt))
            {
                return;
            }

            Core.ActionTimer timer;
            // The chosen timer must exist on the current chip: PWMA needs a PWM_TIMER of at least
            // 1, PWM2 needs at least 2, and Timer1 needs a Bit16_Timer_Count of at least 3. When a
            // check fails the timer falls back to _8Bit and an error is still reported, so later
            // stages see a usable value.
            if (CodeVariableAssignStmtService.GetEnum<Core.ActionTimer>(stmt, out timer))
            {
                if (timer == Core.ActionTimer.PWMA && ParseInfo.CurrentChip.PWM_TIMER < 1)
                {
                    ParseInfo.Action.Timer = Core.ActionTimer._8Bit;
                    ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                    return;
                }
                else if (timer == Core.ActionTimer.Timer1 && ParseInfo.CurrentChip.Bit16_Timer_Count < 3)
                {
                    ParseInfo.Action.Timer = Core.ActionTimer._8Bit;
                    ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                    return;
                }
                else if (timer == Core.ActionTimer.PWM2 && ParseInfo.CurrentChip.PWM_TIMER < 2)
                {
                    ParseInfo.Action.Timer = Core.ActionTimer._8Bit;
                    ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                    return;
                }

                ParseInfo.Action.Timer = timer;
                return;
            }
            // A name that is not an ActionTimer member is reported as an invalid expression and
            // leaves the stored timer unchanged.
            ERROR_INVALID_EXPRESSION(stmt.InitExpression);
        }

        private void VisitPwmFrameRate()
        {
            CodeVariableAssignStatement stmt;

            if (Service.GetStatement(Core.Token.Tokens_Action.PWM_Frame_Rate, out stmt))
            {
                string frameRate;
                int value;

                // The text is converted by FreqConverter, and only the results 7812 and 62500 are
                // accepted; a failed conversion or any other number reports an invalid value and
                // stores nothing.
                if (CodeVariableAssignStmtService.GetValue(stmt, out frameRate)
                        && Converter.FreqConverter.ConvertToINT(frameRate, out value)
                        && (value == 7812 || value == 62500))
                {
                    ParseInfo.Action.PWM_FrameRate = value;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void VisitPwmPins()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Core.Token.Tokens_Action.HW_PWM_Pins, out stmt))
            {
                return;
            }

            string value;
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                // Commas and spaces both separate entries and empty entries are dropped, so "a, b"
                // yields two entries; an empty list adds no pins and reports no error.
                var values = value.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

                // The first entry that is not a pin or lacks PWM capability stops the loop with an
                // error, and pins added before it stay in HW_PWMIO.
                foreach (var val in values)
                {
                    Core.IoPin pin;

                    if (!Core.IoPin.Create(val, out pin))
                    {
                        ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                        return;
                    }

                    if (!ParseInfo.IoPinManager.PinHasCapability(pin, Core.IOPinUsedType.PWM))
                    {
                        ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                        return;
                    }

                    ParseInfo.Action.HW_PWMIO.Add(pin);
                }

                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }
    }
}
