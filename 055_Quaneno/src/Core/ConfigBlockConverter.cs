/*
 * Turns a chip mask ROM description into a config block byte array and back, using a per-family
 * converter chosen by CreateConverter. ConvertFrom runs that converter. For the IxbeZo,
 * IxbeZoVirtual, NY8A and NY8T families it also sets BinFileReaderLimitVersion from the enabled
 * options and pins. ConvertTo can put an 8-byte header built from the ROM id in front of that
 * data. LoadFrom goes the other way and replaces the caller's body with the one rebuilt from
 * bytes.
 */
using System;
using System.Linq;

namespace Quaneno.Core
{
    public static class ConfigBlockConverter
    {
        /// <summary>
        /// Never throws. Any exception yields an empty result whose ConvertedData is null, so
        /// Success is false. A family with no converter gets an empty array, which also reports
        /// Success false.
        /// </summary>
        public static ConfigBlockConvertResult ConvertFrom(IMicronMaskRom body)
        {
            try
            {
                var converter = CreateConverter(body);
                var convertResult = new ConfigBlockConvertResult();

                convertResult.ConvertedData =
                    converter == null
                    ? new byte[] { }
                    : converter.Convert();

                // Within a case the checks run in order, and each later match overwrites the
                // earlier value, so the result is the last rule that applies, not a sum. For
                // example, PWM high quality (3) plus buzzer output (7) ends at 7, and PWM alone on
                // a four-pin package ends at 4. Families not listed here keep 0.
                switch (body.Family)
                {
                    case ChipFamily.IxbeZoVirtual:
                        {
                            var b = body as IxbeZoVirtualMaskRom;
                            if (b != null && b.PwmHighQuality == OptionSwitch.ENABLE)
                            {
                                convertResult.BinFileReaderLimitVersion = 3;
                            }

                            // A four-pin package or any pin whose Type is RESET raises the limit
                            // to 4. Pins of other classes fail the cast and count as no match.
                            if (body.Pins.Count == 4 ||
                                body.Pins.Any(pin =>
                                {
                                    var reset4Pin = pin as IxbeZoVirtualMicronPin;
                                    if (reset4Pin != null && reset4Pin.Type == MicronPinType.RESET)
                                    {
                                        return true;
                                    }
                                    return false;
                                }))
                            {
                                convertResult.BinFileReaderLimitVersion = 4;
                            }
                            if (b != null && b.AudioOutputToBuzzer == OptionSwitch.ENABLE)
                            {
                                convertResult.BinFileReaderLimitVersion = 7;
                            }
                        }
                        break;
                    // Same three rules as the virtual case, tested on the non-virtual ROM and pin
                    // classes.
                    case ChipFamily.IxbeZo:
                        {
                            var b = body as IxbeZoMaskRom;
                            if (b != null && b.PwmHighQuality == OptionSwitch.ENABLE)
                            {
                                convertResult.BinFileReaderLimitVersion = 3;
                            }

                            if (body.Pins.Count == 4 ||
                                body.Pins.Any(pin =>
                                {
                                    var reset4Pin = pin as IxbeZoMicronPin;
                                    if (reset4Pin != null && reset4Pin.Type == MicronPinType.RESET)
                                    {
                                        return true;
                                    }
                                    return false;
                                }))
                            {
                                convertResult.BinFileReaderLimitVersion = 4;
                            }
                            if (b != null && b.AudioOutputToBuzzer == OptionSwitch.ENABLE)
                            {
                                convertResult.BinFileReaderLimitVersion = 7;
                            }
                        }
                        break;
                    case ChipFamily.NY8A:
                    case ChipFamily.NY8T:
                        {
                            // Only NY8BM72A looks for a pin with UltraSink enabled. The 64A rule
                            // below tests other ids, so at most one of the two rules sets a value
                            // for a given body.
                            if (body.Id == MaskRomId.NY8BM72A)
                            {
                                if (body.Pins.Any(pin =>
                                {
                                    var ultraPin = pin as NY8MicronPin;
                                    if (ultraPin != null && ultraPin.UltraSink == OptionSwitch.ENABLE)
                                    {
                                        return true;
                                    }
                                    return false;
                                }))
                                {
                                    convertResult.BinFileReaderLimitVersion = 2;
                                }
                            }

                            if (new[] { MaskRomId.NY8TE64A, MaskRomId.NY8BE64A }.Any(id => id == body.Id))
                            {
                                var ny8 = body as NY8MaskRom;
                                if (ny8 != null && ny8.IsNY8TE64AVersionC)
                                {
                                    // Version C gives 5 for NY8TE64A and 9 for NY8BE64A.
                                    convertResult.BinFileReaderLimitVersion = (body.Id == MaskRomId.NY8TE64A ? (ulong)5 : (ulong)9);
                                }
                            }
                        }
                        break;
                }

                return convertResult;
            }
            catch
            {
                return new ConfigBlockConvertResult();
            }
        }

