/*
 * Emits six Enable/Disable flags for FG, BG1 and BG2. Each of the three gets a *_SecRpt flag
 * driven by its *_LOOP config and a *_PlayRpt flag driven by its *_PLAY_REPEAT config. A flag is
 * Enable when IProgramConfigService reports any setting of the matching ConfigId, and Disable
 * otherwise. The definitions go in a fixed order into a list that Definitions returns, and each
 * Collect call appends another six.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors {
    class RepeatCollector: INyasmDefinitionProvider, INyasmContentProvider {

        public IEnumerable<INyasmDefinition> Definitions {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider) {
            IProgramConfigService config_service = provider.GetService<IProgramConfigService>();
            // IsAnySet is queried once per flag, so each flag depends only on its own ConfigId and
            // never on the other five.
            defs.Add(
                new NyasmDefinition() {
                    Name = "FG_SecRpt",
                    Value = config_service.IsAnySet(ConfigId.FG_LOOP) ?
                        FirmwareApi.Enable : FirmwareApi.Disable
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "BG1_SecRpt",
                    Value = config_service.IsAnySet(ConfigId.BG1_LOOP) ?
                        FirmwareApi.Enable : FirmwareApi.Disable
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "BG2_SecRpt",
                    Value = config_service.IsAnySet(ConfigId.BG2_LOOP) ?
                        FirmwareApi.Enable : FirmwareApi.Disable
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "FG_PlayRpt",
                    Value = config_service.IsAnySet(ConfigId.FG_PLAY_REPEAT) ?
                        FirmwareApi.Enable : FirmwareApi.Disable
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "BG1_PlayRpt",
                    Value = config_service.IsAnySet(ConfigId.BG1_PLAY_REPEAT) ?
                        FirmwareApi.Enable : FirmwareApi.Disable
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "BG2_PlayRpt",
                    Value = config_service.IsAnySet(ConfigId.BG2_PLAY_REPEAT) ?
                        FirmwareApi.Enable : FirmwareApi.Disable
                }
            );
        }

        /// <summary>
        /// Filled only by Collect, so reading Definitions before Collect gives an empty list.
        /// </summary>
        List<INyasmDefinition> defs = new List<INyasmDefinition>();
    }
}
