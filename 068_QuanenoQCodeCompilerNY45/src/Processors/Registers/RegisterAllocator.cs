using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers
{
    /// <summary>
    /// Places the register groups the collectors ask for onto the pages of the contexts, highest
    /// priority first; the space left on the pages becomes user registers, two at a time.
    /// </summary>
    internal class RegisterAllocator : IRegisterAllocator
    {
        private readonly PageRegisterContext[] contexts;

        public RegisterAllocator(params PageRegisterContext[] contexts)
        {
            this.contexts = contexts;
        }

        /// <summary>
        /// False when a group finds no page with room; the groups placed before it stay placed.
        /// </summary>
        public bool Allocate(QCodeProgramOld prog)
        {
            var provider = prog.Context.ServiceProvider;
            var groups = new List<RegisterGroup>();

            IRegisterCollectorCollection collection = prog.Option.ChipFamily == ChipFamily.NY4
                ? (IRegisterCollectorCollection)new RegisterCollectorsNY4()
                : new RegisterCollectorsNY5();
            foreach (var collector in collection.Collectors)
            {
                collector.Collect(provider);
                groups.AddRange(collector.Results);
            }

            // Each VAROP temp pair is one group; a half with the interrupt flag also gets a backup.
            var config = provider.GetService<IProgramConfig>();
            addTempGroup(groups, RegisterPage.VAROP_TEMP1_PAGE,
                config.UseVarOpTemp1H, config.UseVarOpTemp1HInterrupt, RegisterName.VAROP_TEMP1H, RegisterName.VAROP_TEMP1H_BACKUP,
                config.UseVarOpTemp1L, config.UseVarOpTemp1LInterrupt, RegisterName.VAROP_TEMP1L, RegisterName.VAROP_TEMP1L_BACKUP);
            addTempGroup(groups, RegisterPage.VAROP_TEMP2_PAGE,
                config.UseVarOpTemp2H, config.UseVarOpTemp2HInterrupt, RegisterName.VAROP_TEMP2H, RegisterName.VAROP_TEMP2H_BACKUP,
                config.UseVarOpTemp2L, config.UseVarOpTemp2LInterrupt, RegisterName.VAROP_TEMP2L, RegisterName.VAROP_TEMP2L_BACKUP);
            addTempGroup(groups, RegisterPage.VAROP_TEMP3_PAGE,
                config.UseVarOpTemp3H, config.UseVarOpTemp3HInterrupt, RegisterName.VAROP_TEMP3H, RegisterName.VAROP_TEMP3H_BACKUP,
                config.UseVarOpTemp3L, config.UseVarOpTemp3LInterrupt, RegisterName.VAROP_TEMP3L, RegisterName.VAROP_TEMP3L_BACKUP);

            // OrderByDescending keeps the collector order among groups of one priority.
            foreach (var group in groups.OrderByDescending(o => o.Priority))
            {
                if (!place(prog, group))
                    return false;
            }

            addUserRegisters(prog);

            prog.Registers.Sort((lhs, rhs) => lhs.Page != rhs.Page ? lhs.Page.CompareTo(rhs.Page) : lhs.Address.CompareTo(rhs.Address));
            foreach (var r in prog.Registers)
            {
                // The map is keyed by the lower-cased name, as GetRegisterByName reads it.
                prog.registerMap[r.Name.ToLower()] = r;
            }
            return true;
        }

        private static void addTempGroup(List<RegisterGroup> groups, RegisterPage page,
            bool useH, bool hInterrupt, RegisterName h, RegisterName hBackup,
            bool useL, bool lInterrupt, RegisterName l, RegisterName lBackup)
        {
            if (!useH && !useL)
                return;

            var names = new List<RegisterName>();
            if (useH) names.Add(h);
            if (useL) names.Add(l);
            if (useH && hInterrupt) names.Add(hBackup);
            if (useL && lInterrupt) names.Add(lBackup);
            groups.Add(new RegisterGroup(page, names.ToArray()));
        }

        /// <summary>
        /// A PAGE0 group may only go to page 0; any other group takes the first page with room,
        /// its priority registers in the priority area when that area has room.
        /// </summary>
        private bool place(QCodeProgramOld prog, RegisterGroup group)
        {
            int pageCount = group.Priority == RegisterGroupPriority.PAGE0 ? 1 : this.contexts.Length;
            for (int i = 0; i < pageCount; i++)
            {
                List<Register> regs;
                if (this.contexts[i].reservePriorityRegister(group.Registers, group.PriorityRegisters, out regs)
                    || this.contexts[i].reserveRegister(group.Registers, group.PriorityRegisters, out regs))
                {
                    group.AssignedPage = this.contexts[i].Page;
                    prog.RegisterPages[group.Page] = this.contexts[i].Page;
                    prog.Registers.AddRange(regs);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The free addresses of each page, normal area then priority area, are named r0, r1, ...
        /// in pairs; a pair never spans two pages and a lone free address stays unused.
        /// </summary>
        private void addUserRegisters(QCodeProgramOld prog)
        {
            int index = 0;
            foreach (var context in this.contexts)
            {
                var free = new List<int>();
                // The areas are filled from their ends downward, so the free addresses are the
                // low ones of each area.
                for (int a = context.StartAddress; a <= context.EndAddress - context.Usage; a++)
                    free.Add(a);
                for (int a = context.PriorityRegisterStartAddress; a <= context.PriorityRegisterEndAddress - context.PriorityRegisterUsage; a++)
                    free.Add(a);

                for (int k = 0; k + 1 < free.Count; k += 2)
                {
                    for (int n = 0; n < 2; n++)
                    {
                        prog.Registers.Add(new Register
                        {
                            Name = RegisterName.UserRegister(index + n).ToString(),
                            Address = free[k + n],
                            Page = context.Page,
                            IsUserRegister = true
                        });
                    }
                    prog.RegisterPages[RegisterPage.UserRegisterPage(index)] = context.Page;
                    prog.maxRegister = index + 1;
                    index += 2;
                }
            }
        }
    }
}
