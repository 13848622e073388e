/*
 * Reads the Clock and TimeBase option items into ParseInfo.Options. Each is passed with its token
 * to the base Visit. A value outside the listed choices is reported with ERROR_INVALID_VALUE and
 * leaves the option unchanged.
 */
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Parser.Service;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.VALRATRA
{
    // PROCESS OSC ITEMS
    internal class Visitor_OSC : OptionPinItemVisitor
    {
        public Visitor_OSC(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            // Registers the Clock and TimeBase tokens that Visit reads; only registered tokens
            // count as known items.
            Service.TokenTable.AddRange(new string[] { Tokens_OSC.Clock, Tokens_OSC.TimeBase });
        }

        public override void Visit()
        {
            Visit(Clock, Tokens_OSC.Clock);
            Visit(TimeBase, Tokens_OSC.TimeBase);
        }


        /// <summary>
        /// Check High Clock Frequency ,Set High Clock Frequency
        /// </summary>
        private void Clock(CodeVariableAssignStatement stmt)
        {

            double value;
            if (CodeVariableAssignStmtService.GetHz(stmt, out value))
            {
                // Converts Hz to MHz and compares exactly. For example, 4000000 Hz becomes 4 and
                // selects C_4MHz, while 3.9 MHz matches nothing and is rejected.
                value /= 1000000;
                if (value == 2)
                {
                    ParseInfo.Options.OSC.Clock = ClockMode.C_2MHz;
                    return;
                }
                else if (value == 4)
                {
                    ParseInfo.Options.OSC.Clock = ClockMode.C_4MHz;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        private void TimeBase(CodeVariableAssignStatement stmt)
        {
            float value;
            if (CodeVariableAssignStmtService.GetMS(stmt, out value))
            {
                // Compares against float literals. Values of 0.064, 0.128 and 0.256 ms all select
                // Fsub_f0_Div128, 1.024 ms selects Fsub_f0_Div32, and anything else is rejected.
                if (value == 0.064f || value == 0.128f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.Fsub_f0_Div128;
                    return;
                }
                else if (value == 0.256f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.Fsub_f0_Div128;
                    return;
                }
                else if (value == 1.024f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.Fsub_f0_Div32;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

    }
}
