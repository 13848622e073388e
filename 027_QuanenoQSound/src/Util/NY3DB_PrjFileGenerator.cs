/*
 * Follows the same generation flow as its base class but fills a different embedded template.
 * Sample-rate snapping, FilePath, ClearFiles, the progress event and the bin generator all come
 * from NY3CB_PrjFileGenerator.
 */
using System.IO;
using System.Text;
using Quaneno.QSound.Gui;
using Quaneno.QSound.Properties;

namespace Quaneno.QSound.Util
{
    class NY3DB_PrjFileGenerator : NY3CB_PrjFileGenerator
    {
        public override void Generate(string path)
        {
            var prj = Properties.Resources.NY3D115C;

            var timeStamp = File.GetLastWriteTime(this.Voice).Ticks.ToString();
            var samplerate = string.Format("F{0}", GetSampleRate(SampleRate));

            // Uses the base class's placeholders in a different order. Each Replace still sees the
            // values inserted before it, so the order matters.
            prj = prj.Replace("DIR", Path.GetDirectoryName(path))
                .Replace("VOICE_PATH", this.Voice)
                .Replace("VOICE_FACTOR", this.Factor)
                .Replace("LAST_WRITE_TIME", timeStamp)
                .Replace("FREQ", samplerate)
                .Replace("PWM_TYPE", PWM);

            File.WriteAllText(path, prj, Encoding.UTF8);
            this.FilePath = path;

            BinGenerator.Build(path);
        }
    }
}
