/*
 * Fills the NX13FM54A script template with voice output, interpolation, voice line and volume
 * values, and adds PWM current and speaker only for PWM output. It writes the script as UTF-8 and
 * then has an NX13FM bin generator build from it. The BIN reported here is that generator's
 * PackBIN path rather than a plain BIN.
 */
namespace Quaneno.QSound.Util.DemoFile
{
    using System;
    using System.IO;
    using System.Text;
    using Quaneno.QSound.Properties;
    using Quaneno.QSound.Util.BinFile;
    using Quaneno.Util;

    class NX13FM_QCFileGenerator : NX1EF_QCFileGenerator, IDemoFileGenerator
    {
        private NX13FMBinFileGenerater BinGenerator { get; } = new NX13FMBinFileGenerater();

        public event Action<int> ProgressChange
        {
            add { this.BinGenerator.ProgressChange += value; }
            remove { this.BinGenerator.ProgressChange -= value; }
        }

        public override void Generate(string path)
        {
            string result = Properties.Resources.NX13FM54A;

            result =
                result.Replace(";*VoiceOutput//*", this.VoiceOutput)
                    .Replace(";*Interpolation//*", this.Interpolation.ToString())
                    .Replace(";*File//*", this.GetVoice() ?? "")
                    .Replace(";*Vol//*", string.Format(", Vol={0}", this.Vol));

            // Any letter case of "pwm" qualifies. Other outputs leave both PWM tokens untouched in
            // the written script.
            if (this.VoiceOutput.ToLower() == "pwm")
            {
                result = result.Replace(";*PWM//*", "PWM Current=" + this.PwmCurrent);
                result = result.Replace(";*Speaker//*", "Speaker=" + this.Speaker);
            }

            File.WriteAllText(path, result, Encoding.UTF8);

            this.FilePath = path;

            this.BinGenerator.Build(path);
        }

        public string BIN
        {
            // Callers get the packed output path from the FM bin generator.
            get { return this.BinGenerator.PackBIN; }
        }

        public void ClearFiles()
        {
            // Deletes the script written by Generate, then the FM generator's files, then the
            // temporary files.
            FileUtil.Delete(this.FilePath);

            this.BinGenerator.ClearFiles();
            TempFileManager.Cleanup();
        }
    }
}
