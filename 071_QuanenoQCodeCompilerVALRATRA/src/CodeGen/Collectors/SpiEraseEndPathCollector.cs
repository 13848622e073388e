/*
 * Defines assembler symbols for the path of type QCP_SPIERS when a program uses SPI flash erase.
 * Collect asks the path service and the program configuration, then fills the list that
 * Definitions returns. QC_SpiUsed is defined in both cases, while L_QCP_SpiErs exists only when
 * the flag is 1.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    class SpiEraseEndPathCollector : INyasmDefinitionProvider,INyasmContentProvider
    {
        public void Collect(IServiceProvider provider)
        {
            var pathService = provider.GetService<IPathService>();
            var config = provider.GetService<IProgramConfig>();

            // The flag needs both conditions: at least one path of type QCP_SPIERS, and the
            // SPI_FLASH_ERASE setting in the configuration.
            bool value = pathService.Paths.FirstOrDefault(o => o.Type == PathType.QCP_SPIERS)!=null && config.IsAnySet(ConfigId.SPI_FLASH_ERASE);
            defs.Add(new NyasmDefinition()
            {
                Name = "QC_SpiUsed",
                Value = new NyasmNumberExpression(value ? 1 : 0)
            });
            if (value)
            {
                // Defined only when the flag is set, and it points at the label
                // @@path_spi_eraseend rather than at a number.
                defs.Add(new NyasmDefinition()
                {
                    Name = "L_QCP_SpiErs",
                    Value = (INyasmExpression)new NyasmIdentifierExpression("@@path_spi_eraseend")
                });
            }
        }

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

    }
}
