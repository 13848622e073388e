/*
 * Defines the configuration kinds passed when requesting buffers from bin files. Each concrete
 * class fixes its NXConfigType, and NX_AbstractConfig keeps that type together with an offset and
 * a byte mode. GetEvBuffer branches on the type and sends All and Program requests down the OTP
 * path.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    public abstract class NX_AbstractConfig : ConfigData
    {
        internal NXConfigType ConfigType { get; private set; }

        internal int Offset { get; private set; }
        /// <summary>
        /// When the caller gives none, the byte mode defaults to 3 and the offset to 0.
        /// </summary>
        internal NX_AbstractConfig(NXConfigType type, int offset = 0, byte byteMode = 3)
        {
            ConfigType = type;
            Offset = offset;
            ByteMode = byteMode;
        }

        /// <summary>
        /// This form leaves Offset at 0 for every config type.
        /// </summary>
        internal NX_AbstractConfig(IBinFile binFile, NXConfigType type, byte byteMode = 3) : base(binFile)
        {
            ConfigType = type;
            ByteMode = byteMode;
        }

        internal byte ByteMode { get; }
    }

    public class NX_BootConfig : NX_AbstractConfig
    {
        public NX_BootConfig(byte byteMode) : base(NXConfigType.Boot, 0, byteMode) { }
        public NX_BootConfig(IBinFile binFile, byte byteMode) : base(binFile, NXConfigType.Boot, byteMode) { }
    }
    public class NX_Config : NX_AbstractConfig
    {
        public NX_Config(ConfigData configData, IEnumerable<byte> buffer, byte byteMode) : this(configData, new ByteBuffer(buffer), byteMode) { }

        /// <summary>
        /// Calls Clone on the given configuration with this instance as its argument, then keeps
        /// the buffer. The type here is always All.
        /// </summary>
        internal NX_Config(ConfigData configData, ByteBuffer buffer, byte byteMode) : base(NXConfigType.All, 0, byteMode) 
        {
            configData.Clone(this);
            Buffer = buffer;
        }

        internal ByteBuffer Buffer { get; private set; }
    }
    public class NX_OptionConfig : NX_AbstractConfig
    {
        public NX_OptionConfig() : base(NXConfigType.Option) { }
        public NX_OptionConfig(IBinFile binFile) : base(binFile, NXConfigType.Option) { }
    }
    public class NX_ProgramConfig : NX_AbstractConfig
    {
        public NX_ProgramConfig() : base(NXConfigType.Program) { }
        public NX_ProgramConfig(IBinFile binFile) : base(binFile, NXConfigType.Program) { }
    }
    public class NX_SpiDataConfig : NX_AbstractConfig
    {
        /// <summary>
        /// The SPI data configuration is the only kind that lets callers choose an offset. All
        /// other kinds use 0.
        /// </summary>
        public NX_SpiDataConfig(int offset = 0) : base(NXConfigType.SpiData, offset) { }
        public NX_SpiDataConfig(IBinFile binFile) : base(binFile, NXConfigType.SpiData) { }
    }
    public class NX_XipConfig : NX_AbstractConfig
    {
        public NX_XipConfig() : base(NXConfigType.XIP) { }
        public NX_XipConfig(IBinFile binFile) : base(binFile, NXConfigType.XIP) { }
    }
}
