/*
 * Emits feature flag definitions for the assembler, each one set to FirmwareApi.Enable or
 * FirmwareApi.Disable, covering action files, pio, speech and melody use. Collect does nothing
 * unless the program config has NYASM_CB_DEFINE set. Otherwise it calls vio, pio, speech and midi
 * in that order, and each one appends its definitions to defs. No table content is produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    class AsmModuleCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Filled only by Collect, and left empty when NYASM_CB_DEFINE is not set.
        /// </summary>
        List<INyasmDefinition> defs = new List<INyasmDefinition>();

        #region INyasmDefinitionProvider members

        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return defs;
            }
        }
        #endregion
        #region INyasmContentProvider members

        public void Collect(IServiceProvider provider)
        {
            if (!provider.GetService<Services.IProgramConfigService>().IsAnySet(ConfigId.NYASM_CB_DEFINE))
            {
                return;
            }

            vio(provider);
            pio(provider);
            speech(provider);
            midi(provider);
        }

        #endregion

        /// <summary>
        /// RES_VIO_Included depends only on whether any action file is registered. The single and
        /// multi flags are tested separately, so both are Enable when configs of each kind exist,
        /// and both are Disable when there are no configs.
        /// </summary>
        private void vio(IServiceProvider provider)
        {
            var actionFile = provider.GetService<Services.IActionFileService>();
            var action = provider.GetService<Services.IActionService>();
            var config = provider.GetService<Services.IProgramConfigService>();
            defs.Add(new NyasmDefinition
            {
                Name = "RES_VIO_Included",
                Value = actionFile.ActionFiles.Any() ? FirmwareApi.Enable : FirmwareApi.Disable
            });
            defs.Add(new NyasmDefinition
            {
                Name = "RES_VIO_SingleUsed",
                Value = action.Configs.Any(c => action.IsSingle(c)) ? FirmwareApi.Enable : FirmwareApi.Disable
            });
            defs.Add(new NyasmDefinition
            {
                Name = "RES_VIO_MultiUsed",
                Value = action.Configs.Any(c => action.IsMulti(c)) ? FirmwareApi.Enable : FirmwareApi.Disable
            });
            // Taken from the PLAYA_BY_IDX config, not from any action data.
            defs.Add(new NyasmDefinition
            {
                Name = "RES_VIO_PlayByIdx",
                Value = config.IsAnySet(ConfigId.PLAYA_BY_IDX) ? FirmwareApi.Enable : FirmwareApi.Disable
            });
        }

        /// <summary>
        /// Uses the same single/multi test as vio, over the IPioService configs; pio has no
        /// included flag.
        /// </summary>
        private void pio(IServiceProvider provider)
        {
            var pio = provider.GetService<Services.IPioService>();

            defs.Add(new NyasmDefinition
            {
                Name = "RES_PIO_SingleUsed",
                Value = pio.Configs.Any(c => pio.IsSingle(c)) ? FirmwareApi.Enable : FirmwareApi.Disable
            });
            defs.Add(new NyasmDefinition
            {
                Name = "RES_PIO_MultiUsed",
                Value = pio.Configs.Any(c => pio.IsMulti(c)) ? FirmwareApi.Enable : FirmwareApi.Disable
            });
        }

        /// <summary>
        /// RES_SPH_Included checks the voice file service itself for any entry, while
        /// RES_SPH_PlayByIdx follows the PLAYV_BY_IDX config.
        /// </summary>
        private void speech(IServiceProvider provider)
        {
            var speech = provider.GetService<Services.IVoiceFileService>();
            var config = provider.GetService<Services.IProgramConfigService>();
            defs.Add(new NyasmDefinition
            {
                Name = "RES_SPH_Included",
                Value = speech.Any() ? FirmwareApi.Enable : FirmwareApi.Disable
            });
            defs.Add(new NyasmDefinition
            {
                Name = "RES_SPH_PlayByIdx",
                Value = config.IsAnySet(ConfigId.PLAYV_BY_IDX) ? FirmwareApi.Enable : FirmwareApi.Disable
            });
        }

        /// <summary>
        /// A single flag, taken from IMelodyDatabaseService.Included().
        /// </summary>
        private void midi(IServiceProvider provider)
        {
            var midi = provider.GetService<Services.IMelodyDatabaseService>();

            defs.Add(new NyasmDefinition
            {
                Name = "RES_MID_Included",
                Value = midi.Included() ? FirmwareApi.Enable : FirmwareApi.Disable
            });
        }
    }
}
