/*
 * Checks that every pin listed for short debounce is one of the direct input pins in the IxbeZo IO
 * info.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class ShortDebouncePinValidateRule : IOptionValidateRule
    {
        private IIxbeZoIoInfo iopins;

        public ShortDebouncePinValidateRule(IServiceProvider provider)
        {
            iopins = provider.GetService<IIxbeZoIoInfo>();
        }

        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.QOP_DIRECT_INPUT_SHORT_DEBOUNCE)) return;
            var pins = (option.GetValue(OptionId.QOP_DIRECT_INPUT_SHORT_DEBOUNCE) as PinsModel);
            foreach (var pin in pins)
            {
                // Pins are matched by name; a name with no match is skipped, and a matched pin
                // outside DirectInputPins is reported at the listed pin's own location.
                var resolved = iopins.Pins.FirstOrDefault(o => o.Name == pin.Name);
                if (resolved != null && !iopins.DirectInputPins.Contains(resolved))
                {
                    ec.Add(pin.Location, QCodeErrorId.ShortDebounceInputMustDirect_E);
                }
            }
        }
    }
}
