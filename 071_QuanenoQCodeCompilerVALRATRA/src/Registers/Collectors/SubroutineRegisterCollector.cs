/*
 * Decides which subroutine repeat-register groups the program needs. With no subroutines it
 * returns an empty array. Otherwise it adds one group of four registers, RPT0 to RPT3, on that
 * context's page for each of FG, BG1 and BG2 in which at least one subroutine is used, always in
 * that order. For example, subroutines used only in FG and BG2 give two groups, FG then BG2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Registers;

namespace Quaneno.QCode.Compiler.VALRATRA.Registers.Collectors
{
    class SubroutineRegisterCollector : IRegisterCollector
    {
        public IEnumerable<RegisterGroupVALRATRA> Collect(IServiceProvider provider)
        {
            ISubroutineService subroutineService = provider.GetService<ISubroutineService>();
            IOptionService optionService = provider.GetService<IOptionService>();
            if (!subroutineService.Subroutines.Any())
            {
                // An empty array rather than null lets callers enumerate the result directly.
                return new RegisterGroupVALRATRA[0];
            }
            List<RegisterGroupVALRATRA> groups;
            var chipId = optionService.Body.Id; // IC 型番
            groups = new List<RegisterGroupVALRATRA>();
            if (subroutineService.Subroutines.Any(o => o.UsedInFg))
            {
                groups.Add(new RegisterGroupVALRATRA(RegisterPage.SUB_FG_PAGE, RegisterName.SUB_FG_RPT0, RegisterName.SUB_FG_RPT1, RegisterName.SUB_FG_RPT2, RegisterName.SUB_FG_RPT3));
            }
            if (subroutineService.Subroutines.Any(o => o.UsedInBg1))
            {
                groups.Add(new RegisterGroupVALRATRA(RegisterPage.SUB_BG1_PAGE, RegisterName.SUB_BG1_RPT0, RegisterName.SUB_BG1_RPT1, RegisterName.SUB_BG1_RPT2, RegisterName.SUB_BG1_RPT3));
            }
            if (subroutineService.Subroutines.Any(o => o.UsedInBg2))
            {
                groups.Add(new RegisterGroupVALRATRA(RegisterPage.SUB_BG2_PAGE, RegisterName.SUB_BG2_RPT0, RegisterName.SUB_BG2_RPT1, RegisterName.SUB_BG2_RPT2, RegisterName.SUB_BG2_RPT3));
            }
            return groups;
        }
    }
}
