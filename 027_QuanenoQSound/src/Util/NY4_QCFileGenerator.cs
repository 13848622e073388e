/*
 * Produces a project file from an embedded template and builds it with QCodeBinFileGenerater.
 * Generate substitutes the PWM choice and one voice line assembled from Voice, Factor, Frame and
 * option flags. It writes the text as UTF-8 to the given path, keeps that path in FilePath and
 * starts the build. ClearFiles removes the project file, the build outputs and the temporary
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
    class NY4_QCFileGenerator : IDemoFileGenerator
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

        public string Frame { get; set; }

        public int PWM { get; set; }

        public bool NoiseFilter { get; set; }

        public void Generate(string path)
        {
            string fileString = Properties.Resources.NY4B165B;

            // PWM 1 selects "Normal"; any other value selects "Large".
            fileString = fileString.Replace(";*largePWM//*", PWM == 1 ? "Normal" : "Large");

            // With Voice "a.nyw", Factor "4", Frame "8" and NoiseFilter off, the finished line is
            // "V0 = a.nyw /4 /8 /s /ni".
            var voice = "V0 = " + Voice + " /" + Factor + " /" + Frame;
            var extension = Path.GetExtension(Voice);
            // The extension test ignores case, so ".NYW" also adds the /s flag.
            if(extension != null && extension.ToLower() == ".nyw")
            {
                voice += " /s";
            }
            if(!NoiseFilter)
            {
                voice += " /ni";
            }
            fileString = fileString.Replace(";*//*", voice);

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
            get { return new NY4FileConfig(Voice, true); }
        }

        public string BIN
        {
            get { return BinGenerator.BIN; }
        }

        public QCodeBinFileGenerater BinGenerator { get; } = new QCodeBinFileGenerater();
    }
}
