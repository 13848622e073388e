/*
 * Holds three NXP SPI settings (timbre algorithm, sample rate, channel count). Each is a list
 * option built on a Register that maps index codes to values. GenerateDatas packs them into a
 * 1024-byte block, which the NXP writer stores at offset 0 ahead of the bin data at 1024.
 * GetOption reads the values back from such a block for the Nxp_Gladiator series.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Core.New;

namespace Quaneno.Bin.Core
{
    public class NXPSPIOption
    {
        public ListOption<TimbreAlgorithmType> TimbreAlgorithm { get; private set; }
        public ListOption<int> SampleRate { get; private set; }
        public ListOption<int> Channel { get; private set; }

        internal NXPSPIOption()
        {
            // The defaults are each Register's first argument: PCM, 16000 and 8 channels. The
            // dictionaries map codes to values, e.g. code 3 gives 16 channels.
            TimbreAlgorithm = new ListOption<TimbreAlgorithmType>(new Register<TimbreAlgorithmType>(TimbreAlgorithmType.PCM, new Dictionary<int, TimbreAlgorithmType>()
            {
                {0, TimbreAlgorithmType.PCM},
                {1, TimbreAlgorithmType.U_LAW},
                {2, TimbreAlgorithmType.ADPCM},
            }, 0, 5, 2));
            SampleRate = new ListOption<int>(new Register<int>(16000, new Dictionary<int, int>()
            {
                {0, 16000},
                {1, 24000},
                {2, 32000},
            }, 0, 3, 2));
            Channel = new ListOption<int>(new Register<int>(8, new Dictionary<int, int>()
            {
                {0, 4},
                {1, 8},
                {2, 12},
                {3, 16},
                {4, 20},
            }, 0, 0, 3));
        }
        #region --- Instance Method ---

        internal byte[] GenerateDatas()
        {
            var datas = new byte[1024];
            // Reflection picks up every public property whose value is an absListOption, so a new
            // option property is filled without changing this method.
            var options = typeof(NXPSPIOption).GetProperties().Select(info => info.GetValue(this, null)).OfType<absListOption>();
            foreach (var option in options)
                option.GetValue(datas);
            return datas;
        }

        internal OptionList GetOption(byte[] datas)
        {
            return new OptionList()
            {
                {OptionItem.ChannelCount, Channel.Register.GetOption(datas, ChipSeries.Nxp_Gladiator, OptionItem.ChannelCount)},
                {OptionItem.PlaySpeed, SampleRate.Register.GetOption(datas, ChipSeries.Nxp_Gladiator, OptionItem.PlaySpeed)},
                {OptionItem.TimbreAlgorithm, TimbreAlgorithm.Register.GetOption(datas, ChipSeries.Nxp_Gladiator, OptionItem.TimbreAlgorithm)},
            };
        } 

        #endregion
    }
}
