/*
 * Adds the current in mA to a pin's output-current percentage. For example, "50%" becomes "50%
 * (18.80mA)" or "50% (12.30mA)", depending on the base voltage.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    class Ny3LaOutputCurrentRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new OutputCurrentField(orig);
        }

        private class OutputCurrentField : OptionFieldAdapter
        {
            public OutputCurrentField(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var current = base.GetOption(target, binfile);

                if (current is null) return null;

                // Only pin targets get the mA figure; other targets keep the original result
                // unchanged.
                if (target is not IPinWarp)
                    return current;

                var vol = binfile.GetOption(OptionItem.basic_base_voltage);
                // is1_8v is true when the voltage option is missing or equals Voltage33, and true
                // selects the first figure in each case below. The cast throws if the option has
                // another result type.
                bool is1_8v = true;
                if (vol is not null)
                    is1_8v = ((ITypeResult<VoltageType>)vol).Value == VoltageType.Voltage33;

                var percentage = current.GetText();

                switch (percentage)
                {
                    case "30%":
                        return new ChangeTextResult($"{percentage} ({(is1_8v ? "11.40" : "7.35")}mA)", current);
                    case "50%":
                        return new ChangeTextResult($"{percentage} ({(is1_8v ? "18.80" : "12.30")}mA)", current);
                    case "80%":
                        return new ChangeTextResult($"{percentage} ({(is1_8v ? "30.00" : "19.50")}mA)", current);
                    case "100%":
                        return new ChangeTextResult($"{percentage} ({(is1_8v ? "36.00" : "24.0")}mA)", current);
                    default:
                        // Any other percentage text is kept as it is, still wrapped in a
                        // ChangeTextResult.
                        return new ChangeTextResult(percentage, current);
                }
            }
        }
    }
}
