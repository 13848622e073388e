/*
 * Shows a target's envelope count as table text such as "4 beat". The original option result stays
 * attached so its value and raw text remain available, and a missing envelope option gives null.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny2
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Html.Core.Util;

    internal class EnvelopeLengthColumn : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult envelopeResult = target.GetOption(OptionItem.NumberOfEnvelope);
            if (envelopeResult == null)
                return null;
            int envelope = ((ITypeResult<int>)envelopeResult).Value;
            return new ChangeTextResult(string.Format("{0} beat", envelope), envelopeResult);
        }
    }
}
