/*
 * Places named register groups into register pages, then hands out the remaining free addresses as
 * pairs of user registers. Allocate gathers groups into regGroups, first from the collector
 * collection and then from the temporary-variable config flags. alloc then places those groups
 * through the PageRegisterContext objects and publishes the result to the register service. Groups
 * are placed in the order they were added. regGroups and the contexts' usage are never reset, so a
 * second Allocate call on the same instance adds to the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Processors.Registers.Collectors;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.Registers
{
	class IxbeZoRegisterAllocator : IRegisterAllocator
	{
		private PageRegisterContext[] contexts;

		private List<RegisterGroupIxbeZo> regGroups = new List<RegisterGroupIxbeZo>();
		
		public IxbeZoRegisterAllocator(PageRegisterContext[] contexts)
		{
			this.contexts = contexts;
		}
		
		public bool Allocate(IServiceProvider provider)
		{
			var configService = provider.GetService<IProgramConfigService>();
			
			//	レジスタ使用状況を集める
			var collector = new RegisterCollectorCollection();
			foreach (var regGroup in collector.Collect(provider))
			{
				this.addRegs(regGroup.Page, regGroup.Registers.ToArray());
			}
			
			//	ブロックポーリングコードで使用するレジスタ
			if (configService.IsAnySet(ConfigId.VAROP_TEMP1L, ConfigId.VAROP_TEMP1H))
			{
				var regs = new List<RegisterName>();
				if (configService.IsAnySet(ConfigId.VAROP_TEMP1H)) regs.Add(RegisterName.VAROP_TEMP1H);
				if (configService.IsAnySet(ConfigId.VAROP_TEMP1L)) regs.Add(RegisterName.VAROP_TEMP1L);
				
				if (configService.IsAnySet(ConfigId.VAROP_TEMP1H) && configService.IsAnySet(ConfigId.VAROP_TEMP1H_INTERRUPT)) regs.Add(RegisterName.VAROP_TEMP1H_BACKUP);
				if (configService.IsAnySet(ConfigId.VAROP_TEMP1L) && configService.IsAnySet(ConfigId.VAROP_TEMP1L_INTERRUPT)) regs.Add(RegisterName.VAROP_TEMP1L_BACKUP);
				
				this.addRegs(RegisterPage.VAROP_TEMP1_PAGE, regs.ToArray());
			}

			//	符号付き演算で使用するレジスタ
			if (configService.IsAnySet(ConfigId.VAROP_TEMP2L, ConfigId.VAROP_TEMP2H))
			{
				var regs = new List<RegisterName>();
				if (configService.IsAnySet(ConfigId.VAROP_TEMP2H)) regs.Add(RegisterName.VAROP_TEMP2H);
				if (configService.IsAnySet(ConfigId.VAROP_TEMP2L)) regs.Add(RegisterName.VAROP_TEMP2L);
				
				if (configService.IsAnySet(ConfigId.VAROP_TEMP2H) && configService.IsAnySet(ConfigId.VAROP_TEMP2H_INTERRUPT)) regs.Add(RegisterName.VAROP_TEMP2H_BACKUP);
				if (configService.IsAnySet(ConfigId.VAROP_TEMP2L) && configService.IsAnySet(ConfigId.VAROP_TEMP2L_INTERRUPT)) regs.Add(RegisterName.VAROP_TEMP2L_BACKUP);

				this.addRegs(RegisterPage.VAROP_TEMP2_PAGE, regs.ToArray());
			}

			//	C言語式ブロック計算で使用するレジスタ
			if (configService.IsAnySet(ConfigId.VAROP_TEMP3L, ConfigId.VAROP_TEMP3H))
			{
				var regs = new List<RegisterName>();
				if (configService.IsAnySet(ConfigId.VAROP_TEMP3H)) regs.Add(RegisterName.VAROP_TEMP3H);
				if (configService.IsAnySet(ConfigId.VAROP_TEMP3L)) regs.Add(RegisterName.VAROP_TEMP3L);
				
				if (configService.IsAnySet(ConfigId.VAROP_TEMP3H) && configService.IsAnySet(ConfigId.VAROP_TEMP3H_INTERRUPT)) regs.Add(RegisterName.VAROP_TEMP3H_BACKUP);
				if (configService.IsAnySet(ConfigId.VAROP_TEMP3L) && configService.IsAnySet(ConfigId.VAROP_TEMP3L_INTERRUPT)) regs.Add(RegisterName.VAROP_TEMP3L_BACKUP);
				
				this.addRegs(RegisterPage.VAROP_TEMP3_PAGE, regs.ToArray());
			}
			
			//	レジスタアロケーション
			if (!this.alloc(provider))
			{
				return false;
			}
			
			return true;
		}
		
		private void addRegs(RegisterPage page, params RegisterName[] names)
		{
			this.regGroups.Add(new RegisterGroupIxbeZo(page, names));
		}
		
		private bool alloc(IServiceProvider provider)
		{
			var service = provider.GetService<IRegisterService>();
			
			var list = new List<Register>();
			var allocs = new List<bool[]>();
			
			//	レジスタ情報・使用済みフラグを初期化する
			service.ClearUserRegisters();
			foreach (var context in this.contexts)
			{
				// allocs keeps one used-flag array per context, indexed by address from 0 to
				// EndAddress, with addresses below StartAddress starting as used; start 4 and end
				// 15 give 16 flags with 0 to 3 set.
				var reged = new bool[context.EndAddress + 1];
				for (int i = 0; i < reged.Length; i++)
				{
					if (i < context.StartAddress || i > context.EndAddress)
					{
						reged[i] = true;
					}
					else
					{
						reged[i] = false;
					}
				}
				allocs.Add(reged);
			}

			// Each group is placed whole, in list order, trying the last context first, and
			// AssignedPage and allocs use the context's index rather than its Page value. A group
			// that fits nowhere makes alloc return false at once; earlier groups have by then been
			// added to the service and counted in their contexts' usage.
			foreach (var regGroup in regGroups)
			{
				int count = regGroup.RegisterCount;
				
				bool success = false;
				List<Register> regs = null;
				
				//	後ろのページから検索
				for (int page = this.contexts.Length - 1; page >= 0; page--)
				{
					//	空いている場所から確保できるか
					if (this.contexts[page].reserveRegister(regGroup.Registers, out regs))
					{
						//		確保された位置に使用状況を記録する
						success = true;
						regGroup.AssignedPage = page;
						foreach (var reg in regs)
						{
							// reserveRegister fills addresses downward from EndAddress, and
							// marking them here keeps the later free-pair scan off the group
							// registers.
							allocs[page][reg.Address] = true;
						}
						break;
					}
				}
				
				//	空きがない
				if (!success)
				{
					return false;
				}
				else
				{
					foreach (var reg in regs)
					{
						service.Add(reg);
					}
					// Maps the group's logical page to the index of the context it landed in.
					service.AddPage(regGroup.Page, regGroup.AssignedPage);
				}
			}

			//	残りを自由に使わせる
			int userRegIndex = 0;
			// Each pass takes the two lowest free addresses on the first page that still has at
			// least two, names them UserRegister(n) and UserRegister(n+1), and marks them used. A
			// page with a single free address is skipped, and the loop ends when no page has two.
			// Example: if page 0 has only address 9 free and page 1 has 2 and 5 free, the pair is
			// (2, 5) on page 1.
			while (true)
			{
				bool success = false;
				List<int> userRegs = new List<int>();
				int userRegPage = -1;

				for (int page = 0; page < allocs.Count; page++)
				{
					for (int adr = 0; adr < allocs[page].Length; adr++)
					{
						if (!allocs[page][adr])
						{
							userRegs.Add(adr);
							if (userRegs.Count == 2)
							{
								userRegPage = page;
								success = true;
								break;
							}
						}
					}
					if (success)
					{
						break;
					}
					else
					{
						userRegs.Clear();
					}
				}
				
				if (success)
				{
					var reg0 = new Register();
					reg0.Address = userRegs[0];
					reg0.IsUserRegister = true;
					reg0.Name = RegisterName.UserRegister(userRegIndex).ToString();
					// User registers take the context index as Page, while group registers took
					// the context's Page value inside reserveRegister.
					reg0.Page = userRegPage;
					var reg1 = new Register();
					reg1.Address = userRegs[1];
					reg1.IsUserRegister = true;
					reg1.Name = RegisterName.UserRegister(userRegIndex + 1).ToString();
					reg1.Page = userRegPage;
					
					service.Add(reg0);
					service.Add(reg1);
					
					allocs[userRegPage][userRegs[0]] = true;
					allocs[userRegPage][userRegs[1]] = true;
				}

				if (!success) break;
				userRegIndex += 2;
			}

			list.Sort((Register lhs, Register rhs) => lhs.Page == rhs.Page ? lhs.Address == rhs.Address ? 0 : lhs.Address < rhs.Address ? -1 : 1 : lhs.Page < rhs.Page ? -1 : 1);
			foreach(var reg in list)
			{
				service.Add(reg);
			}
			
			return true;
		}
	}
}
