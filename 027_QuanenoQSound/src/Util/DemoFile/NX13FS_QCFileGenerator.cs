/*
 * Fills the NX13FS51A script template with voice output, interpolation, the voice line and volume.
 * It adds PWM current and speaker only when the output is PWM, writes the script as UTF-8 to the
 * given path, and builds a bin file from it. Progress events and the resulting BIN path come
 * straight from the bin generator owned by this instance.
 */
namespace Quaneno.QSound.Util.DemoFile
{
    using System;
    using System.IO;
    using System.Text;
    using Quaneno.QSound.Properties;
    using Quaneno.QSound.Util.BinFile;
    using Quaneno.Util;

    class NX13FS_QCFileGenerator : NX1EF_QCFileGenerator, IDemoFileGenerator
    {
        private NX13FSBinFileGenerater BinGenerator { get; } = new NX13FSBinFileGenerater();

        public event Action<int> ProgressChange
        {
            add { this.BinGenerator.ProgressChange += value; }
            remove { this.BinGenerator.ProgressChange -= value; }
        }

        public override void Generate(string path)
        {
            string result = Properties.Resources.NX13FS51A;

            result =
                result.Replace(";*VoiceOutput//*", this.VoiceOutput)
                    .Replace(";*Interpolation//*", this.Interpolation.ToString())
                    .Replace(";*File//*", this.GetVoice() ?? "")
                    .Replace(";*Vol//*", string.Format(", Vol={0}", this.Vol));

            // Matches "pwm" case-insensitively; for other outputs the PWM and Speaker tokens
            // remain as written in the template.
            if (this.VoiceOutput.ToLower() == "pwm")
            {
                result = result.Replace(";*PWM//*", "PWM Current=" + this.PwmCurrent);
                result = result.Replace(";*Speaker//*", "Speaker=" + this.Speaker);
            }

            File.WriteAllText(path, result, Encoding.UTF8);

            this.FilePath = path;

            // Build receives the path of the script just saved, so it must run after the write.
            this.BinGenerator.Build(path);
        }

        public string BIN
        {
            get { return BinGenerator.BIN; }
        }

        public void ClearFiles()
        {
            FileUtil.Delete(this.FilePath);

            this.BinGenerator.ClearFiles();
            TempFileManager.Cleanup();
        }
    }
}
