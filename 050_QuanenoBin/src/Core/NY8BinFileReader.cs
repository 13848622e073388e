/*
 * Reads NY8-series bin files on top of MicronsWordBinFileReader and fits the decoded option set to
 * the specific chip. AnalysisOption and AnalysisPinsOption pass the base parser just the last
 * sixteen data words. SpecialOptionSetting then does four things: it adds assembler tool details,
 * picks an LVR voltage table from the chip id, config version and clock settings, replaces the
 * start-up time register for older A056A configurations, and removes options or pin functions a
 * chip lacks before giving each pin an IO mode. The nested absLvrList types hold the per-chip
 * tables. Each table maps an LVR field value to a voltage for an oscillator and instruction clock
 * pair.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Configure.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using Quaneno.Bin.Map;
using Quaneno.Bin.Utils;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Adds no fields of its own. Every property getter in this class builds a new object on each
    /// access, so repeated reads never share an instance.
    /// </summary>
    internal class NY8BinFileReader : MicronsWordBinFileReader
    {
        #region Looking-up Dictionary
        /// <summary>
        /// Oscillator frequency vs. LVR of NY8_A051A
        /// </summary>
        private class NY8A051ALvrList : absLvrList
        {
            /// <summary>
            /// Fallback table used when the config version is 0 or no clock-specific table matches.
            /// A new dictionary is built on every read, unlike the clock tables, which are shared
            /// between entries.
            /// </summary>
            protected override Dictionary<int, VoltageType> DefaultLvr
            {
                get
                {
                    return new Dictionary<int, VoltageType>{
                            {0xfe,VoltageType.V16},
                            {0xe6,Quaneno.Bin.Core.Options.VoltageType.V18}, 
                            {0x46,Quaneno.Bin.Core.Options.VoltageType.V20}, 
                            {0x41,Quaneno.Bin.Core.Options.VoltageType.V22}, 
                            {0x22,Quaneno.Bin.Core.Options.VoltageType.V24}, 
                            {0x20,Quaneno.Bin.Core.Options.VoltageType.V27}, 
                            {0x6,Quaneno.Bin.Core.Options.VoltageType.V30}, 
                            {0x3,Quaneno.Bin.Core.Options.VoltageType.V33}, 
                            {0x2,Quaneno.Bin.Core.Options.VoltageType.V36}, 
                            {0x1,Quaneno.Bin.Core.Options.VoltageType.V42}
                    };
                }
            }
            /// <summary>
            /// Fills the oscillator, then instruction clock, then table map. Order matters: later
            /// entries read dictionaries stored by earlier ones. M20 and M16 must be set before
            /// M12, M10 and M8, and M8 before M6 and M4. Moving one of those reads above its source
            /// would throw KeyNotFoundException from the inherited Dictionary indexer.
            /// </summary>
            internal NY8A051ALvrList()
            {
                // At 20 MHz the T2 table has just two entries, V42 and V36, while T4 reaches down
                // to V22.
                this[OscillatorClockType.M20] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,new Dictionary<int,VoltageType>{
                        {0x3,Quaneno.Bin.Core.Options.VoltageType.V42},  
                        {0x6,Quaneno.Bin.Core.Options.VoltageType.V36}
                    }},
                    {InstructionClockType.T4,new Dictionary<int,VoltageType>{
                        {0x2,Quaneno.Bin.Core.Options.VoltageType.V42}, 
	                    {0x3,Quaneno.Bin.Core.Options.VoltageType.V36}, 
	                    {0x6,Quaneno.Bin.Core.Options.VoltageType.V33}, 
	                    {0x20,Quaneno.Bin.Core.Options.VoltageType.V30}, 
	                    {0x22,Quaneno.Bin.Core.Options.VoltageType.V27}, 
	                    {0x41,Quaneno.Bin.Core.Options.VoltageType.V24}, 
	                    {0x46,Quaneno.Bin.Core.Options.VoltageType.V22}
                    }}
                };

                // The M16 T4 table goes one step lower than M20 T4, adding 0xe1 for V20.
                this[OscillatorClockType.M16] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,new Dictionary<int,VoltageType>{
                        {0x2,Quaneno.Bin.Core.Options.VoltageType.V42}, 
	                    {0x6,Quaneno.Bin.Core.Options.VoltageType.V36}, 
	                    {0x20,Quaneno.Bin.Core.Options.VoltageType.V33}, 
	                    {0x21,Quaneno.Bin.Core.Options.VoltageType.V30}
                    }},
                    {InstructionClockType.T4,new Dictionary<int,VoltageType>{
                        {0x2,Quaneno.Bin.Core.Options.VoltageType.V42}, 
	                    {0x3,Quaneno.Bin.Core.Options.VoltageType.V36}, 
	                    {0x6,Quaneno.Bin.Core.Options.VoltageType.V33}, 
	                    {0x20,Quaneno.Bin.Core.Options.VoltageType.V30}, 
	                    {0x22,Quaneno.Bin.Core.Options.VoltageType.V27}, 
	                    {0x41,Quaneno.Bin.Core.Options.VoltageType.V24}, 
	                    {0x46,Quaneno.Bin.Core.Options.VoltageType.V22}, 
	                    {0xe1,Quaneno.Bin.Core.Options.VoltageType.V20}
                    }}
                };

                // M12 T2 stores the M20 T4 dictionary itself, not a copy, so a change through
                // either key shows up in both.
                this[OscillatorClockType.M12] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,this[OscillatorClockType.M20][InstructionClockType.T4]},
                    {InstructionClockType.T4,new Dictionary<int,VoltageType>{
                        {0x2,Quaneno.Bin.Core.Options.VoltageType.V42}, 
	                    {0x3,Quaneno.Bin.Core.Options.VoltageType.V36}, 
	                    {0x6,Quaneno.Bin.Core.Options.VoltageType.V33}, 
	                    {0x20,Quaneno.Bin.Core.Options.VoltageType.V30}, 
	                    {0x21,Quaneno.Bin.Core.Options.VoltageType.V27}, 
	                    {0x41,Quaneno.Bin.Core.Options.VoltageType.V24}, 
	                    {0x60,Quaneno.Bin.Core.Options.VoltageType.V22}, 
	                    {0xe1,Quaneno.Bin.Core.Options.VoltageType.V20}
                    }}
                };

                // M10 T2 also points at the M20 T4 dictionary, which is now shared by three
                // entries.
                this[OscillatorClockType.M10] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,this[OscillatorClockType.M20][InstructionClockType.T4]},
                    {InstructionClockType.T4,new Dictionary<int,VoltageType>{
                        {0x1,Quaneno.Bin.Core.Options.VoltageType.V42}, 
	                    {0x3,Quaneno.Bin.Core.Options.VoltageType.V36}, 
	                    {0x6,Quaneno.Bin.Core.Options.VoltageType.V33}, 
	                    {0x20,Quaneno.Bin.Core.Options.VoltageType.V30}, 
	                    {0x21,Quaneno.Bin.Core.Options.VoltageType.V27}, 
	                    {0x40,Quaneno.Bin.Core.Options.VoltageType.V24}, 
	                    {0x60,Quaneno.Bin.Core.Options.VoltageType.V22}, 
	                    {0xe1,Quaneno.Bin.Core.Options.VoltageType.V20}
                    }}
                };

                // M8 T2 reuses the M16 T4 dictionary. M8 T4 is one of two A051A clock tables that
                // reach V18 and V16, and M6 and M4 point at it below.
                this[OscillatorClockType.M8] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,this[OscillatorClockType.M16][InstructionClockType.T4]},
                    {InstructionClockType.T4,new Dictionary<int,VoltageType>{
                        {0x1,Quaneno.Bin.Core.Options.VoltageType.V42}, 
	                    {0x3,Quaneno.Bin.Core.Options.VoltageType.V36}, 
	                    {0x6,Quaneno.Bin.Core.Options.VoltageType.V33}, 
	                    {0x20,Quaneno.Bin.Core.Options.VoltageType.V30}, 
	                    {0x21,Quaneno.Bin.Core.Options.VoltageType.V27}, 
	                    {0x23,Quaneno.Bin.Core.Options.VoltageType.V24}, 
	                    {0x60,Quaneno.Bin.Core.Options.VoltageType.V22}, 
	                    {0xe0,Quaneno.Bin.Core.Options.VoltageType.V20}, 
	                    {0xe6,Quaneno.Bin.Core.Options.VoltageType.V18}, 
	                    {0xfe,Quaneno.Bin.Core.Options.VoltageType.V16}
                    }}
                };

                // M6 T2 has its own ten-entry table. M6 T4 is the same object as M8 T4, so an M6
                // T4 lookup and an M8 T4 lookup return identical results.
                this[OscillatorClockType.M6] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,new Dictionary<int,VoltageType>{
                        {0x2,Quaneno.Bin.Core.Options.VoltageType.V42}, 
	                    {0x3,Quaneno.Bin.Core.Options.VoltageType.V36}, 
	                    {0x6,Quaneno.Bin.Core.Options.VoltageType.V33}, 
	                    {0x20,Quaneno.Bin.Core.Options.VoltageType.V30}, 
	                    {0x21,Quaneno.Bin.Core.Options.VoltageType.V27}, 
	                    {0x41,Quaneno.Bin.Core.Options.VoltageType.V24}, 
	                    {0x60,Quaneno.Bin.Core.Options.VoltageType.V22}, 
	                    {0xe6,Quaneno.Bin.Core.Options.VoltageType.V20}, 
	                    {0xe7,Quaneno.Bin.Core.Options.VoltageType.V18}, 
	                    {0xfe,Quaneno.Bin.Core.Options.VoltageType.V16}
                    }},
                    {InstructionClockType.T4,this[OscillatorClockType.M8][InstructionClockType.T4]}
                };

                // At 4 MHz both instruction clocks resolve to the M8 T4 dictionary. That object is
                // now reachable from four keys: M8 T4, M6 T4, M4 T2 and M4 T4.
                this[OscillatorClockType.M4] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,this[OscillatorClockType.M8][InstructionClockType.T4]},
                    {InstructionClockType.T4,this[OscillatorClockType.M8][InstructionClockType.T4]}
                };
            }
        }

        /// <summary>
        /// oscillate frequency vs. LVR of NY8_A053
        /// </summary>
        private class NY8A053ALvrList : absLvrList
        {
            /// <summary>
            /// Fallback for the A053A layout. Its field values differ from the A051A default: 0x0
            /// gives V42 here and has no entry there, while 0xFE gives V16 in both.
            /// </summary>
            protected override Dictionary<int, VoltageType> DefaultLvr
            {
                get
                {
                    return new Dictionary<int,VoltageType>{ 
                    {0x0, VoltageType.V42}, 
    	            {0x2, VoltageType.V36}, 
	                {0x3, VoltageType.V33}, 
	                {0x6, VoltageType.V30}, 
	                {0x7, VoltageType.V27}, 
	                {0x40, VoltageType.V24}, 
	                {0x61, VoltageType.V22}, 
	                {0xE1, VoltageType.V20}, 
	                {0xE7, VoltageType.V18}, 
	                {0xFE, VoltageType.V16}};
                }
            }
            /// <summary>
            /// The same ordering rule as in the A051A constructor applies here. M10, M8, M6 and M4
            /// read entries stored earlier in this constructor.
            /// </summary>
            internal NY8A053ALvrList()
            {
                // As with A051A, the 20 MHz T2 table offers just V42 and V36, here at field values
                // 0x1 and 0x3.
                this[OscillatorClockType.M20] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,new Dictionary<int,VoltageType>{
                        {0x1, VoltageType.V42}, 
	                    {0x3, VoltageType.V36}
                    }},
                    {InstructionClockType.T4,new Dictionary<int,VoltageType>{
                        {0x1, VoltageType.V42}, 
	                    {0x2, VoltageType.V36}, 
	                    {0x3, VoltageType.V33}, 
	                    {0x21, VoltageType.V30}, 
	                    {0x23, VoltageType.V27}, 
	                    {0x61, VoltageType.V24}, 
	                    {0xE0, VoltageType.V22}
                    }}
                };

                // At 16 MHz, T2 has four entries ending at V30 and T4 has eight entries ending at
                // V20.
                this[OscillatorClockType.M16] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,new Dictionary<int,VoltageType>{
                        {0x1, VoltageType.V42}, 
	                    {0x3, VoltageType.V36}, 
	                    {0x6, VoltageType.V33}, 
	                    {0x7, VoltageType.V30}
                    }},
                    {InstructionClockType.T4,new Dictionary<int,VoltageType>{
                        {0x0, VoltageType.V42}, 
	                    {0x2, VoltageType.V36}, 
	                    {0x3, VoltageType.V33}, 
	                    {0x6, VoltageType.V30}, 
	                    {0x23, VoltageType.V27}, 
	                    {0x60, VoltageType.V24}, 
	                    {0xE0, VoltageType.V22}, 
	                    {0xE6, VoltageType.V20}
                    }}
                };

                // Unlike the A051A table, M12 T2 here is its own dictionary rather than a
                // reference to M20 T4.
                this[OscillatorClockType.M12] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,new Dictionary<int,VoltageType>{
                        {0x1, VoltageType.V42}, 
	                    {0x3, VoltageType.V36}, 
	                    {0x20, VoltageType.V33}, 
	                    {0x21, VoltageType.V30}, 
	                    {0x23, VoltageType.V27}, 
	                    {0x61, VoltageType.V24}, 
	                    {0xE0, VoltageType.V22}
                    }},
                    {InstructionClockType.T4,new Dictionary<int,VoltageType>{
                        {0x0, VoltageType.V42}, 
	                    {0x2, VoltageType.V36}, 
	                    {0x3, VoltageType.V33}, 
	                    {0x6, VoltageType.V30}, 
	                    {0x23, VoltageType.V27}, 
	                    {0x41, VoltageType.V24}, 
	                    {0x46, VoltageType.V22}, 
	                    {0xE1, VoltageType.V20}
                    }}
                };

                // M10 T2 shares the M20 T4 dictionary, so both lookups return the same seven-entry
                // table ending at V22.
                this[OscillatorClockType.M10] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,this[OscillatorClockType.M20][InstructionClockType.T4]},
                    {InstructionClockType.T4,new Dictionary<int,VoltageType>{
                        {0x0, VoltageType.V42}, 
	                    {0x2, VoltageType.V36}, 
	                    {0x3, VoltageType.V33}, 
	                    {0x6, VoltageType.V30}, 
	                    {0x7, VoltageType.V27}, 
	                    {0x41, VoltageType.V24}, 
	                    {0x46, VoltageType.V22}, 
	                    {0xE1, VoltageType.V20}
                    }}
                };

                // M8 T2 shares the M16 T4 dictionary. M8 T4 is the full ten-entry table down to
                // V16 and is reused by M6 and M4.
                this[OscillatorClockType.M8] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,this[OscillatorClockType.M16][InstructionClockType.T4]},
                    {InstructionClockType.T4,new Dictionary<int,VoltageType>{
                        {0x0, VoltageType.V42}, 
	                    {0x2, VoltageType.V36}, 
	                    {0x3, VoltageType.V33}, 
	                    {0x6, VoltageType.V30}, 
	                    {0x7, VoltageType.V27}, 
	                    {0x40, VoltageType.V24}, 
	                    {0x61, VoltageType.V22}, 
	                    {0xE1, VoltageType.V20}, 
	                    {0xE7, VoltageType.V18}, 
	                    {0xFE, VoltageType.V16}
                    }}
                };

                // M6 T2 has its own ten-entry table, while M6 T4 points at the M8 T4 dictionary.
                this[OscillatorClockType.M6] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,new Dictionary<int,VoltageType>{
                        {0x0, VoltageType.V42}, 
	                    {0x2, VoltageType.V36}, 
	                    {0x3, VoltageType.V33}, 
	                    {0x6, VoltageType.V30}, 
	                    {0x23, VoltageType.V27}, 
	                    {0x41, VoltageType.V24}, 
	                    {0x46, VoltageType.V22}, 
	                    {0xE1, VoltageType.V20}, 
	                    {0xE7, VoltageType.V18}, 
	                    {0xFE, VoltageType.V16}
                    }},
                    {InstructionClockType.T4,this[OscillatorClockType.M8][InstructionClockType.T4]}
                };

                // Both instruction clocks at 4 MHz return the M8 T4 dictionary object.
                this[OscillatorClockType.M4] = new Dictionary<Quaneno.Bin.Core.Options.InstructionClockType, Dictionary<int, Quaneno.Bin.Core.Options.VoltageType>>{
                    {InstructionClockType.T2,this[OscillatorClockType.M8][InstructionClockType.T4]},
                    {InstructionClockType.T4,this[OscillatorClockType.M8][InstructionClockType.T4]}
                };

            }
        }

        /// <summary>
        /// oscillate frequency vs. LVR of NY8_A056
        /// </summary>
        private class NY8A056ALvrList : absLvrList
        {
            /// <summary>
            /// This class has no constructor that adds clock tables, so the map stays empty.
            /// GetLvrVoltageList therefore returns this default for every version and clock; for
            /// example, field value 0x27 always decodes to V22.
            /// </summary>
            protected override Dictionary<int, VoltageType> DefaultLvr
            {
                get
                {
                    return new Dictionary<int,VoltageType>{ 
                    {0x0, VoltageType.V42}, 
    	            {0x2, VoltageType.V36}, 
	                {0x3, VoltageType.V33}, 
	                {0x6, VoltageType.V30}, 
	                {0x7, VoltageType.V27}, 
	                {0xE, VoltageType.V24}, 
	                {0x27, VoltageType.V22}, 
	                {0x46, VoltageType.V20}, 
	                {0xE6, VoltageType.V18}, 
	                {0xDE, VoltageType.V16}};
                }
            }
        }

        /// <summary>
        /// Base for the per-chip tables. The dictionary is keyed by oscillator clock, then
        /// instruction clock, and each leaf maps an LVR field value to a voltage. Subclasses fill
        /// it in their constructors and supply DefaultLvr.
        /// </summary>
        private abstract class absLvrList : Dictionary<OscillatorClockType, Dictionary<InstructionClockType, Dictionary<int, VoltageType>>>
        {
            /// <summary>
            /// Each subclass supplies the table returned when no clock-specific entry applies.
            /// </summary>
            protected abstract Dictionary<int, VoltageType> DefaultLvr
            {
                get;
            }
            /// <summary>
            /// Chooses the table for one clock pair. Trace for A051A with ver 2, M16 and T2: ver is
            /// not 0 and both keys exist, so the four-entry table from 0x2 to 0x21 is returned.
            /// With M1 instead, the first key check fails and DefaultLvr comes back.
            /// </summary>
            internal Dictionary<int, VoltageType> GetLvrVoltageList(int ver,
                                                                    OscillatorClockType freq,
                                                                    InstructionClockType instructionClock)
            {
                // Version 0 ignores the clock tables entirely. When called through
                // SpecialOptionSetting, ver is at least 1, because that method throws first for
                // values of 0 or below.
                if (ver == 0)
                    return DefaultLvr;

                // Both keys are tested, so an oscillator that is present without the requested
                // instruction clock falls back to the default instead of throwing
                // KeyNotFoundException.
                if (ContainsKey(freq) && this[freq].ContainsKey(instructionClock))
                    return this[freq][instructionClock];

                // Reached for any clock pair missing from this map, which is always the case for
                // the A056A list.
                return DefaultLvr;
            }
        }
        #endregion

        /// <summary>
        /// Opens by file name; all setup is left to the base constructor.
        /// </summary>
        internal NY8BinFileReader(String fileName)
            : base(fileName)
        {
        }
        /// <summary>
        /// Reads from an existing stream; releaseStream is passed to the base unchanged.
        /// </summary>
        internal NY8BinFileReader(Stream stream, bool releaseStream)
            : base(stream, releaseStream)
        {
        }

        /// <summary>
        /// oscillate frequence of NY8
        /// </summary>
        protected override double Frequency
        {
            // Returns the oscillator clock in hertz; for example, M12 gives 12000000. When no
            // OscillatorClock option exists, it returns the same 2 MHz value as M2.
            get
            {
                // Testing the key first keeps the cast below from running against a missing
                // option.
                if (!BaseViewBinFile.Option.ContainsKey(OptionItem.OscillatorClock))
                    return 2000000;

                // Any clock value without its own case also gives the 2 MHz default.
                switch (((Option<OscillatorClockType>)BaseViewBinFile.Option[OptionItem.OscillatorClock]).Value)
                {
                    case OscillatorClockType.M1:
                        return 1000000;

                    case OscillatorClockType.M2:
                        return 2000000;

                    case OscillatorClockType.M4:
                        return 4000000;

                    case OscillatorClockType.M6:
                        return 6000000;

                    case OscillatorClockType.M8: //Restrict from UI setting range
                        return 8000000;

                    case OscillatorClockType.M10:
                        return 10000000;

                    case OscillatorClockType.M12:
                        return 12000000;

                    case OscillatorClockType.M16:
                        return 16000000;

                    case OscillatorClockType.M20:
                        return 20000000;

                    default:
                        return 2000000;
                }
            }
        }

        /// <summary>
        /// to fill each option item of NY8 for Config display.
        /// </summary>
        /// <param name="binaryReader"></param>
        /// <param name="infoChunk"></param>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // The chip id passed in comes from the mask-ROM body looked up by BinFileInfo.Chip.
            // Convert writes the decoded config block into BaseViewBinFile.
            QuanenoRiffNY8ConfigBlockInfo ny8ConfigBlockInfo = new QuanenoRiffNY8ConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id);
            ny8ConfigBlockInfo.Convert(BaseViewBinFile);
        }

        /// <summary>
        /// to convert the assembler information chunk into the NY8 bin file.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // Parses the assembler info chunk from the reader property; the parameter named reader
            // is not used here.
            QuanenoRiffNY8BinFileInfo binFileInfo = new QuanenoRiffNY8BinFileInfo(BinaryReader, infoChunk);
            NY8ViewBinFile ny8Bin;
            // If BinFile can't be fetched as an NY8ViewBinFile, the parsed info is dropped and no
            // error is raised.
            if (BinFiles.TryGetBinFile<NY8ViewBinFile>(BinFile, out ny8Bin))
            {
                ny8Bin.Convert(binFileInfo);
            }
        }

        /// <summary>
        /// Empty override, so speech option chunks add nothing to an NY8 bin file.
        /// </summary>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        /// <summary>
        /// Empty override, so code option chunks add nothing for NY8 either.
        /// </summary>
        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        protected override IBinFile GetBinFile
        {
            // Each read creates a fresh NY8ViewBinFile tied to this reader. A caller that needs
            // one stable instance must keep the returned object.
            get { return new NY8ViewBinFile(this); }
        }

        protected override void AnalysisOption(UInt16[] datas)
        {
            // The base parser sees only the last 16 words, the config area. GetConfig sets the
            // minimum length this needs.
            base.AnalysisOption(GetConfig(datas));
        }

        protected override void AnalysisPinsOption(UInt16[] datas)
        {
            // Pin options are decoded from the same 16-word tail as the general options.
            base.AnalysisPinsOption(GetConfig(datas));
        }

        /// <summary>
        /// for the option of NY8 with limitation.
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // Rejects files whose config version is missing or not positive by throwing
            // BIN_FILE_OLD, before any option is added. Every Configuration_Version cast later in
            // this method relies on this check.
            if(!BaseViewBinFile.Option.ContainsKey(OptionItem.Configuration_Version) ||
                ((Option<int>)BaseViewBinFile.Option[OptionItem.Configuration_Version]).Value <= 0)
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);

            #region N Tools version of otp51
            // Copies used ROM size, tool name and both checksum-support flags from the assembler
            // info. Each flag is also passed as 1 or 0 next to its boolean. BinFile must implement
            // INyasmBinFile, or the cast throws InvalidCastException.
            BaseViewBinFile.Option.Add<long>(OptionItem.UsedRom, ((INyasmBinFile)BinFile).NyasmBinFileInfo.UsedRom,
              ((INyasmBinFile)BinFile).NyasmBinFileInfo.UsedRom, null);
            BaseViewBinFile.Option.Add(OptionItem.ToolName, ((INyasmBinFile)BinFile).NyasmBinFileInfo.ToolName);
            BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum,
                ((INyasmBinFile)BinFile).NyasmBinFileInfo.SupportReadCodeChecksum,
                 ((INyasmBinFile)BinFile).NyasmBinFileInfo.SupportReadCodeChecksum ? 1 : 0);
            BaseViewBinFile.Option.Add(OptionItem.SupportProgramChecksum,
                                  ((INyasmBinFile)BinFile).NyasmBinFileInfo.SupportProgramChecksum,
                                    ((INyasmBinFile)BinFile).NyasmBinFileInfo.SupportProgramChecksum ? 1 : 0);
            #endregion

            #region LVR
            // M6 is the clock used for the LVR lookup unless a branch below replaces it. Any
            // oscillator type not matched below keeps M6.
            OscillatorClockType defaultC = OscillatorClockType.M6;
            // For the internal high RC oscillator, the chosen internal clock is used directly.
            if (((Option<OscillatorType>)BaseViewBinFile.Option[OptionItem.HighOscillatorFrequency]).Value == OscillatorType.I_HRC)
                defaultC = ((Option<OscillatorClockType>)(BaseViewBinFile.Option[OptionItem.OscillatorClock])).Value;
            else if (((Option<OscillatorType>)BaseViewBinFile.Option[OptionItem.HighOscillatorFrequency]).Value == OscillatorType.E_HXT)
            {
                // An external high crystal uses its own clock option, and M6 is turned into M8.
                // Trace on A051A with T2: an external M6 reads the M8 T2 entry, which is the M16
                // T4 table, not the separate M6 T2 table.
                defaultC = ((Option<OscillatorClockType>)(BaseViewBinFile.Option[OptionItem.External_OscillatorClock])).Value;
                if (defaultC == OscillatorClockType.M6)
                    defaultC = OscillatorClockType.M8; // Fail safe
            }
            else if (((Option<OscillatorType>)BaseViewBinFile.Option[OptionItem.HighOscillatorFrequency]).Value == OscillatorType.E_XT)
                defaultC = OscillatorClockType.M6; // Fail safe

            // Chips without a case in GetLvrRegister yield null, and then no LVR option is added
            // at all.
            BaseRegister lvrList = GetLvrRegister(BaseViewBinFile.Chip.OtpPN,
                                                  ((Option<int>)BaseViewBinFile.Option[OptionItem.Configuration_Version]).Value,
                                                  defaultC,
                                                  ((Option<InstructionClockType>)(BaseViewBinFile.Option[OptionItem.InstructionClock])).Value);
            // WordEvData goes through GetConfig too, so it must hold at least 16 words.
            if (lvrList != null)
                BaseViewBinFile.Option.Add(OptionItem.LVR, lvrList, GetConfig(WordEvData), BinFileInfo.ChipSeries);
            #endregion

            #region StartUp Time
            // Applies only to A056A_OTP99 files with config version 1 or 2, since versions of 0 or
            // below were rejected above.
            if (((Option<int>)BaseViewBinFile.Option[OptionItem.Configuration_Version]).Value < 3 && BaseViewBinFile.Chip.OtpPN == OtpId.NY8_A056A_OTP99)
            {

                // The existing entry is removed first so that only the register built here remains
                // under StartUpTime.
                if (BaseViewBinFile.Option.ContainsKey(OptionItem.StartUpTime))
                    BaseViewBinFile.Option.Remove(OptionItem.StartUpTime);

                // Field values 0x4 to 0x7 all decode to SU140, while 0x0 to 0x3 each map to a
                // distinct time. SM18 is the default handed to the register.
                BaseViewBinFile.Option.Add(OptionItem.StartUpTime,
                        new MultiRegister<TimeType>(TimeType.SM18, new Dictionary<int, TimeType> {
                        {0x0,TimeType.SM288},
                        {0x1,TimeType.SM72},
                        {0x2,TimeType.SM4_5},
                        {0x3,TimeType.SM18},
                        {0x4,TimeType.SU140},
                        {0x5,TimeType.SU140},
                        {0x6,TimeType.SU140},
                        {0x7,TimeType.SU140}
                        }, new IntRegister[]{new IntRegister(6,2,2),new IntRegister(7,6,1)}), GetConfig(WordEvData), BinFileInfo.ChipSeries);
            }
            #endregion

            #region Remove unsupposed options
            // Removes config options the listed chips don't carry. A051A and A051C lose five
            // options, A051C8 loses two, A053B loses only the 16-bit timer mode, and every other
            // chip keeps them all.
            switch (BaseViewBinFile.Chip.OtpPN)
            {
                case OtpId.NY8_A051A_OTP00:
                case OtpId.NY8_A051C_OTPxx:
                    BaseViewBinFile.Option.Remove(OptionItem.StartupClock);
                    BaseViewBinFile.Option.Remove(OptionItem.ExckiToInstClock);
                    BaseViewBinFile.Option.Remove(OptionItem.ReadOutputData);
                    BaseViewBinFile.Option.Remove(OptionItem.Timer16bitMode);
                    BaseViewBinFile.Option.Remove(OptionItem.ElxtBackupDisable);
                    break;
                case OtpId.NY8_A051C8_OTPxx:
                    BaseViewBinFile.Option.Remove(OptionItem.Timer16bitMode);
                    BaseViewBinFile.Option.Remove(OptionItem.ElxtBackupDisable);
                    break;
                case OtpId.NY8_A053B_OTP51:
                    BaseViewBinFile.Option.Remove(OptionItem.Timer16bitMode);
                    break;
                default:
                    break;
            }
            #endregion

            #region Pin_IO_Mode Setting
            // Each pin definition is matched to view pins whose PinType text equals Port and Feet
            // joined with no separator. A definition with no matching text changes nothing.
            foreach (MicronPin definitionPin in Pins)
            {
                foreach (KeyValuePair<PinType, IOption> pin in BaseViewBinFile.Pins.Where(
                    pin => pin.Value.GetOption<PinType>(OptionItem.PinType).Text == string.Format("{0}{1}", definitionPin.Port, definitionPin.Feet)))
                {
                    // Unsupported function options are removed before the IO mode is chosen, so
                    // the ContainsKey checks below only find functions this pin can carry.
                    if (!definitionPin.Supports(MicronPinFunction.INSTCLK))
                        ((Pin)pin.Value).Option.Remove(OptionItem.InstructionClock);

                    if (!definitionPin.Supports(MicronPinFunction.PWM))
                        ((Pin)pin.Value).Option.Remove(OptionItem.PWM);

                    if (!definitionPin.Supports(MicronPinFunction.BUZEN))
                        ((Pin)pin.Value).Option.Remove(OptionItem.BUZEN);

                    if (!definitionPin.Supports(MicronPinFunction.RESET))
                        ((Pin)pin.Value).Option.Remove(OptionItem.Reset);

                    if (!definitionPin.Supports(MicronPinFunction.ANA))
                        ((Pin)pin.Value).Option.Remove(OptionItem.AnalogInput);

                    // These four chips have no per-pin pull-high or sink settings, so those
                    // options are removed from every matched pin.
                    switch (BaseViewBinFile.Chip.OtpPN)
                    {
                        case OtpId.NY8_A051A_OTP00:
                        case OtpId.NY8_A051C_OTPxx:
                        case OtpId.NY8_A051C8_OTPxx:
                        case OtpId.NY8_A053B_OTP51:
                            ((Pin)pin.Value).Option.Remove(OptionItem.PullHighResistor);
                            ((Pin)pin.Value).Option.Remove(OptionItem.LargeSink);
                            ((Pin)pin.Value).Option.Remove(OptionItem.ConstantSink);
                            break;
                        default:
                            break;
                    }

                    // IO mode precedence comes first from the oscillator: if an external high
                    // crystal or low external crystal is selected and the pin can carry INSTCLK or
                    // XTAL, the mode is Osc. After that come instruction clock, buzzer, PWM and
                    // reset, in that order, with InOut as the fallback. Exactly one PinIOMode is
                    // added per matched pin. Both oscillator options must exist for the casts here
                    // to succeed.
                    if ((((Option<OscillatorType>)BaseViewBinFile.Option[OptionItem.HighOscillatorFrequency]).Value == OscillatorType.E_HXT ||
                        ((Option<OscillatorType>)BaseViewBinFile.Option[OptionItem.HighOscillatorFrequency]).Value == OscillatorType.E_XT ||
                        ((Option<OscillatorType>)BaseViewBinFile.Option[OptionItem.LowOscillatorFrequency]).Value == OscillatorType.E_LXT) &&
                        (definitionPin.Supports(MicronPinFunction.INSTCLK) || definitionPin.Supports(MicronPinFunction.XTAL)))
                        ((Pin)pin.Value).Option.Add(OptionItem.PinIOMode, PinIoModeType.Osc);

                    else if (((Pin)pin.Value).Option.ContainsKey(OptionItem.InstructionClock) && ((Option<SwitchType>)((Pin)pin.Value).Option[OptionItem.InstructionClock]).Value == SwitchType.Used)
                        ((Pin)pin.Value).Option.Add(OptionItem.PinIOMode, PinIoModeType.InstructionClock);

                    else if (((Pin)pin.Value).Option.ContainsKey(OptionItem.BUZEN) && ((Option<SwitchType>)((Pin)pin.Value).Option[OptionItem.BUZEN]).Value == SwitchType.Used)
                        ((Pin)pin.Value).Option.Add(OptionItem.PinIOMode, PinIoModeType.Buzzen);

                    else if (((Pin)pin.Value).Option.ContainsKey(OptionItem.PWM) && ((Option<SwitchType>)((Pin)pin.Value).Option[OptionItem.PWM]).Value == SwitchType.Used)
                        ((Pin)pin.Value).Option.Add(OptionItem.PinIOMode, PinIoModeType.Pwm);

                    else if (((Pin)pin.Value).Option.ContainsKey(OptionItem.Reset) && ((Option<SwitchType>)((Pin)pin.Value).Option[OptionItem.Reset]).Value == SwitchType.Used)
                        ((Pin)pin.Value).Option.Add(OptionItem.PinIOMode, PinIoModeType.Reset);

                    else
                        ((Pin)pin.Value).Option.Add(OptionItem.PinIOMode, PinIoModeType.InOut);
                }
            }
            #endregion
        }

        /// <summary>
        /// Get the data of config area.
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private UInt16[] GetConfig(UInt16[] datas)
        {
            // Copies the last 16 words; for example, a 20-word array maps indices 4 to 19 onto 0
            // to 15, and a 16-word array is copied whole. A shorter input makes the loop start at
            // a negative index and throw IndexOutOfRangeException.
            UInt16[] config = new UInt16[16];
            for (int i = datas.Length - config.Length; i < datas.Length; i++)
                config[i - (datas.Length - config.Length)] = datas[i];
            return config;
        }

        /// <summary>
        /// Get the supposed LVR Values of each different OTP.
        /// </summary>
        private Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            // A051C reads the A053A tables, while A051C8 and A053B share the A056A default.
            // A056A_OTP99 uses the A056A list too but passes different trailing Register arguments
            // than the other chips. A new table object is built on every call.
            switch (otpId)
            {
                case OtpId.NY8_A051A_OTP00:
                    return new Register<VoltageType>(VoltageType.V18, new NY8A051ALvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);

                case OtpId.NY8_A051C_OTPxx:
                    return new Register<VoltageType>(VoltageType.V18, new NY8A053ALvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);

                case OtpId.NY8_A051C8_OTPxx:
                case OtpId.NY8_A053B_OTP51:
                    return new Register<VoltageType>(VoltageType.V18, new NY8A056ALvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);

                case OtpId.NY8_A056A_OTP99:
                    return new Register<VoltageType>(VoltageType.V18, new NY8A056ALvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 13);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns a new option register map on each read.
        /// </summary>
        protected override BaseOptionRegister OptionRegister
        {
            get
            {
                return new Map_NY8_OptionRegister();
            }
        }

        /// <summary>
        /// Returns a new pin option register map on each read; it is used through the PinType-keyed
        /// dictionary type.
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get
            {
                return new Map_NY8_PinsOptionRegister();
            }
        }
    }
}
