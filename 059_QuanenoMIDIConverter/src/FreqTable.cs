/*
 * Builds a per-patch table of timer values for pitches 24 through 119, grouped as eight octave
 * rows of twelve semitones, and hands it to an instrument-table visitor. The public constructor
 * fills the rows once from a patch. Each cell is zero when the pitch lies outside the patch's
 * widened range or the patch has no AD patch; otherwise PhValueCalculator computes it from
 * chip-specific rate, count and clock values. Tables compare by cell values alone, and IsEmpty
 * reports whether every cell is zero. Outside this assembly the nested group and collection types
 * can only be read.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter
{
    internal class FreqTable
    {
        /// <summary>
        /// Position of this table in the output, which the visitor uses to build its label name. It
        /// stays zero until set through Index.
        /// </summary>
        private int _index;
        private readonly FreqGroupCollection _freqGroups = new FreqGroupCollection();

        /// <summary>
        /// Leaves the table with no groups, so IsEmpty is true until a derived type fills it.
        /// </summary>
        protected FreqTable()
        { }

        public FreqTable(PatchTypeContentPair patchContentPair)
        {
            CreateFreqTable(patchContentPair);
        }

        private void CreateFreqTable(PatchTypeContentPair patchContentPair)
        {
            var minPitch = Constants.NY7MinPitch;
            var maxPitch = Constants.NY7MaxPitch;

            // The allowed range is widened on both sides by the larger of the pitch-bend and
            // vibrato spans. Notes bent or modulated past the patch edges therefore still get a
            // value.
            int pitchOffset = Math.Max(ConversionSettings.PitchBendSemitone, ConversionSettings.VibratoSemitone);
            PatchContent patchContent = patchContentPair.PatchContent;

            // Each octave adds one group of twelve cells, so the table always holds eight groups
            // after this loop.
            for (int octave = 1; octave <= 8; octave++)
            {
                var freqGroup = new List<int>(12);
                for (int step = 0; step < 12; step++)
                {
                    // Octave 1 step 0 gives pitch 24, and octave 8 step 11 gives 9 * 12 + 11 =
                    // 119, so the table covers 96 consecutive pitches.
                    int pitch = (octave + 1) * 12 + step;
                    // basePitch and endPitch depend only on the patch, not on the step; they clamp
                    // the widened range to the VALRATRA limits, e.g. MinPitch 48 with offset 2 gives 46
                    // unless 46 is at or below the VALRATRA minimum.
                    int basePitch = patchContent.MinPitch - pitchOffset <= minPitch
                                        ? minPitch
                                        : patchContent.MinPitch - pitchOffset;
                    int endPitch = patchContent.MaxPitch + pitchOffset >= maxPitch
                                       ? maxPitch
                                       : patchContent.MaxPitch + pitchOffset;
                    // Out-of-range pitches get a zero cell instead of being skipped. This keeps
                    // every group at twelve entries, so positions keep matching steps.
                    if (pitch < basePitch || pitch > endPitch)
                    {
                        freqGroup.Add(0);
                        continue;
                    }
                    // Without an AD patch every cell is zero, which makes IsEmpty true for this
                    // table.
                    if (!patchContent.HasAdPatch)
                    {
                        freqGroup.Add(0);
                        continue;

                    }

                    int phValue = CalculateTimeCounterValueOfFreqTable(pitch, patchContent);
                    freqGroup.Add(phValue);
                }
                var group = new FreqGroup(freqGroup);
                _freqGroups.Add(group);
            }
        }

        /// <summary>
        /// Uses the chip's resample rate when the patch reports one (anything but -1) and otherwise
        /// the patch's own sample rate. It then passes the pitch, the patch's base pitch and the
        /// chip values to PhValueCalculator.
        /// </summary>
        protected int CalculateTimeCounterValueOfFreqTable(int pitch, PatchContent pc)
        {
            var basePitch = pc.BasePitch;
            int sampleRate;
            int sampleCount, clk;
            bool isRs;
            // Any chip series other than NY6 takes the second branch.
            if (ConversionSettings.ChipSeries == ChipSeriesEnum.NY6)
            {
                sampleRate = pc.GetNY6ResampleRate() != -1
                                 ? pc.GetNY6ResampleRate()
                                 : pc.SampleRate;
                sampleCount = 2;
                clk = 2000000;
                isRs = false;
            }
            else
            {
                sampleRate = pc.GetNY7ResampleRate() != -1
                                 ? pc.GetNY7ResampleRate()
                                 : pc.SampleRate;
                // On VALRATRA the sample count comes from the configured channel count, while NY6
                // always uses 2 with a 2 MHz clock against VALRATRA's 4 MHz.
                sampleCount = ConversionSettings.NY7ChannelCount;
                clk = 4000000;
                isRs = true;
            }

            int ph = PhValueCalculator.CalculatePhValue(pitch, basePitch, sampleRate, sampleCount, clk, isRs);
            return ph;
        }

        /// <summary>
        /// Two tables are equal when they have the same number of groups and each pair of groups
        /// holds the same values. Name and Index are not compared.
        /// </summary>
        public static bool operator ==(FreqTable a, FreqTable b)
        {
            if (ReferenceEquals(a, b))
                return true;
            // Casting to object avoids calling this operator again while testing for null.
            if ((object)a == null || (object)b == null)
                return false;

            if (a.FreqGroups.Count != b.FreqGroups.Count)
            {
                return false;
            }
            for (int i = 0; i < a.FreqGroups.Count && i < b.FreqGroups.Count; i++)
            {
                // Uses FreqGroup's != operator, which compares counts and then each value in
                // order.
                if (a.FreqGroups[i] != b.FreqGroups[i])
                {
                    return false;
                }
            }
            return true;
        }

        public static bool operator !=(FreqTable a, FreqTable b)
        {
            return !(a == b);
        }

        #region Properties

        public string Name
        {
            get; 
            set;
        }

        /// <summary>
        /// Yields one entry per PitchConvertTable slot, each left-aligned to six characters. Slots
        /// 0, 4 and 8 have no source pitch and yield six spaces, so the list reads blank, C, Db, D,
        /// blank, Eb, E, F, blank, F#, G, G#.
        /// </summary>
        public static IEnumerable<string> FieldNames
        {
            get
            {
                var ret = new List<string>();
                for (int i = 0; i < PitchConvertTable.Count; i++)
                {
                    int pitch = PitchConvertTable.GetSourcePitch(i);
                    if (pitch != -1)
                    {
                        ret.Add(string.Format("{0,-6}", PitchConvertTable.GetPitchText(pitch)));
                    }
                    else
                    {
                        ret.Add(string.Format("{0,-6}", string.Empty));
                    }
                }

                return ret;
            }
        }

        public FreqGroupCollection FreqGroups
        {
            get
            {
                return _freqGroups;
            }
        }

        /// <summary>
        /// True when no cell of any group is non-zero, which includes a table with no groups at
        /// all.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                foreach (FreqGroup freqGroup in FreqGroups)
                {
                    foreach (int value in freqGroup)
                    {
                        if (value != 0)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
        #endregion

        #region public
        /// <summary>
        /// Double-dispatch entry reached from the visitor's loop over frequency tables.
        /// </summary>
        public void Accept(IInstrumentTableVisitor visitor)
        {
            visitor.VisitFreqTable(this);
        }
        #endregion

        internal int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// Ordered list of octave groups. Outside code can read and enumerate it, but only this
        /// assembly can add groups.
        /// </summary>
        public class FreqGroupCollection : IEnumerable<FreqGroup>
        {
            private List<FreqGroup> freqGroups = new List<FreqGroup>(8);
            /// <summary>
            /// Copies the given groups in order. The list starts with room for eight, one group per
            /// octave.
            /// </summary>
            internal FreqGroupCollection(IEnumerable<FreqGroup> freqGroupCollection)
            {
                freqGroups.AddRange(freqGroupCollection);
            }
            internal FreqGroupCollection()
            { }

            public FreqGroup this[int index]
            {
                get { return freqGroups[index]; }
            }

            public int Count
            {
                get
                {
                    return freqGroups.Count;
                }
            }

            #region IEnumerable<FreqGroup> Members

            public IEnumerator<FreqGroup> GetEnumerator()
            {
                return freqGroups.GetEnumerator();
            }

            #endregion

            internal void Add(FreqGroup freqGroup)
            {
                 freqGroups.Add(freqGroup);
            }

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion
        }

        /// <summary>
        /// One octave row of timer values, indexed by step 0 to 11 when FreqTable builds it. The
        /// setter is internal, so callers outside the assembly cannot change a cell.
        /// </summary>
        public class FreqGroup : IEnumerable<int>
        {
            private List<int> values = new List<int>(12);

            internal FreqGroup(IEnumerable<int> valueCollection)
            {
                values.AddRange(valueCollection);
            }

            #region IEnumerable<int> Members

            public IEnumerator<int> GetEnumerator()
            {
                return values.GetEnumerator();
            }
            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
            #endregion

            public int this[int index]
            {
                get { return values[index]; }
                internal set { values[index] = value; }
            }

            public int Count { get { return values.Count; } }

            /// <summary>
            /// Equal when the counts match and each value matches at the same index. The !=
            /// operator repeats the same test inverted rather than calling this one.
            /// </summary>
            public static bool operator ==(FreqGroup a, FreqGroup b)
            {
                if (a.Count != b.Count)
                {
                    return false;
                }
                for (int i = 0; i < a.Count && i < b.Count; i++)
                {
                    if (a[i] != b[i])
                    {
                        return false;
                    }
                }
                return true;
            }

            public static bool operator !=(FreqGroup a, FreqGroup b)
            {
                if (a.Count != b.Count)
                {
                    return true;
                }
                for (int i = 0; i < a.Count && i < b.Count; i++)
                {
                    if (a[i] != b[i])
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Each value is followed by one space, so a group holding 0 and 5 prints as "0 5 "
            /// with a trailing space. An empty group prints as an empty string.
            /// </summary>
            public override string ToString()
            {
                var result = string.Empty;

                foreach(var v in values)
                {
                    result += v.ToString() + " ";
                }

                return result;
            }
        }
    }
}
