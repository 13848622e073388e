/*
 * Builds the assembler symbol definitions that configure PWM output and PWM playback in the
 * generated program. Collect pulls the option, program-config, IO-info, PWM and PIO services from
 * the provider and runs a fixed sequence of collectors, each appending NyasmDefinition entries to
 * one shared list that Definitions exposes. Values are enable/disable flags from config checks,
 * counts and timings from the PIO service, or per-port bitmasks formed by OR-ing 1 << Feet for the
 * matching pins. Definitions is only populated after Collect runs, and the list is never cleared,
 * so calling Collect again appends a second copy of every symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors {
    internal class PwmCollector : INyasmDefinitionProvider, INyasmContentProvider {
        /// <summary>
        /// Shared accumulator for every collector; entries appear in the order the collectors run
        /// inside Collect.
        /// </summary>
        List<INyasmDefinition> defs = new List<INyasmDefinition>();
        /// <summary>
        /// Ports for which the hardware mask and hardware timer symbols are always emitted, with 0
        /// when no pin qualifies.
        /// </summary>
        IEnumerable<MicronPort> hwPwmPorts = new[] { MicronPort.Port1, MicronPort.Port3, MicronPort.Port5, MicronPort.Port7, };

        public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }

        /// <summary>
        /// Resolves the services by interface type and then runs the collectors. Reordering the
        /// calls changes only the order of the emitted definitions, because each collector appends
        /// independently to defs.
        /// </summary>
        public void Collect(IServiceProvider provider) {
            var options = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.Services.IOptionService>();
            var config = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.Services.IProgramConfigService>();
            var ioinfo = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.IOPinMappings.IIxbeZoIoInfo>();
            var pwmService = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.Services.IPwmIoService>();
            var pio = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.Services.IPioService>();

            collectDefines(options, config, pio);
            collectFunction(config);
            collectPinMapping(pio);
            collectHwPin(pwmService, config);
            collectPwmOutCfg(ioinfo);
            collectPwmPlayCfg(pio, ioinfo);
            collectTimer(pwmService);
        }

        void collectDefines(Quaneno.QCode.Compiler.IxbeZo.Services.IOptionService options, Quaneno.QCode.Compiler.IxbeZo.Services.IProgramConfigService config, Quaneno.QCode.Compiler.IxbeZo.Services.IPioService pio) {
            defs.Add(new NyasmDefinition {
                Name = "PWM_SwStep",
                Value = pio.PwmStep.AsExpression(),
            });

            // Maps each supported frame rate to an index from 0 to 5 in descending frequency. Any
            // other value yields -1, which is emitted unchanged rather than rejected.
            Func<PWMFrameRate, int> getFrameRateIndex = fr => {
                switch (fr) {
                    case PWMFrameRate.Hz62500: return 0;
                    case PWMFrameRate.Hz15600: return 1;
                    case PWMFrameRate.Hz7800: return 2;
                    case PWMFrameRate.Hz1900: return 3;
                    case PWMFrameRate.Hz488: return 4;
                    case PWMFrameRate.Hz61: return 5;
                    default: return -1;
                }
            };

            var pioSetting = getFrameRateIndex(pio.HwPwmPBFrameRate);
            var pdSetting = getFrameRateIndex(pio.HwPwmPDFrameRate);
            // PF and PH do not read the PIO service; Hz7800 maps to index 2, so both ports always
            // emit 2.
            var pfSetting = getFrameRateIndex(PWMFrameRate.Hz7800); // PF always uses 7.8kHz
            var phSetting = getFrameRateIndex(PWMFrameRate.Hz7800); // PH always uses 7.8kHz

            defs.Add(new NyasmDefinition { Name = "PB_PWM_HwFR", Value = pioSetting.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "PD_PWM_HwFR", Value = pdSetting.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "PF_PWM_HwFR", Value = pfSetting.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "PH_PWM_HwFR", Value = phSetting.AsExpression() });

            // The same four indices are emitted a second time under the PIO frame-rate names, so
            // each of these symbols equals its HwFR counterpart.
            defs.Add(new NyasmDefinition { Name = "PB_PIO_FrmRate", Value = pioSetting.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "PD_PIO_FrmRate", Value = pdSetting.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "PF_PIO_FrmRate", Value = pfSetting.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "PH_PIO_FrmRate", Value = phSetting.AsExpression() });

            // Pairs each playback channel config with its 1-based channel number and keeps only
            // the channels that are set.
            var inputChSel = new[]
            {
                ConfigId.PLAYPWM_CH1,
                ConfigId.PLAYPWM_CH2,
                ConfigId.PLAYPWM_CH3,
                ConfigId.PLAYPWM_CH4,
            }.Select((o, i) => Tuple.Create(i + 1, o)).Where(kvp => config.IsAnySet(kvp.Item2));
            // Takes the number of the last set channel, so setting CH1 and CH3 gives 3. When no
            // channel is set, the value is 0.
            var inputChNumber = inputChSel.Any() ? inputChSel.Last().Item1 : 0;
            defs.Add(new NyasmDefinition { Name = "PIO_PlayCh", Value = inputChNumber.AsExpression() });

            var convMode = pio.ConvertMode;
            defs.Add(new NyasmDefinition { Name = "D_PIO_ConvVer", Value = 0.AsExpression() });
            // Only ContinueWithin disables conversion; every other mode emits Enable.
            defs.Add(new NyasmDefinition { Name = "D_PIO_ConvMode", Value = convMode == PioConvertMode.ContinueWithin ? FirmwareApi.Disable : FirmwareApi.Enable });
            defs.Add(new NyasmDefinition { Name = "D_PIO_SamplePeriod", Value = pio.RefreshIntervalInUs.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "D_PIO_MaxSignalNum", Value = pio.Pins.Count().AsExpression() });
            defs.Add(new NyasmDefinition { Name = "D_PIO_MaxDeltaTime", Value = pio.DeltaTimeInUs.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "D_PIO_MaxMarker", Value = pio.MaxMarkNumber.AsExpression() });

            // The two counts partition Configs by IsSingle, so together they always equal the
            // total number of configs.
            var multiSigNum = pio.Configs.Count(c => !pio.IsSingle(c));
            var singleSigNum = pio.Configs.Count(c => pio.IsSingle(c));
            defs.Add(new NyasmDefinition { Name = "D_PIO_MtiSigNum", Value = multiSigNum.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "D_PIO_SglSigNum", Value = singleSigNum.AsExpression() });
        }

        /// <summary>
        /// Emits one enable/disable flag per PWM feature, each taken directly from whether the
        /// matching config id is set.
        /// </summary>
        void collectFunction(Quaneno.QCode.Compiler.IxbeZo.Services.IProgramConfigService config) {
            defs.Add(new NyasmDefinition {
                Name = "PWMIO",
                Value = config.IsAnySet(CompositeConfigId.PWMOUT) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "PIO",
                Value = config.IsAnySet(CompositeConfigId.PWMPLAY) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "PWM_SwCH",
                Value = config.IsAnySet(ConfigId.PWM_SW) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "PWM_HwCH",
                Value = config.IsAnySet(ConfigId.PWM_HW) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "FG_PlayPwm",
                Value = config.IsAnySet(ConfigId.FG_PWMOUT) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "BG1_PlayPwm",
                Value = config.IsAnySet(ConfigId.BG1_PWMOUT) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "BG2_PlayPwm",
                Value = config.IsAnySet(ConfigId.BG2_PWMOUT) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            // Because && binds tighter than ||, pause is enabled either by PAUSEPWM alone or by
            // PWMPLAY together with any of the three pause ids.
            var pausePwm = config.IsAnySet(ConfigId.PAUSEPWM) // for manual usages
                || config.IsAnySet(CompositeConfigId.PWMPLAY) && config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2); // for compatibility

            defs.Add(new NyasmDefinition {
                Name = "FG_PlayPio",
                Value = config.IsAnySet(ConfigId.FG_PLAYPWM) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "BG1_PlayPio",
                Value = config.IsAnySet(ConfigId.BG1_PLAYPWM) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "BG2_PlayPio",
                Value = config.IsAnySet(ConfigId.BG2_PLAYPWM) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            // Uses the same condition as the PIO flag above, so the two symbols always carry the
            // same value.
            defs.Add(new NyasmDefinition {
                Name = "PIO_OutCtrl",
                Value = config.IsAnySet(CompositeConfigId.PWMPLAY) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "PIO_PlayByIdx",
                Value = config.IsAnySet(ConfigId.PLAYPWM_IDX) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "PIO_Repeat",
                Value = config.IsAnySet(ConfigId.PLAYPWM_LOOP) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "PIO_Pause",
                Value = pausePwm ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "PIO_MultiPlay",
                Value = config.IsAnySet(ConfigId.PLAYPWM_MULTI) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "PIO_Hold",
                Value = config.IsAnySet(ConfigId.HOLDPWM) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            defs.Add(new NyasmDefinition {
                Name = "QC_WaitPNUsed",
                Value = config.IsAnySet(ConfigId.WAITPN) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            // The checks run in ascending order and each overwrites the previous one, so the
            // highest set channel wins. For example, CH2 and CH4 together give 4.
            var multiCh = 0;
            if (config.IsAnySet(ConfigId.PLAYPWM_MULTI_CH1)) multiCh = 1;
            if (config.IsAnySet(ConfigId.PLAYPWM_MULTI_CH2)) multiCh = 2;
            if (config.IsAnySet(ConfigId.PLAYPWM_MULTI_CH3)) multiCh = 3;
            if (config.IsAnySet(ConfigId.PLAYPWM_MULTI_CH4)) multiCh = 4;
            defs.Add(new NyasmDefinition {
                Name = "PIO_MultiPlayCh",
                Value = multiCh.AsExpression(),
            });
        }

        /// <summary>
        /// Builds a per-port bitmask of output pins that are not busy-low. A port gets a symbol
        /// only if ioinfo lists at least one of its pins, so ports with no pins emit nothing. For
        /// example, Port1 outputs at Feet 0 and 2 give 5.
        /// </summary>
        void collectPwmOutCfg(Quaneno.QCode.Compiler.IxbeZo.IOPinMappings.IIxbeZoIoInfo ioinfo) {
            var allports = new[] { MicronPort.Port0, MicronPort.Port1, MicronPort.Port2, MicronPort.Port3, MicronPort.Port4, MicronPort.Port5, MicronPort.Port6, MicronPort.Port7, };
            var portCfg = new Dictionary<MicronPort, int>();

            foreach (var p in ioinfo.Pins.Where(o => allports.Contains(o.Port))) {
                var newValue = 0;
                // A port whose pins all fail the output test still receives an entry, so it emits
                // 0 rather than being skipped.
                if (portCfg.ContainsKey(p.Port)) {
                    newValue = portCfg[p.Port];
                }
                if (p.Mode == Quaneno.QCode.PinMode.Output && !p.OutputBusyLow) {
                    newValue |= (1 << p.Feet);
                }

                portCfg[p.Port] = newValue;
            }

            foreach (var c in portCfg) {
                defs.Add(new NyasmDefinition {
                    Name = string.Format("{0}_PwmSwCfg", c.Key),
                    Value = c.Value.AsExpression(),
                });
            }

            // The hardware config reuses the software mask unchanged, restricted to the
            // odd-numbered ports that have an entry.
            foreach (var c in portCfg.Where(o => new[] { MicronPort.Port1, MicronPort.Port3, MicronPort.Port5, MicronPort.Port7, }.Contains(o.Key))) {
                defs.Add(new NyasmDefinition {
                    Name = string.Format("{0}_PwmHwCfg", c.Key),
                    Value = c.Value.AsExpression(),
                });
            }
        }

        /// <summary>
        /// Each of the four odd ports starts at 15, with the low four bits set, and busy-low output
        /// pins flip their bit. For example, a busy-low output at Feet 1 on Port3 gives 15 ^ 2 =
        /// 13. All four ports are always emitted, even when no pin matches.
        /// </summary>
        void collectPwmPlayCfg(Quaneno.QCode.Compiler.IxbeZo.Services.IPioService service, Quaneno.QCode.Compiler.IxbeZo.IOPinMappings.IIxbeZoIoInfo ioinfo) {
            var allports = new[] { MicronPort.Port1, MicronPort.Port3, MicronPort.Port5, MicronPort.Port7, };
            var portCfg = new Dictionary<MicronPort, int>();
            portCfg.Add(MicronPort.Port1, 15);
            portCfg.Add(MicronPort.Port3, 15);
            portCfg.Add(MicronPort.Port5, 15);
            portCfg.Add(MicronPort.Port7, 15);

            foreach (var p in ioinfo.Pins.Where(o => allports.Contains(o.Port))) {
                var newValue = 15;
                if (portCfg.ContainsKey(p.Port)) {
                    newValue = portCfg[p.Port];
                }
                if (p.Mode == Quaneno.QCode.PinMode.Output && p.OutputBusyLow) {
                    // XOR flips rather than clears the bit, so a second qualifying pin with the
                    // same Feet on that port sets it again.
                    newValue ^= (1 << p.Feet);
                }

                portCfg[p.Port] = newValue;
            }

            foreach (var c in portCfg) {
                defs.Add(new NyasmDefinition {
                    Name = string.Format("{0}_PioCfg", c.Key),
                    Value = c.Value.AsExpression(),
                });
            }
        }

        /// <summary>
        /// ORs one bit per hardware PWM pin into a mask for that pin's port. Only the ports in
        /// hwPwmPorts are emitted, so hardware pins on any other port do not appear in the output.
        /// </summary>
        void collectHwPin(Quaneno.QCode.Compiler.IxbeZo.Services.IPwmIoService service, Quaneno.QCode.Compiler.IxbeZo.Services.IProgramConfigService config) {
            var portMask = new Dictionary<MicronPort, int>();

            foreach (var p in service.HwPins) {
                var curMask = 0;
                if (portMask.ContainsKey(p.Port)) {
                    curMask = portMask[p.Port];
                }
                curMask |= (1 << p.Feet);
                portMask[p.Port] = curMask;
            }

            // Every port in hwPwmPorts gets a mask symbol, with 0 where no hardware pin was found.
            foreach (var port in hwPwmPorts) {
                defs.Add(new NyasmDefinition {
                    Name = string.Format("{0}_PwmHwMask", port),
                    Value = portMask.ContainsKey(port) ? portMask[port].AsExpression() : 0.AsExpression(),
                });
            }
        }

        /// <summary>
        /// Emits a single flag for whether any software-timer pin exists, plus a per-port bitmask
        /// of hardware-timer pins for each port in hwPwmPorts.
        /// </summary>
        void collectTimer(Quaneno.QCode.Compiler.IxbeZo.Services.IPwmIoService service) {
            defs.Add(new NyasmDefinition {
                Name = "PWM_SwTMR",
                Value = service.GetTimerSwPins().Any() ? FirmwareApi.Enable : FirmwareApi.Disable,
            });

            foreach (var port in hwPwmPorts) {
                var bitmask = 0;
                // GetTimerHwPins is queried once per port and filtered to that port, so pins on
                // ports outside hwPwmPorts are dropped.
                foreach (var p in service.GetTimerHwPins().Where(pin => pin.Port == port)) {
                    bitmask |= (1 << p.Feet);
                }

                var name = string.Format("{0}_PwmHwTMR", port);
                defs.Add(new NyasmDefinition {
                    Name = name,
                    Value = bitmask.AsExpression(),
                });
            }
        }

        /// <summary>
        /// Emits one port/pin symbol pair per PIO pin, suffixed with the pin's zero-based position
        /// in pio.Pins. The firmware therefore receives the pins in the same order as that
        /// sequence, and that order must match the indices used elsewhere.
        /// </summary>
        void collectPinMapping(Quaneno.QCode.Compiler.IxbeZo.Services.IPioService pio) {
            foreach (var kv in pio.Pins.Select((o, i) => new KeyValuePair<int, Quaneno.QCode.Compiler.Model.PinModel>(i, o))) {
                var idx = kv.Key;
                var pinName = kv.Value.Name;
                // The port number is the enum distance from Port0, not the raw enum value.
                var port = (int)pinName.Port - (int)MicronPort.Port0;
                // This is a single-bit mask, so a pin at Feet 3 gives 8.
                var bitmask = 1 << pinName.Feet;

                var combPortName = string.Format("P_PIO_OutPortS{0}", idx);
                var combPinName = string.Format("C_PIO_OutPinS{0}", idx);
                defs.Add(new NyasmDefinition {
                    Name = combPortName,
                    Value = port.AsExpression(),
                });
                defs.Add(new NyasmDefinition {
                    Name = combPinName,
                    Value = bitmask.AsExpression(),
                });
            }
        }
    }
}
