/*
 * Emits assembler definitions for PWM output: on/off flags for the PWM feature and for the FG, BG1
 * and BG2 channels, a PWM step value, and one bit mask per I/O port. Collect gets three services
 * from the provider and passes each to a helper. The definitions are therefore appended in that
 * order: flags first, then the step, then the port masks. All of them go into one list, which
 * Definitions returns directly.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors {
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="Instantiated via reflection")]
    internal class PwmIoCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        #region INyasmDefinitionProvider Members
        /// <summary>
        /// The list is created with the instance and only ever appended to, so each Collect call
        /// adds its definitions after any that are already there.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return this.defs; }
        }
        #endregion

        public void Collect(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            var options = provider.GetService<IOptionService>();
            var ioinfo = provider.GetService<INY6IoInfo>();
            collectFunction(config);
            collectOption(options);
            collectIoInfo(ioinfo);
        }

        private void collectFunction(IProgramConfigService config)
        {
            // PWMIO uses the composite id, so it is enabled when IsAnySet reports any of the ids
            // that id groups; each of the three channel flags below tests a single id.
            this.defs.Add(new NyasmDefinition()
                {
                    Name = "PWMIO",
                    Value = (config.IsAnySet(CompositeConfigId.PWMOUT)
                                ? FirmwareApi.Enable
                                : FirmwareApi.Disable),
                });


            this.defs.
                Add(new NyasmDefinition()
                {
                    Name = "FG_PlayPwm",
                    Value = (config.IsAnySet(ConfigId.FG_PWMOUT)
                                ? FirmwareApi.Enable
                                : FirmwareApi.Disable),
                });
            
            this.defs.
                Add(new NyasmDefinition()
                {
                    Name = "BG1_PlayPwm",
                    Value = (config.IsAnySet(ConfigId.BG1_PWMOUT)
                                ? FirmwareApi.Enable
                                : FirmwareApi.Disable),
                });

            this.defs.
                Add(new NyasmDefinition()
                {
                    Name = "BG2_PlayPwm",
                    Value = (config.IsAnySet(ConfigId.BG2_PWMOUT)
                                ? FirmwareApi.Enable
                                : FirmwareApi.Disable),
                });
        }

        private void collectOption(IOptionService options)
        {
            // Without a PWMSTEP option the step stays at 32; when the option is set, its stored
            // value is unboxed to int, which throws InvalidCastException unless it is a boxed int.
            const int defPwmStep = 32;
            int pwmStep = defPwmStep;
            if (options.IsOptionSet(OptionId.PWMSTEP)) 
            {
                pwmStep = (int)options.GetValue(OptionId.PWMSTEP);
            }
            defs.Add(new NyasmDefinition()
                {
                    Name = "PWM_Step",
                    Value = pwmStep.AsExpression()
                });
        }

        private void collectIoInfo(INY6IoInfo ioinfo)
        {
            // Maps each port to a mask in which bit n is set when the pin at Feet n is an output
            // not marked OutputBusyLow; for example, qualifying outputs at feet 0 and 2 give 1 + 4
            // = 5.
            Dictionary<MicronPort, int> feets = new Dictionary<MicronPort, int>();
            foreach (var pin in ioinfo.Pins) {
                int feet = 0;
                if (feets.ContainsKey(pin.Port))
                    feet = feets[pin.Port];

                if (pin.Mode == PinMode.Output && !pin.OutputBusyLow) {
                    feet |= 1 << pin.Feet;
                }

                // The mask is written back for every pin, including pins that do not qualify, so a
                // port with pins but no qualifying output still gets a definition with value 0.
                feets[pin.Port] = feet;
            }

            foreach (var feet in feets) {
                // The name is the port's ToString value followed by "_PwmCfg".
                defs.Add(new NyasmDefinition() {
                    Name = string.Format("{0}_PwmCfg", feet.Key),
                    Value = feet.Value.AsExpression()
                });
            }
        }
    }
}
