/*
 * Checks that each pin listed in the short-debounce option is a direct input in the program's IO
 * pin mapping.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class ShortDebouncePinValidateRule : IOptionValidateRule
    {
        private INY6IoInfo iopins;

        /// <summary>
        /// Captures the mapping at construction, so the mapping must already be built when the rule
        /// list is created.
        /// </summary>
        public ShortDebouncePinValidateRule(QCodeProgram prog)
        {
            iopins = prog.IOPinMapping;
        }

        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (option.IsOptionSet(OptionId.ShortDebouncePin))
            {
                foreach (var pin in option.GetValue(OptionId.ShortDebouncePin) as PinsModel)
                {
                    // Pins are matched by exact name; a listed name that is missing from the
                    // mapping is skipped here without an error.
                    Pin ioPin = iopins.Pins.FirstOrDefault((Pin o) => o.Name == pin.Name);
                    if (ioPin != null && !iopins.DirectInputPins.Contains(ioPin))
                    {
                        ec.Add(pin.Location, QCodeErrorId.PinNotDirectInput, new object[0]);
                    }
                }
            }
        }
    }
}
