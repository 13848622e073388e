/*
 * Shows a tone patch octave range. It reads a PatchSettingType option from the bin file itself,
 * not the target, and wraps it in a ChangeTextResult with a readable label.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields
{
    class Ny2DATonePatchField : AbstractOptionField
    {
        private readonly OptionItem option;

        public Ny2DATonePatchField(OptionItem option)
        {
            this.option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var result = (binfile.GetOption(option)) as ITypeResult<PatchSettingType>;
            // A missing option, or a result of another type, gives null.
            if (result == null)
            {   
                return null;
            }

            return new ChangeTextResult(ConvertToString(result.Value), result);
        }

        private string ConvertToString(PatchSettingType value)
        {
            
                switch (value)
                {
                    case PatchSettingType.Oct_2_6:
                        return "Oct. 2 ~ 6";
                    case PatchSettingType.Oct_2_7:
                        return "Oct. 2 ~ 7";
                    case PatchSettingType.Oct_3_8:
                        return "Oct. 3 ~ 8";
                    // Any other enum value keeps the result but shows an empty label.
                    default:
                        return "";
                }
        }
    }
}
