/*
 * NXP SPI voice section that adds an encoding algorithm, 4-bit ADPCM by default, and answers
 * option queries from its current values.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NXPSpiVoiceSection : SpiVoiceSection
    {
        // 20160611
        public VoiceEncodingAlgorithm Algorithm { internal get; set; }

        public NXPSpiVoiceSection()
        {
            Initialization();
        }


        private void Initialization()
        {
            Algorithm = VoiceEncodingAlgorithm.Adpcm_4Bit;
        }

        /// <summary>
        /// Builds the options anew on each call. An unknown item, or a T that differs from the
        /// stored option's type (e.g. PlaySpeed asked for as long), gives false and a null result.
        /// </summary>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var options = new Dictionary<OptionItem, BaseOption>()
            {
                {OptionItem.PlaySpeed, new Option<int>(PlaySpeed, PlaySpeed)},
                {OptionItem.RomSize, new Option<long>(RomSize, RomSize)},
                {OptionItem.StartAddress, new Option<long>(StartAddress, StartAddress)},
                {OptionItem.VoiceAlgorithm, new Option<VoiceEncodingAlgorithm>(Algorithm, 0)},
            };
            if (!options.ContainsKey(optionItem)) return false;
            result = options[optionItem] as Option<T>;
            return result != null;
        }
    }
}
