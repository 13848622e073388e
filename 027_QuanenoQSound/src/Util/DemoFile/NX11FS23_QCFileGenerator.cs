/*
 * Fills the NX11FS23A script template from the base class's settings, writes it as UTF-8 to the
 * given path, and lets a bin file generator build from it. Unlike templates that always take PWM
 * settings, this one receives the PWM current and speaker only when the voice output is PWM.
 * Progress from the build is forwarded to subscribers of ProgressChange.
 */
namespace Quaneno.QSound.Util.DemoFile
{
    using System;
    using System.IO;
    using System.Text;
    using Quaneno.QSound.Properties;
    using Quaneno.QSound.Util.BinFile;
    using Quaneno.Util;

    class NX11FS23_QCFileGenerator : NX1EF_QCFileGenerator, IDemoFileGenerator
    {
        private NX13FSBinFileGenerater BinGenerator { get; } = new NX13FSBinFileGenerater();

        public event Action<int> ProgressChange
        {
            add { this.BinGenerator.ProgressChange += value; }
            remove { this.BinGenerator.ProgressChange -= value; }
        }

        public override void Generate(string path)
        {
            string result = Properties.Resources.NX11FS23A;

            result =
                result.Replace(";*VoiceOutput//*", this.VoiceOutput)
                    .Replace(";*Interpolation//*", this.Interpolation.ToString())
                    .Replace(";*File//*", this.GetVoice() ?? "")
                    .Replace(";*Vol//*", string.Format(", Vol={0}", this.Vol));

            // The comparison ignores letter case, so "PWM" and "Pwm" both match. For any other
            // output, the PWM and Speaker tokens stay in the written script as they are.
            if (this.VoiceOutput.ToLower() == "pwm")
            {
                result = result.Replace(";*PWM//*", "PWM Current=" + this.PwmCurrent);
                result = result.Replace(";*Speaker//*", "Speaker=" + this.Speaker);
            }

            File.WriteAllText(path, result, Encoding.UTF8);

            this.FilePath = path;

            // The build starts only once the script is on disk and FilePath records it, so
            // ClearFiles can find it afterwards.
            this.BinGenerator.Build(path);
        }

        public string BIN
        {
            get { return BinGenerator.BIN; }
        }

        public void ClearFiles()
        {
            // Removes the generated script before the build outputs and the temporary files.
            FileUtil.Delete(this.FilePath);

            this.BinGenerator.ClearFiles();
            TempFileManager.Cleanup();
        }
    }
}
