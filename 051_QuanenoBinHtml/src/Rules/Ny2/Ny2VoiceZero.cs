/*
 * Holds when the target's VoiceTotalSize_MAIN option exists and its numeric value is zero; a
 * missing option gives false.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Rules.Ny2
{
    internal class Ny2VoiceZero : IRuleCondition
    {
        public bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = target.GetOption(OptionItem.VoiceTotalSize_MAIN);
            if(result == null)
            {
                return false;
            }
            if(result.GetValue() == 0)
            {
                return true;
            }
            return false;
        }
    }
}
