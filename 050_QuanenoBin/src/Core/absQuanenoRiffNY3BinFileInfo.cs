/*
 * Holds the in-memory content of an NY3 bin file as a serializable external chunk with id
 * QSpeechInfo_Encrypt. It stores base info, voice and mute section lists, step tables and their
 * _2nd counterparts, and the range, pin and POP data. It has no MIDI, jump or matrix members.
 * Construction either starts empty from a chip series or takes an NY3BinFile's collections by
 * reference. The reader constructor only initialises and leaves all reading to subclasses.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using System;
    using System.Collections.Generic;
    using System.IO;
    
    public abstract class absQuanenoRiffNY3BinFileInfo : ExternalRiffFormatSerializable
    {
        internal override ChunkId ChunkId => ChunkId.QSpeechInfo_Encrypt;

        /// <summary>
        /// The dictionaries are created with no keys, unlike the base-info class, which fills one
        /// entry per type for the chip series.
        /// </summary>
        private void Initialization(ChipSeries chipSeries)
        {
            this.ChipSeries = chipSeries;
            
            this.BinFileBaseInfo = new NY3BinFileBaseInfo();
            this.VoiceSections = new List<NY3VoiceSection>();
            this.MuteSections = new List<MuteSection>();
            this.Sentences = new Dictionary<StepTableType, List<IStep>>();
            this.Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
            this.Range = new Dictionary<StepTableType, int>();
            this.Range_2nd = new Dictionary<StepTableType, int>();
            this.Pin_Sentence = new Dictionary<PinType, IRange>();
            this.Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
            this.POP_Sentence = new NYRange();
            this.POP_Sentence_2nd = new NYRange();
        }

        /// <summary>
        /// The chip series comes from binFile.BinFileInfo, and SetInformation then swaps in the
        /// file's own collections.
        /// </summary>
        internal absQuanenoRiffNY3BinFileInfo(NY3BinFile binFile)
        : this(binFile.BinFileInfo.ChipSeries)
        => this.SetInformation(binFile);

        protected internal absQuanenoRiffNY3BinFileInfo(ChipSeries chipSeries)
        => this.Initialization(chipSeries);

        /// <summary>
        /// The reader and chunk are not used here, so everything stays empty until a subclass fills
        /// it.
        /// </summary>
        internal absQuanenoRiffNY3BinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
        : this(chipSeries)
        {
        }

        /// <summary>
        /// Every property except ChipSeries is reassigned, and the lists and dictionaries become
        /// shared with the bin file rather than copied.
        /// </summary>
        private void SetInformation(IQSpeechBinFile binFile)
        {
            this.BinFileBaseInfo = binFile.QSpeechBinFileInfo;
            this.VoiceSections = binFile.VoiceSections;
            this.MuteSections = binFile.MuteSections;
            this.Sentences = binFile.Sentences;
            this.Sentences_2nd = binFile.Sentences_2nd;
            this.Range = binFile.Range;
            this.Range_2nd = binFile.Range_2nd;
            this.Pin_Sentence = binFile.Pin_Sentence;
            this.Pin_Sentence_2nd = binFile.Pin_Sentence_2nd;
            this.POP_Sentence = binFile.POP_Sentence;
            this.POP_Sentence_2nd = binFile.POP_Sentence_2nd;
        }

        /// <summary>
        /// The NY3 base-info copy constructor reads this together with the range, pin and POP
        /// properties.
        /// </summary>
        protected internal NY3BinFileBaseInfo BinFileBaseInfo { get; protected set; }

        public List<NY3VoiceSection> VoiceSections { get; protected set; }

        public List<MuteSection> MuteSections { get; protected set; }

        public Dictionary<StepTableType, List<IStep>> Sentences { get; protected set; }

        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; protected set; }
        
        public Dictionary<StepTableType, int> Range { get; protected set; }
        public Dictionary<StepTableType, int> Range_2nd { get; protected set; }
        
        public Dictionary<PinType, IRange> Pin_Sentence { get; protected set; }

        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; protected set; }
        
        public IRange POP_Sentence { get; protected set; }

        public IRange POP_Sentence_2nd { get; protected set; }
        /// <summary>
        /// Set only in Initialization, so it keeps the chip series given at construction.
        /// </summary>
        internal Quaneno.Core.ChipSeries ChipSeries { get; private set; }
    }
}