        /// <summary>
        /// With isAppendBodyInfo false the converted data is returned unchanged. Otherwise the
        /// result is 8 bytes longer: byte 0 is 0x20, bytes 1 to 6 hold the ASCII id name with "NY"
        /// removed, and byte 7 is zero. For NY8TE64A the name becomes "8TE64A", filling the six
        /// bytes exactly, and a 100-byte block yields 108 bytes.
        /// </summary>
        public static byte[] ConvertTo(IMicronMaskRom body, bool isAppendBodyInfo = true)
        {
            var tmp = ConvertFrom(body).ConvertedData;
            if (!isAppendBodyInfo)
            {
                return tmp;
            }

            var result = new byte[tmp.Length + 8];
            // Copies only the first six bytes of the shortened id name.
            Array.Copy(System.Text.Encoding.ASCII.GetBytes(body.Id.ToString().Replace("NY", "")), 0, result, 1, 6);
            result[0] = 0x20;
            result[7] = 0x00;
            Array.Copy(tmp, 0, result, 8, tmp.Length);
            return result;
        }

        /// <summary>
        /// Returns false when the family has no converter, when an NY8A or NY8T body does not get
        /// an NY8ConfigBlockConverter, or when conversion throws. If ConvertBack throws, body is
        /// left as it was, because the assignment follows the call.
        /// </summary>
        public static bool LoadFrom(byte[] bytes, ref IMicronMaskRom body, int index = 0, IConfigData config = null)
        {
            try
            {
                var converter = CreateConverter(body);
                if (converter == null)
                {
                    return false;
                }

                // Copied to a local because a ref parameter cannot be used inside the lambda
                // below.
                var b = body;
                if (new[] { ChipFamily.NY8A, ChipFamily.NY8T }.Any(family => family == b.Family))
                {
                    var converterTmp = converter as NY8ConfigBlockConverter;
                    if (converterTmp == null)
                    {
                        return false;
                    }

                    // Only the NY8 converter's ConvertBack receives config; the other families'
                    // converters are called without it.
                    body = converterTmp.ConvertBack(bytes, index, config) as IMicronMaskRom;
                }
                else
                {
                    body = converter.ConvertBack(bytes, index) as IMicronMaskRom;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the body's family to its converter. NY8A and NY8T share one, and NY9TA passes false
        /// as an extra argument. Any other family yields null, which ConvertFrom turns into an
        /// empty array and LoadFrom into false.
        /// </summary>
        private static IConfigBlockConverter CreateConverter(IMicronMaskRom body)
        {
            switch (body.Family)
            {
                case ChipFamily.NY4A:
                    return new NY4ConfigBlockConverter(body);
                case ChipFamily.NY5A:
                    return new NY5ConfigBlockConverter(body);
                case ChipFamily.IxbeZoVirtual:
                    return new IxbeZoVirtualConfigBlockConverter(body);
                case ChipFamily.IxbeZo:
                    return new IxbeZoConfigBlockConverter(body);
                case ChipFamily.NY6A:
                    return new NY6ConfigBlockConverter(body);
                case ChipFamily.NY7A:
                    return new NY7ConfigBlockConverter(body);
                case ChipFamily.NY8A:
                case ChipFamily.NY8T:
                    return new NY8ConfigBlockConverter(body);
                case ChipFamily.NY8F9:
                    return new NY8F9ConfigBlockConverter(body);
                case ChipFamily.TELTENIX:
                    return new TELTENIXConfigBlockConverter(body);
                case ChipFamily.NY9TA:
                    return new NY9TConfigBlockConverter(body, false);
                case ChipFamily.NY9UB:
                    return new NY9UBConfigBlockConverter(body);
                case ChipFamily.NX1:
                    return new NX1ConfigBlockConverter(body);
                case ChipFamily.NX1EF:
                    return new NX1EFConfigBlockConverter(body);
                default:
                    return null;
            }
        }
    }

    public class ConfigBlockConvertResult
    {
        /// <summary>
        /// True only for non-null, non-empty data, so a conversion that threw and a family without
        /// a converter both read as unsuccessful.
        /// </summary>
        public bool Success
        {
            get
            {
                return (this.ConvertedData != null) && (this.ConvertedData.Length > 0);
            }
        }
        public byte[] ConvertedData { get; set; }
        /// <summary>
        /// Stays 0 unless ConvertFrom matches one of its family rules.
        /// </summary>
        public UInt64 BinFileReaderLimitVersion { get; set; }
    }
}
