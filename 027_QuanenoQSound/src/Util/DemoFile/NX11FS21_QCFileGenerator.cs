/*
 * Turns a chip demo script template from the resources into a finished script. The placeholder
 * tokens are filled from the base class's settings, the result is written as UTF-8 to the given
 * path, and a bin file generator then builds from that script. Progress handlers attach directly
 * to the bin generator. ClearFiles removes what Generate and the build left behind.
 */
namespace Quaneno.QSound.Util.DemoFile
{
    using System;
    using System.IO;
    using System.Text;
    using Quaneno.QSound.Properties;
    using Quaneno.QSound.Util.BinFile;
    using Quaneno.Util;

    class NX11FS21_QCFileGenerator : NX1EF_QCFileGenerator, IDemoFileGenerator
    {
        /// <summary>
        /// One bin generator per instance, so BIN and ClearFiles always refer to this instance's
        /// most recent Build.
        /// </summary>
        private NX13FSBinFileGenerater BinGenerator { get; } = new NX13FSBinFileGenerater();

        public event Action<int> ProgressChange
        {
            // Handlers live on the bin generator, so they fire while Build runs, not while the
            // script is written.
            add { this.BinGenerator.ProgressChange += value; }
            remove { this.BinGenerator.ProgressChange -= value; }
        }

        public override void Generate(string path)
        {
            string result = Properties.Resources.NX11FS21A;

            result =
                result.Replace(";*Interpolation//*", this.Interpolation.ToString())
                    .Replace(";*File//*", this.GetVoice() ?? "")
                    .Replace(";*Vol//*", string.Format(", Vol={0}", this.Vol))
                    .Replace(";*PWM//*", "PWM Current=" + this.PwmCurrent)
                    .Replace(";*Speaker//*", "Speaker=" + this.Speaker);

            File.WriteAllText(path, result, Encoding.UTF8);

            this.FilePath = path;

            // Build gets the path of the script just written, so the file must already exist on
            // disk at this point.
            this.BinGenerator.Build(path);
        }

        public string BIN
        {
            get { return this.BinGenerator.BIN; }
        }

        public void ClearFiles()
        {
            FileUtil.Delete(this.FilePath);

            this.BinGenerator.ClearFiles();
            TempFileManager.Cleanup();
        }
    }
}
