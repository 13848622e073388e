/*
 * Holds the editable model of an NY1 bin file. It has base info with the format version, ROM
 * figures and voltage, plus a list of signal sections. For a first and a second sentence mode it
 * has step tables, table ranges, per-pin ranges and a POP range. The constructor fills every
 * step-table and pin dictionary with one entry per key from the chip series, so later code can
 * index any supported key without a missing-key check. Most collection setters are internal, so
 * only this assembly can swap out a whole collection.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;
using System.Reflection;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Plain holder of NY1 file settings; Voltage starts as V30 unless something assigns another
    /// value.
    /// </summary>
    public class        NY1BinFileBaseInfo
    {
        /// <summary>
        /// Format version
        /// </summary>
        public          int                             NorriTecBinFileFormatVer
        {
            get;
            // Only code inside this assembly can write the format version; other callers can only
            // read it.
            internal    set;
        }
        public          long                            UsedRom
        {
            get;
            set;
        }
        public          long                            RecommendedUsedRom
        {
            get;
            set;
        }
        public          VoltageType                     Voltage
        {
            get;
            set;
        }
                        = VoltageType.V30;
    }

    public class                NY1BinFile
                                : BaseBinFile
                                , IQLightBinFile
    {
        /// <summary>
        /// Replaced as a whole only from inside the assembly; the default instance is created with
        /// the file so it is never null after construction.
        /// </summary>
        public          NY1BinFileBaseInfo                          NorriTecBinFileInfo
        {
            get;
            internal    set;
        } = new NY1BinFileBaseInfo();

        public          List<NY1SignalSection>                      SignalSections
        {
            get;
            internal    set;
        } = new List<NY1SignalSection>();

        public  Dictionary<StepTableType, List<IStep>>              Sentences
        {
            get;
            internal    set;
        } = new Dictionary<StepTableType, List<IStep>>();

        public  Dictionary<StepTableType, List<IStep>>              Sentences_2nd
        {
            get;
            internal    set;
        } = new Dictionary<StepTableType, List<IStep>>();

        public  Dictionary<StepTableType, int>                      Range
        {
            get;
            internal    set;
        } = new Dictionary<StepTableType, int>();

        public  Dictionary<StepTableType, int>                      Range_2nd
        {
            get;
            internal    set;
        } = new Dictionary<StepTableType, int>();

        public  Dictionary<PinType, IRange>                         Pin_Sentence
        {
            get;
            internal    set;
        } = new Dictionary<PinType, IRange>();

        public  Dictionary<PinType, IRange>                         Pin_Sentence_2nd
        {
            get;
            internal    set;
        } = new Dictionary<PinType, IRange>();
        /// <summary>
        /// Unlike the dictionaries above, the POP ranges have public setters and start as fresh
        /// NYRange objects.
        /// </summary>
        public IRange                                               POP_Sentence
        {
            get;
            set;
        }
                                                                    = new NYRange();
        public IRange                                               POP_Sentence_2nd
        {
            get;
            set;
        }
                                                                    = new NYRange();
        /// <summary>
        /// The base constructor runs before this body, so BinFileInfo.ChipSeries is read after the
        /// base class has taken the bin file info.
        /// </summary>
        public NY1BinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, Quaneno.Core.QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
            // Dictionary.Add throws if the factory yields the same step table type twice, so the
            // series list must hold distinct keys.
            foreach(var input in Factory.ChipSeriesFactory.StepTableTypes(BinFileInfo.ChipSeries))
            {
                this.Sentences.Add(input, new List<IStep>());
                this.Sentences_2nd.Add(input, new List<IStep>());
                // Each table's range starts at -1 in both modes, until something assigns a real
                // value.
                this.Range.Add(input, -1);
                this.Range_2nd.Add(input, -1);
            }
            foreach(var input in Factory.ChipSeriesFactory.PinTypes(BinFileInfo.ChipSeries))
            {
                // Each mode gets its own NYRange per pin, so changing a first-mode pin range does
                // not touch the second-mode one.
                this.Pin_Sentence.Add(input, new NYRange());
                this.Pin_Sentence_2nd.Add(input, new NYRange());
            }
        }
    }


}
