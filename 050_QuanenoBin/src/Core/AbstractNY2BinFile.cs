/*
 * Holds the editable data model of NY2-series bin files. The abstract NY2BinFile keeps voice, MIDI
 * and mute sections, per-step-table sentence lists and ranges, and pin, jump, POP and matrix
 * sentence ranges, each in a first and a _2nd copy. Its constructor pre-fills the keyed tables
 * from ChipSeriesFactory for the chip series in BinFileInfo. It fills the matrix tables from
 * MatrixSentenceTypes, which each concrete class supplies: NY2CABinFile lists ten types and
 * NY2DABinFile lists none, so its matrix tables stay empty. NY2BinFileBaseInfo carries ROM usage,
 * the recommended IC, the voltage and a format version.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY2以降
    /// </summary>
    public abstract class NY2BinFile : BaseBinFile, IQToneBinFile
    {
        /// <summary>
        /// Runs after the base constructor, so BinFileInfo.ChipSeries is read only once the base
        /// has run. Dictionary.Add throws ArgumentException when a key repeats, so each factory
        /// sequence must yield distinct values.
        /// </summary>
        protected NY2BinFile(BinFileInfo binFileInfo, System.Reflection.AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null) : base(
            binFileInfo, product, version)
        {
            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(BinFileInfo.ChipSeries))
            {
                Sentences.Add(stepTableType, new List<IStep>());
                Sentences_2nd.Add(stepTableType, new List<IStep>());
                // Every step table's range starts at -1 in both copies until a value is assigned.
                Range.Add(stepTableType, -1);
                Range_2nd.Add(stepTableType, -1);
            }
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(BinFileInfo.ChipSeries))
            {
                Pin_Sentence.Add(pinType, new NYRange());
                Pin_Sentence_2nd.Add(pinType, new NYRange());
            }
            // MatrixSentenceTypes is an override called from this base constructor, so it runs
            // before the derived constructor body. The overrides shown return constant arrays and
            // need no derived state.
            foreach (MatrixSentenceType type in MatrixSentenceTypes)
            {
                Matrix_Sentence.Add(type, new NYRange());
                Matrix_Sentence_2nd.Add(type, new NYRange());
            }
        }

        public NY2BinFileBaseInfo QToneBinFileInfo { get; internal set; } = new NY2BinFileBaseInfo();
        public List<NY2VoiceSection> VoiceSections { get; internal set; } = new List<NY2VoiceSection>();
        public List<MidiSection> MidiSections { get; internal set; } = new List<MidiSection>();
        public List<NY2MuteSection> MuteSections { get; internal set; } = new List<NY2MuteSection>();
        public Dictionary<StepTableType, List<IStep>> Sentences { get; internal set; } = new Dictionary<StepTableType, List<IStep>>();
        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; internal set; } = new Dictionary<StepTableType, List<IStep>>();
        public Dictionary<StepTableType, int> Range { get; internal set; } = new Dictionary<StepTableType, int>();
        public Dictionary<StepTableType, int> Range_2nd { get; internal set; } = new Dictionary<StepTableType, int>();
        public Dictionary<PinType, IRange> Pin_Sentence { get; internal set; } = new Dictionary<PinType, IRange>();
        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; internal set; } = new Dictionary<PinType, IRange>();
        public IRange Jump_Sentence { get; internal set; } = new NYRange();
        public IRange Jump_Sentence_2nd { get; internal set; } = new NYRange();
        public IRange POP_Sentence { get; set; } = new NYRange();
        public IRange POP_Sentence_2nd { get; set; } = new NYRange();
        public Dictionary<MatrixSentenceType, IRange> Matrix_Sentence { get; set; } = new Dictionary<MatrixSentenceType, IRange>();
        public Dictionary<MatrixSentenceType, IRange> Matrix_Sentence_2nd { get; set; } = new Dictionary<MatrixSentenceType, IRange>();
        public List<string> SourceAudioPaths { get; internal set; } = new List<string>();

        /// <summary>
        /// Read once by the constructor to key Matrix_Sentence and Matrix_Sentence_2nd; an empty
        /// array leaves both dictionaries empty.
        /// </summary>
        protected abstract MatrixSentenceType[] MatrixSentenceTypes { get; }
    }

    public class NY2BinFileBaseInfo
    {
        public long UsedRom { get; set; }
        public long RecommendedUsedRom { get; set; }
        public string RecommendedIC { get; set; } = string.Empty;
        /// <summary>
        /// Defaults are Voltage V30, an empty RecommendedIC and format version 1, which only this
        /// assembly can change.
        /// </summary>
        public VoltageType Voltage { get; set; } = VoltageType.V30;
        public int QToneBinFileFormatVer { get; internal set; } = 1;
    }

    /// <summary>
    /// NY2-CA Bin
    /// </summary>
    public class NY2CABinFile : NY2BinFile
    {
        public NY2CABinFile(BinFileInfo binFileInfo, System.Reflection.AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null) : base(
            binFileInfo, product, version)
        {
        }


        /// <summary>
        /// Builds a new array on each read; the ten entries become the keys of both matrix
        /// dictionaries.
        /// </summary>
        protected override MatrixSentenceType[] MatrixSentenceTypes => new[]
        {
            MatrixSentenceType.Matrix_VDD_IO1,
            MatrixSentenceType.Matrix_VDD_IO2,
            MatrixSentenceType.Matrix_IO3_OKY1,
            MatrixSentenceType.Matrix_IO3_OKY2,
            MatrixSentenceType.Matrix_IO3_IO1,
            MatrixSentenceType.Matrix_IO3_IO2,
            MatrixSentenceType.Matrix_IO4_OKY1,
            MatrixSentenceType.Matrix_IO4_OKY2,
            MatrixSentenceType.Matrix_IO4_IO1,
            MatrixSentenceType.Matrix_IO4_IO2,
        };
    }

    /// <summary>
    /// NY2-DA Bin
    /// </summary>
    public class NY2DABinFile : NY2BinFile
    {
        public NY2DABinFile(BinFileInfo binFileInfo, System.Reflection.AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null) :
            base(
                binFileInfo, product, version)
        {
        }


        /// <summary>
        /// Empty, so an NY2-DA file has no matrix sentence entries.
        /// </summary>
        protected override MatrixSentenceType[] MatrixSentenceTypes => new MatrixSentenceType[] {};
    }
}
