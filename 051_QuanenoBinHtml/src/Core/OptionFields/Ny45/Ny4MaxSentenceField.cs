/*
 * Yields a " / N" suffix from the bin file's mode-0 maximum sentence count, e.g. " / 64" for 64. A
 * missing option or a zero count gives empty text with value 0.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny45
{
    using Quaneno.Bin.Core;

    internal class Ny4MaxSentenceField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult countResult = binfile.GetOption(OptionItem.MaxsSentenceCountMode0);
            if (countResult == null)
                return new GeneralResult("", 0);

            int count = countResult.GetValue();
            if (count == 0)
                return new GeneralResult("", 0);
            return new GeneralResult(string.Format(" / {0}", count), count);
        }
    }
}
