/*
 * Returns the bin file's debounce-number option unchanged, ignoring the target, so null passes
 * through when it is absent.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using Quaneno.Bin.Core;

    internal class PwmKeyDebounceField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            return binfile.GetOption(OptionItem.DebounceNum);
        }
    }
}
