/*
 * Checks the PWM I/O frame-rate option against the current chip type and records it as a
 * PwmFrameRate. The constructor registers the token in the owner's shared table, and Visit passes
 * the matching statement, if any, to the handler.
 */
using Quaneno.Core;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using System.Collections.Generic;
using System.Text.RegularExpressions;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY9T
{
    class Visitor_PWMIO : OptionPinItemVisitor
    {
        public Visitor_PWMIO(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[]
            {
                Tokens_PWM.PWMIO_FrameRate,
            });
        }

        public override void Visit()
        {
            Visit(PWMIO_FramRate, Tokens_PWM.PWMIO_FrameRate);
        }

        private void PWMIO_FramRate(CodeVariableAssignStatement stmt)
        {
            // On NY9T001 the property itself is rejected before its value is read.
            if (CurrentChip.ChipType == MaskRomId.NY9T001)
            {
                ERROR_INVALID_PROPERTY(stmt);
                return;
            }

            string val;
            if (!GetValue(stmt, out val))
            {
                return;
            }


            // The patterns ignore case and allow spaces or tabs between number and unit, so "128
            // hz" matches. They are tried in this order.
            if (Regex.IsMatch(val, @"128[ \t]*Hz", RegexOptions.IgnoreCase))
            {
                // NY9T004 takes 66 KHz but not 128 Hz, while other chips take 128 Hz but not 66
                // KHz.
                if (CurrentChip.ChipType == MaskRomId.NY9T004)
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }

                ParseInfo.Options.PWMFrameRate = PwmFrameRate.F_128;
            }
            else if (Regex.IsMatch(val, @"66[ \t]*KHz", RegexOptions.IgnoreCase))
            {
                if (CurrentChip.ChipType == MaskRomId.NY9T004)
                {
                    ParseInfo.Options.PWMFrameRate = PwmFrameRate.F_66;

                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);

                }
            }
            else if (Regex.IsMatch(val, @"4[ \t]*KHz", RegexOptions.IgnoreCase))
            {
                // 4 KHz is stored as F_4096 on every chip that got past the NY9T001 check.
                ParseInfo.Options.PWMFrameRate = PwmFrameRate.F_4096;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);

            }
        }


    }
}
