/*
 * Reads and writes the NY8 chip's config payload inside a RIFF config chunk and turns it into NY8
 * conversion settings. Reading is gated on ConfigBlockInfoVer: a field added by a later format
 * version is read only when the stored version reaches it, so an older block keeps the property
 * defaults. Writing always emits every field in the same order, and Initialization sets the
 * version to 14 to match. Two nested converters map the clock and package enums to and from stored
 * bytes. The compatible-body list is stored twice: once as distinct targets and once as full
 * source/target pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// Represents the <see cref="RiffChunk"/> read from ".ny8" <see cref="RiffFile"/>.
    /// </summary>
    public class QuanenoRiffNY8ConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {
        #region Constructors and Destructors

        public QuanenoRiffNY8ConfigBlockInfo(MaskRomId id) : base(id)
        {
        }

        #endregion

        #region for Abstract

        internal override FormatException ErrorMessageException => new FormatException("not a ny8 config block format.");

        internal override ChipFamily ChipFamily => ChipFamily.NY8;

        /// <summary>
        /// Each clock type has a stored byte and an IrcFreq for the conversion config. A value
        /// missing from the table falls back to M8, which is stored as 1.
        /// </summary>
        internal static class OscillatorClockConverter
        {
            #region Fields

            private static readonly Dictionary<OscillatorClockType, Tuple<byte, IrcFreq>> COLLECTION = new Dictionary<OscillatorClockType, Tuple<byte, IrcFreq>>
            {
                {OscillatorClockType.M6, Tuple.Create<byte, IrcFreq>(0, IrcFreq.threeGen)},
                {OscillatorClockType.M8, Tuple.Create<byte, IrcFreq>(1, IrcFreq.fourGen)},
                {OscillatorClockType.M10, Tuple.Create<byte, IrcFreq>(2, IrcFreq.fiveGen)},
                {OscillatorClockType.M12, Tuple.Create<byte, IrcFreq>(3, IrcFreq.sixGen)},
                {OscillatorClockType.M16, Tuple.Create<byte, IrcFreq>(4, IrcFreq.sevenGen)},
                {OscillatorClockType.M20, Tuple.Create<byte, IrcFreq>(5, IrcFreq.eightGen)},
                {OscillatorClockType.K455, Tuple.Create<byte, IrcFreq>(6, IrcFreq.sixteenthGen)}
            };

            private static OscillatorClockType DEFAULT_VALUE => OscillatorClockType.M8;

            #endregion

            #region for Converter

            internal static byte ConvertSerialize(OscillatorClockType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE].Item1;

            internal static IrcFreq Convert(OscillatorClockType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE].Item2;

            /// <summary>
            /// Scans for the matching byte. An unknown byte such as 9 reads back as M8, so a write
            /// after such a read stores 1.
            /// </summary>
            internal static OscillatorClockType Convert(byte value)
            {
                foreach (var entry in COLLECTION)
                {
                    if (entry.Value.Item1 == value)
                    {
                        return entry.Key;
                    }
                }

                return DEFAULT_VALUE;
            }

            #endregion
        }

        /// <summary>
        /// Unspecified is stored as 255. Unknown enum values and unknown bytes both fall back to
        /// SOP8, stored as 1. For example, a stored 3 reads back as SOP8.
        /// </summary>
        internal static class PackageTypeConverter
        {
            #region Fields

            private static readonly Dictionary<PackageType, byte> COLLECTION = new Dictionary<PackageType, byte>
            {
                {PackageType.DIP8, 0},
                {PackageType.SOP8, 1},
                {PackageType.SOP18, 2},
                {PackageType.Unspecified, 255}
            };

            private static PackageType DEFAULT_VALUE => PackageType.SOP8;

            #endregion

            #region for Converter

            internal static byte Convert(PackageType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

            internal static PackageType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var entry in COLLECTION)
                    {
                        if (entry.Value == value)
                        {
                            return entry.Key;
                        }
                    }
                }

                return DEFAULT_VALUE;
            }

            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property is for output compiled code map file format. The setting output is "4x,4z" instread of "40-,410,420,430" when this property is ture.
        /// </summary>
        public bool NY8CodeConverterUseOnly { get; set; }

        public bool NewFunction { get; set; }

        public bool IspFunction { get; set; }

        /// <summary>
        /// Indicates ny8 compatible history (NY8CodeConverterUseOnly=true → Downgrading body)
        /// </summary>
        public List<Tuple<string, string>> CompatibleBodyHistory { get; set; } = new List<Tuple<string, string>>();
        /// <summary>
        /// A block whose version is too old to carry a field keeps these initial values. For
        /// example, a version 5 block keeps SOP8 and UseTMxHRC true.
        /// </summary>
        public OscillatorClockType ExternalOscillatorClock { get; set; } = OscillatorClockType.M8;
        public PackageType PackageType { get; set; } = PackageType.SOP8;
        public bool UseTMxHRC { get; set; } = true;
        public bool SpecialVHRCFreq { get; set; }

        #endregion

        #region Init and Serialize & Connvert to Result

        protected override void Initialization()
        {
            // 14 is the version of the last field the writer emits, SpecialVHRCFreq.
            ConfigBlockInfoVer = 14;

            NewFunction = false;
        }

        /// <summary>
        /// The order of the reads must mirror the writer; changing one side alone shifts every
        /// later field.
        /// </summary>
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
            ExternalOscillatorClock = OscillatorClockConverter.Convert(reader.ReadByte());
            if (ConfigBlockInfoVer >= 6)
            {
                PackageType = PackageTypeConverter.Convert(reader.ReadByte());
            }
            if (ConfigBlockInfoVer >= 7)
            {
                NY8CodeConverterUseOnly = reader.ReadByte() != 0;
            }
            if (ConfigBlockInfoVer >= 8)
            {
                NewFunction = reader.ReadByte() != 0;
            }

            if (ConfigBlockInfoVer >= 9)
            {
                IspFunction = reader.ReadByte() != 0;
            }

            if (ConfigBlockInfoVer >= 10)
            {
                // Version 10 block: a count, then that many length-prefixed UTF-8 body names.
                // Every name must be read to advance the reader, but only the NY8A053E name is
                // kept, as the pair (NY8A053E_A, NY8A053E). Any other name is dropped.
                var aveCombo = reader.ReadInt32();
                for (var i = 0; i < aveCombo; i++)
                {
                    var item = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                    if (item == EnumEx.GetDescription(MaskRomId.NY8A053E))
                    {
                        CompatibleBodyHistory.Add(Tuple.Create(EnumEx.GetDescription(MaskRomId.NY8A053E_A), item));
                    }
                }
            }

            if (ConfigBlockInfoVer >= 11)
            {
                // Version 11 block: full source/target pairs. A version 11 block also carries the
                // version 10 list, so the NY8A053E pair may already be present; the Any check
                // stops it from being added twice.
                var aveCombo = reader.ReadInt32();
                for (var i = 0; i < aveCombo; i++)
                {
                    var sourceBody = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                    var targetBody = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                    if (!CompatibleBodyHistory.Any(item => item.Item1 == sourceBody && item.Item2 == targetBody))
                    {
                        CompatibleBodyHistory.Add(Tuple.Create(sourceBody, targetBody));
                    }
                }
            }
            if (ConfigBlockInfoVer < 10) // for NY8CodeConverterUseOnly
            {
                //If "NY8CodeConverterUseOnly" remains, the conversion of the output body is required later. It must be specifically output to instruction translation.
                if (NY8CodeConverterUseOnly && CompatibleBodyHistory.All(item => item.Item2 != EnumEx.GetDescription(MaskRomId.NY8A053E)))
                {
                    // Below version 10 neither list block was read, so a set converter flag is
                    // turned into the same pair the version 10 block would have produced.
                    CompatibleBodyHistory.Add(Tuple.Create(EnumEx.GetDescription(MaskRomId.NY8A053E_A), EnumEx.GetDescription(MaskRomId.NY8A053E)));
                }
            }

            // No field exists for version 12, so UseTMxHRC follows the pair list directly.
            if (ConfigBlockInfoVer >= 13)
            {
                UseTMxHRC = reader.ReadByte() != 0;
            }

            if (ConfigBlockInfoVer >= 14)
            {
                SpecialVHRCFreq = reader.ReadByte() != 0;
            }
        }

        protected override void ReadFinallyChecking()
        { }

        /// <summary>
        /// Writes every field whatever the stored version, in reader order, and returns the sum of
        /// the byte counts from each writer call. The trailing numbers mark the version each field
        /// belongs to.
        /// </summary>
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long rt = 0;
            rt += writer.WriteValue8(OscillatorClockConverter.ConvertSerialize(ExternalOscillatorClock));
            rt += writer.WriteValue8(PackageTypeConverter.Convert(PackageType));
            rt += writer.WriteValue8(NY8CodeConverterUseOnly);
            rt += writer.WriteValue8(NewFunction);
            rt += writer.WriteValue8(IspFunction);// 9
            // Collects distinct targets in first-seen order for the version 10 block; sources are
            // ignored. For example, pairs (A,E), (B,E) and (C,F) give a count of 2 with E then F,
            // followed by all 3 pairs in the version 11 block.
            var uniSoruces = new List<string>();
            foreach (var item in CompatibleBodyHistory)
            {
                if (!uniSoruces.Contains(item.Item2)) // order item.Item1 is no sense.
                {
                    uniSoruces.Add(item.Item2);
                }
            }
            rt += writer.WriteValue32(uniSoruces.Count); // 10
            foreach (var item in uniSoruces)
            {
                var iteminfo = Encoding.UTF8.GetBytes(item);
                rt += writer.WriteValue32(iteminfo.Length);
                rt += writer.Write(iteminfo, 0, iteminfo.Length);
            }
            rt += writer.WriteValue32(CompatibleBodyHistory.Count); // 11
            foreach (var item in CompatibleBodyHistory)
            {
                var sourceBody = Encoding.UTF8.GetBytes(item.Item1);
                rt += writer.WriteValue32(sourceBody.Length);
                rt += writer.Write(sourceBody, 0, sourceBody.Length);
                var targetBody = Encoding.UTF8.GetBytes(item.Item2);
                rt += writer.WriteValue32(targetBody.Length);
                rt += writer.Write(targetBody, 0, targetBody.Length);
            }

            rt += writer.WriteValue8(UseTMxHRC); // 13
            rt += writer.WriteValue8(SpecialVHRCFreq); // 14
            return rt;
        }

        #endregion

        #region for RiffChunk

        internal QuanenoRiffNY8ConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId)
            : base(reader, infoChunk, maskRomId)
        {
        }

        #endregion

        #region Convert Configure Data

        /// <summary>
        /// Builds a new object on each get. Each stored name is resolved through
        /// MaskRomManager.GetBody, and a pair is kept only when both sides resolve to an id other
        /// than Unknow. The clock is passed as its IrcFreq. NewFunction, IspFunction and
        /// NY8CodeConverterUseOnly are not part of the result.
        /// </summary>
        public override IConfigData GenerateConfigBlockConvertConfigure
        {
            get
            {
                var combo = new List<Tuple<MaskRomId, MaskRomId>>();
                foreach (var item in CompatibleBodyHistory)
                {
                    var source = MaskRomManager.GetBody(item.Item1).Id;
                    var target = MaskRomManager.GetBody(item.Item2).Id;
                    if (source != MaskRomId.Unknow && target != MaskRomId.Unknow)
                    {
                        combo.Add(Tuple.Create(source, target));
                    }
                }
                return new NY8ConfigBlockConvertConfig
                {
                    ExternalOscillatorClock = OscillatorClockConverter.Convert(ExternalOscillatorClock),
                    ConfigVersion = ConfigBlockInfoVer,
                    CompatibleBodyHistory = combo,
                    PackageType = PackageType,
                    UseTMxHRC = UseTMxHRC,
                    SpecialVHRCFreq = SpecialVHRCFreq
                };
            }
        }

        #endregion
    }
}
