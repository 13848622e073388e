/*
 * Config block for the NX1 family holding the oscillator clock, voice-recognition flags and type,
 * RAM saving, adapt, the LVR voltage and a comparison byte array. The read and the write use the
 * same ConfigBlockInfoVer thresholds, so older versions have shorter payloads and absent fields
 * keep their Initialization defaults. Two nested tables turn the clock and voltage enums into byte
 * codes, with a fallback for codes not in the table.
 */
namespace Quaneno.Configure.Core
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using System;
    using System.Collections.Generic;
    using System.IO;
    public class QuanenoRiffNX1ConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {
        public OscillatorClockType ExternalOscillatorClock { get; set; }
        public bool CyberonVREnable { get; set; }
        public CyberonVRType CyberonVRType { get; set; }
        public bool VrRamSaving { get; set; }
        public bool VrAdapt { get; set; }
        public VoltageType LVR { get; set; }
        public byte[] ComparisonData { get; set; }
        public QuanenoRiffNX1ConfigBlockInfo(MaskRomId id) : base(id) { }
        internal override FormatException ErrorMessageException => new FormatException("not a nx1 config block format.");
        internal override ChipFamily ChipFamily => ChipFamily.NX1;
        protected override void Initialization()
        {
            // Default version 8 is above every threshold used below, so new blocks write every
            // field.
            this.ConfigBlockInfoVer = 8;
            this.ExternalOscillatorClock = OscillatorClockType.M24;
            this.CyberonVREnable = false;
            this.CyberonVRType = CyberonVRType.None;
            this.VrRamSaving = true;
            this.VrAdapt = true;
            this.LVR = VoltageType.UNKNOWN;
            this.ComparisonData = new byte[0];
        }
        /// <summary>
        /// Thresholds: above 0 adds RAM saving, above 1 adds adapt, above 2 adds LVR, above 5 adds
        /// comparison data, and versions 3 to 5 add nothing further. Example: version 2 reads five
        /// bytes (clock, enable, type, RAM saving, adapt).
        /// </summary>
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
            this.ExternalOscillatorClock = OscillatorClockConverter.Convert(reader.ReadByte());
            // Only byte 1 counts as true; any other value reads as false.
            this.CyberonVREnable = reader.ReadByte() == 1;
            this.CyberonVRType = reader.ReadByte() == 1 ? CyberonVRType.Smart : CyberonVRType.None;
            if (ConfigBlockInfoVer > 0) { this.VrRamSaving = reader.ReadByte() == 1; }
            if (ConfigBlockInfoVer > 1) { this.VrAdapt = reader.ReadByte() == 1; }
            if (ConfigBlockInfoVer > 2) { this.LVR = VoltageConverter.Convert(reader.ReadByte()); }
            if (ConfigBlockInfoVer > 5)
            {
                // Int32 length prefix. A negative length makes ReadBytes throw, which the base
                // turns into the format exception.
                int length = reader.ReadInt32();
                this.ComparisonData = reader.ReadBytes(length);
            }
        }
        protected override void ReadFinallyChecking() { }
        /// <summary>
        /// Applies the same version thresholds as the read, so a block read and written again keeps
        /// its field layout.
        /// </summary>
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long length = 0;
            length += writer.WriteValue8(OscillatorClockConverter.Convert(ExternalOscillatorClock));
            length += writer.WriteValue8(CyberonVREnable);
            length += writer.WriteValue8((byte)(CyberonVRType == CyberonVRType.Smart ? 1 : 0));
            if (ConfigBlockInfoVer > 0) { length += writer.WriteValue8(VrRamSaving); }
            if (ConfigBlockInfoVer > 1) { length += writer.WriteValue8(VrAdapt); }
            if (ConfigBlockInfoVer > 2) { length += writer.WriteValue8(VoltageConverter.Convert(this.LVR)); }
            if (ConfigBlockInfoVer > 5)
            {
                length += writer.WriteValue32(this.ComparisonData.Length);
                length += writer.Write(this.ComparisonData, 0, this.ComparisonData.Length);
            }
            return length;
        }
        internal QuanenoRiffNX1ConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : base(reader, infoChunk, maskRomId) { }
        /// <summary>
        /// Clock code table. Example: byte 1 reads as M24, an unknown byte such as 7 reads as M32,
        /// and a clock value not in the table is written as 2.
        /// </summary>
        internal static class OscillatorClockConverter
        {
            private static OscillatorClockType DEFAULT_VALUE { get; } = OscillatorClockType.M32;
            internal static byte Convert(OscillatorClockType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            internal static OscillatorClockType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value)
                        {
                            return item.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
            private static readonly Dictionary<OscillatorClockType, byte> COLLECTION = new Dictionary<OscillatorClockType, byte>() {
                {OscillatorClockType.M16, 0 },
                {OscillatorClockType.M24, 1 },
                {OscillatorClockType.M32, 2 },
                {OscillatorClockType.M12, 3 }
            };
        }
        /// <summary>
        /// LVR code table, with UNKNOWN mapped to 0. Bytes not in the table read as UNKNOWN, and
        /// values not in the table are written as 0.
        /// </summary>
        internal static class VoltageConverter
        {
            private static VoltageType DEFAULT_VALUE { get; } = VoltageType.UNKNOWN;
            internal static byte Convert(VoltageType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            internal static VoltageType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value)
                        {
                            return item.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
            private static readonly Dictionary<VoltageType, byte> COLLECTION = new Dictionary<VoltageType, byte>() {
                {VoltageType.UNKNOWN, 0 },
                {VoltageType.V30, 0b110000 },
                {VoltageType.V29, 0b101001 },
                {VoltageType.V28, 0b101000 },
                {VoltageType.V27, 0b100111 },
                {VoltageType.V26, 0b100110 },
                {VoltageType.V25, 0b100101 },
                {VoltageType.V24, 0b100100 },
                {VoltageType.V23, 0b100011 },
                {VoltageType.V22, 0b100010 },
                {VoltageType.V21, 0b100001 },
                {VoltageType.V20, 0b100000 },
                {VoltageType.V19, 0b011001 },
                {VoltageType.V18, 0b011000 },
                {VoltageType.V17, 0b010111 },
                {VoltageType.V16, 0b010110 }
            };
        }
    }
}
