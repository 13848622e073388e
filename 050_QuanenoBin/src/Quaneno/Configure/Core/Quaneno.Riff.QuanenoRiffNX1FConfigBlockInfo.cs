/*
 * Config block for the NX1F family. Every version starts with four flag bytes and a
 * length-prefixed comparison array. ISP type, SPI flash size index and UART baud rate follow when
 * the version is above 2, 3 and 4. The writer emits every field without looking at the version,
 * and the default version is 6.
 */
namespace Quaneno.Configure.Core
{
    using Quaneno.Bin.Core;
    using Quaneno.Core;
    using System;
    using System.IO;
    public class QuanenoRiffNX1FConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {
        public bool CyberonVREnable { get; set; }
        public CyberonVRType CyberonVRType { get; set; }
        public bool VrRamSaving { get; set; }
        public bool VrAdapt { get; set; }
        public byte[] ComparisonData { get; set; }
        public IspType ISPType { get; set; }
        /// <summary>
        /// These property initializers supply the values kept when the stored version is too low to
        /// include the field.
        /// </summary>
        public int SpiFlashSizeIndex { get; set; } = 9;
        public int UARTBaudRate { get; set; } = 1000000;
        public QuanenoRiffNX1FConfigBlockInfo(MaskRomId id) : base(id) { }
        internal override FormatException ErrorMessageException => new FormatException("not a nx1f config block format.");
        internal override ChipFamily ChipFamily => ChipFamily.NX1F;
        protected override void Initialization()
        {
            this.ConfigBlockInfoVer = 6;
            this.CyberonVREnable = false;
            this.CyberonVRType = CyberonVRType.None;
            this.VrRamSaving = true;
            this.VrAdapt = true;
            this.ComparisonData = new byte[0];
            this.ISPType = IspType.None;
        }
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
            this.CyberonVREnable = reader.ReadByte() == 1;
            this.CyberonVRType = reader.ReadByte() == 1 ? CyberonVRType.Smart : CyberonVRType.None;
            this.VrRamSaving = reader.ReadByte() == 1;
            this.VrAdapt = reader.ReadByte() == 1;
            var length = reader.ReadInt32();
            this.ComparisonData = reader.ReadBytes(length);
            if (ConfigBlockInfoVer > 2)
            {
                // The byte is cast straight to the enum with no table, so any byte value is
                // accepted.
                ISPType = (IspType)reader.ReadByte();
            }
            if (ConfigBlockInfoVer > 3)
            {
                // Stored as one byte, so reads give 0 to 255. The writer's byte cast keeps only
                // the low 8 bits, so 256 would be written as 0.
                SpiFlashSizeIndex = reader.ReadByte();
            }
            if (ConfigBlockInfoVer > 4)
            {
                UARTBaudRate = reader.ReadInt32();
            }
        }
        protected override void ReadFinallyChecking() { }
        /// <summary>
        /// Always writes the full layout, whatever ConfigBlockInfoVer holds.
        /// </summary>
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long length = 0;
            length += writer.WriteValue8(CyberonVREnable);
            length += writer.WriteValue8((byte)(CyberonVRType == CyberonVRType.Smart ? 1 : 0));
            length += writer.WriteValue8(VrRamSaving);
            length += writer.WriteValue8(VrAdapt);
            length += writer.WriteValue32(this.ComparisonData.Length);
            length += writer.Write(this.ComparisonData, 0, this.ComparisonData.Length);
            length += writer.WriteValue8((byte)ISPType);
            length += writer.WriteValue8((byte)SpiFlashSizeIndex);
            length += writer.WriteValue32(UARTBaudRate);
            return length;
        }
        internal QuanenoRiffNX1FConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : base(reader, infoChunk, maskRomId) { }
    }
}
