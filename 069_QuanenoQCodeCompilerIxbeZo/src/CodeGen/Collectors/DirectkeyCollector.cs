/*
 * Turns the direct-key settings and the input-pin layout into Nyasm definitions that switch
 * firmware direct-key support on or off and give its debounce time and per-port bit masks. Collect
 * reads the IO-info, option, program-config and IO-expander services from the provider. It appends
 * every definition to one list, which Definitions exposes. The list is never cleared, so each
 * Collect call adds another full set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    internal class DirectkeyCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Holds definitions in the order they are added: five global entries, then three per port
        /// for ports A to H, which makes 29 per Collect call.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            options(provider);
        }

        private void options(IServiceProvider provider)
        {
            var ioInfo = provider.GetService<IIxbeZoIoInfo>();
            var options = provider.GetService<IOptionService>();
            var progconfig = provider.GetService<IProgramConfigService>();
            var expander = provider.GetService<IIoExpanderService>();
            // The DKeyPOT option gives the default, and the flag is on only when its value equals
            // OptionSwitch.On. An explicitly set dkey_DirectKeyPot replaces that result whatever
            // DKeyPOT holds.
            var pot = OptionSwitch.On.Equals(options.GetValue(OptionId.DKeyPOT));

            if (options.IsOptionSet(OptionId.dkey_DirectKeyPot))
                pot = OptionSwitch.On.Equals(options.GetValue(OptionId.dkey_DirectKeyPot));

            // Pause support is needed when any KEY_ON or KEY_OFF config entry is set.
            var pause = progconfig.IsAnySet(ConfigId.KEY_ON) ||
                     progconfig.IsAnySet(ConfigId.KEY_OFF);

            // Same override pattern as above: DirectKeyDebounceTime, when set, replaces
            // DKeyDebounceTime. Both values are cast to int, so the option must hold an int.
            var debounce = (int)options.GetValue(OptionId.DKeyDebounceTime);
            if (options.IsOptionSet(OptionId.DirectKeyDebounceTime))
            {
                debounce = (int)options.GetValue(OptionId.DirectKeyDebounceTime);
            }

            var hasDirectPins = ioInfo.DirectInputPins.Any();
            // Direct keys count as used if the chip has direct input pins or if an enabled
            // expander maps some.
            var ioexp = checkIoExp(expander);

            defs.Add(new NyasmDefinition { Name = "DirectKey", Value = hasDirectPins || ioexp ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "DKEY_POT", Value = pot ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "DKEY_Pause", Value = pause ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "DKEY_VarDb", Value = progconfig.IsAnySet(ConfigId.DIRECT_DEBOUNCE) ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "D_DKEY_DbTime", Value = debounce.AsExpression() });

            foreach (var port in new MicronPort[] { MicronPort.PortA, MicronPort.PortB, MicronPort.PortC, MicronPort.PortD, MicronPort.PortE, MicronPort.PortF, MicronPort.PortG, MicronPort.PortH })
            {
                // Each pin sets the bit at its Feet index. For example, direct inputs on PortA
                // feet 2 and 5 give 1<<2 | 1<<5 = 36, and a port with no pins gives 0.
                var mask = ioInfo.DirectInputPins.Where(o => o.Port == port).Aggregate(0, (o, p) => o | (1 << p.Feet));
                // Marks only the pins that are not high-trigger. With PortA feet 2 and 5 where
                // only foot 5 is high-trigger, this gives 4.
                var defState = ioInfo.DirectInputPins.Where(o => o.Port == port && !o.HighTrigger).Aggregate(0, (o, p) => o | (1 << p.Feet));
                var shortMask = 0;
                // Pins listed in KeyDbDisabledPin set the ShortDb bits. Without that option, every
                // port's short mask stays 0.
                if (options.IsOptionSet(OptionId.KeyDbDisabledPin))
                {
                    var model = (PinsModel)options.GetValue(OptionId.KeyDbDisabledPin);
                    shortMask = model.Where(o => o.Name.Port == port).Aggregate(0, (o, p) => o | (1 << p.Name.Feet));
                }
                // Names come from the MicronPort value's string form, for example PortA_Dkey_En.
                defs.Add(new NyasmDefinition { Name = string.Format("{0}_Dkey_En", port), Value = mask.AsExpression() });
                defs.Add(new NyasmDefinition { Name = string.Format("{0}_Dkey_DefState", port), Value = defState.AsExpression() });
                defs.Add(new NyasmDefinition { Name = string.Format("{0}_DKEY_ShortDb", port), Value = shortMask.AsExpression() });
            }
        }

        private bool checkIoExp(IIoExpanderService service)
        {
            // Only expander indices 0 to 3 are checked. The first enabled one whose pin mapping
            // has a direct input pin ends the search with true.
            const int maxExp = 4;
            for (int i = 0; i < maxExp; i++)
            {
                if (service.IsEnabled(i) && service.GetPinMapping(i).DirectInputPins.Any())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
