/*
 * SectionItem exposes the options of one section through IGetOptionable. For each known option
 * item it chooses the type the value is read as and fetches it from the wrapped IOption. A missing
 * option yields null, while an item the switch does not list throws UndefineOptionItemException,
 * because there is no base class to fall back on. Extended options are always null here, and
 * StepItem overrides that.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.BinWrap
{
    class SectionItem : ISectionItem, IGetOptionable
    {
        /// <summary>
        /// This is the source of every option value. It is set once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly IOption _sect;

        public SectionItem(IOption sect)
        {
            _sect = sect;
        }

        /// <summary>
        /// Virtual so that subclasses such as StepItem can supply extended options; this base class
        /// has none.
        /// </summary>
        public virtual IResult GetExtOption(ExtOptionItem option)
        {
            return null;
        }

        /// <summary>
        /// Items are grouped by the type they are read as: bytes, ints, strings, bools, longs and a
        /// few enums. Address is a byte, but Address1 to Address6 and the control addresses are
        /// longs, so the exact item decides the width.
        /// </summary>
        public IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.Address:
                case OptionItem.PlaybackRXPort:
                    return GetFileOption<byte>(option);
                // Port has its own case but is read as int, the same as the group below.
                case OptionItem.Port:
                    return GetFileOption<int>(option);
                case OptionItem.RecordAddress:
                case OptionItem.RecordLength:
                case OptionItem.Length:
                case OptionItem.Resolution:
                case OptionItem.RF_PlaybackRxSend:
                case OptionItem.RF_PlaybackSenderAddres:
                case OptionItem.RF_PlaybackTxAddressInProtocol:
                case OptionItem.TestRxPort:
                    return GetFileOption<int>(option);
                case OptionItem.CyberonCoder:
                case OptionItem.CyberonCoderSelectModel:
                case OptionItem.Model:
                case OptionItem.Protocol:
                case OptionItem.RecordFileName:
                case OptionItem.RecordFileType:
                case OptionItem.RXPort:
                case OptionItem.SampleRate:
                case OptionItem.TXPort:
                case OptionItem.RF_BitTime:
                case OptionItem.RF_FrequencyShiftLow:
                case OptionItem.RF_FrequencyShiftHigh:
                case OptionItem.RF_Frequency:
                case OptionItem.RF_ModulationType:
                case OptionItem.RF_Parameter_Name:
                case OptionItem.RF_Power:
                case OptionItem.RF_Channel:
                case OptionItem.RF_DataRate:
                case OptionItem.RF_Deviation:
                case OptionItem.RF_Bandwidth:
                case OptionItem.RF_Preamble:
                case OptionItem.RF_SyncWord:
                case OptionItem.RF_CrcType:
                case OptionItem.RF_PacketFormat:
                case OptionItem.RF_Encoding:
                    return GetFileOption<string>(option);
                case OptionItem.ABSwitch:
                case OptionItem.LoopFlag:
                case OptionItem.RF_FHSSSwitch:
                case OptionItem.ShowCategory:
                case OptionItem.RF_PlaybackAddressCompara:
                    return GetFileOption<bool>(option);
                case OptionItem.Address1:
                case OptionItem.Address2:
                case OptionItem.Address3:
                case OptionItem.Address4:
                case OptionItem.ControlAddress:
                case OptionItem.Address5:
                case OptionItem.Address6:
                case OptionItem.DataLength:
                case OptionItem.ControlAddress1:
                case OptionItem.ControlAddress2:
                case OptionItem.PlaybackResendData:
                    return GetFileOption<long>(option);
                case OptionItem.VoiceRecCodeMode:
                    return GetFileOption<VoiceEncodingAlgorithm>(option);
                case OptionItem.Parameter:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.ActionEncodingLedStripFormat:
                    return GetFileOption<ActionEncodingLEDStripFormat>(option);
                case OptionItem.ActionEncodingLedColorOrder:
                    return GetFileOption<ActionEncodingColorOrder>(option);
                // Unknown items throw instead of returning null. A null from this method therefore
                // means the item is known but the section does not hold it.
                default: throw new UndefineOptionItemException(option);
            }
        }

        /// <summary>
        /// When TryGetOption finds the option with type T, it is wrapped in Result&lt;T&gt;.
        /// Otherwise the method returns null instead of throwing.
        /// </summary>
        private ITypeResult<T> GetFileOption<T>(OptionItem option)
        {
            if (_sect.TryGetOption(option, out Core.Option<T> result))
            {
                return new Result<T>(result);
            }

            return null;
        }
    }
}
