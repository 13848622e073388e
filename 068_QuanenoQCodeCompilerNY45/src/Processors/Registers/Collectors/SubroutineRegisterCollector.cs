/*
 * Reserves repeat registers for subroutines in each execution context. For each of the foreground,
 * background 1 and background 2 contexts where the subroutine service lists at least one
 * subroutine in use, it appends a group on that context's subroutine page. Each group holds the
 * four repeat registers RPT0 to RPT3, plus a temp register when the chip family is NY80. Groups
 * come out in Fg, Bg1, Bg2 order, and a context with no subroutine gets no group.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers.Collectors
{
    internal class SubroutineRegisterCollector : IRegisterCollector
    {
        public IEnumerable<RegisterGroup> Results => result;

        public void Collect(System.IServiceProvider provider)
        {
            var info = provider.GetService<ISubroutineService>();
            var config = provider.GetService<IOptionService>();

            // No subroutines at all means no groups, and Results stays empty.
            if (!info.Items.Any())
            {
                return;
            }

            if (info.Items.Any(o => o.UsedInFg))
            {
                var regs = new List<RegisterName>();
                regs.Add(RegisterName.SUBROUTINE_FG_RPT0);
                regs.Add(RegisterName.SUBROUTINE_FG_RPT1);
                regs.Add(RegisterName.SUBROUTINE_FG_RPT2);
                regs.Add(RegisterName.SUBROUTINE_FG_RPT3);
                // Only NY80 gets the extra temp register; every other family gets just the four
                // repeat registers.
                if (config.ChipFamily == ChipFamily.NY80)
                {
                    regs.Add(RegisterName.SUBROUTINE_FG_TEMP);
                }
                result.Add(new RegisterGroup(RegisterPage.SUBROUTINE_FG_PAGE, regs.ToArray()));
            }

            if (info.Items.Any(o => o.UsedInBg1))
            {
                var regs = new List<RegisterName>();
                regs.Add(RegisterName.SUBROUTINE_BG1_RPT0);
                regs.Add(RegisterName.SUBROUTINE_BG1_RPT1);
                regs.Add(RegisterName.SUBROUTINE_BG1_RPT2);
                regs.Add(RegisterName.SUBROUTINE_BG1_RPT3);
                if (config.ChipFamily == ChipFamily.NY80)
                {
                    regs.Add(RegisterName.SUBROUTINE_BG1_TEMP);
                }
                result.Add(new RegisterGroup(RegisterPage.SUBROUTINE_BG1_PAGE, regs.ToArray()));
            }

            if (info.Items.Any(o => o.UsedInBg2))
            {
                var regs = new List<RegisterName>();
                regs.Add(RegisterName.SUBROUTINE_BG2_RPT0);
                regs.Add(RegisterName.SUBROUTINE_BG2_RPT1);
                regs.Add(RegisterName.SUBROUTINE_BG2_RPT2);
                regs.Add(RegisterName.SUBROUTINE_BG2_RPT3);
                if (config.ChipFamily == ChipFamily.NY80)
                {
                    regs.Add(RegisterName.SUBROUTINE_BG2_TEMP);
                }
                result.Add(new RegisterGroup(RegisterPage.SUBROUTINE_BG2_PAGE, regs.ToArray()));
            }
        }

        /// <summary>
        /// Filled by Collect and exposed through Results. It is never cleared, so a repeated call
        /// appends the groups again.
        /// </summary>
        private List<RegisterGroup> result = new List<RegisterGroup>();
    }
}
