/*
 * Reads and writes the NY8T chip's config payload and turns it into NY8 conversion settings. The
 * payload is a clock byte, then NewFunction from version 6 and IspFunction from version 7.
 * Initialization sets version 7, the newest layout, and resets the clock to M8 and NewFunction to
 * false. The nested clock converter uses the same byte codes as the NY8 one but has no K455 entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// Represents the <see cref="RiffChunk"/> read from ".NY8T" <see cref="RiffFile"/>.
    /// </summary>
    public class QuanenoRiffNY8TConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {
        #region Constructors and Destructors

        public QuanenoRiffNY8TConfigBlockInfo(MaskRomId id) : base(id) { }

        #endregion

        #region for Abstract

        internal override FormatException ErrorMessageException => new FormatException("not a NY8T config block format.");

        internal override ChipFamily ChipFamily => ChipFamily.NY8T;

        /// <summary>
        /// With no K455 entry, K455 is stored as M8's byte 1, and a stored 6 reads back as M8.
        /// </summary>
        internal static class OscillatorClockConverter
        {
            #region Fields

            private static readonly Dictionary<OscillatorClockType, Tuple<byte, IrcFreq>> COLLECTION = new Dictionary<OscillatorClockType, Tuple<byte, IrcFreq>>
            {
                {OscillatorClockType.M6, Tuple.Create<byte,IrcFreq>(0,IrcFreq.threeGen)},
                {OscillatorClockType.M8, Tuple.Create<byte,IrcFreq>(1,IrcFreq.fourGen)},
                {OscillatorClockType.M10, Tuple.Create<byte,IrcFreq>(2,IrcFreq.fiveGen)},
                {OscillatorClockType.M12, Tuple.Create<byte,IrcFreq>(3,IrcFreq.sixGen)},
                {OscillatorClockType.M16, Tuple.Create<byte,IrcFreq>(4,IrcFreq.sevenGen)},
                {OscillatorClockType.M20, Tuple.Create<byte,IrcFreq>(5,IrcFreq.eightGen)},
            };

            private static OscillatorClockType DEFAULT_VALUE => OscillatorClockType.M8;

            #endregion

            #region for Converter

            internal static byte ConvertSerialize(OscillatorClockType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE].Item1;

            internal static IrcFreq Convert(OscillatorClockType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE].Item2;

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

        #endregion

        #region Properties


        public OscillatorClockType ExternalOscillatorClock { get; set; }

        public bool NewFunction { get; set; }

        public bool IspFunction { get; set; }

        #endregion

        #region Init and Serialize & Connvert to Result

        protected override void Initialization()
        {
            ConfigBlockInfoVer = 7;

            ExternalOscillatorClock = OscillatorClockType.M8;
            NewFunction = false;
        }

        /// <summary>
        /// Fields beyond the stored version are not read: a version 5 block yields only the clock
        /// and leaves both flags as they were. The version 7 check sits inside the version 6 one,
        /// which changes nothing, since 7 implies 6.
        /// </summary>
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
            ExternalOscillatorClock = OscillatorClockConverter.Convert(reader.ReadByte());

            if (ConfigBlockInfoVer >= 6)
            {
                NewFunction = reader.ReadByte() != 0;

                if (ConfigBlockInfoVer >= 7)
                {
                    IspFunction = reader.ReadByte() != 0;
                }
            }
        }

        protected override void ReadFinallyChecking()
        { }

        /// <summary>
        /// Writes all three fields in reader order whatever the stored version.
        /// </summary>
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long rt = 0;
            rt += writer.WriteValue8(OscillatorClockConverter.ConvertSerialize(ExternalOscillatorClock));
            rt += writer.WriteValue8(NewFunction);
            rt += writer.WriteValue8(IspFunction);
            return rt;
        }

        #endregion

        #region for RiffChunk

        internal QuanenoRiffNY8TConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : base(reader, infoChunk, maskRomId) { }

        #endregion

        #region Convert Configure Data

        /// <summary>
        /// Only the clock, as its IrcFreq, and the version are set; a new object is built on each
        /// get.
        /// </summary>
        public override IConfigData GenerateConfigBlockConvertConfigure => new NY8ConfigBlockConvertConfig()
        {
            ExternalOscillatorClock = OscillatorClockConverter.Convert(ExternalOscillatorClock),
            ConfigVersion = ConfigBlockInfoVer,
        };

        #endregion
    }
}
