/*
 * Builds the common scan-key register group on MKEY_PAGECOM whenever any direct-input or matrix
 * pin exists. The scan index and the low and mid debounce counters are always included. The low
 * and mid debounce set registers are added when a debounce time exists. The high counter and set
 * pair is added when the debounce can exceed 255.
 */
namespace Quaneno.QCode.Compiler.NY45.Processors.Registers.Collectors
{
	using Quaneno.Core;
	using Quaneno.QCode.Compiler.NY45.Services;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal class ScankeyRegisterCollectorNY4 : IRegisterCollector
    {
        private List<RegisterGroup> result = new List<RegisterGroup>();

        public void Collect(IServiceProvider provider)
        {
            var ioInfo = provider.GetService<IOPinMappings.INY45IoInfo>();
            var optionService = provider.GetService<IOptionService>();
            var debounceService = provider.GetService<IDebounceService>();

            // With no key pins of either kind, no group is added and Results stays empty.
            if (ioInfo.DirectInputPins.Count() == 0 && ioInfo.MatrixPins.Count() == 0)
            {
                return;
            }

            var registerNames = new List<RegisterName>();
            registerNames.AddRange(new RegisterName[] { 
                RegisterName.R_MKEY_SCANIDX, 
                RegisterName.R_MKEY_DBCNTL, 
                RegisterName.R_MKEY_DBCNTM,});
            if (debounceService.DebounceTimeExists)
            {
                registerNames.AddRange(new RegisterName[] { 
                    RegisterName.R_MKEY_DBSETL, 
					RegisterName.R_MKEY_DBSETM});
            }

            // Either source triggers the high pair; for example, an option Debounce of 300 adds
            // DBCNTH and DBSETH even when DebounceTimeExists is false.
            if (optionService.Debounce > 255 || debounceService.DebounceTimeOver255ms)
            {
                registerNames.Add(RegisterName.R_MKEY_DBCNTH);
                registerNames.Add(RegisterName.R_MKEY_DBSETH);
            }
            result.Add(new RegisterGroup(RegisterPage.MKEY_PAGECOM, registerNames.ToArray()));
        }

        public IEnumerable<RegisterGroup> Results
        {
            get { return this.result; }
        }
    }
}
