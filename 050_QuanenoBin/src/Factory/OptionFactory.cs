using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;

namespace Quaneno.Bin.Factory
{
    /// <summary>
    /// Decodes option and pin registers, gives option texts, computes the code checksum and applies
    /// the writer settings of a ConfigData to an image buffer.
    /// </summary>
    internal static class OptionFactory
    {
        private static readonly Map_OptionDescriptionList OPTION_DESCRIPTION_LIST = new Map_OptionDescriptionList();

        internal static OptionList AnalysisOption(ChipSeries chipSeries, byte[] datas, BaseOptionRegister optionRegister)
        {
            return optionRegister.GetOption(datas, chipSeries);
        }

        internal static OptionList AnalysisOption(ChipSeries chipSeries, ushort[] datas, BaseOptionRegister optionRegister)
        {
            return optionRegister.GetOption(datas, chipSeries);
        }

        /// <summary>
        /// One pin per register map; the decoded options replace the pin's list, which keeps the
        /// pin type.
        /// </summary>
        internal static Dictionary<PinType, IOption> AnalysisPinsOption(ChipSeries chipSeries, byte[] datas, Dictionary<PinType, BaseOptionRegister> pinsOptionRegister)
        {
            return pinsOptionRegister.ToDictionary(pin => pin.Key, pin => (IOption)new Pin(pin.Key, chipSeries) { Option = pin.Value.GetOption(datas, chipSeries) });
        }

        internal static Dictionary<PinType, IOption> AnalysisPinsOption(ChipSeries chipSeries, ushort[] datas, Dictionary<PinType, BaseOptionRegister> pinsOptionRegister)
        {
            return pinsOptionRegister.ToDictionary(pin => pin.Key, pin => (IOption)new Pin(pin.Key, chipSeries) { Option = pin.Value.GetOption(datas, chipSeries) });
        }

        internal static string OptionDescription<T>(ChipSeries chipSeries, OptionItem optionItem, T value, string format)
        {
            return OPTION_DESCRIPTION_LIST.GetText(chipSeries, optionItem, value, format);
        }

        /// <summary>
        /// The checksum that BinFileReader verifies: version 1 is the MD5 hash in hex with the last
        /// hash byte first, any other version the last six hex digits of the byte sum.
        /// </summary>
        internal static string CalculateCodeChecksum(byte[] buffer, int codeChecksumVersion)
        {
            if (codeChecksumVersion == 1)
            {
                return MD5.Create().ComputeHash(buffer).Aggregate(string.Empty, (current, data) => string.Format("{0:X2}{1}", data, current));
            }

            ulong checkSum = buffer.Aggregate(0UL, (current, data) => current + data);
            string check = string.Format("{0:X6}", checkSum);
            return check.Length > 6 ? check.Substring(check.Length - 6, 6) : check;
        }

        internal static void ChangeTrimOffset(ByteBuffer buffer, IConfigData config)
        {
            if (buffer is IOtpBuffer otpBuffer && config is ConfigData configData)
            {
                otpBuffer.TrimOffset = configData.TrimOffset;
            }
        }

        internal static void ChangeTrimVDD(ByteBuffer buffer, IConfigData config)
        {
            if (buffer is IOtpTrimVDDBuffer trimVDDBuffer && config is ConfigData configData)
            {
                trimVDDBuffer.TrimVDD = configData.TrimVDD;
            }
        }

        /// <summary>
        /// Clears the rolling code of an image. The buffer of its caller (NY9U) is no
        /// IRollingCodeBuffer and no rolling-code layout of it is known, so the image is left as it
        /// is.
        /// </summary>
        internal static void ClearRollingCode(ByteBuffer buffer, IConfigData config)
        {
        }

        internal static void ChangeMaxRomSize(ByteBuffer buffer, Otp body)
        {
            if (buffer is IOtpMaxRomSizeBuffer maxRomSizeBuffer && body != null)
            {
                maxRomSizeBuffer.MaxRomSize = body.RomSizeInByte;
            }
        }
    }
}
