/*
 * Checks that each pin listed in SHORT_DEBOUNCE_PIN is a direct input pin in the program's I/O pin
 * mapping, which is taken at construction. Any other pin is reported as ONLY_INPUT_PORT_PIN at the
 * pin's own location.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
    class ShortDebouncePinValidateRule : IOptionValidateRule
    {
        private Quaneno.QCode.Compiler.NY45.IOPinMappings.INY45IoInfo iopins;

        public ShortDebouncePinValidateRule(QCodeProgramOld prog)
        {
            this.iopins = prog.IOPinMapping;
        }

        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.SHORT_DEBOUNCE_PIN))
            {
                return;
            }

            var pins = option.GetValue(OptionId.SHORT_DEBOUNCE_PIN);
            var list = pins as Quaneno.QCode.Compiler.Model.PinsModel;

            foreach(var pin in list)
            {
                // Pins are matched by name; a name missing from the mapping is skipped here, not
                // reported.
                var target = this.iopins.Pins.FirstOrDefault(o => o.Name == pin.Name);
                if (target == null)
                {
                    continue;
                }

                // input port only
                if (!this.iopins.DirectInputPins.Contains(target))
                {
                    // Membership is tested with the mapping's own pin object found above, which is
                    // why the lookup by name comes first.
                    ec.Add(pin.Location, QCodeErrorId.ONLY_INPUT_PORT_PIN);
                }
            }
        }
    }
}
