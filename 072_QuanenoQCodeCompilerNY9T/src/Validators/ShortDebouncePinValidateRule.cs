/*
 * Reports each pin listed in the short debounce option that the chip's pin table knows and that is
 * not a direct input pin.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    internal class ShortDebouncePinValidateRule : IOptionValidateRule
    {
        private INY9TIoInfo iopins;
        public ShortDebouncePinValidateRule(QCodeProgram prog)
        {
            iopins = prog.IOPinMapping;
        }
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.shortDeboundPin))
                return;
            var pins = option.GetValue(OptionId.shortDeboundPin) as PinsModel;
            foreach (var pin in pins)
            {
                // Names are compared exactly, including case. A pin missing from the table is
                // accepted without a report, and the error is placed at the pin's own location.
                var t = iopins.Pins.FirstOrDefault(o => o.Name == pin.Name);
                    if (t != null && t.Usage != NY9TSpecialUsage.DIRECT_INPUT)
                    {
                        ec.Add(pin.Location, QCodeErrorId.ShortDebouncingTooLongShouldBeDISPin);
                    }
            }
        }
    }
}
