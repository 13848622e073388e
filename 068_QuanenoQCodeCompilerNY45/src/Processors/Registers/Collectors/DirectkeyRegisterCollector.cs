/*
 * Requests the registers for direct input key handling: one three-register group for each input
 * port that carries at least one direct input pin. Collect reads the pin mapping from the service
 * provider and appends to a list that Results exposes. Groups come out in port order from PA
 * through PH, and each holds that port's BUF, OLD and KEY registers on that port's own DKEY page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Processors.Registers;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers.Collectors {
    /// <summary>
    /// Defines a <seealso cref="IRegisterCollector"/> which requests a register for
    /// direct input key usage at page level.
    /// </summary>
    internal class DirectkeyRegisterCollector : IRegisterCollector {
        /// <summary>
        /// Only Collect adds to this list and nothing clears it, so calling Collect again repeats
        /// every group.
        /// </summary>
        private List<RegisterGroup> results = new List<RegisterGroup>();

        /// <summary>
        /// Gets the result of the <seealso cref="DirectkeyRegisterCollector"/>&apos;s execution, which is
        /// the collection of <seealso cref="RegisterGroup"/>s it asked for.
        /// <para>{read}</para>
        /// </summary>
        public IEnumerable<RegisterGroup> Results {
            // Returns the list itself, so it is empty until Collect has run.
            get { return results; }
        }
        
        public void Collect(IServiceProvider provider) {
            var mapping = provider.GetService<INY45IoInfo>();
            // The early exit needs both lists to be empty. With matrix pins but no direct input
            // pins, the method carries on but adds nothing, because every port test below fails.
            if(mapping.DirectInputPins.Count() == 0 && 
               mapping.MatrixPins.Count() == 0) {
                return;
            }
            
            // Each port is tested on its own. Pins on PA and PC give two groups, in that order,
            // and several pins on one port still give just one group. Every test walks
            // DirectInputPins again from the start.
            if(mapping.DirectInputPins.Any(o => o.Port == Quaneno.Core.MicronPort.PA)) {
                results.Add(new RegisterGroup(RegisterPage.DKEY_PAGEA, 
                                              RegisterName.R_DKEY_PABUF, 
                                              RegisterName.R_DKEY_PAOLD, 
                                              RegisterName.R_DKEY_PAKEY));
            }

            // Same pattern as PA, with PB's page and its BUF, OLD and KEY names.
            if(mapping.DirectInputPins.Any(o => o.Port == Quaneno.Core.MicronPort.PB)) {
                results.Add(new RegisterGroup(RegisterPage.DKEY_PAGEB, 
                                              RegisterName.R_DKEY_PBBUF, 
                                              RegisterName.R_DKEY_PBOLD, 
                                              RegisterName.R_DKEY_PBKEY));
            }

            if(mapping.DirectInputPins.Any(o => o.Port == Quaneno.Core.MicronPort.PC)) {
                results.Add(new RegisterGroup(RegisterPage.DKEY_PAGEC,
                                              RegisterName.R_DKEY_PCBUF,
                                              RegisterName.R_DKEY_PCOLD,
                                              RegisterName.R_DKEY_PCKEY));
            }

            if(mapping.DirectInputPins.Any(o => o.Port == Quaneno.Core.MicronPort.PD)) {
                results.Add(new RegisterGroup(RegisterPage.DKEY_PAGED,
                                              RegisterName.R_DKEY_PDBUF,
                                              RegisterName.R_DKEY_PDOLD,
                                              RegisterName.R_DKEY_PDKEY));
            }

            if(mapping.DirectInputPins.Any(o => o.Port == Quaneno.Core.MicronPort.PE)) {
                results.Add(new RegisterGroup(RegisterPage.DKEY_PAGEE,
                                              RegisterName.R_DKEY_PEBUF,
                                              RegisterName.R_DKEY_PEOLD,
                                              RegisterName.R_DKEY_PEKEY));
            }

            if(mapping.DirectInputPins.Any(o => o.Port == Quaneno.Core.MicronPort.PF)) {
                results.Add(new RegisterGroup(RegisterPage.DKEY_PAGEF,
                                              RegisterName.R_DKEY_PFBUF,
                                              RegisterName.R_DKEY_PFOLD,
                                              RegisterName.R_DKEY_PFKEY));
            }

            if(mapping.DirectInputPins.Any(o => o.Port == Quaneno.Core.MicronPort.PG)) {
                results.Add(new RegisterGroup(RegisterPage.DKEY_PAGEG,
                                              RegisterName.R_DKEY_PGBUF,
                                              RegisterName.R_DKEY_PGOLD,
                                              RegisterName.R_DKEY_PGKEY));
            }

            // PH is the last port checked, so a direct input pin on any port other than PA to PH
            // adds no group.
            if(mapping.DirectInputPins.Any(o => o.Port == Quaneno.Core.MicronPort.PH)) {
                results.Add(new RegisterGroup(RegisterPage.DKEY_PAGEH,
                                              RegisterName.R_DKEY_PHBUF,
                                              RegisterName.R_DKEY_PHOLD,
                                              RegisterName.R_DKEY_PHKEY));
            }
        }
    }
}
