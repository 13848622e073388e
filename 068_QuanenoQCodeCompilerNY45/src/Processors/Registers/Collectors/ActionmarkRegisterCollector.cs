/*
 * Requests the registers that action mark tracking needs and appends RegisterGroups to a list that
 * Results exposes. Collect gets the action mark and vio mark services from the provider. It sizes
 * one state group from how many action mark states exist. It then finds the largest mark number
 * across the state paths and the vio mark channels, and uses it to size eight per-channel groups.
 * The getPage, mark1 and mark2 helpers turn channel numbers 1 to 8 into the page and register
 * names for those groups.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers.Collectors {
    /// <summary>
    /// Defines a <seealso cref="IRegisterCollector"/> which requests a register for
    /// action mark usage.
    /// </summary>
    internal class ActionmarkRegisterCollector : IRegisterCollector {
        /// <summary>
        /// Only Collect adds to this list and nothing clears it, so a second call appends a second
        /// copy of every group.
        /// </summary>
        private List<RegisterGroup> result = new List<RegisterGroup>();

        /// <summary>
        /// Gets the result of the <seealso cref="ActionmarkRegisterCollector"/>&apos;s execution, which is
        /// the collection of <seealso cref="RegisterGroup"/>s it asked for.
        /// <para>{read}</para>
        /// </summary>
        public IEnumerable<RegisterGroup> Results {
            // Hands out the list itself, so it holds whatever Collect has added so far and is
            // empty before Collect runs.
            get { return result; }
        }

        public void Collect(IServiceProvider provider) {
            IActionMarkService actionmarks = provider.GetService<IActionMarkService>();
            IVioMarkService viomarks = provider.GetService<IVioMarkService>();
            // With no action mark states the method returns before requesting anything, even if
            // vio marks exist, so Results stays empty.
            if(!actionmarks.States.Any()) {
                return;
            }

            // Sixteen or more states take two state registers on the state page; one to fifteen
            // states take one.
            if(actionmarks.States.Count() > 15) {
                result.Add(new RegisterGroup(RegisterPage.ACTION_MARK_STATE_PAGE, 
                                             RegisterName.ACTION_MARK_STATE1, 
                                             RegisterName.ACTION_MARK_STATE2));
            } else {
                result.Add(new RegisterGroup(RegisterPage.ACTION_MARK_STATE_PAGE, 
                                             RegisterName.ACTION_MARK_STATE1));
            }

            // -1 stands for no mark found; the loops below only ever raise it.
            int max = -1;
            foreach(var state in actionmarks.States) {
                // Numbers each path from 1 by its position and drops the no-path entries, so m is
                // the position of the last real path: paths [real, none, real] give keys 1 and 3,
                // and m is 3.
                var qq = state.Paths
                            .Select((p, i) => new { Key = i + 1, Value = p })
                            .Where(o => !o.Value.IsNoPath);
                if(qq.Any()) {
                    int m = qq.Max(o => o.Key);
                    if(m > max) {
                        max = m;
                    }
                }
            }

            for(int channel = 1; channel <= 8; channel++) {
                // A channel whose GetMaxMark returns -1 is skipped.
                int vio_max = viomarks.GetMaxMark(channel);
                if(vio_max != -1 && vio_max > max) {
                    max = vio_max;
                }
            }

            // All eight channels always get a group. Each gets one mark register when the largest
            // mark is 15 or less, including -1 when no paths or vio marks exist, and two when it
            // is above 15; a max of 16 gives eight two-register groups.
            for(int c = 1; c <= 8; c++) {
                if(max > 15) {
                    result.Add(new RegisterGroup(getPage(c), mark1(c), mark2(c)));
                } else {
                    result.Add(new RegisterGroup(getPage(c), mark1(c)));
                }
            }
        }

        /// <summary>
        /// getPage, mark1 and mark2 share the same 1 to 8 channel mapping; Collect only passes
        /// those values, and any other channel throws ArgumentException.
        /// </summary>
        private RegisterPage getPage(int channel) {
            switch(channel) {
                case 1: return RegisterPage.ACTION1_MARK_PAGE;
                case 2: return RegisterPage.ACTION2_MARK_PAGE;
                case 3: return RegisterPage.ACTION3_MARK_PAGE;
                case 4: return RegisterPage.ACTION4_MARK_PAGE;
                case 5: return RegisterPage.ACTION5_MARK_PAGE;
                case 6: return RegisterPage.ACTION6_MARK_PAGE;
                case 7: return RegisterPage.ACTION7_MARK_PAGE;
                case 8: return RegisterPage.ACTION8_MARK_PAGE;
            }
            throw new ArgumentException("channel out of range");
        }

        private RegisterName mark1(int channel) {
            switch(channel) {
                case 1: return RegisterName.ACTION1_MARK1;
                case 2: return RegisterName.ACTION2_MARK1;
                case 3: return RegisterName.ACTION3_MARK1;
                case 4: return RegisterName.ACTION4_MARK1;
                case 5: return RegisterName.ACTION5_MARK1;
                case 6: return RegisterName.ACTION6_MARK1;
                case 7: return RegisterName.ACTION7_MARK1;
                case 8: return RegisterName.ACTION8_MARK1;
            }
            throw new ArgumentException("channel out of range");
        }

        private RegisterName mark2(int channel) {
            switch(channel) {
                case 1: return RegisterName.ACTION1_MARK2;
                case 2: return RegisterName.ACTION2_MARK2;
                case 3: return RegisterName.ACTION3_MARK2;
                case 4: return RegisterName.ACTION4_MARK2;
                case 5: return RegisterName.ACTION5_MARK2;
                case 6: return RegisterName.ACTION6_MARK2;
                case 7: return RegisterName.ACTION7_MARK2;
                case 8: return RegisterName.ACTION8_MARK2;
            }
            throw new ArgumentException("channel out of range");
        }
    }
}
