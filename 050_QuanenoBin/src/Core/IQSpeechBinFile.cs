/*
 * Describes what a speech bin file exposes after reading. It holds base info, voice and mute
 * sections, step tables with their ranges, pin-to-sentence ranges and a POP_Sentence range.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    internal interface IQSpeechBinFile
    {
        NY3BinFileBaseInfo QSpeechBinFileInfo { get;  }

        List<NY3VoiceSection> VoiceSections { get; }

        List<MuteSection> MuteSections { get; }

        /// <summary>
        /// Every table, range and pin map here has a _2nd twin of the same type, giving a second
        /// parallel set.
        /// </summary>
        Dictionary<Options.StepTableType, List<IStep>> Sentences { get; }
        Dictionary<Options.StepTableType, List<IStep>> Sentences_2nd { get; }
        Dictionary<Options.StepTableType, int> Range { get; }
        Dictionary<Options.StepTableType, int> Range_2nd { get; }

        //Option.PinType <=========> Sentence
        Dictionary<Options.PinType, IRange> Pin_Sentence { get; }
        Dictionary<Options.PinType, IRange> Pin_Sentence_2nd { get; }

        IRange POP_Sentence { get; }
        IRange POP_Sentence_2nd { get; }
    }
}
