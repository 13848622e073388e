/*
 * Holds an NY3 bin file's contents for derived serializers: base info, voice and mute sections,
 * step lists and ranges keyed by table type, pin sentence ranges, and POP sentence ranges. Every
 * collection and range starts out empty, so a derived class that fills nothing still has non-null
 * containers. The NY3BinFile constructor replaces these defaults with the bin file's own objects.
 * The reader constructor only records the chip series.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
    public abstract class AbstractQuanenoRiffNY3BinFileInfo : ExternalRiffFormatSerializable
    {
        /// <summary>
        /// Chunk id this info reports to its base serializer; derived classes inherit it unless
        /// they override it again.
        /// </summary>
        internal override ChunkId ChunkId => ChunkId.QSpeechInfo_Encrypt;

        /// <summary>
        /// Set only in the constructor; the NY3BinFile constructor takes it from
        /// binFile.BinFileInfo.
        /// </summary>
        internal ChipSeries ChipSeries { get; private set; }

        protected internal NY3BinFileBaseInfo BinFileBaseInfo { get; protected set; } = new NY3BinFileBaseInfo();

        public List<NY3VoiceSection> VoiceSections { get; protected set; } = new List<NY3VoiceSection>();

        public List<MuteSection> MuteSections { get; protected set; } = new List<MuteSection>();

        public Dictionary<StepTableType, List<IStep>> Sentences { get; protected set; } = new Dictionary<StepTableType, List<IStep>>();

        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; protected set; } = new Dictionary<StepTableType, List<IStep>>();

        public Dictionary<StepTableType, int> Range { get; protected set; } = new Dictionary<StepTableType, int>();

        public Dictionary<StepTableType, int> Range_2nd { get; protected set; } = new Dictionary<StepTableType, int>();

        public Dictionary<PinType, IRange> Pin_Sentence { get; protected set; } = new Dictionary<PinType, IRange>();

        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; protected set; } = new Dictionary<PinType, IRange>();

        public IRange POP_Sentence { get; protected set; } = new NYRange();

        public IRange POP_Sentence_2nd { get; protected set; } = new NYRange();

        protected internal AbstractQuanenoRiffNY3BinFileInfo(ChipSeries chipSeries) : base()
        {
            ChipSeries = chipSeries;
        }

        /// <summary>
        /// Takes each collection straight from the bin file's properties. The chip series comes
        /// from BinFileInfo, while the base info comes from QSpeechBinFileInfo.
        /// </summary>
        internal AbstractQuanenoRiffNY3BinFileInfo(NY3BinFile binFile) : this(binFile.BinFileInfo.ChipSeries)
        {
            BinFileBaseInfo = binFile.QSpeechBinFileInfo;
            VoiceSections = binFile.VoiceSections;
            MuteSections = binFile.MuteSections;
            Sentences = binFile.Sentences;
            Sentences_2nd = binFile.Sentences_2nd;
            Range = binFile.Range;
            Range_2nd = binFile.Range_2nd;
            Pin_Sentence = binFile.Pin_Sentence;
            Pin_Sentence_2nd = binFile.Pin_Sentence_2nd;
            POP_Sentence = binFile.POP_Sentence;
            POP_Sentence_2nd = binFile.POP_Sentence_2nd;
        }

        /// <summary>
        /// Reads nothing from reader or infoChunk and only keeps chipSeries, so every collection
        /// keeps its empty default.
        /// </summary>
        internal AbstractQuanenoRiffNY3BinFileInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : this(chipSeries)
        {
        }
    }
}
