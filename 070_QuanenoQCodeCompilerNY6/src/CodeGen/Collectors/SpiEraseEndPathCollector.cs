/*
 * Writes the assembler definitions for the SPI flash erase-end handler. Collect sets QC_SpiUsed to
 * 1 only when a SpiFlashEraseEnd path exists and SPI_FLASH_ERASE config is set, and in that case
 * adds L_QCP_SpiErs pointing at the erase-end path label. Definitions returns the live list, so it
 * holds values only after Collect, and each further Collect call appends again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    /// <summary>
    /// SpiEraseEndPathCollector
    /// </summary>
    internal class SpiEraseEndPathCollector :
        INyasmDefinitionProvider, INyasmContentProvider
    {
        private List<NyasmDefinition> defs = new List<NyasmDefinition>();

        #region INyasmDefinitionProvider

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        #endregion

        #region INyasmContentProvider

        public void Collect(IServiceProvider provider)
        {
            var pathService = provider.GetService<IPathService>();
            var configService = provider.GetService<IProgramConfigService>();

            // Both conditions must hold; a SpiFlashEraseEnd path with the config unset gives 0 and
            // no label definition.
            var anySpi =  (null != pathService.Paths.FirstOrDefault(o => o.Type == PathType.SpiFlashEraseEnd)) && configService.IsAnySet(CompositeConfigId.SPI_FLASH_ERASE);

            // QC_SpiUsed is written on every call, whether or not SPI is used.
            defs.Add(
                new NyasmDefinition { Name = "QC_SpiUsed", Value = (anySpi ? 1 : 0).AsExpression() });
            if (anySpi)
            {
                // Defined only when anySpi is true, so L_QCP_SpiErs does not exist when the flag
                // is 0.
                defs.Add(new NyasmDefinition { Name = "L_QCP_SpiErs", Value = ("@@path_spi_eraseend").AsExpression() });
            }
        }

        #endregion
    }
}
