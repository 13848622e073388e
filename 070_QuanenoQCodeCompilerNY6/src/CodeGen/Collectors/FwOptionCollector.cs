/*
 * Produces two firmware option definitions for the generated assembly: a pause flag and a
 * play-by-index setting. Collect reads the program config and action file services from the
 * provider and appends both definitions to a list that Definitions exposes. Each call to Collect
 * appends the pair again.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal class FwOptionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmDefinition> Definitions {  get { return _defs; } }

        public void Collect(IServiceProvider provider)
        {
            _defs.AddRange(vioPause(provider));
        }

        private IEnumerable<NyasmDefinition> vioPause(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            var actionService = provider.GetService<IActionFileService>();
            // The && binds tighter than ||, so PAUSEA alone sets the flag. Otherwise the flag
            // needs at least one action file and any one of the three PAUSE_ options.
            var isSliced = config.IsAnySet(ConfigId.PAUSEA) ||
                           actionService.ActionFiles.Any() && config.IsAnySet(ConfigId.PAUSE_FG,
                                                                          ConfigId.PAUSE_BG1,
                                                                          ConfigId.PAUSE_BG2);

            // The flag becomes the expression 1 or 0.
            var defslc = new NyasmDefinition { Name = "VIO_Pause", Value = isSliced ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0) };
            yield return defslc;

            var defplayop = new NyasmDefinition { Name = "VIO_PlayByIdx", Value = FirmwareApi.Disable };
            yield return defplayop;
        }

        private List<NyasmDefinition> _defs = new List<NyasmDefinition>();
    }
}
