/*
 * Rule condition that holds when no pin in the bin file has BasicOption_HighSink enabled. The row
 * target is not consulted.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Xmls;

// ReSharper disable once CheckNamespace
namespace Quaneno.Bin.Html.Rules.Ny8
{
    internal class NY8UltraDriveAllOff : AbstractRuleCondition
    {
        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            var result = false;
            // Stops at the first enabled pin. A file with no pins makes the condition true.
            foreach (var pc in binfile.GetPins())
            {
                var opt = pc.GetOption(OptionItem.BasicOption_HighSink) as ITypeResult<SwitchType>;
                if (opt != null && opt.Value == SwitchType.Enable)
                {
                    result = true;
                    break;
                }
            }

            return !result;
        }
    }
}
