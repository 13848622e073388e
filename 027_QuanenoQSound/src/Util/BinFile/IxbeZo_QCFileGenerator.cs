/*
 * Writes a QC source file for a demo from an embedded template, filling its placeholders with the
 * voice file, factor, PWM mode and initial volume. It then passes that file to a
 * QCodeBinFileGenerater to build. ProgressChange subscriptions are forwarded to that builder.
 * ClearFiles removes the source file, the builder's outputs and the temporary files.
 */
using System;
using System.IO;
using System.Text;

using Quaneno.Core;
using Quaneno.Util;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Util.DemoFile;
using Quaneno.Audio.Encode;

namespace Quaneno.QSound.Util.BinFile
{
    class IxbeZo_QCFileGenerator : IDemoFileGenerator
    {
        public event Action<int> ProgressChange
        {
            add => BinGenerator.ProgressChange += value;
            remove => BinGenerator.ProgressChange -= value;
        }

        public string FilePath { get; private set; }

        public string Voice { get; set; }
        public string Factor { get; set; }
        public int PWM { get; set; }
        public int InitialVolume { get; set; }

        public void Generate(string path)
        {
            string qc = Properties.Resources.NY5Q342A;
            // A PWM of 1 selects Normal; any other value, including 0, selects Large.
            qc = qc.Replace(";*largePWM//*", PWM == 1 ? "Normal" : "Large");
            string v0 = "V0 = " + Voice + " /" + Factor;
            string extension = Path.GetExtension(Voice);
            // The extension test ignores case: Voice "a.NYW" with Factor "f" gives "V0 = a.NYW /f
            // /s".
            if (extension != null&& extension.ToLower() == ".nyw")
            {
                v0 += " /s";
            }
            qc = qc.Replace(";*//*", v0);
            qc = qc.Replace(";*Vol//*", InitialVolume.ToString());
            File.WriteAllText(path, qc, Encoding.UTF8);
            FilePath = path;
            BinGenerator.Build(path);
        }

        public QCodeBinFileGenerater BinGenerator { get; } = new QCodeBinFileGenerater();

        public void ClearFiles()
        {
            FileUtil.Delete(FilePath);
            BinGenerator.ClearFiles();
            TempFileManager.Cleanup();
        }

        public IFileConfig GenerateFileConfig => new NY5FileConfig(Voice, false, true);

        public string BIN => BinGenerator.BIN;
    }
}
