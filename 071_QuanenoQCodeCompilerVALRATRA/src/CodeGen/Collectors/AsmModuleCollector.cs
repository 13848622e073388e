using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    /// <summary>
    /// Emits enable or disable flags for the vio, speech and melody modules, so the firmware
    /// build can include only the modules that are used.
    /// </summary>
    class AsmModuleCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        /// <summary>
        /// The flags are emitted only when the installed assembler takes config block
        /// predefinitions (NYASM_CB_DEFINE).
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            if (!config.IsAnySet(ConfigId.NYASM_CB_DEFINE))
            {
                return;
            }

            var vio = provider.GetService<IVioFileService>();
            var action = provider.GetService<IActionService>();
            addFlag(FirmwareApi.OptionResVio, vio.AllVioFiles.Any());
            addFlag(FirmwareApi.OptionResVioSingle, action.Configs.Any(c => action.IsSingle(c)));
            addFlag(FirmwareApi.OptionResVioMulti, action.Configs.Any(c => action.IsMulti(c)));
            addFlag(FirmwareApi.OptionResVioIdx, config.IsAnySet(ConfigId.PLAYA_BY_IDX));

            // Voices played by register need the voice index table.
            addFlag(FirmwareApi.OptionResSph, provider.GetService<IVoiceFileService>().AllVoiceFile.Any());
            addFlag(FirmwareApi.OptionResSphIdx, config.IsAnySet(
                ConfigId.FG_PLAYV_R1, ConfigId.FG_PLAYV_R2, ConfigId.FG_PLAYV_R3,
                ConfigId.BG1_PLAYV_R1, ConfigId.BG1_PLAYV_R2, ConfigId.BG1_PLAYV_R3,
                ConfigId.BG2_PLAYV_R1, ConfigId.BG2_PLAYV_R2, ConfigId.BG2_PLAYV_R3));

            addFlag(FirmwareApi.OptionResMidi, provider.GetService<IMdbService>().HasMdb);
        }

        private void addFlag(string name, bool enabled)
        {
            defs.Add(new NyasmDefinition
            {
                Name = name,
                Value = enabled ? FirmwareApi.Enable : FirmwareApi.Disable
            });
        }
    }
}
