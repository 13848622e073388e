using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Processors.Registers;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers.Collectors {
    /// <summary>
    /// Defines a <seealso cref="IRegisterCollector"/> which requests registers for
    /// LVD (low voltage detect) usage.
    /// </summary>
    internal class LvdRegisterCollector : IRegisterCollector {
        /// <summary>
        /// Collect appends to this list and never clears it, so a second call adds the groups
        /// again.
        /// </summary>
        private List<RegisterGroup> groups = new List<RegisterGroup>();

        /// <summary>
        /// Gets the result of the <seealso cref="LvdRegisterCollector"/>&apos;s execution, which is
        /// the collection of <seealso cref="RegisterGroup"/>s it asked for.
        /// <para>{read}</para>
        /// </summary>
        public IEnumerable<RegisterGroup> Results {
            get { return groups; }
        }

        /// <summary>
        /// Asks for nothing unless LVD is enabled in the program config. When it is enabled, it
        /// always asks for both groups below.
        /// </summary>
        public void Collect(IServiceProvider provider) {
            var config = provider.GetService<IProgramConfig>();
            if(!config.Lvd) {
                return;
            }

            // The status and temp registers are kept together on one page, and the two counters
            // are kept together on another. None of the five names is in RegisterGroup's tables,
            // so both groups count as normal registers.
            groups.Add(
                new RegisterGroup(
                    RegisterPage.LVD_PAGE,
                    RegisterName.LVD_StatusOld,
                    RegisterName.LVD_StatusNew,
                    RegisterName.LVD_Temp));

            groups.Add(
                new RegisterGroup(
                    RegisterPage.LVD_CNT_PAGE,
                    RegisterName.LVD_Count0,
                    RegisterName.LVD_Count1));
        }
    }
}
