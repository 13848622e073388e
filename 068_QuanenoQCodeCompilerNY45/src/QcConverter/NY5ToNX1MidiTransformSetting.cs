/*
 * Supplies MIDI conversion settings: a default PlayM channel of "ch0", a channel remap that adds
 * one, and lookups of SPI flash indices for MIDI entries. Both index lookups fetch the program
 * model and the convert-result service from the provider on every call. They then take the result
 * stored for the program's MdbFile and add a MIDI position to its SpiIndex.
 */
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax.Transform;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class NY5ToNX1MidiTransformSetting : IMidiTransformSetting, IMidiChannelTransformSetting
    {
        IServiceProvider provider;

        public NY5ToNX1MidiTransformSetting(IServiceProvider provider)
        {
            this.provider = provider;
            var config = provider.GetService<IProgramConfig>();

            PlayM_DefaultChannel = "ch0";
        }

        public int MidiCount
        {
            get;
            set;
        }

        public string PlayM_DefaultChannel
        {
            get;
            private set;
        }

        /// <summary>
        /// Adds the MIDI index directly to the SpiIndex of the MdbFile result, so with SpiIndex 10
        /// and midiIndex 3 it returns 13.
        /// </summary>
        public int GetSpiFlashIndexByMidiIndex(int midiIndex)
        {
            var docInfo = provider.GetService<Model.QCodeProgramOld>();
            var converter = provider.GetService<IConvertResultService>();
            var existInfo = converter.GetResult(docInfo.MdbFile);
            return (existInfo).SpiIndex + midiIndex;
        }

        /// <summary>
        /// Removes every "$" and looks for the name in MidiFileNames, ignoring case. For example,
        /// "$Song" becomes "Song", and at position 2 with SpiIndex 10 the result is 12. When no
        /// name matches, it returns 0.
        /// </summary>
        public int GetSpiFlashIndexByMidiName(string midiName)
        {
            var name = midiName.Replace("$", "");

            var docInfo = provider.GetService<Model.QCodeProgramOld>();
            var converter = provider.GetService<IConvertResultService>();
            var existInfo = converter.GetResult(docInfo.MdbFile);
            var mid = existInfo.MidiFileNames.Select((o, i) => new Tuple<int, string>(i, o)).FirstOrDefault(o => string.Compare(o.Item2, name, true) == 0);
            if (mid != null)
            {
                return existInfo.SpiIndex + mid.Item1;
            }

            return 0;
        }

        /// <summary>
        /// Shifts channel numbers up by one, so channel 0 becomes 1.
        /// </summary>
        public int Remap(int channel)
        {
            return channel + 1;
        }
    }
}
