/*
 * Static entry point for the encoders: each method asks EncoderFactory for the encoder matching
 * its configure and forwards the call, returning a fallback value when no encoder is found.
 * Encoding chooses the SPI path or the file path from the configure's type, ROM sizes come in
 * bytes or in words, and support checks come as a flag or as a result. GetScale maps a chip series
 * to the scale table object of its encoder family, and the turning-point conversion is handed on
 * to its own class.
 */
using Quaneno.Audio.Encode.Factory;
using Quaneno.Audio.Encode.Map;
using Quaneno.Core;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Quaneno.Audio.Encode
{
    public static class VoiceEncodeManager
    {
        /// <summary>
        /// Configures derived from AbstractSPIEncodingConfigure go to SPI_Encode and all others go
        /// to Encode; with no encoder, the result holds CANNOT_OPEN_FILE and only the file name,
        /// without its directory.
        /// </summary>
        public static IEncodingResult Encode(IEncodingConfigure configure)
        {
            IVoiceEncoder encoder = EncoderFactory.GetEncoder(configure);
            if (encoder != null)
            {
                if (configure is AbstractSPIEncodingConfigure spiConfigure)
                    return encoder.SPI_Encode(spiConfigure);
                else
                    return encoder.Encode(configure);
            }
            else
                return new EncodingResult(EncodingResultCode.CANNOT_OPEN_FILE, Path.GetFileName(configure.FilePath));
        }

        /// <summary>
        /// Returns -1 when the factory finds no encoder.
        /// </summary>
        public static int GetTargetROMSizeInByte(IFileRomSizeConfig configure) => EncoderFactory.GetEncoder(configure)?.GetTargetROMSize(configure) ?? -1;

        public static int GetTargetROMSizeInByte(ISampleCountRomSizeConfig configure) => EncoderFactory.GetEncoder(configure)?.GetTargetROMSize(configure) ?? -1;

        /// <summary>
        /// Words are bytes halved with integer division, so 7 bytes give 3 words, and the -1 for a
        /// missing encoder becomes 0.
        /// </summary>
        public static int GetTargetROMSizeInWord(IFileRomSizeConfig configure) => GetTargetROMSizeInByte(configure) / 2;

        public static int GetTargetROMSizeInWord(ISampleCountRomSizeConfig configure) => GetTargetROMSizeInByte(configure) / 2;

        /// <summary>
        /// Returns false when no encoder is found, while the result variant below returns null in
        /// that case.
        /// </summary>
        public static bool IsFileSupport(IFileConfig configure) => EncoderFactory.GetEncoder(configure)?.VerifyFileSupport(configure) ?? false;

        public static IEncodingResult IsFileSupportResult(IFileConfig configure) => EncoderFactory.GetEncoder(configure)?.VerifyFileSupportResult(configure);

        /// <summary>
        /// Returns the scale object of the chip's encoder family cast with as, so asking for the
        /// wrong T yields null, as does any chip series not listed.
        /// </summary>
        public static T GetScale<T>(ChipSeries chipSeries) where T : class
        {
            switch (chipSeries)
            {
                case ChipSeries.NY3_AA:
                case ChipSeries.NY3_AA_1:
                case ChipSeries.NY3_AA_2:
                case ChipSeries.NY3_AA_3:
                    return NY3.NY3AAEncoder.Scale as T;
                case ChipSeries.NY3_AB:
                case ChipSeries.NY3_AB_1:
                case ChipSeries.NY3_AB_2:
                    return NY3.NY3ABEncoder.Scale as T;
                case ChipSeries.NY3_BB:
                case ChipSeries.NY3_BB_1:
                case ChipSeries.NY3_BB_2:
                    return NY3.NY3BBEncoder.Scale as T;
                case ChipSeries.NY3_CB:
                case ChipSeries.NY3_CB_1:
                case ChipSeries.NY3_CB_2:
                case ChipSeries.NY3_CB_3:
                    return NY3.NY3CBEncoder.Scale as T;
                case ChipSeries.NY_RBoard_3_C:
                    // This chip uses the PE encoder's VirtualScale rather than a Scale property.
                    return NY3.NY3PEEncoder.VirtualScale as T;
                case ChipSeries.NY3_DB:
                case ChipSeries.NY3_DB_1:
                case ChipSeries.NY3_DB_2:
                    return NY3.NY3DBEncoder.Scale as T;
                case ChipSeries.NY_Tool_3_E:
                    return NY3.NY3LAEncoder.Scale as T;
                case ChipSeries.NY4_A:
                case ChipSeries.NY4_AL:
                case ChipSeries.NY4_AH:
                case ChipSeries.NY4_AR:
                case ChipSeries.NY4_L3:
                case ChipSeries.NY_I_4:
                case ChipSeries.V4X:
                    return NY4.EncoderNY4.Scale as T;
                case ChipSeries.NY5_A:
                case ChipSeries.NY5_A_1:
                case ChipSeries.NY5_A_2:
                case ChipSeries.NY5_A_3:
                case ChipSeries.NY5_A_4:
                case ChipSeries.NY5_A_5:
                case ChipSeries.NY5_A_6:
                case ChipSeries.NY5_A_7:
                case ChipSeries.NY5_A_8:
                case ChipSeries.NY5_A_9:
                case ChipSeries.NY5_A_10:
                case ChipSeries.NY5_A_11:
                case ChipSeries.V5X:
                    return NY5.Scale.ScaleTable as T;
                case ChipSeries.NY5_APlus:
                case ChipSeries.NY5_APlus_05:
                case ChipSeries.NY5_APlus_20X:
                case ChipSeries.NY5_APlus_AX:
                case ChipSeries.V5PX:
                    return IxbeZo.Scale.ScaleTable as T;
                case ChipSeries.NY6_A:
                case ChipSeries.NY6_APure:
                case ChipSeries.NY6_ANocons:
                case ChipSeries.NY6_APurePlus:
                case ChipSeries.V6X:
                    return NY6.Scale.ScaleTable as T;
                case ChipSeries.VALRATRA_AL:
                case ChipSeries.VALRATRA_AM:
                case ChipSeries.VALRATRA_AH:
                case ChipSeries.V7X:
                    return VALRATRA.Scale.Scalar_Table_6Bit as T;
                case ChipSeries.TELTENIX_I:
                case ChipSeries.TELTENIX_IB:
                    // Each call builds fresh TELTENIX tables.
                    return TELTENIXVoiceEncoder.Scale as T;
                default:
                    return default;
            }
        }

        /// <summary>
        /// Hands the data, the rate and maxLevel, which is 100 unless given, to
        /// DataConvertToTurningPoint and returns the points from its Execute.
        /// </summary>
        public static List<Point> DataConvertToTurningPoint(List<byte> datas, int rate, byte maxLevel = 100)
        {
            var convert = new DataConvertToTurningPoint(datas, rate, maxLevel);
            return convert.Execute();
        }
    }
}
