/*
 * Produces a project file from an embedded template and builds it with QCodeBinFileGenerater.
 * Generate fills in a voice line, volume, channel mode and voice output. It also adds one
 * gain-related line whose form depends on the chosen output. It then writes the text as UTF-8,
 * records the path in FilePath and starts the build. ClearFiles deletes that file, the build
 * outputs and the temporary files.
 */
using System;
using System.IO;
using System.Text;
using Quaneno.QSound.Gui;
using Quaneno.QSound.Properties;
using Quaneno.Util;
using Quaneno.Audio.Encode;

namespace Quaneno.QSound.Util
{
    class NY7C_QCFileGenerator : IDemoFileGenerator
    {
        public event Action<int> ProgressChange
        {
            add
            {
                BinGenerator.ProgressChange += value;
            }
            remove
            {
                BinGenerator.ProgressChange -= value;
            }
        }

        public string FilePath { get; private set; }

        public string Voice { get; set; }

        public string Factor { get; set; }

        public string VoiceOutput { get; set; }

        public string OutputVolume { get; set; }

        public int InitialVolume { get; set; }

        public int ChannelMode { get; set; }

        public void Generate(string path)
        {
            string fileString = Properties.Resources.NY7C345A;

            string voice = "V0 = " + Voice;
            // Factor must be non-null. Only "pcm", in any case, adds the /PCM flag; other factors
            // are not written.
            if(Factor.ToLower() == "pcm")
            {
                voice += " /PCM";
            }

            // For Voice "e.nyw" and Factor "PCM" the line is "V0 = e.nyw /PCM /s".
            string extension = Path.GetExtension(Voice);
            if(extension != null && extension.ToLower() == ".nyw")
            {
                voice += " /s";
            }

            fileString = fileString.Replace(";*//*", voice);
            fileString = fileString.Replace(";*Vol//*", InitialVolume.ToString());
            fileString = fileString.Replace(";*ChMode//*", ChannelMode.ToString());

            // VoiceOutput is inserted exactly as given and must be non-null, because it is lowered
            // on the next line.
            fileString = fileString.Replace(";*VoiceOutput//*", VoiceOutput);
            // "DAC", in any case, gets the ramp setting in place of a gain. Any other output
            // writes OutputVolume unchecked, so OutputVolume "80" gives "Gain = 80%".
            if(VoiceOutput.ToLower() == "dac")
            {
                var gain = "RampUp/Down = Enable";
                fileString = fileString.Replace(";*Gain//*", gain);
            }
            else
            {
                var gain = "Gain = " + OutputVolume + "%";
                fileString = fileString.Replace(";*Gain//*", gain);
            }

            File.WriteAllText(path, fileString, Encoding.UTF8);
            this.FilePath = path;

            BinGenerator.Build(path);
        }

        public void ClearFiles()
        {
            FileUtil.Delete(this.FilePath);

            BinGenerator.ClearFiles();

            TempFileManager.Cleanup();
        }

        public IFileConfig GenerateFileConfig
        {
            // Creates a new config from the current Voice on every read.
            get { return new NY7FileConfig(this.Voice, true); }
        }

        public string BIN
        {
            get { return BinGenerator.BIN; }
        }

        public QCodeBinFileGenerater BinGenerator { get; } = new QCodeBinFileGenerater();
    }
}
