using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// What the SPI encoder reads from a flash project file.
    /// </summary>
    public class SpiEncoderProjectInfo
    {
        public ChipFamily ChipFamily { get; set; }

        public bool ContainsMultipleCyberonVR { get; set; }

        public byte[] PairingCode { get; set; }

        public string MelodyDatabaseFilePath { get; set; }

        public long SpiFlashSize { get; set; }

        public string CyberonVoiceRecognitionFilePath { get; set; }

        public bool AntiCopy { get; set; }

        public bool N25QSeriesOnly { get; set; }
    }
}
