/*
 * Keeps one option set per pin type of a chip series. It turns the whole collection into per-pin
 * byte arrays and back into Pin objects.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class MicronsQSpeechPins
       : Dictionary<PinType, MicronsQSpeechPinOption>
    {
        private readonly ChipSeries _chipSeries;
        internal MicronsQSpeechPins(ChipSeries chipSeries)
        {
            _chipSeries = chipSeries;
            // ChipSeriesFactory.PinTypes supplies the keys, and each pin gets its own option
            // instance.
            foreach (var pinType in ChipSeriesFactory.PinTypes(chipSeries))
                Add(pinType, new MicronsQSpeechPinOption(chipSeries));
       
        }

        internal Dictionary<PinType, byte[]> GenerateDatas()
        {
            return this.ToDictionary(pin => pin.Key, pin => pin.Value.GenerateDatas());
        }

        internal Dictionary<PinType, IOption> GetOption(Dictionary<PinType, byte[]> PinDatas, OptionList option)
        {
            // VeryShort is chosen only when the list holds QSpeech_DebounceVeryShort as an enabled
            // Option<SwitchType>. A missing entry or any other type gives Long.
            var type = option.TryGetValue(OptionItem.QSpeech_DebounceVeryShort, out BaseOption baseOption) &&
                ((baseOption as Option<SwitchType>)?.Value == SwitchType.Enabled) ? DebounceType.VeryShort : DebounceType.Long;
            // Pins with no entry in PinDatas are left out rather than decoded.
            var options = this.Where(pin => PinDatas.ContainsKey(pin.Key)).ToDictionary(pin => pin.Key, pin => pin.Value.GetOption(PinDatas[pin.Key]));
            foreach (var pin in options)
            {
                if (pin.Value.TryGetValue(OptionItem.QSpeech_Debounce, out BaseOption debounceOption))
                {
                    if ((debounceOption as Option<DebounceType>)?.Value == DebounceType.Short)
                    {
                        // A decoded Short becomes the chip-wide choice: Long with 1 when the flag
                        // is off, VeryShort with 2 when it is on.
                        pin.Value.Add(OptionItem.QSpeech_Debounce, new Option<DebounceType>(type, type == DebounceType.Long ? 1 : 2, _chipSeries, OptionItem.QSpeech_Debounce));
                    }
                }
            }
            // Each remaining pin is wrapped as a Pin that carries its decoded options.
            return this.Where(pin => PinDatas.ContainsKey(pin.Key) && options.ContainsKey(pin.Key)).ToDictionary(pin => pin.Key, pin => (IOption)new Pin(pin.Key, _chipSeries) { Option = options[pin.Key] });
        }
    }
    
       
   
}
