/*
 * Decides which subroutine return registers the program needs, based on where its subroutines are
 * used. Collect returns no groups when there are no subroutines. Otherwise it calls
 * CodegenHelper.NeedRpt5 with the option body. It then adds one group of four RPT registers for
 * each of the FG, BG1 and BG2 contexts that any subroutine uses, each group on that context's own
 * register page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Registers.Collectors {
    class SubroutineRegisterCollector : IRegisterCollector {
        #region IRegisterCollector Members

        public IEnumerable<RegisterGroupNY6> Collect(System.IServiceProvider provider) {
            ISubroutineService subroutine = provider.GetService<ISubroutineService>();
            IOptionService option = provider.GetService<IOptionService>();
            // Returning here, before NeedRpt5, means a program without subroutines never makes
            // that call.
            if(!subroutine.Subroutines.Any())
                return new RegisterGroupNY6[]{};

            CodegenHelper.NeedRpt5(option.Body);

            List<RegisterGroupNY6> groups = new List<RegisterGroupNY6>(); 

            // The three checks are independent, so the result holds zero to three groups in FG,
            // BG1, BG2 order; for example, subroutines used only in FG and BG2 give two groups.
            if(subroutine.Subroutines.Any(o=>o.UsedInFg))
            {
                List<RegisterName> fgRptRegister = new List<RegisterName>();
                fgRptRegister.Add(RegisterName.SUB_FG_RPT0);
                fgRptRegister.Add(RegisterName.SUB_FG_RPT1);
                fgRptRegister.Add(RegisterName.SUB_FG_RPT2);
                fgRptRegister.Add(RegisterName.SUB_FG_RPT3);
                groups.Add(new RegisterGroupNY6(RegisterPage.SUB_FG_PAGE, fgRptRegister.ToArray()));
            }
            if(subroutine.Subroutines.Any(o=>o.UsedInBg1))
            {
                List<RegisterName> fgRptRegister = new List<RegisterName>();
                fgRptRegister.Add(RegisterName.SUB_BG1_RPT0);
                fgRptRegister.Add(RegisterName.SUB_BG1_RPT1);
                fgRptRegister.Add(RegisterName.SUB_BG1_RPT2);
                fgRptRegister.Add(RegisterName.SUB_BG1_RPT3);
                groups.Add(new RegisterGroupNY6(RegisterPage.SUB_BG1_PAGE, fgRptRegister.ToArray()));
            }
            if(subroutine.Subroutines.Any(o=>o.UsedInBg2))
            {
                List<RegisterName> fgRptRegister = new List<RegisterName>();
                fgRptRegister.Add(RegisterName.SUB_BG2_RPT0);
                fgRptRegister.Add(RegisterName.SUB_BG2_RPT1);
                fgRptRegister.Add(RegisterName.SUB_BG2_RPT2);
                fgRptRegister.Add(RegisterName.SUB_BG2_RPT3);
                groups.Add(new RegisterGroupNY6(RegisterPage.SUB_BG2_PAGE, fgRptRegister.ToArray()));
            }

            return groups;
        }

        #endregion
    }
}
