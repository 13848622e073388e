/*
 * Holds the in-memory content of an NY2 bin info chunk: the header, the voice, MIDI and mute
 * section lists, the step-table sentences and the range tables for both the first and the _2nd
 * set. The chip-series constructor fills every member with an empty value. The NY2BinFile
 * constructor runs that first and then overwrites every member with the one the bin file holds.
 * The reading constructor only initializes, and derived classes parse the subchunks in their own
 * constructor bodies and choose which of them Serialize writes.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Each derived class fixes the set of subchunks it reads and writes, and the order in which
    /// they are written.
    /// </summary>
    public abstract class AbstractQuanenoRiffNY2BinFileInfo : IRiffFormatSerializable
    {
        protected internal NY2BinFileBaseInfo BinFileBaseInfo { get; protected set; }

        public List<NY2VoiceSection> VoiceSections { get; protected set; }

        public List<MidiSection> MidiSections { get; protected set; }

        public List<NY2MuteSection> MuteSections { get; protected set; }

        public Dictionary<StepTableType, List<IStep>> Sentences { get; protected set; }

        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; protected set; }

        /// <summary>
        /// Unlike the tables in the base-info class, these start empty; a derived reader replaces
        /// them with the tables read from the qtoi chunk.
        /// </summary>
        public Dictionary<StepTableType, int> Range { get; protected set; }

        public Dictionary<StepTableType, int> Range_2nd { get; protected set; }

        public Dictionary<PinType, IRange> Pin_Sentence { get; protected set; }

        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; protected set; }

        public IRange Jump_Sentence { get; protected set; }

        public IRange Jump_Sentence_2nd { get; protected set; }

        public IRange POP_Sentence { get; protected set; }

        public Dictionary<MatrixSentenceType, IRange> Matrix_Sentence { get; protected set; }

        public Dictionary<MatrixSentenceType, IRange> Matrix_Sentence_2nd { get; protected set; }

        public IRange POP_Sentence_2nd { get; protected set; }

        /// <summary>
        /// The setter is private and only Initialization assigns it, so it keeps the chip series
        /// given at construction.
        /// </summary>
        internal ChipSeries ChipSeries { get; private set; }

        public abstract long Serialize(RiffFileWriter writer);

        /// <summary>
        /// Gives every member a non-null empty value, so a chunk missing from the file leaves an
        /// empty list or dictionary and not null.
        /// </summary>
        private void Initialization(ChipSeries chipSeries)
        {
            this.ChipSeries = chipSeries;
            this.BinFileBaseInfo = new NY2BinFileBaseInfo();
            this.VoiceSections = new List<NY2VoiceSection>();
            this.MidiSections = new List<MidiSection>();
            this.MuteSections = new List<NY2MuteSection>();
            this.Sentences = new Dictionary<StepTableType, List<IStep>>();
            this.Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
            this.Range = new Dictionary<StepTableType, int>();
            this.Range_2nd = new Dictionary<StepTableType, int>();
            this.Pin_Sentence = new Dictionary<PinType, IRange>();
            this.Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
            this.POP_Sentence = new NYRange();
            this.POP_Sentence_2nd = new NYRange();
            this.Jump_Sentence = new NYRange();
            this.Jump_Sentence_2nd = new NYRange();
            this.Matrix_Sentence = new Dictionary<MatrixSentenceType, IRange>();
            this.Matrix_Sentence_2nd = new Dictionary<MatrixSentenceType, IRange>();
        }

        /// <summary>
        /// binFile.BinFileInfo.ChipSeries is read before SetInformation runs, so the bin file must
        /// already carry an info object.
        /// </summary>
        internal AbstractQuanenoRiffNY2BinFileInfo(NY2BinFile binFile) : this(binFile.BinFileInfo.ChipSeries)
        {
            this.SetInformation(binFile);
        }

        /// <summary>
        /// Overwrites every member Initialization created with the value binFile holds;
        /// BinFileBaseInfo comes from QToneBinFileInfo.
        /// </summary>
        private void SetInformation(IQToneBinFile binFile)
        {
            this.BinFileBaseInfo = binFile.QToneBinFileInfo;
            this.VoiceSections = binFile.VoiceSections;
            this.MidiSections = binFile.MidiSections;
            this.MuteSections = binFile.MuteSections;
            this.Sentences = binFile.Sentences;
            this.Sentences_2nd = binFile.Sentences_2nd;
            this.Range = binFile.Range;
            this.Range_2nd = binFile.Range_2nd;
            this.Pin_Sentence = binFile.Pin_Sentence;
            this.Pin_Sentence_2nd = binFile.Pin_Sentence_2nd;
            this.POP_Sentence = binFile.POP_Sentence;
            this.POP_Sentence_2nd = binFile.POP_Sentence_2nd;
            this.Jump_Sentence = binFile.Jump_Sentence;
            this.Jump_Sentence_2nd = binFile.Jump_Sentence_2nd;
            this.Matrix_Sentence = binFile.Matrix_Sentence;
            this.Matrix_Sentence_2nd = binFile.Matrix_Sentence_2nd;
        }

        protected internal AbstractQuanenoRiffNY2BinFileInfo(ChipSeries chipSeries)
        {
            this.Initialization(chipSeries);
        }

        /// <summary>
        /// Reads nothing here; derived constructors call this and then parse infoChunk themselves.
        /// </summary>
        internal AbstractQuanenoRiffNY2BinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : this(chipSeries)
        {
            return;
        }
    }
}
