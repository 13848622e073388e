/*
 * Checks how touch-key pins are laid out. Each pin gets a channel number counted from port E, at
 * four feet per port. The lowest touch channel must be 0, and no direct input or output pin may
 * sit anywhere between the lowest and highest touch channels.
 */
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    using System.Linq;

    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Syntax;

    // #I0-TouchkeyConstraint
    internal class TouchkeyConstraintValidateRule : IIoValidatorRule
    {
        private QCodeProgram prog;

        public TouchkeyConstraintValidateRule(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public void Apply(NY9TIoSetting setting, IErrorCollect ec)
        {
            var touchkeyPins = setting.Pins.Where(o => o.Usage == NY9TSpecialUsage.TOUCH);
            // With no touch pins there is no range, and Min would throw on an empty sequence.
            if (!touchkeyPins.Any())
            {
                return;
            }

            // Channel = (port - E) * 4 + foot. For example, E foot 2 gives 2, and the port one
            // enum value above E at foot 1 gives 5.
            var minCh = touchkeyPins.Min(o => (((int)o.Port - (int)MicronPort.E) * 4) + o.Feet);
            var maxCh = touchkeyPins.Max(o => (((int)o.Port - (int)MicronPort.E) * 4) + o.Feet);
            // Touch keys must start at E0. The error is placed at E0's statement, or at the IO
            // section when E0 has no statement.
            if (minCh != 0)
            {
                // #I0-TouchkeyConstraint:A
                var location = IoValidateRuleHelper.FindPinLocationOfPinStatement(setting, PinName.Get(MicronPort.E, 0));
                if (location == null || location == Location.NO_LOCATION)
                {
                    location = this.prog.GetSectionLocation(SectionId.IO);
                }

                ec.Add(
                    location,
                    QCodeErrorId.IoSectionNonZeroTouchkey,
                    new object[] { PinName.Get(MicronPort.E, 0).ToString() });
            }

            foreach (var pin in setting.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT || o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT))
            {
                int ch = (((int)pin.Port - (int)MicronPort.E) * 4) + pin.Feet;
                // The range is inclusive and includes gaps. For example, touch keys at channels 0
                // and 3 with a direct input at channel 2 produce an error at that pin.
                if (ch >= minCh && ch <= maxCh)
                {
                    // #I0-TouchkeyConstraint:B
                    var location = IoValidateRuleHelper.FindPinLocationOfPinStatement(setting, pin.Name);
                    ec.Add(
                        location, QCodeErrorId.IoSectionNonZeroTouchkey, new object[] { pin.Name.ToString() });
                }
            }
        }
    }
}
