/*
 * Column that shows "Mark" when MARK_EN is true, otherwise "QIO" when QIO is true, otherwise "-";
 * Mark takes priority, and a missing MARK_EN gives null.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    internal class VoiceMarkQioColumn : TableColumn
    {
        private const OptionItem MARK = OptionItem.MARK_EN;
        private const OptionItem QIO = OptionItem.QIO;
        protected override IResult GetOption(IGetOptionable target)
        {
            var mark = target.GetOption(MARK) as ITypeResult<bool>;
            if (mark == null)
            {
                return null;
            }
            if (mark.Value)
            {
                return new ChangeTextResult("Mark", mark);
            }
            var qio = target.GetOption(QIO) as ITypeResult<bool>;
            if (qio != null && qio.Value)
                return new ChangeTextResult("QIO", qio);
            // When QIO is absent, this "-" result wraps a null source.
            return new ChangeTextResult("-", qio);
        }
    }
}
