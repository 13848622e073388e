/*
 * Field that ignores the target and the file and always shows the fixed string given at
 * construction, with value 0.
 */
namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal class FakeOptionField : AbstractOptionField
    {
        private readonly string _str;

        public FakeOptionField(string str)
        {
            _str = str;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            return new GeneralResult(_str,0);
        }
    }
}
