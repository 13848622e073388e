/*
 * Reserves the key-scan registers as one group on the MKEY_PAGECOM page, and only when the IO map
 * has any direct input or matrix pin. The scan index pair and the low and middle debounce counters
 * are always included. The debounce set registers are added only when the debounce service reports
 * a debounce time. The high counter, and with it the high set register, is added only when
 * debounce can exceed 255.
 */
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers.Collectors
{
    internal class ScankeyRegisterCollectorNY5 : IRegisterCollector
    {
        public void Collect(System.IServiceProvider provider)
        {
            var ioMap = provider.GetService<INY45IoInfo>();
            var option = provider.GetService<IOptionService>();
            var debouncingService = provider.GetService<IDebounceService>();

            // With no input pins of either kind, Results stays empty.
            if (ioMap.DirectInputPins.Count() == 0 && ioMap.MatrixPins.Count() == 0)
            {
                return;
            }


            var matrixRegs = new List<RegisterName>();
            matrixRegs.Add(RegisterName.R_MKEY_SCANIDX_H);
            matrixRegs.Add(RegisterName.R_MKEY_SCANIDX);

            // Either an option value above 255 or the service's over-255 flag is enough to add the
            // high registers.
            var debounceOver255 = option.Debounce > 255 || debouncingService.DebounceTimeOver255ms;
            matrixRegs.AddRange(new[] { RegisterName.R_MKEY_DBCNTL, RegisterName.R_MKEY_DBCNTM });

            if (debouncingService.DebounceTimeExists)
            {
                matrixRegs.AddRange(new[] { RegisterName.R_MKEY_DBSETL, RegisterName.R_MKEY_DBSETM });
            }
            if (debounceOver255)
            {
                if (debouncingService.DebounceTimeExists)
                {
                    matrixRegs.Add(RegisterName.R_MKEY_DBSETH);
                }
                matrixRegs.Add(RegisterName.R_MKEY_DBCNTH);
            }
            result.Add(new RegisterGroup(RegisterPage.MKEY_PAGECOM, matrixRegs.ToArray()));
        }

        public IEnumerable<RegisterGroup> Results => result;

        /// <summary>
        /// Collect appends to this list, so a second call adds another group.
        /// </summary>
        private List<RegisterGroup> result = new List<RegisterGroup>();
    }
}
