/*
 * Produces the register groups that subroutine calls need. For the foreground and for each of the
 * two background contexts that any registered subroutine is used in, one group of four registers
 * is added on that context's own page. Contexts that no subroutine uses get no group, and the
 * groups come back in FG, BG1, BG2 order.
 */
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Parse.Register.Collectors
{
  internal class SubroutineRegisterCollector : IRegisterCollector
  {
    /// <summary>
    /// ISubroutineServiceをサポート
    /// </summary>
    public IEnumerable<RegisterGroupNY9T> Collect(IServiceProvider provider)
    {
      var svc = provider.GetService<ISubroutineService>();
      var optSvc = provider.GetService<IOptionService>();

      // With no subroutines at all, an empty array is returned and no group is built.
      if (!svc.Items.Any()) return new RegisterGroupNY9T[] { };


      var gw = new List<RegisterGroupNY9T>();



      #region サブルーチン

      // Subroutineは、FG/BG1/BG2それぞれ分の４レジスタグループとして扱う(※4レジスタ１グループは等号関係を保持するため)

      if (svc.Items.Any(o => o.UsedInFg))
      {
        // Each block builds a fresh list, so the three groups never share register names.
        List<RegisterName> registers = new List<RegisterName>();

        registers.Add(RegisterName.SUB_FG_RPT0);
        registers.Add(RegisterName.SUB_FG_RPT1);
        registers.Add(RegisterName.SUB_FG_RPT2);
        registers.Add(RegisterName.SUB_FG_RPT3);

        gw.Add(new RegisterGroupNY9T(RegisterPage.SUB_FG_PAGE, registers.ToArray()));
      }

      if (svc.Items.Any(o => o.UsedInBg1))
      {
        List<RegisterName> registers = new List<RegisterName>();

        registers.Add(RegisterName.SUB_BG1_RPT0);
        registers.Add(RegisterName.SUB_BG1_RPT1);
        registers.Add(RegisterName.SUB_BG1_RPT2);
        registers.Add(RegisterName.SUB_BG1_RPT3);

        gw.Add(new RegisterGroupNY9T(RegisterPage.SUB_BG1_PAGE, registers.ToArray()));
      }

      if (svc.Items.Any(o => o.UsedInBg2))
      {
        List<RegisterName> registers = new List<RegisterName>();

        registers.Add(RegisterName.SUB_BG2_RPT0);
        registers.Add(RegisterName.SUB_BG2_RPT1);
        registers.Add(RegisterName.SUB_BG2_RPT2);
        registers.Add(RegisterName.SUB_BG2_RPT3);

        gw.Add(new RegisterGroupNY9T(RegisterPage.SUB_BG2_PAGE, registers.ToArray()));
      }

      #endregion


      // Example: subroutines used only in FG and BG2 give two groups, SUB_FG_PAGE then
      // SUB_BG2_PAGE.
      return gw;
    }
  }
}
