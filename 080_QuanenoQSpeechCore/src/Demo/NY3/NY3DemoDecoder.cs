/*
 * Runs a demo encode and decode for one configuration and writes the decoded sound as a WAV file.
 * An empty path produces only a silent file built from the mute count, play speed and trim.
 * Otherwise the chip series picks a demo decoder: Demo must run first to fill its PCM buffer, then
 * WriterFile writes it. The decoder's encoding result is returned, or a Failure result if writing
 * fails. A series not listed in the switch writes nothing and returns the Success result built
 * from the located source.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.IO;

namespace Quaneno.QSpeech.Core.Demo.NY3
{
    public static class NY3DemoDecoder
    {
        public static IEncodingResult Encode(NY3DemoDecodeConfigure configure)
        {
            // A null or empty path means silence only: a Success result is returned after the mute
            // file is written.
            if (string.IsNullOrEmpty(configure.FilePath))
            {
                NY3EncodingResult muteResult = new NY3EncodingResult(EncodingResultCode.Success, configure.FilePath, null);
                GenerateMuteVoice(configure.OutFileName, configure.PlaySpeed, configure.Mute, configure.Trim);
                return muteResult;
            }

            // The source is used here only to build results; each demo decoder searches for the
            // source again itself.
            IRawAudioSource src = EncodeFactory.AudioSourceSearch(configure.FilePath);  //尋找音頻來源
            // Returned unchanged when the series matches no case in the switch below.
            IEncodingResult result = new NY3EncodingResult(EncodingResultCode.Success, src, null);

            // Decoder class names do not always match the series they serve: for example NY3CB and
            // NY3CC use NY3BBDemoDecoder, and NY3CX and NY3DX use NY3CBDemoDecoder.
            switch (configure.Series)
            {
                case Quaneno.Core.ChipSeries.NY3AA:
                case Quaneno.Core.ChipSeries.NY3AB:
                case Quaneno.Core.ChipSeries.NY3BA:
                case Quaneno.Core.ChipSeries.NY3PX:
                case Quaneno.Core.ChipSeries.NYN_AA:
                case Quaneno.Core.ChipSeries.NYD_BA:
                    NY3AADemoDecoder nY3AADemo = new NY3AADemoDecoder();
                    result = nY3AADemo.Demo(configure); //模擬解碼
                    // WriterFile must follow Demo, since Demo fills the PCM buffer it writes.
                    if (!nY3AADemo.WriterFile(configure.OutFileName, configure.PlaySpeed, configure.Mute, configure.Trim))
                    {
                        // On a write failure the encoding result from Demo is dropped and a
                        // Failure result holding only the source is returned.
                        return new NY3EncodingResult(EncodingResultCode.Failure, src, null);
                    }
                    break;
                case Quaneno.Core.ChipSeries.NY3BB:
                case Quaneno.Core.ChipSeries.NY3BC:
                case Quaneno.Core.ChipSeries.NY3BX:
                    NY3ABDemoDecoder nY3ABDemo = new NY3ABDemoDecoder();
                    result = nY3ABDemo.Demo(configure);
                    if (!nY3ABDemo.WriterFile(configure.OutFileName, configure.PlaySpeed, configure.Mute, configure.Trim))
                    {
                        return new NY3EncodingResult(EncodingResultCode.Failure, src, null);
                    }
                    break;
                case Quaneno.Core.ChipSeries.NY3CB:
                case Quaneno.Core.ChipSeries.NY3CC:
                case Quaneno.Core.ChipSeries.NY22V_CBL02:
                    NY3BBDemoDecoder nY3BBDemo = new NY3BBDemoDecoder();
                    result = nY3BBDemo.Demo(configure);
                    if (!nY3BBDemo.WriterFile(configure.OutFileName, configure.PlaySpeed, configure.Mute, configure.Trim))
                    {
                        return new NY3EncodingResult(EncodingResultCode.Failure, src, null);
                    }
                    break;
                case Quaneno.Core.ChipSeries.NY3CX:
                case Quaneno.Core.ChipSeries.NY3DX:
                    NY3CBDemoDecoder nY3CBDemo = new NY3CBDemoDecoder();
                    result = nY3CBDemo.Demo(configure);
                    if (!nY3CBDemo.WriterFile(configure.OutFileName, configure.PlaySpeed, configure.Mute, configure.Trim))
                    {
                        return new NY3EncodingResult(EncodingResultCode.Failure, src, null);
                    }
                    break;
                case Quaneno.Core.ChipSeries.NY3DB:
                    NY3DBDemoDecoder nY3DBDemo = new NY3DBDemoDecoder();
                    result = nY3DBDemo.Demo(configure);
                    if (!nY3DBDemo.WriterFile(configure.OutFileName, configure.PlaySpeed, configure.Mute, configure.Trim))
                    {
                        return new NY3EncodingResult(EncodingResultCode.Failure, src, null);
                    }
                    break;
                case Quaneno.Core.ChipSeries.NY3PE:
                    NY3PEDemoDecoder nY3PEDemo = new NY3PEDemoDecoder();
                    result = nY3PEDemo.Demo(configure);
                    if (!nY3PEDemo.WriterFile(configure.OutFileName, configure.PlaySpeed, configure.Mute, configure.Trim))
                    {
                        return new NY3EncodingResult(EncodingResultCode.Failure, src, null);
                    }
                    break;
                case Quaneno.Core.ChipSeries.NY3LA:
                case Quaneno.Core.ChipSeries.NY22V_LAL02:
                    NY3LADemoDecoder nY3LADemo = new NY3LADemoDecoder();
                    result = nY3LADemo.Demo(configure);
                    if (!nY3LADemo.WriterFile(configure.OutFileName, configure.PlaySpeed, configure.Mute, configure.Trim))
                    {
                        return new NY3EncodingResult(EncodingResultCode.Failure, src, null);
                    }
                    break;
                // NY4AA and IxbeZo use their own encoders but still return their results through
                // this method.
                case Quaneno.Core.ChipSeries.NY4AA:
                    NY4AADemoDecoder nY4AADemo = new NY4AADemoDecoder();
                    result = nY4AADemo.Demo(configure);
                    if (!nY4AADemo.WriterFile(configure.OutFileName, configure.PlaySpeed, configure.Mute, configure.Trim))
                    {
                        return new NY3EncodingResult(EncodingResultCode.Failure, src, null);
                    }
                    break;
                case Quaneno.Core.ChipSeries.IxbeZo:
                    IxbeZoDemoDecoder ixbeZoDemo = new IxbeZoDemoDecoder();
                    result = ixbeZoDemo.Demo(configure);
                    if (!ixbeZoDemo.WriterFile(configure.OutFileName, configure.PlaySpeed, configure.Mute, configure.Trim))
                    {
                        return new NY3EncodingResult(EncodingResultCode.Failure, src, null);
                    }
                    break;
                // Unlisted series produce no output file yet keep the Success result.
                default:
                    break;
            }

            return result;
        }


        /// <summary>
        /// 通常用於裝置測試的開頭與結尾無聲檔；
        /// 或只能用於空的旋律指令。
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="playspeed"></param>
        /// <param name="mute"></param>
        /// <param name="trim"></param>
        private static void GenerateMuteVoice(string filePath, int playspeed, int mute, Trim trim)
        {
            // Deletes any existing file first so none of its earlier content remains.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            // The sample rate is the play speed scaled by the trim, truncated to int: 16000 with
            // TA5 gives 16800, with TS10 gives 14400; the data is mute zero samples, and an empty
            // array when mute is 0.
            WavFile wav = new WavFile((int)(playspeed * (1 + TrimValue(trim))), new short[mute]);
            wav.ToWaveFile(filePath);
        }

        /// <summary>
        /// 音檔編輯，Trim = TA0 ~ 10%
        /// </summary>
        /// <param name="trim"></param>
        /// <returns></returns>
        private static double TrimValue(Trim trim)
        {
            // TAn adds n percent and TSn removes n percent, from TA10 (+0.1) down to TS10 (-0.1);
            // TA0 gives 0.
            switch (trim)
            {
                case Trim.TA10:
                    return 0.1;
                case Trim.TA9:
                    return 0.09;
                case Trim.TA8:
                    return 0.08;
                case Trim.TA7:
                    return 0.07;
                case Trim.TA6:
                    return 0.06;
                case Trim.TA5:
                    return 0.05;
                case Trim.TA4:
                    return 0.04;
                case Trim.TA3:
                    return 0.03;
                case Trim.TA2:
                    return 0.02;
                case Trim.TA1:
                    return 0.01;
                case Trim.TA0:
                    return 0.00;
                case Trim.TS1:
                    return -0.01;
                case Trim.TS2:
                    return -0.02;
                case Trim.TS3:
                    return -0.03;
                case Trim.TS4:

                    return -0.04;
                case Trim.TS5:
                    return -0.05;
                case Trim.TS6:
                    return -0.06;
                case Trim.TS7:
                    return -0.07;
                case Trim.TS8:
                    return -0.08;
                case Trim.TS9:
                    return -0.09;
                case Trim.TS10:
                    return -0.1;
                // Any other value leaves the play speed unchanged.
                default:
                    return 0.00;
            }
        }
    }
}
