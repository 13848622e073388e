/*
 * Holds the editable data model of NY3-series bin files. NY3BinFile keeps voice and mute sections,
 * per-step-table sentence lists and ranges, and pin and POP sentence ranges, each in a first and a
 * _2nd copy. Its constructor pre-fills the step table and pin tables from ChipSeriesFactory for
 * the chip series in BinFileInfo. Unlike the NY2 model it has no MIDI, jump or matrix data.
 * NY3BinFileBaseInfo carries ROM usage, the recommended IC, a format version and a checksum flag,
 * and NY3LABinFile adds nothing to the base.
 */
using System.Collections.Generic;
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public abstract class NY3BinFile : BaseBinFile, IQSpeechBinFile
    {
        /// <summary>
        /// Runs after the base constructor and reads BinFileInfo.ChipSeries. Dictionary.Add throws
        /// ArgumentException on a repeated key, so each factory sequence must hold distinct values.
        /// </summary>
        protected NY3BinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null) : base(binFileInfo,
            product, version)
        {
            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(BinFileInfo.ChipSeries))
            {
                Sentences.Add(stepTableType, new List<IStep>());
                Sentences_2nd.Add(stepTableType, new List<IStep>());
                // Each range starts at -1 in both copies until it is assigned.
                Range.Add(stepTableType, -1);
                Range_2nd.Add(stepTableType, -1);
            }

            foreach (PinType pinType in ChipSeriesFactory.PinTypes(BinFileInfo.ChipSeries))
            {
                Pin_Sentence.Add(pinType, new NYRange());
                Pin_Sentence_2nd.Add(pinType, new NYRange());
            }
        }

        public NY3BinFileBaseInfo QSpeechBinFileInfo { get; internal set; } = new NY3BinFileBaseInfo();
        public List<NY3VoiceSection> VoiceSections { get; internal set; } = new List<NY3VoiceSection>();
        public List<MuteSection> MuteSections { get; internal set; } = new List<MuteSection>();
        public Dictionary<StepTableType, List<IStep>> Sentences { get; internal set; } = new Dictionary<StepTableType, List<IStep>>();
        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; internal set; } = new Dictionary<StepTableType, List<IStep>>();
        public Dictionary<StepTableType, int> Range { get; internal set; } = new Dictionary<StepTableType, int>();
        public Dictionary<StepTableType, int> Range_2nd { get; internal set; } = new Dictionary<StepTableType, int>();
        public Dictionary<PinType, IRange> Pin_Sentence { get; internal set; } = new Dictionary<PinType, IRange>();
        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; internal set; } = new Dictionary<PinType, IRange>();
        public IRange POP_Sentence { get; set; } = new NYRange();
        public IRange POP_Sentence_2nd { get; set; } = new NYRange();
        public List<string> SourceAudioPaths { get; internal set; } = new List<string>();
    }

    public class NY3BinFileBaseInfo
    {
        public long UsedRom { get; set; }
        public long RecommendedUsedRom { get; set; }
        public string RecommendedIC { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to 3 and can be changed only inside this assembly.
        /// </summary>
        public int QSpeechBinFileFormatVer { get; internal set; } = 3;

        /// <summary>
        /// 拡張データによるチェックサム計算を行うか
        /// </summary>
        public bool SupportReadCodeChecksum { get; set; } = false;
    }

    /// <summary>
    /// Relies entirely on NY3BinFile; its constructor just forwards its arguments.
    /// </summary>
    public class NY3LABinFile : NY3BinFile
    {
        public NY3LABinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null) : base(binFileInfo, product, version)
        {
        }
    }
}
