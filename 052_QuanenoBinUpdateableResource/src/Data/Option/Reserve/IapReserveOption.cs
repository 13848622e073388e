/*
 * Reserve option whose IsEnable mirrors IsVoiceOutput, which defaults to false. VoiceOutput holds
 * the selected output type beside that flag.
 */
using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Bin.UpdateableResource.Data.Option.Reserve
{
    public class IapReserveOption : IReserveOption
    {
        public bool IsVoiceOutput { get; set; } = false;

        public VoiceOutputType VoiceOutput { get; set; }

        public bool IsEnable
        {
            get
            {
                return IsVoiceOutput;
            }
        }
    }
}
