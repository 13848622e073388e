using System.Collections.Generic;
using System.Reflection;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Miviria.ValneBex.BuildWorker.DaldeLin
{
    /// <summary>
    /// Packs the raw program image of a gcc build into a bin file for the mask ROM, with the client
    /// name, the product that built it and the tool chain's version.
    /// </summary>
    public class BinfilePacker
    {
        /// <summary>
        /// The version of the compiler that built the image (e.g. 4.9.3.0).
        /// </summary>
        public class ToolChainVersion
        {
            public ToolChainVersion(int version1, int version2, int version3, int version4)
            {
                Version1 = version1;
                Version2 = version2;
                Version3 = version3;
                Version4 = version4;
            }

            public int Version1 { get; private set; }
            public int Version2 { get; private set; }
            public int Version3 { get; private set; }
            public int Version4 { get; private set; }

            public override string ToString()
            {
                return string.Format("{0}.{1}.{2}.{3}", Version1, Version2, Version3, Version4);
            }
        }

        private readonly string _productName;
        private readonly MaskRomId _maskRomId;
        private readonly string _clientName;
        private readonly ToolChainVersion _version;

        public BinfilePacker(string productName, MaskRomId maskRomId, string clientName, ToolChainVersion version)
        {
            _productName = productName;
            _maskRomId = maskRomId;
            _clientName = clientName;
            _version = version;
        }

        /// <summary>
        /// Writes the image to binPath, with the external chunks given (none when null).
        /// </summary>
        public bool Pack(byte[] rawData, string binPath, List<IExternalRiffSerializable> externalChunks)
        {
            var maskRom = MaskRomManager.GetBody(_maskRomId) as IMicronMaskRom;
            var binFileInfo = new BinFileInfo(_maskRomId.ToString(), string.Empty,
                maskRom != null ? maskRom.NewSeries : ChipSeries.Unknown, _clientName);
            var binFile = new NX1BinFile(binFileInfo, new AssemblyProductAttribute(_productName));
            binFile.EvData = rawData;
            binFile.NyasmBinFileInfo.ToolName = "nds32le-elf-gcc " + _version;
            binFile.NyasmBinFileInfo.UsedRom = rawData.Length;
            if (externalChunks != null)
            {
                binFile.ExternChunk.AddRange(externalChunks);
            }
            return BinFileManager.Write(binPath, binFile);
        }
    }
}
