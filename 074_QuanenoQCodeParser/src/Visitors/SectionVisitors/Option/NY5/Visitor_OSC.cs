/*
 * Reads the oscillator source, CPU clock and time base options into ParseInfo.Options. Visit
 * handles Clock before TimeBase because the 0.128 ms time base only returns successfully when the
 * clock is already 2 MHz. Choosing both internal and external oscillators also reserves the
 * TM1-capable pin through the pin manager.
 */
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5
{
    internal class Visitor_OSC : OptionPinItemVisitor
    {
        public Visitor_OSC(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new[]
            {
                Tokens_OSC.Source,
                Tokens_OSC.Clock,
                Tokens_OSC.TimeBase
            });
        }

        public override void Visit()
        {
            Visit(Source, Tokens_OSC.Source);
            Visit(Clock, Tokens_OSC.Clock);
            Visit(TimeBase, Tokens_OSC.TimeBase);
        }

        private void Source(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (Regex.IsMatch(value, "^INT$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.OSC.OscMode = OscillatorMode.Int;
                    return;
                }
                // Accepts INT+EXT or EXT+INT, case-insensitive, with optional spaces or tabs
                // around the plus; plain INT has already matched above.
                if (Regex.IsMatch(value, "^((INT([ \\t]*\\+[ \\t]*EXT)?)|(EXT[ \\t]*\\+[ \\t]*INT))$",
                    RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.OSC.OscMode = OscillatorMode.IntAndExt;

                    // 设置 TM1 管脚
                    var pin = ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.TM1);
                    if (!SetPin(pin, IOPinUsedType.TM1))
                    {
                        // A failed reservation is reported as the TM1 pin being already in use,
                        // while the IntAndExt mode stays set.
                        Owner.ERROR_PIN_HAS_USED(stmt, pin);
                    }
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void Clock(CodeVariableAssignStatement stmt)
        {
            double hz;
            if (CodeVariableAssignStmtService.GetHz(stmt, out hz))
            {
                // The frequency is converted to megahertz and must be exactly 1 or 2; for example,
                // 2000000 Hz becomes 2 and selects C_2MHz. A failed GetHz also reaches the error
                // below.
                hz /= 1000000;
                if (hz == 1)
                {
                    ParseInfo.Options.OSC.Clock = ClockMode.C_1MHz;
                    return;
                }
                if (hz == 2)
                {
                    ParseInfo.Options.OSC.Clock = ClockMode.C_2MHz;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void TimeBase(CodeVariableAssignStatement stmt)
        {
            float ms;

            if (CodeVariableAssignStmtService.GetMS(stmt, out ms))
            {
                if (ms == 0.128f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.F_0_128;
                    // With any other clock the method does not return here. The mode has been
                    // written, but the later checks don't match 0.128, so the statement is still
                    // reported invalid.
                    if (ParseInfo.Options.OSC.Clock == ClockMode.C_2MHz) return;
                }
                if (ms == 0.256f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.F_0_256;
                    return;
                }
                if (ms == 0.512f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.F_0_512;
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
