/*
 * Field with no name that always returns its fixed string as the text, with value 0, whatever the
 * target or file.
 */
namespace Quaneno.Bin.Html.OptionFields
{
    internal class FakeOptionField : AbstractOptionField
    {
        private readonly string _str;

        public FakeOptionField(string str)
        {
            _str = str;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            return new GeneralResult(_str, 0);
        }
    }
}
