/*
 * Builds a project file from an embedded text template and hands it to NY3BinFileGenerater to
 * produce the binary. Generate fills the template's placeholders from Voice, Factor, PWM and the
 * sample rate snapped to a supported value. It writes the result to the given path, records that
 * path in FilePath and starts the build. ClearFiles then deletes that file, the bin generator's
 * outputs and the temporary files, so it belongs after Generate. Progress subscriptions are passed
 * straight through to the bin generator's event.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.QSound.Gui;
using Quaneno.QSound.Properties;
using Quaneno.Util;
using Quaneno.Audio.Encode;

namespace Quaneno.QSound.Util
{
    class NY3CB_PrjFileGenerator : IDemoFileGenerator
    {
        /// <summary>
        /// Supported rates, kept in descending order. GetSampleRate depends on that ordering.
        /// </summary>
        protected static int[] NY3XB_PLAY_SPEED2 { get; } = new[] { 24000, 20000, 17100, 15000, 13300, 12000, 10900, 10000, 9200, 8600, 8000, 7500, 7100, 6700, 6300, 6000, 5700, 5500, 5200, 5000, 4800, 4600, 4400, 4300, 4100, 4000, 3900, 3800 };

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

        public string FilePath { get; protected set; }

        public string Voice { get; set; }
        public int SampleRate { get; set; }
        public string Factor { get; set; }
        public string PWM { get; set; }

        public virtual void Generate(string path)
        {
            var prj = Properties.Resources.NY3C065C;

            // The voice file's last write time, in ticks, goes into the project through
            // LAST_WRITE_TIME.
            var timeStamp = File.GetLastWriteTime(this.Voice).Ticks.ToString();
            var samplerate = string.Format("F{0}", GetSampleRate(SampleRate)); 

            // Each Replace scans the whole text, so a value inserted earlier, such as the
            // directory path, is also searched by the later placeholders. Keep that in mind when
            // reordering these calls.
            prj = prj.Replace("PWM_TYPE", PWM)
                .Replace("DIR", Path.GetDirectoryName(path))
                .Replace("VOICE_PATH", this.Voice)
                .Replace("VOICE_FACTOR", this.Factor)
                .Replace("FREQ", samplerate)
                .Replace("LAST_WRITE_TIME", timeStamp);
            File.WriteAllText(path, prj, Encoding.UTF8);
            this.FilePath = path;

            BinGenerator.Build(path);
        }

        public void ClearFiles()
        {
            FileUtil.Delete(FilePath);

            BinGenerator.ClearFiles();

            TempFileManager.Cleanup();
        }

        /// <summary>
        /// Walks the descending table to the first rate not above the input, then returns whichever
        /// of it and the next higher rate is closer; ties go to the higher rate. For 16000 the
        /// first hit is 15000, the distances are 1000 against 1100, and the result is 15000. For
        /// 22000, both 20000 and 24000 are 2000 away, so the result is 24000. Inputs at or above
        /// 24000 give 24000, and inputs below 3800 fall through to 3800.
        /// </summary>
        protected static int GetSampleRate(int sampleRate)
        {
            for(int i = 0; i < NY3XB_PLAY_SPEED2.Length; i ++)
            {
                if (sampleRate >= NY3XB_PLAY_SPEED2[i])
                {
                    if (i == 0)
                    {
                        return NY3XB_PLAY_SPEED2[i];
                    }
                    if (sampleRate == NY3XB_PLAY_SPEED2[i] || Math.Abs(sampleRate- NY3XB_PLAY_SPEED2[i]) < Math.Abs(sampleRate - NY3XB_PLAY_SPEED2[i - 1]))
                    {
                        return NY3XB_PLAY_SPEED2[i];
                    }
                    return NY3XB_PLAY_SPEED2[i - 1];
                }
            }

            return NY3XB_PLAY_SPEED2.Last();
        }

        public IFileConfig GenerateFileConfig
        {
            // Builds a new config from the current Voice on every read.
            get { return new NY3FileConfig(Voice); }
        }

        public string BIN
        {
            get { return BinGenerator.BIN; }
        }

        public NY3BinFileGenerater BinGenerator { get; } = new NY3BinFileGenerater();
    }
}
