/*
 * Builds instrument tables from a patch collection. Each patch becomes an Instrument. Each of its
 * sub-patches becomes a PatchTable; for percussion, only its single content does, and only when
 * that content has an AD patch. Every PatchTable links a frequency table and appends one tail, one
 * head and one envelope table to the collections owned by the InstrumentTable. Regular frequency
 * tables are compared by value and shared when identical, while all percussion patches write into
 * one drum table. Tail and head tables re-encode raw patch samples through VoiceEncodeManager, and
 * envelope tables are written out as text lines.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Wave;
using NAudio.Wave;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Md2FileConverter.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.Md2FileConverter
{
    /// <summary>
    /// The nested PatchTable constructors append to these shared collections, so they fill up while
    /// the InstrumentTable constructor is still running.
    /// </summary>
    internal class InstrumentTable {
        /// <summary>
        /// Holds distinct regular frequency tables only; percussion values live in
        /// FreqTables.DrumFreqTable, which enumeration does not return.
        /// </summary>
        public FreqTableCollection FreqTables { get; } = new FreqTableCollection();
        public TailTableCollection TailTables { get; } = new TailTableCollection();
        public HeadTableCollection HeadTables { get; } = new HeadTableCollection();
        public EnvTableCollection EnvTables { get; } = new EnvTableCollection();

        readonly InstrumentCollection instruments = new InstrumentCollection();

        public InstrumentTable(IPatchCollection patches) {
            // The collections are new here, so clearing leaves them empty; FreqTables.Clear also
            // zeroes the drum table's values in place rather than replacing the object.
            this.instruments.Clear();
            this.FreqTables.Clear();
            this.TailTables.Clear();
            this.HeadTables.Clear();
            this.EnvTables.Clear();

            // The foreach casts each patch to IdbFileV2Patch, so a patch of another type throws
            // InvalidCastException. Instruments get their Index in enumeration order.
            foreach (IdbFileV2Patch patch in patches) {
                this.instruments.Add(new Instrument(patch, this));
            }
        }

        public IEnumerable<Instrument> Instruments { get { return this.instruments; } }

        public void Export(IOutputStreamProvider outputStreamProvider, string fileName) {
            InstrumentTableExporter exporter = new InstrumentTableExporter(outputStreamProvider, fileName);
            exporter.Export(this);
        }

        /// <summary>
        /// Only calls VisitInstrumentTable, so descending into instruments and tables is left to
        /// the visitor.
        /// </summary>
        public void Accept(InstrumentTableVisitor visitor) {
            visitor.VisitInstrumentTable(this);
        }

        /// <summary>
        /// Reinterprets the bytes as 16-bit samples through a raw byte copy, so each pair is read
        /// in the machine's byte order and an odd trailing byte is dropped: 11 bytes give 5
        /// samples. Only the format's sample rate is passed on to the WavFile.
        /// </summary>
        internal static IRawAudioSource ExportWaveFile(WaveFormat format, byte[] data) {
            short[] waveData = new short[data.Length / 2];
            Buffer.BlockCopy(data, 0, waveData, 0, waveData.Length * 2);
            return new WavFile(format.SampleRate, waveData, null);
        }

        // 它的功能是将数据，经过VoiceEncoder后输出至outputStreamProvider中
        // 参数outputStreamProvider用于生成ADPatch和SRPatch的文件。
        internal void WaveFileEncode(IRawAudioSource source, ChangeNameOutputStreamProvider outputStreamProvider, ADSRMode adsrMode, int factor) {
            EncodingResult res;
            // Each mode selects its own encoding configuration; all of them pass a default token,
            // so the encode cannot be cancelled from here.
            switch (adsrMode) {
                case ADSRMode.SR:
                    NY5MakePctEncodingConfigure configure
                        = new NY5MakePctEncodingConfigure(source, outputStreamProvider, default(CancellationToken));

                    res = VoiceEncodeManager.Encode(configure) as EncodingResult;
                    break;
                case ADSRMode.ADSR:
                    NY5MakeAD5EncodingConfigure configure5
                        = new NY5MakeAD5EncodingConfigure(source, outputStreamProvider, default(CancellationToken));

                    res = VoiceEncodeManager.Encode(configure5) as EncodingResult;
                    break;
                // Any mode value other than SR or ADSR is encoded as AD.
                case ADSRMode.AD:  // 当作ADPatch生成
                default:
                    NY5MakeADEncodingConfigure configureAd
                        = new NY5MakeADEncodingConfigure(source, outputStreamProvider, default(CancellationToken));
                    res = VoiceEncodeManager.Encode(configureAd) as EncodingResult;
                    break;
            }

            // A null result, including one that is not an EncodingResult, passes without error;
            // only a non-OK code throws.
            if (res != null && res.Code != EncodingResultCode.OK) {
                // The name is reduced to a bare file name: with Nmae "out/piano.dat",
                // ChangeExtension and GetFileNameWithoutExtension leave "piano", so the message
                // reads "piano - " plus the encoder's message.
                throw new WaveEncoderException(Path.GetFileNameWithoutExtension(Path.ChangeExtension(outputStreamProvider.Nmae, EnumEx.GetFileTypeExtension(FileType.Wav))) + " - " + res.Message);
            }
        }

        /// <summary>
        /// One Instrument is made per source patch. Its patch tables are built right away in the
        /// constructor, and that also registers their tail, head and envelope tables in the owning
        /// InstrumentTable.
        /// </summary>
        public class Instrument {
            /// <summary>
            /// Position in the InstrumentTable's collection, stamped by InstrumentCollection.Add.
            /// </summary>
            internal int Index { get; set; }

            internal Instrument(IdbFileV2Patch patch, InstrumentTable table) {
                this.Name = patch.Name;
                this.Id = patch.Id;

                this.IsPercussion = patch.IsPercussion;
                // A percussion patch yields at most one patch table, built from its main content
                // and only when that content has an AD patch; without one, the instrument ends up
                // with no patch tables.
                if (this.IsPercussion) {
                    if (patch.Content.HasAdPatch) {
                        PatchTable pt = new PatchTable(this, new PatchTypeContentPair(patch.IsPercussion, patch.Content), table);
                        this.PatchTables.Add(pt);
                    }
                } else {
                    // A non-percussion patch yields one patch table per sub-patch, in sub-patch
                    // order.
                    foreach (PatchContent patchContent in patch.SubPatches) {
                        PatchTable pt = new PatchTable(this, new PatchTypeContentPair(patch.IsPercussion, patchContent), table);
                        this.PatchTables.Add(pt);
                    }
                }
            }

            public string Name { get; set; }
            public bool IsPercussion { get; }
            public int Id { get; }
            public PatchTableCollection PatchTables { get; } = new PatchTableCollection();

            public void Accept(InstrumentTableVisitor visitor) {
                visitor.VisitInstrument(this);
            }

            public class PatchTableCollection : EnumerableCollection<PatchTable> {
                /// <summary>
                /// Appends the item and stamps its Index with its position, so indices run 0, 1, 2
                /// within one instrument.
                /// </summary>
                internal void Add(PatchTable item) {
                    this.InnerList.Add(item);
                    item.Index = this.InnerList.Count - 1;
                }
            }
        }

        /// <summary>
        /// Per-content record of pitch range and envelope mode, with links to its frequency, tail,
        /// head and envelope tables in the owning InstrumentTable.
        /// </summary>
        public class PatchTable
        {
            readonly InstrumentTable _table;
            public PatchTable(Instrument owner, PatchTypeContentPair patchContentPair, InstrumentTable table) {
                this.Owner = owner;
                this._table = table;

                PatchContent pc = patchContentPair.PatchContent;

                this.Name = pc.Name;
                this.PitchRange = new PitchRange (
                    pc.BasePitch,
                    pc.MinPitch,
                    pc.MaxPitch);
                this.ADSRMode = this.GetAdsrMode(pc.HasAdPatch, pc.HasSrPatch);

                // Percussion content writes into the shared drum table; other content gets a
                // regular table, reused when an equal one already exists.
                if (owner.IsPercussion) {
                    this.FillPercussionFreqTable(patchContentPair);
                }
                else {
                    this.GenerateFreqTable(patchContentPair);
                }

                // Tail, head and envelope tables are appended one each per patch table with no
                // sharing, so two patch tables with identical content still get separate entries
                // and separate indices.
                table.TailTables.Add(this.TailTable = new TailTable(patchContentPair, table));
                table.HeadTables.Add(this.HeadTable = new HeadTable(patchContentPair, table));
                table.EnvTables.Add(this.EnvTable = new EnvTable(patchContentPair));
            }

            /// <summary>
            /// Builds the candidate table first. It then reuses the first existing regular table
            /// whose groups match value for value, skipping drum tables; only an unmatched
            /// candidate is added, which gives it the next Index.
            /// </summary>
            private void GenerateFreqTable(PatchTypeContentPair patchContentPair) {
                FreqTable freqTable = new FreqTable(patchContentPair);

                bool exists = false;
                foreach (FreqTable another in this._table.FreqTables) {
                    if (another is DrumFreqTable) {
                        continue;
                    }

                    // Both operands are typed FreqTable, so this uses the overloaded value
                    // comparison rather than reference identity.
                    if (another == freqTable) {
                        exists = true;
                        this.FreqTable = another;
                        break;
                    }
                }

                if (!exists) {
                    this._table.FreqTables.Add(freqTable);
                    this.FreqTable = freqTable;
                }
            }

            /// <summary>
            /// Every percussion patch table points at the same drum table held by FreqTables, and
            /// that table is not appended to the enumerated list here.
            /// </summary>
            private void FillPercussionFreqTable(PatchTypeContentPair patchContentPair)
            {
                DrumFreqTable dft = this._table.FreqTables.DrumFreqTable;
                if (dft == null) {
                    dft = new DrumFreqTable();
                }

                dft.SetValue(patchContentPair);
                this.FreqTable = dft;
            }

            public string Name { get; set; }
            internal int Index { get; set; }

            public PitchRange PitchRange { get; }
            public FreqTable FreqTable { get; private set; }
            public Instrument Owner { get; }

            /// <summary>
            /// AD and SR together give ADSR, AD alone gives AD, and every other case gives SR,
            /// including content with neither patch.
            /// </summary>
            private ADSRMode GetAdsrMode(bool hasAd, bool hasSr) {
                if (hasAd & hasSr) {
                    return ADSRMode.ADSR;
                } else if (hasAd) {
                    return ADSRMode.AD;
                } else {
                    return ADSRMode.SR;
                }
            }

            public ADSRMode ADSRMode { get; }
            public TailTable TailTable { get; }
            public HeadTable HeadTable { get; }
            public EnvTable EnvTable { get; }
            public void Accept(InstrumentTableVisitor visitor) {
                visitor.VisitPatchTable(this);
            }
        }

        /// <summary>
        /// Regular frequency tables in insertion order, plus a separately held drum table that
        /// enumeration leaves out.
        /// </summary>
        public class FreqTableCollection : IEnumerable<FreqTable> {
            readonly List<FreqTable> freqTables = new List<FreqTable>();

            public IEnumerator<FreqTable> GetEnumerator() {
                return this.freqTables.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }

            /// <summary>
            /// Stamps Index with the list position; GenerateFreqTable calls this only for tables
            /// with no equal predecessor, so there Index counts distinct tables.
            /// </summary>
            internal void Add(FreqTable tab) {
                this.freqTables.Add(tab);
                tab.Index = this.freqTables.Count - 1;
            }

            /// <summary>
            /// Empties the list but keeps the drum table object, only zeroing its values.
            /// </summary>
            internal void Clear() {
                this.freqTables.Clear();
                this.DrumFreqTable.Clear();
            }

            internal DrumFreqTable DrumFreqTable { get; } = new DrumFreqTable();
        }

        /// <summary>
        /// Base for the collections below, each of which adds an Add that stamps the item's Index;
        /// Clear leaves the Index of removed items unchanged.
        /// </summary>
        public abstract class EnumerableCollection<T> : IEnumerable<T> {
            protected List<T> InnerList = new List<T>();
            public IEnumerator<T> GetEnumerator() {
                return this.InnerList.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }

            internal void Clear() {
                this.InnerList.Clear();
            }

            public int Count {
                get {
                    return this.InnerList.Count;
                }
            }
        }

        /// <summary>
        /// Same append-and-stamp pattern as the other collections: an item's Index equals its
        /// position at the moment it is added.
        /// </summary>
        public class InstrumentCollection : EnumerableCollection<Instrument> {
            internal void Add(Instrument item) {
                this.InnerList.Add(item);
                item.Index = this.InnerList.Count - 1;
            }
        }

        public class TailTableCollection : EnumerableCollection<TailTable> {
            internal void Add(TailTable item) {
                this.InnerList.Add(item);
                item.Index = this.InnerList.Count - 1;
            }
        }

        public class HeadTableCollection : EnumerableCollection<HeadTable> {
            internal void Add(HeadTable item) {
                this.InnerList.Add(item);
                item.Index = this.InnerList.Count - 1;
            }
        }

        public class EnvTableCollection : EnumerableCollection<EnvTable> {
            internal void Add(EnvTable item) {
                this.InnerList.Add(item);
                item.Index = this.InnerList.Count - 1;
            }
        }

        // This class holds the frequency table information.
        // Percussion instruments use the drum frequency table,
        // general instruments use their own frequency table.
        internal class FreqTable {
            /// <summary>
            /// Reference point for Freq: pitch 69 sounds at 440 Hz, and other pitches follow
            /// twelve-tone equal temperament from it.
            /// </summary>
            const int middlePitch = 69;
            const double middlePitchFreq = 440.0;

            /// <summary>
            /// Regular tables hold one group per octave from 2 to 9, eight in all, and each group
            /// holds one value per Services slot.
            /// </summary>
            public FreqGroupCollection FreqGroups { get; } = new FreqGroupCollection();

            /// <summary>
            /// A slot gets a counter value for pitch octave*12 + source pitch when that pitch lies
            /// within the patch's MinPitch to MaxPitch and the patch has an AD patch; otherwise,
            /// and for source pitch -1, it gets 0. Example: octave 5 with source pitch 9 gives
            /// pitch 69, filled if the range is 48 to 72, while octave 6 gives 81 and stays 0.
            /// </summary>
            internal FreqTable(PatchTypeContentPair patchContentPair) {
                const int minOctave = 2;
                const int maxOctave = 9;

                PatchContent pc = patchContentPair.PatchContent;

                for (int octave = minOctave; octave <= maxOctave; ++octave) {
                    List<int> freqValue = new List<int>(16);
                    for (int i = 0; i < Services.Count; i++) {
                        int sourcePitch = Services.GetSourcePitch(i);
                        if (sourcePitch != -1) {
                            int pitch = octave * 12 + sourcePitch;
                            if (pitch >= pc.MinPitch && pitch <= pc.MaxPitch && pc.HasAdPatch) {
                                int val = this.CalculateTimeCounterValueOfFreqTable(pitch, pc);

                                freqValue.Add(val);
                                continue;
                            }
                        }
                        freqValue.Add(0);
                    }
                    FreqGroup freqGroup = new FreqGroup(freqValue);

                    this.FreqGroups.Add(freqGroup);
                }

            }

            /// <summary>
            /// Leaves FreqGroups empty so that DrumFreqTable can lay out its own groups.
            /// </summary>
            protected FreqTable() {
                
            }

            /// <summary>
            /// Scales SampleRate by the ratio of the two Freq results, which are already rounded to
            /// 0.1 Hz, then computes 1000000 / rate + 0.5 - 1 and truncates. With SampleRate 16000
            /// and pitch equal to BasePitch: 62.5 + 0.5 - 1 = 62. One octave up, the rate is 32000,
            /// giving 31.25 + 0.5 - 1 = 30.75, truncated to 30.
            /// </summary>
            protected int CalculateTimeCounterValueOfFreqTable(int pitch, PatchContent pc) {
                double pitchFreq = this.Freq(pitch);

                double baseFreq = this.Freq(pc.BasePitch);

                double rate = pc.SampleRate * pitchFreq / baseFreq;
                return (int)(1000000 / rate + 0.5 - 1);
            }

            /// <summary>
            /// Value equality: the same reference, or both non-null with equal group counts and
            /// every group equal element by element; null against non-null is unequal.
            /// </summary>
            public static bool operator ==(FreqTable a, FreqTable b) {
                if (object.ReferenceEquals(a, b)) {
                    return true;
                }

                if ((object)a == null || (object)b == null) {
                    return false;
                }

                if (a.FreqGroups.Count != b.FreqGroups.Count) {
                    return false;
                }

                for (int i = 0; i < a.FreqGroups.Count && i < b.FreqGroups.Count; i++) {
                    if (a.FreqGroups[i] != b.FreqGroups[i]) {
                        return false;
                    }
                }

                return true;
            }

            public static bool operator !=(FreqTable a, FreqTable b) {
                return !(a == b);
            }

            public string Name { get; set; }
            internal int Index { get; set; }

            /// <summary>
            /// Column labels, one per Services slot in slot order, each padded to six characters;
            /// slots whose source pitch is -1 get six spaces.
            /// </summary>
            public static IEnumerable<string> FieldNames {
                get {
                    List<string> lit = new List<string>();
                    for (int i = 0; i < Services.Count; i++) {
                        int pitch = Services.GetSourcePitch(i);
                        lit.Add(pitch == -1 ? string.Format("{0,-6}", string.Empty) : string.Format("{0,-6}", Services.GetPitchText(pitch)));
                    }

                    return lit;
                }
            }

			/// <summary>
			/// Pitches on the same scale step as 69 are 440 Hz times a power of two: 57 gives (57 -
			/// 69) / 12 = -1, so 220. Other pitches recurse on the step-9 pitch and scale by the
			/// twelfth root of two per semitone: 60 has p = -9, recurses on 69 and gives 440 *
			/// 2^(-9/12) ≈ 261.63, shown as 261.6. Every level rounds to one decimal.
			/// </summary>
			public double Freq(int pitch) {
                if (this.PitchOnScale(pitch) == this.PitchOnScale(middlePitch)) {
                    int n = (pitch - middlePitch) / this.NoteCountPerScale;
                    return Math.Round(middlePitchFreq * Math.Pow(2, n), 1);
                }

                int p = this.PitchOnScale(pitch) - this.PitchOnScale(middlePitch);
                return Math.Round(this.Freq(pitch - p) * Math.Pow(this.CommonRatio, p), 1);
            }

            private double CommonRatio {
                get {
                    return Math.Pow(2, 1.0 / this.NoteCountPerScale);
                }
            }

            private int PitchOnScale(int pitch) {
                return pitch % this.NoteCountPerScale;
            }

            private int NoteCountPerScale {
                get {
                    return 12;
                }
            }

            /// <summary>
            /// True when every value in every group is 0, and also when there are no groups; a
            /// regular table built from a patch without an AD patch is always empty.
            /// </summary>
            public bool IsEmpty {
                get {
                    foreach (var freqGroup in this.FreqGroups) {
                        foreach (int value in freqGroup) {
                            if (value != 0) { return false; }
                        }
                    }

                    return true;
                }
            }

            public void Accept(InstrumentTableVisitor visitor) {
                visitor.VisitFreqTable(this);
            }

            public class FreqGroupCollection : IEnumerable<FreqGroup>
            {
                /// <summary>
                /// The capacity of 8 matches the eight groups both table kinds build.
                /// </summary>
                readonly List<FreqGroup> freqGroups = new List<FreqGroup> (8);

                internal FreqGroupCollection(IEnumerable<FreqGroup> freqGroupCollection) {
                    this.freqGroups.AddRange(freqGroupCollection);
                }
                internal FreqGroupCollection() {
                }

                public FreqGroup this[int index] { get { return this.freqGroups[index]; } }

                public int Count { get { return this.freqGroups.Count; } }

                public IEnumerator<FreqGroup> GetEnumerator() {
                    return this.freqGroups.GetEnumerator();
                }

                internal void Add(FreqGroup freqGroup) {
                    this.freqGroups.Add(freqGroup);
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                    return this.GetEnumerator();
                }
            }

            // This class holds all the information of a group in the frequency table.
            internal class FreqGroup : IEnumerable<int>
            {
                /// <summary>
                /// One value per Services slot; the indexer's internal setter lets DrumFreqTable
                /// write single slots.
                /// </summary>
                readonly List<int> values = new List<int> (16);

                // Create a new FreqGroup class based on a set of values
                internal FreqGroup(IEnumerable<int> valueCollection) {
                    this.values.AddRange(valueCollection);
                }

                public IEnumerator<int> GetEnumerator() {
                    return this.values.GetEnumerator();
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                    return this.GetEnumerator();
                }

                public int this[int index] { get { return this.values[index]; } internal set { this.values[index] = value; } }

                public int Count { get { return this.values.Count; } }

                /// <summary>
                /// Element-wise comparison: a different count or any differing value makes two
                /// groups unequal.
                /// </summary>
                public static bool operator ==(FreqGroup a, FreqGroup b) {
                    if (a.Count != b.Count) {
                        return false;
                    }

                    for (int i = 0; i < a.Count && i < b.Count; ++i) {
                        if (a[i] != b[i]) {
                            return false;
                        }
                    }

                    return true;
                }

                /// <summary>
                /// Runs the same loop as == with the outcomes swapped.
                /// </summary>
                public static bool operator !=(FreqGroup a, FreqGroup b) {
                    if (a.Count != b.Count) {
                        return true;
                    }

                    for (int i = 0; i < a.Count && i < b.Count; ++i) {
                        if (a[i] != b[i]) {
                            return true;
                        }
                    }

                    return false;
                }

                /// <summary>
                /// Each value is followed by a space, so [3, 0, 7] becomes "3 0 7 " with a trailing
                /// space.
                /// </summary>
                public override string ToString() {
					return this.values.Aggregate(string.Empty, (current, v) => current + v.ToString() + " ");
                }
            }
        }

        // This class represents the frequency table used for percussion instruments.
        public class DrumFreqTable : FreqTable {
            /// <summary>
            /// Pre-sizes eight groups of Services.Count zeros, so SetValue can assign single slots
            /// without growing any list.
            /// </summary>
            internal DrumFreqTable()
            {
                //创建8组FreqGroup
                for (int i = 0; i < 8; i++) {
                    List<int> ints = new List<int>(new int[Services.Count]);
                    this.FreqGroups.Add(new FreqGroup(ints));
                }
            }

            /// <summary>
            /// Stores one counter value computed at the patch's own BasePitch, so the frequency
            /// ratio is 1 and only SampleRate matters: 16000 gives 62. The value goes in row
            /// BasePitch / 12 at the column Services.GetMappingPitch returns; BasePitch 38 lands in
            /// row 3. A later patch that maps to the same row and column overwrites it, and a base
            /// pitch of 96 or more selects a row past the eighth, so the list indexer throws.
            /// </summary>
            internal void SetValue(PatchTypeContentPair patchContentPair) {
                PatchContent pc = patchContentPair.PatchContent;

                int pitch = pc.BasePitch;
                int val = this.CalculateTimeCounterValueOfFreqTable(pitch, pc);
                int octave = pitch / 12;
                int at = Services.GetMappingPitch(pitch);
                this.FreqGroups[octave][at] = val;
            }

            /// <summary>
            /// Zeroes every slot in place, keeping the eight groups and their sizes.
            /// </summary>
            public void Clear() {
                foreach (var groups in this.FreqGroups) {
                    for (int i = 0; i < groups.Count; ++i) {
                        groups[i] = 0;
                    }
                }
            }
        }

        // This class represents a table that is exported to a file holding instrument information.
        public abstract class IncludeFileTable {

            /// <summary>
            /// Source content that subclasses read when exporting.
            /// </summary>
            protected PatchTypeContentPair patchContentPair;
            protected IncludeFileTable(PatchTypeContentPair patchContentPair) {
                this.patchContentPair = patchContentPair;
                // The name is captured once here and cannot change afterwards.
                this.Name = patchContentPair.PatchContent.Name;
            }

            public PatchTypeContentPair PatchContentPair {
                get { return this.patchContentPair;  }
            }

            /// <summary>
            /// Set by the owning collection's Add to the table's position.
            /// </summary>
            public int Index { get; internal set; }
            public string Name { get; }

            public abstract void Export(IOutputStreamProvider outputStreamProvider, string fileName);
            public abstract void Accept(InstrumentTableVisitor visitor);
        }

        // This class represents the tail table file.
        public class TailTable : IncludeFileTable {
            readonly InstrumentTable _table;
            internal TailTable(PatchTypeContentPair patchContentPair, InstrumentTable table) : base(patchContentPair) {
                _table = table;
            }

            // 它的功能是将音色中某个PatchContent对应的SRPatch输出至outputStreamProvider中，文件名对应fileName
            public override void Export(IOutputStreamProvider outputStreamProvider, string fileName) {
                PatchContent patch = this.patchContentPair.PatchContent;

                // Content without an SR patch returns before anything is encoded.
                if (!patch.HasSrPatch) {
                    return;
                }

				WaveFormat format = new WaveFormat(patch.SampleRate, patch.BitPerSample, 1);
                // The buffer holds the whole SR patch, sized by its Length.
                int len = patch.SrPatch.Length;
                byte[] data = new byte[len];
                patch.SrPatch.Read(data, 0, len);

                // Encodes in SR mode under fileName; an encoder failure surfaces as
                // WaveEncoderException.
                this._table.WaveFileEncode(ExportWaveFile(format, data), new ChangeNameOutputStreamProvider(fileName, outputStreamProvider), ADSRMode.SR, 0);
            }

            public override void Accept(InstrumentTableVisitor visitor) {
                visitor.VisitTailTable(this);
            }
        }

        // 该类表示head表类
        public class HeadTable : IncludeFileTable {
            readonly InstrumentTable _table;
            internal HeadTable(PatchTypeContentPair patchContentPair, InstrumentTable table) : base(patchContentPair) {
                _table = table;
            }

            // 它的功能是将音色中某个PatchContent对应的ADPatch输出。如果具有ADPatch和SRPatch，切换为ADSR格式
            // 具有ADPatch而不具备SRPatch，则切换为AD格式
            // 不具备ADPatch仅具备SRPatch的情况，应交由Tail表处理
            public override void Export(IOutputStreamProvider outputStreamProvider, string fileName) {
				PatchContent patch = this.patchContentPair.PatchContent;

                if (!patch.HasAdPatch) {
                    return;
                }

                //wave 格式信息
                WaveFormat format = new WaveFormat(patch.SampleRate, patch.BitPerSample, 1);
                
                int len = patch.AdPatch.Length;
                byte[] data = new byte[len];
                patch.AdPatch.Read(data, 0, len);

                ADSRMode adsrMode = patch.HasSrPatch ? ADSRMode.ADSR : ADSRMode.AD;

                this._table.WaveFileEncode(ExportWaveFile(format, data), new ChangeNameOutputStreamProvider(fileName, outputStreamProvider), adsrMode, patch.AdPatch.Factor);
            }

            public override void Accept(InstrumentTableVisitor visitor) {
                visitor.VisitHeadTable(this);
            }
        }

        // This class represents the envelope table.
        public class EnvTable : IncludeFileTable {
			internal EnvTable(PatchTypeContentPair patchContentPair) : base(patchContentPair) {
			}

			public override void Accept(InstrumentTableVisitor visitor) {
                visitor.VisitEnvTable(this);
            }

            /// <summary>
            /// Writes the envelope list as lines beginning with dw and a tab, up to 16 values per
            /// line. Each value is 0x plus at least three upper-case hex digits and a space, joined
            /// with commas. Envelopes [0x10, 0x20] give "dw\t0x010 ,0x320 ", and 17 values give a
            /// line of 16 plus a line of one. An empty list opens the file but writes nothing.
            /// </summary>
            public override void Export(IOutputStreamProvider outputStreamProvider, string fileName) {

                List<int> envValues = this.patchContentPair.PatchContent.Envelopes;

                // Disposing the writer also closes the stream returned by Open.
                using (StreamWriter sw = new StreamWriter(outputStreamProvider.Open(fileName))) {

                    int index = 0;
                    while (index < envValues.Count) {
                        List<string> lineString = new List<string>();
                        for (int i = 0; i < 16 && index < envValues.Count; ++i, ++index) {
							// Only the very last value of the whole list, not of each line, gets
							// 0x300 OR'd in; X3 sets a minimum width, so values above 0xFFF print
							// more digits.
							lineString.Add(index + 1 == envValues.Count ? $"0x{(envValues[index] | 0x300):X3} "
                                : $"0x{envValues[index]:X3} ");
                        }

                        sw.WriteLine("dw\t" + string.Join(",", lineString));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mutable holder for a patch's base, lowest and highest pitch, copied from PatchContent by
    /// PatchTable.
    /// </summary>
    internal class PitchRange {
        public PitchRange(int basePitch, int minPitch, int maxPitch) {
            this.BasePitch = basePitch;
            this.MinPitch = minPitch;
            this.MaxPitch = maxPitch;
        }

        public int MinPitch { get; set; }
        public int MaxPitch { get; set; }
        public int BasePitch { get; set; }
    }

    /// <summary>
    /// Pairs content with its instrument's percussion flag; the flag comes from the patch, so every
    /// sub-patch of a non-percussion instrument carries false.
    /// </summary>
    internal class PatchTypeContentPair {
        public bool IsPercussion;
        public PatchContent PatchContent;

        public PatchTypeContentPair(bool isPercussion, PatchContent patchContent) {
            this.IsPercussion = isPercussion;
            this.PatchContent = patchContent;
        }
    }

    /// <summary>
    /// Thrown by WaveFileEncode when the encoder reports a non-OK code, carrying the output's base
    /// name and the encoder message.
    /// </summary>
    internal class WaveEncoderException : Exception {
        public WaveEncoderException() {
        }

        public WaveEncoderException(string message) : base(message) {
        }

        public WaveEncoderException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
