/*
 * Produces a project file from an embedded template and builds it with NY6BinFileGenerater.
 * Generate fills in a voice line, the initial volume, the channel mode and the PWM current
 * setting. It then writes the text as UTF-8 to the given path, stores that path in FilePath and
 * starts the build. ClearFiles deletes the project file, the build outputs and the temporary
 * files.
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
    class NY6_QCFileGenerator : IDemoFileGenerator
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
            string fileString = Properties.Resources.NY6C345A;

            // Factor only appears in the line when it equals "pcm" ignoring case; any other factor
            // is left out. Factor must be non-null, because ToLower is called on it.
            string voice = "V0 = " + this.Voice;
            if(this.Factor.ToLower() == "pcm")
            {
                voice += " /PCM";
            }

            // For Voice "c.nyw" and Factor "PCM" the line becomes "V0 = c.nyw /PCM /s".
            string extension = Path.GetExtension(Voice);
            if(extension != null && extension.ToLower() == ".nyw")
            {
                voice += " /s";
            }

            fileString = fileString.Replace(";*//*", voice);
            fileString = fileString.Replace(";*Vol//*", InitialVolume.ToString());
            // ChannelMode is inserted as its integer text with no range check.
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
            get { return new NY6FileConfig(this.Voice, true); }
        }

        public string BIN
        {
            get { return BinGenerator.BIN; }
        }

        public NY6BinFileGenerater BinGenerator { get; } = new NY6BinFileGenerater();
    }
}
