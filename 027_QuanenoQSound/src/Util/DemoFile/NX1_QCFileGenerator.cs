/*
 * Prepares and builds a demo. Generate creates a new SPI project file and adds the voice to it
 * with the chosen algorithm, bandwidth and factor. It then fills the embedded QC template's
 * placeholders with the SPI path, the OSC value and its LVR text, the voice output, gain and
 * volume, writes the result as UTF-8 and builds it with an NX1BinFileGenerater. BIN exposes the
 * builder's packed binary. ClearFiles removes the source, the SPI file, the build outputs and the
 * temporary files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;
using Quaneno.Util;
using Quaneno.QSound.Util.BinFile;

namespace Quaneno.QSound.Util.DemoFile
{
    internal class NX1_QCFileGenerator : IDemoFileGenerator
    {
        public event Action<int> ProgressChange
        {
            add    { BinGenerator.ProgressChange += value;   }
            remove { BinGenerator.ProgressChange -= value; }
        }

        /// <summary>
        /// Generate indexes this table with OSC, so an OSC other than 32, 24, 16 or 12 throws
        /// KeyNotFoundException after the SPI file is made but before the source is written.
        /// </summary>
        private static IDictionary<int, string> LVR { get; } = new Dictionary<int, string>
        {
            { 32, "3.0V" },
            { 24, "2.6V" },
            { 16, "2.2V" },
            { 12, "2.0V" },
        };

        public string Voice { get; set; }
        public VoiceEncodingAlgorithm Algorithm { get; set; }
        public VoiceEncodingBandwidth Bandwidth { get; set; }
        public VoiceEncodingFactor Factor { get; set; }
        public string VoiceOutput { get; set; }
        public int PPGain { get; set; }
        public int Vol { get; set; }
        public int OSC { get; set; }

        public string FilePath { get; private set; }

        public void Generate(string path)
        {
            string qc = Properties.Resources.NX12P64A;
            FileService.NewSpiFile(SPI);
            FileService.AddVoiceFileToSpiFile(SPI, Voice, Algorithm, Bandwidth, Factor);
            qc = qc.Replace(";*//*", SPI).Replace(";*OSC//*", OSC.ToString()).Replace(";*LVR//*", LVR[OSC]).Replace(";*VoiceOutput//*", VoiceOutput);
            // A DAC output, compared case-insensitively, drops the gain placeholder. Any other
            // output gets the gain filled in, so PPGain 3 gives ", PP_Gain=3".
            if (VoiceOutput.ToLower() == "dac")
            {
                qc = qc.Replace(";*Gain//*", string.Empty);
            }
            else
            {
                qc = qc.Replace(";*Gain//*", $", PP_Gain={PPGain}");
            }
            qc = qc.Replace(";*Vol//*", $", Vol={Vol}");
            File.WriteAllText(path, qc, Encoding.UTF8);
            FilePath = path;
            BinGenerator.Build(path);
        }

        public NX1BinFileGenerater BinGenerator { get; } = new NX1BinFileGenerater();

        public void ClearFiles()
        {
            FileUtil.Delete(FilePath);
            FileUtil.Delete(SPI);
            BinGenerator.ClearFiles();
            TempFileManager.Cleanup();
        }

        public IFileConfig GenerateFileConfig => new NX1FileConfig(Voice, true, true);

        public string BIN => BinGenerator.PackBIN;

        /// <summary>
        /// Each instance requests its own temporary SPI path when it is constructed, before
        /// Generate runs.
        /// </summary>
        public string SPI { get; set; } = TempFileManager.RequestTempFilePath("spiprj");
    }
}
