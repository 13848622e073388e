/*
 * Converts VNX file information to and from a RIFF info chunk whose layout grows with the minor
 * version. The reading constructor seeks to the chunk, checks the major version and reads the
 * fields all minors share. Each later field is read only when FileFormatVersion.Minor is high
 * enough; otherwise defaults or derived values fill it for older files. Counts read from the file
 * are checked against RemainingBytes before lists or arrays are filled, and leftover chunk bytes
 * become ExtraData. Serialize writes the newest layout in full, and the nested converters map
 * algorithm, factor, EQ type and bandwidth codes with fallbacks.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telrevan = Quaneno;
using TelrevanC = Quaneno.Core;
using TelrevanCF = Quaneno.Core.Files;

namespace Quaneno.Audio.Core
{
    internal class 
        QuanenoRiffVnxFileInfo 
    : IRiffFormatSerializable
    {
        /// <summary>
        /// Thrown for any read failure other than a version fault, including a count that exceeds
        /// the bytes left in the chunk.
        /// </summary>
        private readonly FormatException
            ErrorMessageException = new FormatException(message: "not a Quaneno vnx encoded audioSource audio source format.");

        public 
        VnxFileInfo
        FileInfo
        {
            get;
            internal set;
        } = new VnxFileInfo
            (
            );

        // 파일을 읽어 들일 때.
        internal
        QuanenoRiffVnxFileInfo
            (
            System.IO.BinaryReader
            reader,
            RiffChunk
            infoChunk
            )
        {
            try
            {
                var
                    fileInfoBase
                    =
                    reader.BaseStream.Position;

                reader.BaseStream.Position
                    =
                    infoChunk
                    .StreamPosition;

                // Unlike the V7x and V8lx layouts, the version numbers here are 32-bit, minor
                // first; the minor value then decides which optional fields follow.
                FileInfo
                    .FileFormatVersion
                    .Minor
                    =
                    reader
                    .ReadInt32
                        (
                        );
                
                FileInfo
                    .FileFormatVersion
                    .Major
                    =
                    reader
                    .ReadInt32
                        (
                        );

                // Only the major number must equal Version.Major. Newer majors raise
                // VERSION_CONTEMPORARY_ERROR and older ones VERSION_OLD_ERROR, while every minor
                // is accepted and handled by the version branches below.
                if (
                FileInfo
                    .FileFormatVersion
                    .Major
                    >
                    FileInfo
                    .Version
                    .Major
                    )
                {
                    throw new Quaneno.Util.FaultException<TelrevanCF.FileFormatErrorCode>
                        (
                        Telrevan::Core.Files.FileFormatErrorCode.VERSION_CONTEMPORARY_ERROR
                        );
                }
                if (
                FileInfo
                    .FileFormatVersion
                    .Major
                    <
                    FileInfo
                    .Version
                    .Major
                    )
                {
                    throw new Quaneno.Util.FaultException<TelrevanCF.FileFormatErrorCode>
                        (
                        Telrevan::Core.Files.FileFormatErrorCode.VERSION_OLD_ERROR
                        );
                }
                // The algorithm is stored as a 32-bit code. An unknown code reads back as
                // QuanenoCelp1450.
                FileInfo
                    .Algorithm
                    =
                    VoiceEncodingAlgorithmConverter
                    .Convert
                        (
                        reader
                        .ReadInt32
                            (
                            )
                        );

                // Unknown factor bytes read as Lv7_SSP_15_5600bps; this table also holds codes 12
                // to 18 for the Lv8 and Lv9 factors.
                FileInfo
                    .Factor
                    =
                    VoiceEncodingFactorConverter
                    .Convert
                        (
                        reader
                        .ReadByte
                            (
                            )
                        );

                FileInfo
                    .SamplesPerSecond
                    =
                    reader
                    .ReadInt32
                        (
                        );
                // Any non-zero byte means true.
                FileInfo
                    .HasQio
                    =
                    reader
                    .ReadByte
                        (
                        )
                    !=
                    0;
               
                // Number of 32-bit channel entries that follow; it is validated before the list is
                // built.
                var 
                    used
                    =
                    reader.ReadInt32
                        (
                        ); 

                // The count is widened to long before multiplying, so a value such as 600,000,000
                // gives 2,400,000,000 without overflowing int. If the entries would run past the
                // chunk end or the stream end, reading stops with the FormatException. A negative
                // count passes this check and leaves the list empty because the loop does not run.
                if (
                    (long)used * sizeof(int)
                    >
                    RemainingBytes
                        (
                        reader,
                        infoChunk
                        )
                    )
                {
                    throw
                        ErrorMessageException;
                }
                
                // A fresh list is assigned each time, so a count of 0 or less leaves it empty.
                FileInfo
                    .SoftwareQioUsedChannel
                    =
                    new
                    List<int>
                        (
                        );

                for (
                    int
                    i = 0;
                    i < used; 
                    i++
                    )
                {
                    FileInfo
                        .SoftwareQioUsedChannel
                        .Add
                        (
                        reader.ReadInt32
                            (
                            )
                        );
                }

                // The EQ flag and EQ type are present from minor 0 on; an unknown type byte reads
                // as SS2400_3400.
                FileInfo
                    .NoiseFilterEq
                    =
                    reader
                    .ReadByte
                        (
                        )
                    !=
                    0;
                FileInfo
                    .NoiseFilterEqValue
                    =
                    NoiseFilterEqOptimizerTypeConverter
                    .Convert
                        (
                        reader
                        .ReadByte
                            (
                            )
                        );

                // Each optional field below is gated on the minor number, and the gates must stay
                // in this order because each field is read from where the previous one ended. A
                // minor-0 file has no HasHeader byte, so the property keeps the value the fresh
                // VnxFileInfo gave it.
                if (
                    FileInfo
                    .FileFormatVersion
                    .Minor
                    >
                    0 // v 1 added
                    )
                {
                    FileInfo
                        .HasHeader
                        =
                        reader
                        .ReadByte
                            (
                            )
                        !=
                        0;
                }

                if (
                FileInfo
                    .FileFormatVersion
                    .Minor
                    >
                    1 // v 2 aded
                    )
                {
                    // From minor 2 on, the bandwidth is stored as a 16-bit value; a value not in
                    // the table, such as 0, reads as Bw4000Hz.
                    FileInfo
                        .Bandwidth
                        =
                        VoiceEncodingBandwidthConverter
                        .Convert
                            (
                            reader
                            .ReadUInt16
                                (
                                )
                            );
                }
                else
                {
                    // Files before minor 2 carry no bandwidth. For SubbandLossless it is derived
                    // from the bit rate rule for the algorithm and factor, while other algorithms
                    // keep the initial Bandwidth.
                    if
                        (
                             FileInfo.Algorithm
                            ==
                            VoiceEncodingAlgorithm.SubbandLossless
                        )
                    {
                        // Half the bit rate value is taken (16000 gives 8000), and that is then
                        // clamped to the rule's minimum and maximum subband bandwidth.
                        var
                            bandWidthValue
                            =
                            Quaneno
                            .Audio
                            .Encode
                            .Util
                            .Rule
                            .GetBitRateValue
                                (
                                FileInfo.Algorithm,
                                FileInfo.Factor
                                )
                            / 2
                            ;

                        if
                            (
                            bandWidthValue
                            <
                            Quaneno
                            .Audio
                            .Encode
                            .Util
                            .Rule
                            .SubbandMinBandwidth
                            )
                        {
                            bandWidthValue
                            =
                            Quaneno
                            .Audio
                            .Encode
                            .Util
                            .Rule
                            .SubbandMinBandwidth
                            ;
                        }
                        if
                             (
                             bandWidthValue
                             >
                             Quaneno
                             .Audio
                             .Encode
                             .Util
                             .Rule
                             .SubbandMaxEncodingBandwidth
                             )
                        {
                            bandWidthValue
                                =
                                Quaneno
                                .Audio
                                .Encode
                                .Util
                                .Rule
                                .SubbandMaxEncodingBandwidth
                                ;
                        }
                        // Only an exact match in the bandwidth collection is taken; if the clamped
                        // value matches no entry, Bandwidth keeps its initial value.
                        foreach (
                            var
                            bandWidth
                            in
                            Quaneno
                            .Audio
                            .Encode
                            .Util
                            .Rule
                            .COLLENCTION_BANDWIDTH
                            )
                        {
                            if
                                (
                                bandWidth.Value
                                ==
                                bandWidthValue
                                )
                            {
                                FileInfo
                                .Bandwidth
                                =
                                bandWidth.Key
                                ;
                                break
                                    ;
                            }
                        }
                    }
                }
                // version 2 까지는 헤더 값을
                // 넣지 않았던 부분이므로
                // VNX 로서는 메타 정보이다.
                if (
                FileInfo
                    .FileFormatVersion
                    .Minor
                    >
                    2
                    )
                {
                    // From minor 3 on, a 32-bit byte count precedes the head information bytes.
                    var
                    headInformationCount
                    =
                    reader.ReadInt32(); // head information 

                    // A count larger than the bytes left in the chunk or stream is refused with
                    // the FormatException. A negative count passes this check but makes ReadBytes
                    // throw, which the general catch also turns into the FormatException.
                    if (
                        headInformationCount
                        >
                        RemainingBytes
                            (
                            reader,
                            infoChunk
                            )
                        )
                    {
                        throw
                            ErrorMessageException;
                    }

                    FileInfo
                        .HeadInformation
                        =
                        reader.ReadBytes
                            (
                             headInformationCount
                            );
                }
                // HasSilence exists from minor 4 on.
                if (
                FileInfo
                    .FileFormatVersion
                    .Minor
                    >
                    3 // version 4 added
                    )
                {
                    FileInfo
                        .HasSilence
                        =
                        reader
                        .ReadByte
                            (
                            )
                        !=
                        0;
                }
                if (
                FileInfo
                    .FileFormatVersion
                    .Minor
                    >
                    6
                    )
                {
                    // From minor 7 on, a 32-bit value sits here. It is read only to move past it
                    // and is not stored; Serialize writes 0 in this slot.
                    var
                    temp
                    =
                    reader.ReadInt32(); // sampling rate
                }
                // 5.시까지는 대역폭 8000Hz를 16000수준으로 올려주게 되어 있었다. 따라서 파일 포맷에 명시된 16000대역폭을 대역폭으로 해석해야 한다.
                if (
                    FileInfo
                    .FileFormatVersion
                    .Minor
                    <
                    5
                 &&
                 FileInfo
                .Algorithm
                ==
                VoiceEncodingAlgorithm
                .SubbandLossless
                    )
                {
                    // Example: for a minor-4 SubbandLossless file whose bandwidth lookup gives
                    // 8000, SamplesPerSecond becomes 16000, replacing the rate read earlier.
                    FileInfo
                    .SamplesPerSecond
                    =
                        Quaneno
                        .Audio
                        .Encode
                        .Util
                        .Rule
                        .COLLENCTION_BANDWIDTH
                        .GetBandwidthValue
                            (
                            FileInfo
                            .Bandwidth
                            )
                        * 2;
                }
                // From minor 8 on, Loop is a stored byte. For older files it is derived: true for
                // SubbandWavelet at any minor, true for SubbandLossless at minor 6 or 7, and false
                // otherwise, so a minor-5 SubbandLossless file gets false.
                FileInfo
                .Loop
                =
                FileInfo
                    .FileFormatVersion
                    .Minor
                    >
                    7
                ?
                reader
                .ReadByte
                    (
                    )
                !=
                0
                :
                (
                FileInfo
                    .Algorithm
                    ==
                    VoiceEncodingAlgorithm
                        .SubbandLossless
                &&
                FileInfo
                    .FileFormatVersion
                    .Minor
                >= 6
                )
                ||
                (
                FileInfo
                .Algorithm
                ==
                VoiceEncodingAlgorithm
                    .SubbandWavelet
                )
                ;

                // version 9 도입됨
                if (
                    FileInfo
                    .FileFormatVersion
                    .Minor
                    >
                    8
                    )
                {
                    // From minor 9 on, a 32-bit count of mark indices follows, each index itself a
                    // 32-bit value.
                    var
                    count
                     =
                     reader
                        .ReadInt32()
                     ;
                    // Same bound as the channel list: the count times 4 bytes, computed as long,
                    // must fit in what is left of the chunk and stream.
                    if (
                        (long)count * sizeof(int)
                        >
                        RemainingBytes
                            (
                            reader,
                            infoChunk
                            )
                        )
                    {
                        throw
                            ErrorMessageException;
                    }
                    for
                        (
                        int
                        i = 0;
                        i < count;
                        i++
                        )
                    {

                        // Indices are appended to the MarkIndex collection already on FileInfo
                        // rather than to a new one.
                        FileInfo
                            .MarkIndex
                            .Add
                            (
                            reader
                            .ReadInt32()
                            )
                            ;
                    }
                }
                if (
                    FileInfo
                    .FileFormatVersion
                    .Minor
                    >
                    9
                    )
                {
                    // HasMarkOnly is present from minor 10 on.
                    FileInfo
                    .HasMarkOnly
                    =
                    reader
                        .ReadByte()
                    !=
                    0
                    ;

                }
                // Whatever follows the last known field up to the chunk end is kept as ExtraData,
                // and Serialize writes it back after HasMarkOnly.
                if (
                    reader
                    .BaseStream
                    .Position
                    <
                    infoChunk
                        .StreamPosition
                    + infoChunk
                        .Length
                    )
                {
                    FileInfo
                        .ExtraData
                        =
                        reader.ReadBytes
                            (
                            (int)
                            (
                            infoChunk
                                .StreamPosition
                            + infoChunk
                                .Length
                            - reader
                                .BaseStream
                                .Position
                            )
                            )
                        ;
                }
                // 이 청크 끝.
                infoChunk
                    .EndChunk
                    =
                    true;

                // 기존 위치로 되돌림.
                reader
                    .BaseStream
                    .Position
                    =
                    fileInfoBase;
            }
            catch (
                Quaneno.Util.FaultException<TelrevanCF.FileFormatErrorCode>
                @fault
                )
            {

                // Version faults leave with their original code; every other failure goes through
                // the next catch.
                throw new
                    Quaneno.Util.FaultException<TelrevanCF.FileFormatErrorCode>
                        (
                        fault
                        .Code
                        );
            }
            catch
            {
                throw
                    ErrorMessageException;
            }
            finally
            {
                // Checks that these members are non-null on every exit. A throw here replaces any
                // exception already leaving the constructor, including a version fault.
                if (
                    new object[]
                    {
                    FileInfo
                        .FileFormatVersion,
                    FileInfo
                        .Algorithm,
                    FileInfo
                        .Factor,
                    FileInfo.SamplesPerSecond,
                    FileInfo.HasQio,
                    FileInfo.SoftwareQioChannelCount,
                    FileInfo.SoftwareQioUsedChannel,
                    FileInfo.Loop
                    }
                    .Any
                        (
                        obj
                        =>
                        obj
                        ==
                        null
                        )
                    )
                {
                    throw
                        ErrorMessageException;
                }
            }
        }
        /// <summary>
        /// Bytes available from the current position, bounded by both the chunk end and the stream
        /// length. Example: a chunk at 100 with Length 50 in a 120-byte stream, read at position
        /// 110, leaves min(150, 120) - 110 = 10.
        /// </summary>
        private static long RemainingBytes(System.IO.BinaryReader reader, RiffChunk chunk)
        {
            var end = Math.Min((long)chunk.StreamPosition + chunk.Length, reader.BaseStream.Length);
            return end - reader.BaseStream.Position;
        }

        /// <summary>
        /// Writing path only: stores the given info for Serialize.
        /// </summary>
        internal
        QuanenoRiffVnxFileInfo
            (
            VnxFileInfo
            fileInfo
            )
        {
            FileInfo
                    =
                    fileInfo;

        }

        // 파일에 쓸 때
        public
        long
        Serialize
            (
            RiffFileWriter
            writer
            )
        {
            // Writes every field of the newest layout without consulting FileFormatVersion.Minor,
            // so the reader consumes the output field for field only when the stored minor is 10
            // or above.
            long
            result = 0;
            result
                +=
                writer
                .WriteValue32
                    (
                    FileInfo
                        .FileFormatVersion
                        .Minor 
                    );

            result
                +=
                writer
                .WriteValue32
                    (
                    FileInfo
                        .FileFormatVersion
                        .Major
                    );

            // algorithm
            result
                +=
                writer
                .WriteValue32
                    (
                    VoiceEncodingAlgorithmConverter
                    .Convert
                        (
                        FileInfo
                        .Algorithm
                        )
                    );
            result
                +=
                writer
                .WriteValue8
                    (
                    VoiceEncodingFactorConverter
                    .Convert
                        (
                        FileInfo
                        .Factor
                        )
                    )
                    ;
            // sample rate
            result
                +=
                writer
                .WriteValue32
                    (
                    FileInfo
                        .SamplesPerSecond
                    );
            // ver 1
            result
                +=
                writer
                .WriteValue8
                    (
                    FileInfo
                        .HasQio
                    );
            // The channel count comes from SoftwareQioChannelCount, and the loop indexes
            // SoftwareQioUsedChannel by that count, so the list must hold at least that many
            // entries.
            result
                +=
                writer
                .WriteValue32
                    (
                    FileInfo
                        .SoftwareQioChannelCount
                    );

            for (
                int
                i = 0;
                i < FileInfo.SoftwareQioChannelCount;
                i++
                )
            {
                result
                    +=
                    writer
                    .WriteValue32
                        (
                        FileInfo
                            .SoftwareQioUsedChannel[i]
                        );
            }

            result
                +=
                writer
                .WriteValue8
                    (
                    FileInfo
                        .NoiseFilterEq
                    );
            result
                +=
                writer
                .WriteValue8
                    (
                    NoiseFilterEqOptimizerTypeConverter
                    .Convert
                        (
                        FileInfo
                        .NoiseFilterEqValue
                        )
                    );
            // ver 2
            result
                +=
                writer
                .WriteValue8
                    (
                    FileInfo
                        .HasHeader
                    );
            // ver 3
            result
                +=
                writer
                    .WriteValue16
                        (
                        VoiceEncodingBandwidthConverter
                        .Convert
                            (
                            FileInfo
                            .Bandwidth
                            )
                        );

            // A length prefix and then the head information bytes, matching the count the reader
            // checks from minor 3 on.
            result
                +=
                writer
                    .WriteValue32
                    (
                    FileInfo
                        .HeadInformation
                    .Length
                    );

            result
                +=
                writer
                    .Write
                        (
                        FileInfo
                            .HeadInformation,
                            0,
                            FileInfo
                            .HeadInformation
                            .Length
                            )
                        ;

            // ver 4
            result
                +=
                writer
                    .WriteValue8
                    (
                    FileInfo
                        .HasSilence
                    );

            // ver 5 남은 길이

            result
                +=
                writer
                    .WriteValue32
                    (
                    0
                    );

            // ver 7
            result
                +=
                writer
                    .WriteValue8
                    (
                    FileInfo
                        .Loop
                    );

            // The count comes first, then each index.
            result
                +=
                writer
                    .WriteValue32
                    (
                    FileInfo
                        .MarkIndex
                        .Count
                    );

            // Sum adds up the writer's results for each index, giving 0 for an empty list.
            result
                +=
                FileInfo
                .MarkIndex
                    .Sum
                    (
                    writer
                        .WriteValue32
                    );

            result
                +=
                writer
                .WriteValue8
                    (
                    FileInfo
                        .HasMarkOnly
                    );

            // ExtraData goes last, so bytes the reader kept from the end of the chunk are written
            // back in the same place.
            result
                += 
                writer
                    .Write
                        (
                        FileInfo
                            .ExtraData,
                            0,
                            FileInfo
                            .ExtraData
                            .Length
                            )
                        ;
            return 
                result
                ;
        }

        // 부호화률
        private static class VoiceEncodingFactorConverter
        {
            /// <summary>
            /// Maps a factor to its byte code; an unmapped factor is written as 5, the code of
            /// Lv7_SSP_15_5600bps.
            /// </summary>
            public static byte Convert(VoiceEncodingFactor factor)
            {
                return
                    COLLECTION
                    [
                    COLLECTION
                        .ContainsKey
                            (
                            factor
                            )
                    ?
                    factor
                    :
                    VoiceEncodingFactor.Lv7_SSP_15_5600bps
                    ];
            }
            /// <summary>
            /// Searches by value over 19 distinct codes, 0 to 18; any other byte, such as 19, reads
            /// as Lv7_SSP_15_5600bps.
            /// </summary>
            public static VoiceEncodingFactor Convert(byte value)
            {
                foreach (var item in COLLECTION)
                {
                    if (item.Value == value)
                        return item.Key;
                }
                return VoiceEncodingFactor.Lv7_SSP_15_5600bps;
            }
            // 호환성 때문에 값을 arith에 맞춤.
            private static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION = new Dictionary<VoiceEncodingFactor, byte>
            {
                { VoiceEncodingFactor.Lv8_Sv19_sbwr_15_352Kbps, 15},
                { VoiceEncodingFactor.Lv8_Sv19_sbwr_15_320Kbps, 14},
                { VoiceEncodingFactor.Lv8_Sv19_sbwr_19_250Kbps, 13},
                { VoiceEncodingFactor.Lv8_Sv19_sbwr_15_160Kbps, 12},

                { VoiceEncodingFactor.Lv7_P_15_1800bps, 11 },
                { VoiceEncodingFactor.Lv7_PP_15_2400bps, 10 },
                { VoiceEncodingFactor.Lv7_SP_15_3200bps, 9 },
                { VoiceEncodingFactor.Lv7_SP_15_3800bps, 8 },
                { VoiceEncodingFactor.Lv7_SPP_15_4400bps, 7 },
                { VoiceEncodingFactor.Lv7_SPP_15_5000bps, 6 },
                { VoiceEncodingFactor.Lv7_SSP_15_5600bps, 5 },
                { VoiceEncodingFactor.Lv7_SSP_15_6200bps, 4 },
                { VoiceEncodingFactor.Lv7_SSPP_15_6800bps, 3 },
                { VoiceEncodingFactor.Lv7_SSS_15_7400bps, 2 },
                { VoiceEncodingFactor.Lv7_S_15_8000bps, 1 },
                { VoiceEncodingFactor.Lv7_PP_15_700bps, 0 },

                { VoiceEncodingFactor.Lv9_TvbLossy900, 16},
                { VoiceEncodingFactor.Lv9_TvbMedium18, 17},
                { VoiceEncodingFactor.Lv9_TvbHigh35, 18},
            };
        }
        // 부호화 방식
        private static class VoiceEncodingAlgorithmConverter
        {
            /// <summary>
            /// An unknown algorithm is written as 0, which the reverse lookup reads back as
            /// QuanenoCelp1450.
            /// </summary>
            public static int Convert(VoiceEncodingAlgorithm algorithm)
            {
                if (COLLECTION.ContainsKey(algorithm))
                    return COLLECTION[algorithm];

                return 0;
            }
            /// <summary>
            /// The int read from the file is compared with byte table values. Any value outside 0
            /// to 10, including negative values, reads back as QuanenoCelp1450.
            /// </summary>
            public static VoiceEncodingAlgorithm Convert(int value)
            {
                foreach (var item in COLLECTION)
                {
                    if (item.Value == value)
                        return item.Key;
                }
                return VoiceEncodingAlgorithm.QuanenoCelp1450;
            }
            // 호환성 때문에 값을 arith에 맞춤.
            private static readonly Dictionary<VoiceEncodingAlgorithm, byte> COLLECTION = new Dictionary<VoiceEncodingAlgorithm, byte>
            {
                {VoiceEncodingAlgorithm.QuanenoCelp1450, 0},
                {VoiceEncodingAlgorithm.CvsdStandard, 1 },
                {VoiceEncodingAlgorithm.SubbandLossless, 2 },
                {VoiceEncodingAlgorithm.SubbandPcm, 3 },
                {VoiceEncodingAlgorithm.SubbandLowPass, 4 },
                {VoiceEncodingAlgorithm.SubbandHighPass, 5 },
                {VoiceEncodingAlgorithm.SubbandBassBoost, 6 },
                {VoiceEncodingAlgorithm.SubbandWavelet, 7 },
                {VoiceEncodingAlgorithm.SubbandHexWavelet, 8 },
                {VoiceEncodingAlgorithm.SubbandOctWavelet, 9 },
                {VoiceEncodingAlgorithm.SubbandFallback, 10 },
            };
        }
        // 잡음 제거 부호화 필터(EQ)
        private static class NoiseFilterEqOptimizerTypeConverter
        {
            /// <summary>
            /// An unmapped EQ type is written as 0, the code of SS2400_3400.
            /// </summary>
            public static byte Convert(NoiseFilterEqOptimizerType type)
            {
                if (COLLECTION.ContainsKey(type))
                    return COLLECTION[type];

                return COLLECTION[NoiseFilterEqOptimizerType.SS2400_3400];
            }
            /// <summary>
            /// Codes 0 to 3 and 0x81 to 0x83 are recognized; any other byte reads as SS2400_3400.
            /// </summary>
            public static NoiseFilterEqOptimizerType Convert(byte value)
            {
                foreach (var item in COLLECTION)
                {
                    if (item.Value == value)
                        return item.Key;
                }
                return NoiseFilterEqOptimizerType.SS2400_3400;
            }
            // 호환성 때문에 값을 arith에 맞춤.
            private static readonly Dictionary<NoiseFilterEqOptimizerType, byte> COLLECTION = new Dictionary<NoiseFilterEqOptimizerType, byte>
            {
                {NoiseFilterEqOptimizerType.SS2400_3400, 0},
                {NoiseFilterEqOptimizerType.SS3600_6000, 1 },
                {NoiseFilterEqOptimizerType.BND500_2600, 2 },
                {NoiseFilterEqOptimizerType.DRL10_NFoff, 3 },
                {NoiseFilterEqOptimizerType.SS2400_6000, 0x81 },
                {NoiseFilterEqOptimizerType.SS1800_2200, 0x82 },
                {NoiseFilterEqOptimizerType.SS800_1100, 0x83 },
            };
        }
        // 대역폭
        private static class VoiceEncodingBandwidthConverter
        {
            /// <summary>
            /// Unlike the other converters here, an unmapped bandwidth is written as 0, which is
            /// not in the table and so reads back as Bw4000Hz.
            /// </summary>
            public static ushort Convert(VoiceEncodingBandwidth type)
            {
                if (COLLECTION.ContainsKey(type))
                    return COLLECTION[type];

                return 0;
            }
            /// <summary>
            /// Exact match only: 8000 reads as Bw8000Hz, while 8100 falls back to Bw4000Hz.
            /// </summary>
            public static VoiceEncodingBandwidth Convert(ushort value)
            {
                foreach (var item in COLLECTION)
                {
                    if (item.Value == value)
                        return item.Key;
                }
                return VoiceEncodingBandwidth.Bw4000Hz;
            }
            // 호환성 때문에 값을 arith에 맞춤.
            private static readonly Dictionary<VoiceEncodingBandwidth, ushort> COLLECTION = new Dictionary<VoiceEncodingBandwidth, ushort>
            {
                { VoiceEncodingBandwidth.Bw4000Hz, 4000 },
                { VoiceEncodingBandwidth.Bw4400Hz, 4400 },
                { VoiceEncodingBandwidth.Bw4800Hz, 4800 },
                { VoiceEncodingBandwidth.Bw5200Hz, 5200 },
                { VoiceEncodingBandwidth.Bw5600Hz, 5600},
                { VoiceEncodingBandwidth.Bw6000Hz, 6000 },
                { VoiceEncodingBandwidth.Bw6400Hz, 6400 },
                { VoiceEncodingBandwidth.Bw6800Hz, 6800 },
                { VoiceEncodingBandwidth.Bw7200Hz, 7200 },
                { VoiceEncodingBandwidth.Bw7600Hz, 7600 },
                { VoiceEncodingBandwidth.Bw8000Hz, 8000 },
                { VoiceEncodingBandwidth.Bw10000Hz, 10000 },
                { VoiceEncodingBandwidth.Bw12000Hz, 12000 },
                { VoiceEncodingBandwidth.Bw14000Hz, 14000 },
                { VoiceEncodingBandwidth.Bw16000Hz, 16000 },
            };
        }
    }
}
