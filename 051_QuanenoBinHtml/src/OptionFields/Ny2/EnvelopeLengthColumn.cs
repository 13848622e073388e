/*
 * Shows the envelope length option as a number of beats, such as "4 beat", and keeps the original
 * result underneath.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    class EnvelopeLengthColumn : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult r = target.GetOption(OptionItem.EnvelopeLength);
            if (r == null)
                return null;
            // A direct cast, so the result must be an ITypeResult<int>. Any other type throws
            // InvalidCastException.
            var value = ((ITypeResult<int>)r).Value;
            return new ChangeTextResult($"{value} beat", r);
        }
    }
}
