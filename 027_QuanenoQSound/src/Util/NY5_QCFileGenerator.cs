/*
 * Produces a project file from an embedded template and builds it with QCodeBinFileGenerater.
 * Generate fills in the PWM choice, a voice line made from Voice and Factor, and the initial
 * volume. It then writes the text as UTF-8, records the path in FilePath and starts the build.
 * ClearFiles deletes that file, the build outputs and the temporary files.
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
    class NY5_QCFileGenerator : IDemoFileGenerator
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

        public void Generate(string path)
        {
            string fileString = Properties.Resources.NY5P345J;

            // PWM 1 selects "Normal"; any other value selects "Large".
            fileString = fileString.Replace(";*largePWM//*", PWM == 1 ? "Normal" : "Large");

            // For Voice "b.wav" and Factor "5" the line is "V0 = b.wav /5". A voice ending in
            // ".nyw", in any case, also gets " /s".
            string voice = "V0 = " + Voice + " /" + Factor;
            var extension = Path.GetExtension(this.Voice);
            if(extension != null && extension.ToLower() == ".nyw")
            {
                voice += " /s";
            }
            fileString = fileString.Replace(";*//*", voice);
            
            // InitialVolume is written as a plain integer with no range check.
            fileString = fileString.Replace(";*Vol//*", InitialVolume.ToString());

            File.WriteAllText(path, fileString, Encoding.UTF8);
            this.FilePath = path;

            BinGenerator.Build(path);
        }

        public void ClearFiles()
        {
            FileUtil.Delete(FilePath);

            BinGenerator.ClearFiles();

            TempFileManager.Cleanup();
        }

        public IFileConfig GenerateFileConfig
        {
            // Creates a new config from the current Voice on every read.
            get { return new NY5FileConfig(Voice, false, true); }
        }

        public string BIN
        {
            get { return BinGenerator.BIN; }
        }

        public QCodeBinFileGenerater BinGenerator { get; } = new QCodeBinFileGenerater() ;
    }
}
