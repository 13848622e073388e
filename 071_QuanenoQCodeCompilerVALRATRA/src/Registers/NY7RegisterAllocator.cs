using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Registers.Collectors;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Registers
{
    /// <summary>
    /// Places register groups into the pages given by contexts. Leftover free addresses are then
    /// paired up as user registers.
    /// </summary>
    class NY7RegisterAllocator : IRegisterAllocator
    {
        PageRegisterContext[] contexts;
        List<RegisterGroupVALRATRA> regGroups = new List<RegisterGroupVALRATRA>();

        public NY7RegisterAllocator(PageRegisterContext[] contexts)
        {
            this.contexts = contexts;
        }

        /// <summary>
        /// Collected groups are queued first, then the VAROP temp groups. alloc works in queue
        /// order, so earlier groups get first pick. Returns false if any group cannot be placed.
        /// The program is filled in place.
        /// </summary>
        public bool Allocate(ref QCodeProgram prog)
        {
            var pc = prog.Context.ServiceProvider.GetService<IProgramConfig>();
            var g0 = new SubroutineRegisterCollector().Collect(prog.Context.ServiceProvider);
            foreach (var g in g0)
            {
                addRegs(g.Page, g.Registers.ToArray());
            }

            // A temp group is queued only if its H or L half is configured. Inside the group, H
            // comes before L, followed by a backup for each configured half that also has the
            // interrupt option set.
            if (pc.IsAnySet(ConfigId.VAROP_TEMP1L, ConfigId.VAROP_TEMP1H))
            {
                List<RegisterName> lst = new List<RegisterName>();
                if (pc.IsAnySet(ConfigId.VAROP_TEMP1H))
                    lst.Add(RegisterName.VAROP_TEMP1H);
                if (pc.IsAnySet(ConfigId.VAROP_TEMP1L))
                    lst.Add(RegisterName.VAROP_TEMP1L);

                if(pc.IsAnySet(ConfigId.VAROP_TEMP1H) && pc.IsAnySet(ConfigId.VAROP_TEMP1H_INTERRUPT))
                {
                    lst.Add(RegisterName.VAROP_TEMP1H_BACKUP);
                }

                if (pc.IsAnySet(ConfigId.VAROP_TEMP1L) && pc.IsAnySet(ConfigId.VAROP_TEMP1L_INTERRUPT))
                {
                    lst.Add(RegisterName.VAROP_TEMP1L_BACKUP);
                }

                addRegs(RegisterPage.VAROP_TEMP1_PAGE, lst.ToArray());
            }
            // Same rule as TEMP1.
            if (pc.IsAnySet(ConfigId.VAROP_TEMP2L, ConfigId.VAROP_TEMP2H))
            {
                List<RegisterName> lst = new List<RegisterName>();
                if (pc.IsAnySet(ConfigId.VAROP_TEMP2H))
                    lst.Add(RegisterName.VAROP_TEMP2H);
                if (pc.IsAnySet(ConfigId.VAROP_TEMP2L))
                    lst.Add(RegisterName.VAROP_TEMP2L);

                if (pc.IsAnySet(ConfigId.VAROP_TEMP2H) && pc.IsAnySet(ConfigId.VAROP_TEMP2H_INTERRUPT))
                {
                    lst.Add(RegisterName.VAROP_TEMP2H_BACKUP);
                }

                if (pc.IsAnySet(ConfigId.VAROP_TEMP2L) && pc.IsAnySet(ConfigId.VAROP_TEMP2L_INTERRUPT))
                {
                    lst.Add(RegisterName.VAROP_TEMP2L_BACKUP);
                }

                addRegs(RegisterPage.VAROP_TEMP2_PAGE, lst.ToArray());
            }
            // Same rule as TEMP1.
            if (pc.IsAnySet(ConfigId.VAROP_TEMP3L, ConfigId.VAROP_TEMP3H))
            {
                List<RegisterName> lst = new List<RegisterName>();
                if (pc.IsAnySet(ConfigId.VAROP_TEMP3H))
                    lst.Add(RegisterName.VAROP_TEMP3H);
                if (pc.IsAnySet(ConfigId.VAROP_TEMP3L))
                    lst.Add(RegisterName.VAROP_TEMP3L);

                if (pc.IsAnySet(ConfigId.VAROP_TEMP3H) && pc.IsAnySet(ConfigId.VAROP_TEMP3H_INTERRUPT))
                {
                    lst.Add(RegisterName.VAROP_TEMP3H_BACKUP);
                }

                if (pc.IsAnySet(ConfigId.VAROP_TEMP3L) && pc.IsAnySet(ConfigId.VAROP_TEMP3L_INTERRUPT))
                {
                    lst.Add(RegisterName.VAROP_TEMP3L_BACKUP);
                }

                addRegs(RegisterPage.VAROP_TEMP3_PAGE, lst.ToArray());
            }


            if (!alloc(prog))
                return false;
            return true;
        }

        private void addRegs(RegisterPage page, params RegisterName[] names)
        {
            regGroups.Add(new RegisterGroupVALRATRA(page, names));
        }

        private bool alloc(QCodeProgram prog)
        {
            //create map
            List<bool[]> map = new List<bool[]>();
            foreach (var p in contexts)
            {
                // One flag per address of the page, where true means unavailable. Addresses below
                // StartAddress start as taken. For example, Start 4 and End 7 give 8 flags, with
                // 0–3 true and 4–7 false.
                bool[] ss = new bool[p.EndAddress + 1];
                for (int i = 0; i < ss.Length; i++)
                {
                    if (i >= p.StartAddress && i <= p.EndAddress)
                        ss[i] = false;
                    else
                        ss[i] = true;
                }
                map.Add(ss);
            }

            //alloc
            foreach (var sa in regGroups) //sa: subroutine allocater
            {
                bool isOK = false;
                List<Register> regs = null;

                //page0
                if (sa.Priority == RegisterGroupPriority.PAGE0) //priority = page0
                {
                    // PAGE0 groups try a priority reservation only on context 0. If that fails
                    // they fall through to the gap search.
                    if (contexts[0].reservePriorityRegister(sa.Registers,
                        new List<RegisterName>(), out regs))
                    {
                        isOK = true;
                        prog.RegisterPages[sa.Page] = 0;
                    }
                }
                else if (sa.Priority != RegisterGroupPriority.NONE) //find all
                {
                    // Groups with any other priority except NONE try priority reservation from the
                    // last context down to the first.
                    for (int i = contexts.Length - 1; i >= 0; --i)
                    {
                        if (contexts[i].reservePriorityRegister(sa.Registers,
                            new List<RegisterName>(), out regs))
                        {
                            isOK = true;
                            prog.RegisterPages[sa.Page] = i;
                            break;
                        }
                    }
                }

                if (!isOK)//find gap
                {
                    // The gap search also runs from the last page down. Addresses it reserves are
                    // marked taken so the user register pass skips them.
                    for (int i = contexts.Length - 1; i >= 0; --i)
                    {
                        if (contexts[i].reserveRegister(sa.Registers,
                            new List<RegisterName>(), out regs))
                        {
                            isOK = true;
                            prog.RegisterPages[sa.Page] = i;
                            foreach (var r in regs) map[i][r.Address] = true;
                            break;
                        }
                    }
                }

                // One unplaced group aborts the whole allocation. Registers of groups placed
                // earlier have already been added to prog.
                if (!isOK)
                {
                    return false;
                }

                prog.Registers.AddRange(regs);
            }

            // User registers are named in pairs: 0/1, 2/3 and so on.
            int maxUserRegister = 0;

            //le's handle user define cross-pages now!
            while (true)
            {
                bool found = false;
                List<int> addresses = new List<int>();
                int page = -1;
                // Finds the first two free addresses within one page, scanning pages in order. A
                // page with a single free address is dropped, so a pair never spans pages. The two
                // addresses need not be adjacent; free slots 5 and 9 form the pair (5, 9).
                for (int i = 0; i < map.Count; i++)
                {
                    for (int j = 0; j < map[i].Length; j++)
                    {
                        if (!map[i][j])
                        {
                            addresses.Add(j);
                            if (addresses.Count == 2)
                            {
                                page = i;
                                found = true;
                                break;
                            }
                        }
                    }
                    if (found) break;
                    else
                    {
                        addresses.Clear();
                        continue;
                    }
                }

                if (found)
                {
                    var reg1 = new Register();
                    {
                        reg1.Address = addresses[0];
                        reg1.IsUserRegister = true;
                        reg1.Name = RegisterName.UserRegister(maxUserRegister).ToString();
                        reg1.Page = page;
                    }

                    var reg2 = new Register();
                    {
                        reg2.Address = addresses[1];
                        reg2.IsUserRegister = true;
                        reg2.Name = RegisterName.UserRegister(maxUserRegister + 1).ToString();
                        reg2.Page = page;
                    }

                    prog.Registers.Add(reg1);
                    prog.Registers.Add(reg2);
                    // The page is recorded under the pair's first index. maxRegister ends as the
                    // highest user index, for example 5 after three pairs.
                    prog.RegisterPages[RegisterPage.UserRegisterPage(maxUserRegister)] = page;
                    prog.maxRegister = maxUserRegister + 1;

                    // Marking both addresses taken lets the next pass find the next pair. The loop
                    // ends when no page has two free addresses, and a lone free slot stays unused.
                    map[page][addresses[0]] = true;
                    map[page][addresses[1]] = true;

                }

                if (!found) break;
                maxUserRegister += 2;
            }

            // Orders registers by page, then by address.
            prog.Registers.Sort((lhs, rhs) => lhs.Page < rhs.Page ? -1 : (lhs.Page == rhs.Page) ? (lhs.Address < rhs.Address ? -1 : (lhs.Address == rhs.Address ? 0 : 1)) : 1);

            //init map
            foreach (var r in prog.Registers)
            {
                // The map is keyed by the lower-cased name, so lookups through it ignore case.
                prog.registerMap[r.Name.ToLower()] = r;
            }

            return true;
        }
    }
}
