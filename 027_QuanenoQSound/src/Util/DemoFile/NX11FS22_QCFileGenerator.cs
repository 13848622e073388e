/*
 * Fills the NX11FS22B script template with the voice line, interpolation, volume, PWM current and
 * speaker values from the base class. It writes the result as UTF-8 to the given path and records
 * it in FilePath. A bin file generator then builds from that file, and its progress event and
 * output path are exposed here unchanged.
 */
namespace Quaneno.QSound.Util.DemoFile
{
    using System;
    using System.IO;
    using System.Text;
    using Quaneno.QSound.Properties;
    using Quaneno.QSound.Util.BinFile;
    using Quaneno.Util;

    class NX11FS22_QCFileGenerator : NX1EF_QCFileGenerator, IDemoFileGenerator
    {
        private NX13FSBinFileGenerater BinGenerator { get; } = new NX13FSBinFileGenerater();

        public event Action<int> ProgressChange
        {
            // Subscribing here subscribes on the bin generator, so progress is reported during
            // Build.
            add { this.BinGenerator.ProgressChange += value; }
            remove { this.BinGenerator.ProgressChange -= value; }
        }

        public override void Generate(string path)
        {
            string result = Properties.Resources.NX11FS22B;

            result =
                result.Replace(";*Interpolation//*", this.Interpolation.ToString())
                    .Replace(";*File//*", this.GetVoice() ?? "")
                    .Replace(";*Vol//*", string.Format(", Vol={0}", this.Vol))
                    .Replace(";*PWM//*", "PWM Current=" + this.PwmCurrent)
                    .Replace(";*Speaker//*", "Speaker=" + this.Speaker);

            // Writing happens before FilePath is set, so a failed write leaves FilePath at its
            // previous value.
            File.WriteAllText(path, result, Encoding.UTF8);

            this.FilePath = path;

            BinGenerator.Build(path);
        }

        public string BIN
        {
            get { return BinGenerator.BIN; }
        }

        public void ClearFiles()
        {
            // The cleanup order is the script first, then the bin generator's outputs, then
            // whatever TempFileManager handed out, including the SPI path requested by the base
            // class.
            FileUtil.Delete(this.FilePath);

            this.BinGenerator.ClearFiles();
            TempFileManager.Cleanup();
        }
    }
}
