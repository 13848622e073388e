/*
 * Reads the oscillator clock frequency and the time-base period, and maps each onto a fixed enum
 * value in ParseInfo.Options. Any other value, or text that does not convert, is reported as an
 * invalid value.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY6
{
    class Visitor_OSC : OptionPinItemVisitor
    {
        public Visitor_OSC(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[] {
                Tokens_OSC.Clock,
                Tokens_OSC.TimeBase   
            });
        }

        public override void Visit()
        {
            Clock();
            TimeBase();
        }

        private void Clock()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_OSC.High_Clock_Frequency, out stmt))
                return;

            double hz;
            if (CodeVariableAssignStmtService.GetHz(stmt, out hz))
            {
                // GetHz returns hertz, and dividing by 1,000,000 turns 4000000 into 4, which
                // selects C_4MHz. Only 2 MHz and 4 MHz are accepted.
                hz = hz / 1000000;
                if (hz == 2)
                {
                    ParseInfo.Options.OSC.Clock = ClockMode.C_2MHz;
                    return;
                }
                if (hz == 4)
                {
                    ParseInfo.Options.OSC.Clock = ClockMode.C_4MHz;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void TimeBase()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_OSC.TimeBase, out stmt))
                return;

            float ms;
            // Periods are compared in milliseconds: 0.128, 0.256 and 1.024 map to the three
            // TimeBaseMode values. A value such as 0.5 ms falls through to the error below.
            if (CodeVariableAssignStmtService.GetMS(stmt, out ms))
            {
                if (ms == 0.128f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.F_0_128;
                    return;
                }
                if (ms == 0.256f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.F_0_256;
                    return;
                }
                if (ms == 1.024f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.F_1_024;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
    }
}
