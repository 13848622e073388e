/*
 * For pin targets, appends a milliamp figure to percentage output-current texts. It chooses
 * between two current tables depending on whether the bin file's supply is OptionFiveV.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3LaOutputCurrentRule : AbstractRule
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

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }

                // Targets that are not pins get the base result back unchanged.
                if (!(target is IPinWarp))
                {
                    return result;
                }

                var vdd = binfile.GetOption(OptionItem.Vdd);
                // With no Vdd option the 5 V column is assumed. Any Vdd other than OptionFiveV
                // uses the second column.
                bool vpp5V = true;
                if (vdd != null)
                {
                    vpp5V = ((ITypeResult<VoltageType>)vdd).Value == VoltageType.OptionFiveV;
                }

                var text = result.GetText();
                // Only the exact texts 30%, 50%, 80% and 100% get a current; for example, "50%" at
                // 5 V becomes "50% (18.80mA)". Any other text is kept but still wrapped in a
                // ChangeTextResult.
                switch (text)
                {
                    case "30%":
                        text = string.Format("{0} ({1}mA)", text, vpp5V ? "11.40" : "7.35");
                        break;
                    case "50%":
                        text = string.Format("{0} ({1}mA)", text, vpp5V ? "18.80" : "12.30");
                        break;
                    case "80%":
                        text = string.Format("{0} ({1}mA)", text, vpp5V ? "30.00" : "19.50");
                        break;
                    case "100%":
                        text = string.Format("{0} ({1}mA)", text, vpp5V ? "36.00" : "24.0");
                        break;
                }
                return new ChangeTextResult(text, result);
            }
        }
    }
}
