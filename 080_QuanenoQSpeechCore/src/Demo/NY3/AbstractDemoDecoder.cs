/*
 * Base for demo decoders that gather 16-bit PCM samples in a shared list and save them as a WAV
 * file. The constructor calls Initialization, so the list exists before subclass code runs.
 * Subclasses fill PcmDatas through Demo. WriterFile then adds trailing silence and passes the
 * samples to WriterDatas, which replaces any existing file and writes it at a sample rate scaled
 * by a trim percentage.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QSpeech.Core.Demo.NY3
{
    internal abstract class AbstractDemoDecoder
    {
        internal AbstractDemoDecoder()
        {
            Initialization();
        }

        /// <summary>
        /// Maps each Trim step to a rate offset in hundredths: TA values give +0.01 to +0.10, TS
        /// values give -0.01 to -0.10, and unlisted values give 0.
        /// </summary>
        private double TrimValue(Trim trim)
        {
            switch (trim)
            {
                case Trim.TA10: return 0.1;
                case Trim.TA9: return 0.09;
                case Trim.TA8: return 0.08;
                case Trim.TA7: return 0.07;
                case Trim.TA6: return 0.06;
                case Trim.TA5: return 0.05;
                case Trim.TA4: return 0.04;
                case Trim.TA3: return 0.03;
                case Trim.TA2: return 0.02;
                case Trim.TA1: return 0.01;
                case Trim.TA0: return 0;
                case Trim.TS1: return -0.01;
                case Trim.TS2: return -0.02;
                case Trim.TS3: return -0.03;
                case Trim.TS4: return -0.04;
                case Trim.TS5: return -0.05;
                case Trim.TS6: return -0.06;
                case Trim.TS7: return -0.07;
                case Trim.TS8: return -0.08;
                case Trim.TS9: return -0.09;
                case Trim.TS10: return -0.1;
                default: return 0;
            }
        }

        internal abstract IEncodingResult Demo(NY3DemoDecodeConfigure configure);

        internal virtual bool WriterFile(string filePath, int playspeed, int mute, Trim trim)
        {
            try
            {
                // Works on a copy, so repeated writes do not keep adding silence to PcmDatas.
                List<short> datas = PcmDatas.ToList();

                // Counts zero-valued samples, not time; a zero or negative mute adds nothing.
                for (int i = 0; i < mute; i++)
                    datas.Add(0);

                return WriterDatas(filePath, datas.ToList(), playspeed, trim);
            }
            catch
            {
                // Any exception is reported as false instead of being thrown.
                return false;
            }
        }

        protected bool WriterDatas(string filePath, List<short> datas, int playspeed, Trim trim)
        {
            try
            {
                if (File.Exists(filePath)) File.Delete(filePath);
                // The scaled rate is truncated to an int. For example, 16000 with TS3 gives 15520,
                // and 16000 with TA1 gives 16160.
                return new WavFile((int)(playspeed * (1 + TrimValue(trim))), datas.ToArray()).ToWaveFile(filePath);
            }
            catch
            {
                return false;
            }
        }

        protected void Initialization()
        {
            // Replaces the list rather than clearing it, so calling this again resets the
            // collected samples.
            PcmDatas = new List<short>();
        }

        protected List<short> PcmDatas { get; private set; }
    }
}
