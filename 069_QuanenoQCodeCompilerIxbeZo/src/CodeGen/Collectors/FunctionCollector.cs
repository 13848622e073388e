/*
 * Emits enable/disable flags, plus per-thread delay RAM sizes, telling the firmware build which
 * program functions the compiled program uses: pause, stop, delay, slow, multiply/divide, switch
 * and three system APIs. Collect fetches the program-config and delay services and runs seven
 * helpers in a fixed order. Each helper appends to one shared list that Definitions returns, so
 * the definitions appear in helper order. Nothing clears the list, so repeated Collect calls add
 * duplicates.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// adds the definitions for function byte-code
    /// </summary>
    internal class FunctionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Receives 20 definitions per Collect call: 3 from pause, 7 from delay_, 3 from stop, 1
        /// from slow, 2 from varop, 1 from swh and 3 from misc.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }

        /// <summary>
        /// The order of these calls fixes the order of definitions in the output.
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            var delay = provider.GetService<IDelayService>();
            pause(config);
            delay_(config, delay);
            stop(config);
            slow(config);
            varop(config);
            swh(config);
            misc(config);
        }



        private void misc(IProgramConfigService config)
        {
            // Each system API flag is tied to one config entry: AUTO_SLEEP, CHECKSUM or
            // AUDIO_MODE.
            defs.Add(new NyasmDefinition { Name = "SYS_AutoSleepCtrl", Value = config.IsAnySet(ConfigId.AUTO_SLEEP) ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "SYS_ChkSumApi", Value = config.IsAnySet(ConfigId.CHECKSUM) ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "SYS_AudCtrlApi", Value = config.IsAnySet(ConfigId.AUDIO_MODE) ? FirmwareApi.Enable : FirmwareApi.Disable });
        }


        private void pause(IProgramConfigService config)
        {
            // PAUSEV or SPI_PAUSE set anywhere turns pause on for all three threads (FG, BG1,
            // BG2). Otherwise each thread's flag depends only on its own PAUSE_ entry.
            var pause = config.IsAnySet(ConfigId.PAUSEV, ConfigId.SPI_PAUSE);
            defs.Add(new NyasmDefinition { Name = "FG_PauseUsed", Value = config.IsAnySet(ConfigId.PAUSE_FG) || pause ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "BG1_PauseUsed", Value = config.IsAnySet(ConfigId.PAUSE_BG1) || pause ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "BG2_PauseUsed", Value = config.IsAnySet(ConfigId.PAUSE_BG2) || pause ? FirmwareApi.Enable : FirmwareApi.Disable });
        }

        private void stop(IProgramConfigService config)
        {
            // Any of the five general stop entries enables stop for every thread. STOP_FG,
            // STOP_BG1 and STOP_BG2 each enable only their own thread.
            var stop = config.IsAnySet(ConfigId.STOP, ConfigId.SPI_STOP, ConfigId.STOPA, ConfigId.STOPV, ConfigId.STOPM);
            defs.Add(new NyasmDefinition { Name = "FG_StopUsed", Value = config.IsAnySet(ConfigId.STOP_FG) || stop ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "BG1_StopUsed", Value = config.IsAnySet(ConfigId.STOP_BG1) || stop ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "BG2_StopUsed", Value = config.IsAnySet(ConfigId.STOP_BG2) || stop ? FirmwareApi.Enable : FirmwareApi.Disable });
        }

        private void delay_(IProgramConfigService config, IDelayService delay)
        {
            // Unlike pause and stop, each per-thread delay flag comes only from its own config
            // entry, with no shared entry that enables all threads.
            defs.Add(new NyasmDefinition { Name = "FG_PlayDly", Value = config.IsAnySet(ConfigId.FG_DELAY) ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "BG1_PlayDly", Value = config.IsAnySet(ConfigId.BG1_DELAY) ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "BG2_PlayDly", Value = config.IsAnySet(ConfigId.BG2_DELAY) ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "QC_WaitDNUsed", Value = config.IsAnySet(ConfigId.WAITDN) ? FirmwareApi.Enable : FirmwareApi.Disable });
            // RAM counts come from the delay service per thread and are written as numeric
            // expressions rather than Enable/Disable. They are added even when that thread's delay
            // flag is off.
            defs.Add(new NyasmDefinition { Name = "FG_DlyRam", Value = delay.GetRamCount(ThreadType.FG).AsExpression() });
            defs.Add(new NyasmDefinition { Name = "BG1_DlyRam", Value = delay.GetRamCount(ThreadType.BG1).AsExpression() });
            defs.Add(new NyasmDefinition { Name = "BG2_DlyRam", Value = delay.GetRamCount(ThreadType.BG2).AsExpression() });
        }

        private void slow(IProgramConfigService config)
        {
            defs.Add(new NyasmDefinition { Name = "SYS_Slow", Value = config.IsAnySet(ConfigId.SLOW) ? FirmwareApi.Enable : FirmwareApi.Disable });
        }

        private void varop(IProgramConfigService config)
        {
            // Multiply and divide are flagged separately, each from its own config entry.
            defs.Add(new NyasmDefinition { Name = "QC_MulUsed", Value = config.IsAnySet(ConfigId.VAROP_MULTIPLY) ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "QC_DivUsed", Value = config.IsAnySet(ConfigId.VAROP_DIVIDE) ? FirmwareApi.Enable : FirmwareApi.Disable });
        }

        private void swh(IProgramConfigService config)
        {
            defs.Add(new NyasmDefinition { Name = "QC_SwitchUsed", Value = config.IsAnySet(ConfigId.SWITCH) ? FirmwareApi.Enable : FirmwareApi.Disable });
        }

    }
}
