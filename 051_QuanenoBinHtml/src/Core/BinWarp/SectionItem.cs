/*
 * Reads the options of one file section by giving each known option item its value type and
 * looking it up in the underlying IOption. Items not listed throw UndefineOptionItemException,
 * while listed items that the section lacks give null. In this class, extension options always
 * give null; subclasses such as StepItem supply them.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.UiTreeInfos;
using Quaneno.Bin.Html.Core.Exceptions;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class SectionItem : ISectionItem
    {
        /// <summary>
        /// The sole source of option values, fixed at construction.
        /// </summary>
        readonly Quaneno.Bin.Core.IOption _sect;
        public SectionItem(Quaneno.Bin.Core.IOption sect)
        {
            _sect = sect;
        }
        /// <summary>
        /// Virtual hook. A plain section has no extension data, so it returns null; StepItem
        /// overrides this.
        /// </summary>
        public virtual IResult GetExtOption(ExtOptionItem option)
        {
            return null;
        }
        /// <summary>
        /// Not virtual, so subclasses cannot add plain option items. The type chosen in each case
        /// is the type argument passed to TryGetOption for that item.
        /// </summary>
        public IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                // NY2_SCAN_HEX is the only item read as bool. The groups below split the rest into
                // string, byte, int, long and encoding values.
                case OptionItem.NY2_SCAN_HEX: return GetFileOption<bool>(option);
                case OptionItem.SectionName:
                case OptionItem.FileName:
                case OptionItem.FilePath:
                case OptionItem.Comment:
                case OptionItem.StartAddress:
                case OptionItem.EndAddress:
                case OptionItem.DataSize:
                case OptionItem.SampleRate:
                case OptionItem.Format:
                case OptionItem.Volume:
                case OptionItem.Tempo:
                case OptionItem.Instrument:
                case OptionItem.Duration:
                case OptionItem.Channel:
                case OptionItem.Speed:
                case OptionItem.Pitch:
                case OptionItem.Filter:
                case OptionItem.Note:
                case OptionItem.Label:
                case OptionItem.Version:
                case OptionItem.TimbreNumber: return GetFileOption<string>(option);
                case OptionItem.LoopTimes:
                case OptionItem.EndOption: return GetFileOption<byte>(option);
                case OptionItem.SectionTime:
                case OptionItem.NY3_PIN_MODE:
                case OptionItem.ADSR:
                case OptionItem.RandomInterval:
                case OptionItem.LinkMode:
                case OptionItem.Encode:
                case OptionItem.Priority:
                case OptionItem.Algorithm: return GetFileOption<int>(option);
                case OptionItem.Attack1:
                case OptionItem.Attack2:
                case OptionItem.Decay1:
                case OptionItem.Decay2:
                case OptionItem.EnvelopeStart:
                case OptionItem.EnvelopeType:
                case OptionItem.Step:
                case OptionItem.StepScale:
                    return GetFileOption<long>(option);
                case OptionItem.VoiceDigitalType: return GetFileOption<VoiceEncodingAlgorithm>(option);
                default:
                    // An unknown item throws rather than returning null, so callers can tell an
                    // unsupported item from a supported one that is absent.
                    throw new UndefineOptionItemException(option);
            }
        }
        /// <summary>
        /// Wraps a found option in a Result. When the section does not hold the item, null is
        /// returned, so GetOption callers must check for null.
        /// </summary>
        private ITypeResult<T> GetFileOption<T>(OptionItem option)
        {
            Quaneno.Bin.Core.Option<T> f;
            if (_sect.TryGetOption(option, out f))
            {
                return new Result<T>(f);
            }
            return null;
        }
    }
}
