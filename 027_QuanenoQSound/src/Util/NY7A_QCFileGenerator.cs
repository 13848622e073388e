/*
 * Produces a project file from an embedded template and builds it with QCodeBinFileGenerater.
 * Generate fills in a voice line, the initial volume, the channel mode and the PWM current
 * setting. It then writes the text as UTF-8, records the path in FilePath and starts the build.
 * ClearFiles deletes the project file, the build outputs and the temporary files.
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
    class NY7A_QCFileGenerator : IDemoFileGenerator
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

        public int PWM { get; set; }

        public int InitialVolume { get; set; }

        public int ChannelMode { get; set; }

        public void Generate(string path)
        {
            string fileString = Properties.Resources.NY7A065A;

            string voice = "V0 = " + this.Voice;
            // Factor matters only when it equals "pcm" ignoring case, and it must be non-null
            // because ToLower is called on it.
            if(this.Factor.ToLower() == "pcm")
            {
                voice += " /PCM";
            }

            // For Voice "d.nyw" and Factor "adpcm" the line is "V0 = d.nyw /s"; with Factor "Pcm"
            // it becomes "V0 = d.nyw /PCM /s".
            string extension = Path.GetExtension(Voice);
            if (extension != null && extension.ToLower() == ".nyw")
            {
                voice += " /s";
            }

            fileString = fileString.Replace(";*//*", voice);
            fileString = fileString.Replace(";*Vol//*", InitialVolume.ToString());
            fileString = fileString.Replace(";*ChMode//*", ChannelMode.ToString());
            // PWM 1 gives "Normal"; any other value gives "Ultra".
            fileString = fileString.Replace(";*PWMCurrent//*", PWM == 1 ? "Normal" : "Ultra");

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
