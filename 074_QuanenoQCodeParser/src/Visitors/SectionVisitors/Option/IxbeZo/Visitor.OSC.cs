/*
 * Reads oscillator options from assignment statements and writes them into ParseInfo.Options.
 * Visit runs the clock handler before the time-base handler. That order matters because TimeBase
 * reads the OSC.Clock value that Clock has just stored. Each handler maps the parsed value onto
 * one enum or flag and reports ERROR_INVALID_VALUE for anything outside its accepted set.
 */
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    using System.Text.RegularExpressions;
    using Quaneno.QCode.Core;
    using Quaneno.QCode.Core.Project;
    using Quaneno.CodeDom.QCode;
    using Quaneno.QCode.Parser.Service;
    using Core.Token;

    class Visitor_OSC : OptionPinItemVisitor
    {
        #region Constructors (1) 

        public Visitor_OSC(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Registers the three oscillator tokens this visitor handles in the service's token
            // table.
            Service.TokenTable.AddRange(
                Tokens_OSC.Clock,
                Tokens_OSC.TimeBase,
                Tokens_OSC.LVR_When_Halt
                );
        }

        #endregion Constructors 

        #region Methods (4) 

        // Public Methods (1) 

        public override void Visit()
        {
            // Clock must come first, because TimeBase keeps 0.128 ms only when the clock is
            // already set to 2 MHz.
            Visit(Clock, Tokens_OSC.Clock);
            Visit(TimeBase, Tokens_OSC.TimeBase);
            Visit(LVR_When_Halt, Tokens_OSC.LVR_When_Halt);
        }



        // Private Methods (3) 

        void Clock(CodeVariableAssignStatement stmt)
        {
            double clock;
            if (CodeVariableAssignStmtService.GetHz(stmt, out clock))
            {
                // GetHz yields hertz, and dividing by one million gives megahertz, so 2000000
                // becomes 2 and maps to C_2MHz. Any other result, such as 4 for 4 MHz, falls
                // through to the error.
                clock = clock / 1000000;
                if (clock == 1)
                {
                    ParseInfo.Options.OSC.Clock = ClockMode.C_1MHz;
                    return;
                }
                if (clock == 2)
                {
                    ParseInfo.Options.OSC.Clock = ClockMode.C_2MHz;
                    return;
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }

        void TimeBase(CodeVariableAssignStatement stmt)
        {
            float clock;
            // The parsed milliseconds must equal one of the four float literals exactly.
            if (CodeVariableAssignStmtService.GetMS(stmt, out clock))
            {
                if (clock == 0.128f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.F_0_128;

                    // 0.128 ms is kept only with a 2 MHz clock. With any other clock the mode
                    // stays set to F_0_128, no later branch matches, and the statement is reported
                    // invalid.
                    if (ParseInfo.Options.OSC.Clock == ClockMode.C_2MHz)
                    {
                        return;
                    }
                }
                if (clock == 0.256f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.F_0_256;
                    return;
                }
                if (clock == 0.512f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.F_0_512;
                    return;
                }
                if (clock == 1.024f)
                {
                    ParseInfo.Options.TimeBaseMode = TimeBaseMode.F_1_024;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void LVR_When_Halt(CodeVariableAssignStatement stmt)
        {
            string value;
            // When GetValue returns false this method sets nothing and raises no error of its own.
            // Enable and Disable match case-insensitively and only as whole words.
            if (GetValue(stmt, out value))
            {
                if (Regex.IsMatch(value, @"^Enable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.OSC.LVR_Halt = true;
                    return;
                }
                if (Regex.IsMatch(value, @"^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.OSC.LVR_Halt = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        #endregion Methods 
    }
}
