/*
 * Reports which subroutine register groups the program needs. When no subroutine exists it returns
 * an empty array and does nothing else. Otherwise it calls CodegenHelper.NeedRpt5 with the option
 * body, then adds one four-register group, RPT0 to RPT3, for each of the FG, BG1 and BG2 pages
 * where at least one subroutine is used. The result holds zero to three groups in FG, BG1, BG2
 * order, and that order becomes their placement order in the allocator.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.Registers.Collectors
{
	/// <summary>
	/// サブルーチン使用情報詰め
	/// </summary>
	internal class SubroutineRegisterCollector : IRegisterCollector
	{
		public IEnumerable<RegisterGroupIxbeZo> Collect(IServiceProvider provider)
		{

			var subroutineService = provider.GetService<ISubroutineService>();
			var optionService = provider.GetService<IOptionService>();
			
			if (!subroutineService.Subroutines.Any())
			{
				return new RegisterGroupIxbeZo[0];
			}
			
			// This call runs whenever any subroutine exists, even if none is flagged for a page.
			CodegenHelper.NeedRpt5(optionService.Body);
			
			var groups = new List<RegisterGroupIxbeZo>();
			
			if (subroutineService.Subroutines.Any(ss => ss.UsedInFg))
			{
				var regs = new List<RegisterName>();
				regs.Add(RegisterName.SUB_FG_RPT0);
				regs.Add(RegisterName.SUB_FG_RPT1);
				regs.Add(RegisterName.SUB_FG_RPT2);
				regs.Add(RegisterName.SUB_FG_RPT3);
				groups.Add(new RegisterGroupIxbeZo(RegisterPage.SUB_FG_PAGE, regs.ToArray()));
			}
			if (subroutineService.Subroutines.Any(ss => ss.UsedInBg1))
			{
				var regs = new List<RegisterName>();
				regs.Add(RegisterName.SUB_BG1_RPT0);
				regs.Add(RegisterName.SUB_BG1_RPT1);
				regs.Add(RegisterName.SUB_BG1_RPT2);
				regs.Add(RegisterName.SUB_BG1_RPT3);
				groups.Add(new RegisterGroupIxbeZo(RegisterPage.SUB_BG1_PAGE, regs.ToArray()));
			}
			if (subroutineService.Subroutines.Any(ss => ss.UsedInBg2))
			{
				var regs = new List<RegisterName>();
				regs.Add(RegisterName.SUB_BG2_RPT0);
				regs.Add(RegisterName.SUB_BG2_RPT1);
				regs.Add(RegisterName.SUB_BG2_RPT2);
				regs.Add(RegisterName.SUB_BG2_RPT3);
				groups.Add(new RegisterGroupIxbeZo(RegisterPage.SUB_BG2_PAGE, regs.ToArray()));
			}
			
			return groups;
		}
	}
}
