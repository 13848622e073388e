/*
 * Decode accepts a V8lxFile source or a raw configure, sets a rounded playback rate and passes the
 * bytes to the static Decode. That method splits the bytes into nibbles and runs a state machine
 * over them. An 0xF escape followed by a command nibble opens a segment: either ADPCM nibbles read
 * with a chosen scale row and sign mode, or raw pairs. Samples are built around a midpoint of 256
 * and shifted into 16-bit range. A successful result comes only from an 0xF command, read after an
 * escape or straight after a raw segment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Decode
{
    /// <summary>
    /// Decodes TELTENIX voice data, a nibble stream of escape codes and ADPCM or raw segments, using
    /// the NYxx3cb scale tables.
    /// </summary>
    internal class TELTENIXVoiceDecoder : IVoiceDecoder
    {
        public IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            // A missing configure or any other exception ends in the catch and yields a default
            // DecodingResult.
            try
            {
                TELTENIXRawDataDecodingConfigure configure = null;
                ObjectUtils.Switch(
                    ObjectUtils.Case<DecodingConfigure>(config =>
                    {
                        if (!(config.Source is V8lxFile file))
                        {
                            return;
                        }
                        configure = new TELTENIXRawDataDecodingConfigure(file);
                    }),
                    ObjectUtils.Case<TELTENIXRawDataDecodingConfigure>(
                        config =>
                        {
                            configure = config;
                        }))(iconfigure);
                if (configure == null)
                {
                    throw new Exception("set configure not support this function.");
                }

                byte[] data = configure.Data;
                DecodingResult result = new DecodingResult();
                result.SamplesPerSecond = GetPlaySpeed(configure.SamplesPerSecond);
                IDecodingResult notFullStackResult = Decode(data);
                if (!notFullStackResult.Success)
                {
                    return result;
                }
                result.SampleDatas = notFullStackResult.SampleDatas;
                result.Success = true;
                return result;
            }
            catch
            {
                return new DecodingResult();
            }
        }

        static IDecodingResult Decode(byte[] data)
        {
            var scale = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(ChipSeries.NYxx3cb);
            var pcmList = new List<short>();
            using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
            {
                var byteList = new List<byte>();
                var length = br.BaseStream.Length;
                // Each byte becomes two nibbles, high first; a read past the end returns -1, which
                // the byte casts below turn into 0xFF.
                for (var i = 0; i < length; i++)
                {
                    var packedByte = br.ReadByte();
                    byteList.Add((byte) ((packedByte & 0xF0) >> 4));
                    byteList.Add((byte) (packedByte & 0xF));
                }
                var buffer = new MemoryStream(byteList.ToArray());
                // scaleNumber is the table row; signCode is the segment mode (-1 for 4-bit signed
                // codes, 0 and 1 for negative and positive 5-bit codes, 2 for raw pairs, -0x80
                // before any segment); specialIndex holds the last nibble of a raw segment.
                var scaleNumber = 0xff;
                var signCode = -0x80;
                var specialIndex = 0xff;
                while (buffer.Position < buffer.Length)
                {
                    var data_b = buffer.ReadByte();
                    // Outside raw mode only an 0xF escape starts a command, and other nibbles are
                    // passed over; right after a raw segment the next nibble is itself the
                    // command.
                    if (data_b == 0xf || signCode == 2)
                    {
                        if (signCode == 2)
                        {
                            if (specialIndex == (data_b & 0b1111_1110))
                            {
                                data_b = 0x1e;
                            }
                        }
                        else
                        {
                            data_b = buffer.ReadByte();
                        }
                        // 0xE selects raw pairs; 0xB and 0x9 take the row from the next nibble for
                        // positive and negative 5-bit codes; 0xA takes it from the next nibble
                        // plus 6; 0xF ends the stream; any other nibble is a row code for 4-bit
                        // codes.
                        switch (data_b)
                        {
                            case 0xe:
                                signCode = 2;
                                break;
                            case 0xb:
                                signCode = 1;
                                scaleNumber = (byte) buffer.ReadByte();
                                break;
                            case 0x9:
                                signCode = 0;
                                scaleNumber = (byte) buffer.ReadByte();
                                break;
                            case 0xa:
                                signCode = -1;
                                scaleNumber = DataToScaleIndex((byte) buffer.ReadByte(), true);
                                break;
                            case 0xf:
                                return new DecodingResult
                                {
                                    Success = true,
                                    SampleDatas = pcmList.ToArray()
                                };
                            default:
                                signCode = -1;
                                scaleNumber = DataToScaleIndex((byte) data_b, false);
                                break;
                        }

                        switch (signCode)
                        {
                            case -1:
                            case 0:
                            case 1:
                                var nibble = (byte) buffer.ReadByte();
                                // Each nibble until an escape becomes (value - 256) << 7, e.g. a
                                // table value of 40 in mode 1 gives 296 and then 5120. Running out
                                // of data returns a default, failed result.
                                while (nibble != 0xf)
                                {
                                    if (nibble == 0xff)
                                    {
                                        return new DecodingResult();
                                    }
                                    pcmList.Add((short) ((CalculatePcmData(nibble, scale, scaleNumber, signCode) - 256) << 7));
                                    nibble = (byte) buffer.ReadByte();
                                    // An 0xF followed by 0–3 is passed over together with that
                                    // nibble, and decoding stays in the same segment; any other
                                    // follower ends the segment.
                                    while (nibble == 0xf)
                                    {
                                        nibble = (byte) buffer.ReadByte();
                                        if (nibble != 0 && nibble != 1 && nibble != 2 && nibble != 3)
                                        {
                                            nibble = 0xF;
                                            // With the decrement after the loop, this leaves the
                                            // position one nibble before the 0xF; the outer loop
                                            // passes over that nibble and then reads the escape.
                                            buffer.Position -= 2;
                                            break;
                                        }

                                        nibble = (byte) buffer.ReadByte();
                                    }
                                }
                                // When the segment's first nibble is 0xF, this steps back onto it
                                // so the outer loop reads it as an escape.
                                buffer.Position--;
                                break;
                            case 2:
                                specialIndex = 0;
                                // Pairs continue until y has bit 0 set, and that y is kept in
                                // specialIndex; a read past the end gives 0xFF, whose bit 0 also
                                // ends the loop.
                                while ((specialIndex & 0b1) == 0)
                                {
                                    var x = (byte) buffer.ReadByte();
                                    var y = (byte) buffer.ReadByte();
                                    // x 0b1010 with y 0b0100 gives 36, result 328 and sample 9216;
                                    // x 0b0010 with the same y clears bit 3, giving result 180 and
                                    // sample -9728.
                                    var value = (ushort) (y & 0b1110);
                                    value += (ushort) ((x & 0b0111) << 4);
                                    if ((x & 0b1000) == 0)
                                    {
                                        value = (ushort) Math.Abs(0b1111_1111_1111_1110 - value);
                                    }
                                    var result = (ushort) (((value << 1) + 256) & 0b1_1111_1111);
                                    pcmList.Add((short)((result - 256) << 7));
                                    specialIndex = y;
                                }
                                break;
                        }
                    }
                }
            }
            return new DecodingResult();
        }

        /// <summary>
        /// Small scale maps command nibbles 4–7 to rows 0–3, 0xC and 0xD to rows 4 and 5, and
        /// anything else to 0; big scale adds 6, giving rows 6–21 for nibbles 0–15.
        /// </summary>
        private static byte DataToScaleIndex(byte index, bool isBigScale)
        {
            if (!isBigScale)
            {
                switch (index)
                {
                    case 0x4:
                        return 0;
                    case 0x5:
                        return 1;
                    case 0x6:
                        return 2;
                    case 0x7:
                        return 3;
                    case 0xc:
                        return 4;
                    case 0xd:
                        return 5;
                    default:
                        return 0;
                }
            }
            else
            {
                return (byte) (index + 6);
            }
        }

        /// <summary>
        /// Mode -1 uses bit 3 as the sign and reads Bit4 column (data + 1) &amp; 7, with 7 going to
        /// column 0; modes 0 and 1 subtract the Bit5 value from 256 or add it to 256; any other
        /// mode gives 256, which the caller turns into 0.
        /// </summary>
        private static ushort CalculatePcmData(byte data, IDictionary<ScaleType, ushort[,]> scaler, int scaleNumber, int sign)
        {
            switch (sign)
            {
                case -1:
                    ushort value = scaler[ScaleType.Bit4][scaleNumber, data == 7 ? 0 : ((data + 1) & 7)];
                    value = (data & 0b1000) == 0b1000 ? (ushort) (value + 0x100) : (ushort) (0x100 - value);
                    return value;
                case 0:
                    ushort value2 = scaler[ScaleType.Bit5][scaleNumber, data];
                    value2 = (ushort) (256 - value2);
                    return value2;
                case 1:
                    return (ushort) (scaler[ScaleType.Bit5][scaleNumber, data] + 256);
                default:
                    return 0x100;
            }
        }

        /// <summary>
        /// E.g. 16000 gives 1000000 / 16000 - 1 = 61.5, rounded to 62, then 1000000 / 63 = 15873
        /// with integer division.
        /// </summary>
        private static int GetPlaySpeed(int sampleRate) =>
            (int) (1000000 / ((GetPlaySpeedPH(sampleRate) & 0xffff) + 1));

        private static int GetPlaySpeedPH(int sampleRate) =>
            (int) Math.Round((double) 1000000 / sampleRate - 1, MidpointRounding.AwayFromZero) & 0xffff;
    }
}
