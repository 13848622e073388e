/*
 * Holds the serialized project settings for NY8 parts and the LVR lookup tables used by
 * NY8ConfigBlockConverter. Each absLvrList is a dictionary keyed by IRC frequency, then
 * instruction clock, then LVR voltage, and yields a byte. Lookups fall back to the subclass's
 * DefaultLvr when any of the three levels is missing. GetLvrVoltageValue maps a voltage to its
 * byte and GetLvrVoltageType maps a byte back to a voltage, so the two invert each other only
 * where a byte appears once per table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Quaneno.Core
{
    /// <summary>
    /// DataContractSerializer writes only members marked DataMember, so ExternalOscillatorClock and
    /// SpecialVHRCFreq are never saved. It also skips constructors, so these initializer defaults
    /// apply to instances made with new, not to members missing from a loaded file.
    /// </summary>
    [DataContract]
    public class NY8ConfigBlockConvertConfig : IConfigData
    {
        [DataMember]
        public int ConfigVersion { get; set; } = 3;    // 專案設定檔的版本號
        [DataMember]
        public List<Tuple<MaskRomId, MaskRomId>> CompatibleBodyHistory { get; set; } = new List<Tuple<MaskRomId, MaskRomId>>();
        [DataMember]
        public PackageType PackageType { get; set; } = PackageType.SOP20;
        [DataMember]
        public bool UseTMxHRC { get; set; } = true;
        public IrcFreq ExternalOscillatorClock { get; set; }
        public bool SpecialVHRCFreq { get; set; }
    }
    /// <summary>
    /// NY8
    /// </summary>
    partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        private partial class NY8TM53DLvrList : absLvrList
        {
            /// <summary>
            /// Tables must be filled in the order FREQ_20, FREQ_16, FREQ_8, FREQ_4, because later
            /// entries read earlier ones through the indexer. Reordering them would throw
            /// KeyNotFoundException.
            /// </summary>
            internal NY8TM53DLvrList()
            {
                // FREQ_20 with Clock2 lists only V36 to V30, so any other voltage at that setting
                // falls back to DefaultLvr in GetLvrVoltageValue.
                this[IrcFreq.FREQ_20] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    {
                        InstructionClockSelection.Clock2,
                        new Dictionary<LvrVoltage, byte>
                        {
                            {LvrVoltage.V36, 209},
                            {LvrVoltage.V33, 212},
                            {LvrVoltage.V30, 202}
                        }
                    },
                    {
                        InstructionClockSelection.Clock4,
                        new Dictionary<LvrVoltage, byte>
                        {
                            {LvrVoltage.V36, 209},
                            {LvrVoltage.V33, 212},
                            {LvrVoltage.V30, 202},
                            {LvrVoltage.V27, 158},
                            {LvrVoltage.V24, 205},
                            {LvrVoltage.V22, 206},
                            {LvrVoltage.V20, 235}
                        }
                    }
                };
                this[IrcFreq.FREQ_16] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    {
                        InstructionClockSelection.Clock2,
                        new Dictionary<LvrVoltage, byte>
                        {
                            {LvrVoltage.V36, 209},
                            {LvrVoltage.V33, 212},
                            {LvrVoltage.V30, 202},
                            {LvrVoltage.V27, 158}
                        }
                    },
                    {
                        InstructionClockSelection.Clock4,
                        new Dictionary<LvrVoltage, byte>
                        {
                            {LvrVoltage.V36, 209},
                            {LvrVoltage.V33, 212},
                            {LvrVoltage.V30, 202},
                            {LvrVoltage.V27, 158},
                            {LvrVoltage.V24, 205},
                            {LvrVoltage.V22, 206},
                            {LvrVoltage.V20, 235}
                        }
                    }
                };
                this[IrcFreq.FREQ_8] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    {InstructionClockSelection.Clock2, this[IrcFreq.FREQ_16][InstructionClockSelection.Clock4]},
                    {
                        InstructionClockSelection.Clock4,
                        new Dictionary<LvrVoltage, byte>
                        {
                            {LvrVoltage.V36, 209},
                            {LvrVoltage.V33, 212},
                            {LvrVoltage.V30, 202},
                            {LvrVoltage.V27, 158},
                            {LvrVoltage.V24, 205},
                            {LvrVoltage.V22, 206},
                            {LvrVoltage.V20, 235},
                            {LvrVoltage.V18, 241},
                            {LvrVoltage.V16, 246}
                        }
                    }
                };
                // Both clock selections share the FREQ_8 Clock4 instance, so one dictionary backs
                // three frequency and clock pairs.
                this[IrcFreq.FREQ_4] = new Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>
                {
                    {InstructionClockSelection.Clock2, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]},
                    {InstructionClockSelection.Clock4, this[IrcFreq.FREQ_8][InstructionClockSelection.Clock4]}
                };
            }
        }
        private class NY8BF2481LvrList : absLvrList
        {
            /// <summary>
            /// A new dictionary is built on every read, so callers cannot alter the fallback for
            /// later lookups, but each fallback lookup allocates one.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                get
                {
                    return new Dictionary<LvrVoltage, byte>
                    {
                        {LvrVoltage.V36, 33},
                        {LvrVoltage.V33, 50},
                        {LvrVoltage.V30, 54},
                        {LvrVoltage.V27, 57},
                        {LvrVoltage.V24, 59},
                        {LvrVoltage.V22, 75},
                        {LvrVoltage.V20, 77},
                        {LvrVoltage.V18, 78},
                        {LvrVoltage.V16, 79}
                    };
                }
            }
        }
        ///<summary>
        /// LVR list abstract class
        ///</summary>
        private abstract class absLvrList : Dictionary<IrcFreq, Dictionary<InstructionClockSelection, Dictionary<LvrVoltage, byte>>>
        {
            protected abstract Dictionary<LvrVoltage, byte> DefaultLvr { get; }

            /// <param name="freq">IRC Frequency</param>
            /// <param name="instructionClock">System clock source selection</param>
            /// <returns> LVR Value </returns>
            internal byte GetLvrVoltageValue(LvrVoltage voltage, IrcFreq freq, InstructionClockSelection instructionClock)
            {
                // Each level is checked before indexing. For example, FREQ_20, Clock2, V27 misses
                // the inner table and returns DefaultLvr[V27]. A voltage absent from DefaultLvr as
                // well throws KeyNotFoundException.
                if (ContainsKey(freq) && this[freq].ContainsKey(instructionClock) && this[freq][instructionClock].ContainsKey(voltage))
                    return this[freq][instructionClock][voltage];
                else
                    return DefaultLvr[voltage];
            }

            /// <param name="value">LVR Value</param>
            /// <param name="freq">IRC Frequency</param>
            /// <param name="instructionClock">System clock source selection</param>
            /// <returns> LVR Voltage type </returns>
            internal LvrVoltage GetLvrVoltageType(byte value, IrcFreq freq, InstructionClockSelection instructionClock)
            {
                // The inner table is scanned for the first entry whose byte equals value, in
                // dictionary enumeration order. A match there wins over DefaultLvr, and a missing
                // frequency or clock goes straight to the fallback.
                if (ContainsKey(freq) && this[freq].ContainsKey(instructionClock))
                    foreach (var item in this[freq][instructionClock].Where(lvrValue => lvrValue.Value == value))
                    {
                        return item.Key;
                    }
                // If DefaultLvr has no match either, FirstOrDefault returns default(LvrVoltage),
                // the enum's zero value, instead of throwing.
                return DefaultLvr.Where(lvrValue => lvrValue.Value == value).Select(lvrValue => lvrValue.Key).FirstOrDefault();
            }
        }
    }
}
