/*
 * Turns program configuration and pin settings into NYASM constant definitions for PWM output.
 * Collect emits the PWM step option, a 0/1 flag for each of FG, BG1 and BG2 plus a combined flag,
 * for both PWM output and WaitPN. It then emits a per-port mask of busy-low pins for ports P00 to
 * P07. Definitions only has content after Collect has run.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class PwmIoCodeCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Filled only by Collect, and each further call appends another full set.
        /// </summary>
        List<INyasmDefinition> defs = new List<INyasmDefinition>();
        public void Collect(IServiceProvider provider)
        {
            var svc_option = provider.GetService<IOptionService>();
            var pconf = provider.GetService<IProgramConfig>();

            var s4 = provider.GetService<IOPinMappings.INY45IoInfo>();
            var qpio3 = s4;

            defs.Add(new NyasmDefinition
            {
                Name = "pwm_step",
                Value = new NyasmNumberExpression((int)svc_option.GetValue(OptionId.PwmStepFunctionFrame), 16, 4),
            });
            // Combined flag: FG off, BG1 on and BG2 off give PWMIO = 1 while FG_PwmIo stays 0.
            defs.Add(new NyasmDefinition
            {
                Name = "PWMIO",
                Value = new NyasmNumberExpression(
                    ((pconf.hasFgPwmOut || pconf.hasBg1PwmOut || pconf.hasBg2PwmOut) ? 1 : 0), 16, 4),
            });

            defs.Add(new NyasmDefinition
            {
                Name = "FG_PwmIo",
                Value = new NyasmNumberExpression((pconf.hasFgPwmOut) ? 1 : 0, 16, 4),
            });
            defs.Add(new NyasmDefinition
            {
                Name = "BG1_PwmIo",
                Value = new NyasmNumberExpression((pconf.hasBg1PwmOut) ? 1 : 0, 16, 4),
            });
            defs.Add(new NyasmDefinition
            {
                Name = "BG2_PwmIo",
                Value = new NyasmNumberExpression((pconf.hasBg2PwmOut) ? 1 : 0, 16, 4),
            });

            // Same OR-of-three rule as PWMIO, applied to the WaitPN flags.
            defs.Add(new NyasmDefinition
            {
                Name = "PWMIO_WaitPN",
                Value = new NyasmNumberExpression(
                    ((pconf.hasFgWaitPN || pconf.hasBg1WaitPN || pconf.hasBg2WaitPN) ? 1 : 0), 16, 4),
            });
            defs.Add(new NyasmDefinition
            {
                Name = "FG_WaitPN",
                Value = new NyasmNumberExpression((pconf.hasFgWaitPN) ? 1 : 0, 16, 4),
            });
            defs.Add(new NyasmDefinition
            {
                Name = "BG1_WaitPN",
                Value = new NyasmNumberExpression((pconf.hasBg1WaitPN) ? 1 : 0, 16, 4),
            });
            defs.Add(new NyasmDefinition
            {
                Name = "BG2_WaitPN",
                Value = new NyasmNumberExpression((pconf.hasBg2WaitPN) ? 1 : 0, 16, 4),
            });

            // Body has to implement IMicronMaskRom, because with the as cast anything else leaves
            // mm null and the loop below fails.
            var mm = svc_option.Body as IMicronMaskRom;
            Dictionary<MicronPort, int> outmap = new Dictionary<MicronPort, int>();
            // Every pin writes its port's entry even when the mask is 0, so a port with pins but
            // no busy-low ones still maps to 0.
            foreach(var p in mm.Pins)
            {
                int map = 0;
                if(outmap.ContainsKey(p.Port))
                {
                    map = outmap[p.Port];
                }

                // The bit position is the pin's Feet number: busy-low pins at Feet 1 and 4 of one
                // port give 0b10010 = 18.
                if (qpio3.SettingOf(QCode.PinName.Get(p.Port, p.Feet)).OutputBusyLow)
                {
                    map |= 1 << p.Feet;
                }

                outmap[p.Port] = map;
            }

            // A fixed set of eight ports, so each gets a definition whether or not it has pins,
            // and masks for any other port are never emitted.
            var ports = new MicronPort[]
            {
                MicronPort.P00, MicronPort.P01, MicronPort.P02, MicronPort.P03,
                MicronPort.P04, MicronPort.P05, MicronPort.P06, MicronPort.P07
            };
            foreach (var p in ports)
            {
                if (outmap.ContainsKey(p))
                {
                    defs.Add(new NyasmDefinition
                    {
                        Name = string.Format("{0}_PWM_Invert", p),
                        Value = new NyasmNumberExpression(outmap[p], 16, 4),
                    });
                }
                else
                {
                    // A port with no pins in the mask ROM gets an explicit 0.
                    defs.Add(new NyasmDefinition
                    {
                        Name = string.Format("{0}_PWM_Invert", p),
                        Value = new NyasmNumberExpression(0, 16, 4),
                    });
                }
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy.
        /// </summary>
        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return defs;
            }
        }
    }
}
