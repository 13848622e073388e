/*
 * Reports each forbidden keyword written in the statement of a pin set to touch mode, with one
 * error per keyword found.
 */
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    using Quaneno.Core;
    using Quaneno.QCode;
    using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Syntax;

    // #I0-TouchkeyCannotContainOptions
    internal class TouchkeyCannotContainOptionsValidateRule : IIoValidatorRule
    {
        public void Apply(NY9TIoSetting setting, IErrorCollect ec)
        {
            foreach (var kvp in setting.Settings)
            {
                var pin = kvp.Item1;
                var set = kvp.Item2;
                // Only touch-mode pins are checked, and every other mode is skipped.
                if (set.PinMode != NY9TPinMode.TOUCH)
                {
                    continue;
                }

                // forbidden resrevedWords
                foreach (var reservedId in new ReservedWordId[] { 
                    ReservedWordId.INPUT_PULLUP, 
                    ReservedWordId.OFF,
                    ReservedWordId.GPIO,
                    ReservedWordId.DISABLED,
                    ReservedWordId.DIRECT_CHATTERING,
                    ReservedWordId.DIRECT_REPETITION ,
                    ReservedWordId.PWMR_CHATTERING,
                    ReservedWordId.ON})
                {
                    var location = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, pin, reservedId);
                    // An absent keyword can come back as null or as NO_LOCATION, so both are
                    // skipped.
                    if (location != null && location != Location.NO_LOCATION)
                    {
                        // #I0-TouchkeyCannotContainOptions
                        ec.Add(location, QCodeErrorId.IoSectionOptionNotSupportedByUsage, new object[] { reservedId.QcText() });
                    }
                }
            }
        }
    }
}
