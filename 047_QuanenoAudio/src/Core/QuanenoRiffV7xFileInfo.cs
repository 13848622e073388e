/*
 * Converts V7x file information to and from a RIFF info chunk. The reading constructor seeks to
 * the chunk and reads the minor and major version as 16-bit values. It rejects a major version
 * that differs from FileInfo.Version.Major, then reads the encoding factor, sample rate, two noise
 * filter flags and, from minor 1 on, the EQ type. Whatever is left in the chunk becomes ExtraData,
 * after which the chunk is marked finished and the reader's position is restored. Serialize writes
 * the same fields in the same order, and the nested converters map the enum values to and from
 * their byte codes.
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
        QuanenoRiffV7xFileInfo
    : IRiffFormatSerializable
    {
        /// <summary>
        /// Used for every read failure except version faults, which keep their own FaultException
        /// code.
        /// </summary>
        private readonly FormatException
            ErrorMessageException = new FormatException(message: "not a Quaneno v7x encoded audioSource audio source format.");

        /// <summary>
        /// Starts as a fresh instance so the reading constructor can fill its members in place; the
        /// writing constructor replaces it.
        /// </summary>
        public
        V7xFileInfo
        FileInfo
        {
            get;
            internal set;
        } = new V7xFileInfo
            (
            );

        /// <summary>
        /// Layout read here: 2 bytes minor, 2 bytes major, 1 byte factor, 4 bytes sample rate, 1
        /// byte noise filter, 1 byte EQ flag, then 1 byte EQ type only when minor is above 0, so 11
        /// or 12 bytes before any extra data.
        /// </summary>
        internal
        QuanenoRiffV7xFileInfo
            (
            System.IO.BinaryReader
            reader,
            RiffChunk
            infoChunk
            )
        {
            try
            {
                // Saved before seeking so the reader can be put back where the caller left it.
                var
                    fileInfoBase
                    =
                    reader.BaseStream.Position;

                reader.BaseStream.Position
                    =
                    infoChunk
                    .StreamPosition;

                // Minor comes before Major in the stream, and Serialize writes them in the same
                // order.
                FileInfo
                    .FileFormatVersion
                    .Minor
                    =
                    reader
                    .ReadUInt16
                        (
                        );

                FileInfo
                    .FileFormatVersion
                    .Major
                    =
                    reader
                    .ReadUInt16
                        (
                        );

                // Only the major number must match Version.Major: a newer major is refused as a
                // contemporary-version error and an older one as an old-version error, while any
                // minor value is accepted.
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
                // An unknown byte does not fail; the converter falls back to SilenceFilter_2400,
                // so a stored 7, for example, reads as SilenceFilter_2400.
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

                // Any non-zero byte counts as true, so 1 and 255 both turn the filter on.
                FileInfo
                    .NoiseFilter
                    =
                    reader
                    .ReadByte
                        (
                        )
                    !=
                    0;

                FileInfo
                    .NoiseFilterEq
                    =
                    reader
                    .ReadByte
                        (
                        )
                    !=
                    0;

                // Minor-0 files have no EQ type byte and get SS3600_6000. From minor 1 on, one
                // byte is read, and an unknown value falls back to SS2400_3400 instead.
                FileInfo
                    .NoiseFilterEqValue
                    =
                    FileInfo
                    .FileFormatVersion
                    .Minor
                    >
                    0
                    ?
                    NoiseFilterEqOptimizerTypeConverter
                    .Convert
                        (
                        reader
                        .ReadByte
                            (
                            )
                        )
                    :
                    NoiseFilterEqOptimizerType
                    .SS3600_6000
                    ;

                // Bytes left between the current position and the chunk end are kept as ExtraData,
                // and Serialize writes them back after the known fields.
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
                    // Example: a chunk at position 100 with Length 16 and the reader at 112 after
                    // the fixed fields gives 4 bytes of ExtraData.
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
                        );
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
                // Version faults pass out with their code kept, unlike every other failure, which
                // the following catch turns into the shared FormatException.
                throw new Quaneno.Util.FaultException<TelrevanCF.FileFormatErrorCode>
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
                // Runs after the normal path and after either catch. If any listed member is null
                // at that point, the shared FormatException is thrown, replacing any exception
                // already on its way out.
                if (
                    new object[]
                    {
                    FileInfo
                    .FileFormatVersion,
                    FileInfo
                    .Factor,
                    FileInfo
                    .SamplesPerSecond,
                    FileInfo
                    .NoiseFilter,
                    FileInfo
                    .NoiseFilterEq
                    }
                    .Any
                        (
                        obj =>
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
        /// Writing path: the given info is stored as is for Serialize to read.
        /// </summary>
        internal
        QuanenoRiffV7xFileInfo
            (
            V7xFileInfo
            fileInfo
            )
        {
            FileInfo
                =
                fileInfo;
        }
        /// <summary>
        /// Returns the sum of the writer's return values, in the same field order the reader uses.
        /// The EQ value byte is written only from minor 1 on, matching the layout the reader expects.
        /// </summary>
        public
        long
        Serialize
            (
            RiffFileWriter
            writer
            )
        {
            // The skipped EQ branch adds 0, so the sum only counts writes actually made; for minor
            // 0 the reader consumes 11 bytes of fixed fields, and from minor 1 on it consumes 12,
            // before ExtraData.
            return

                + writer.WriteValue16
                    (
                    (ushort)
                    FileInfo
                    .FileFormatVersion
                    .Minor
                    )

                + writer.WriteValue16
                    (
                    (ushort)
                    FileInfo
                    .FileFormatVersion
                    .Major
                    )

                + writer.WriteValue8
                    (
                    VoiceEncodingFactorConverter
                    .Convert
                        (
                        FileInfo
                        .Factor
                        )
                    )

                + writer.WriteValue32 //sample rate sample per sec.
                    (
                    FileInfo
                    .SamplesPerSecond
                    )

                + writer.WriteValue8 // noiseFilter
                    (
                    FileInfo
                    .NoiseFilter
                    )

                + writer.WriteValue8 //noiseFilterEq
                    (
                    FileInfo
                    .NoiseFilterEq
                    )

                + (FileInfo
                    .FileFormatVersion
                    .Minor
                    >
                    0
                    ?
                    writer.WriteValue8 //noiseFilterEqValue
                    (
                    NoiseFilterEqOptimizerTypeConverter
                    .Convert
                        (
                        FileInfo
                        .NoiseFilterEqValue
                        )
                    )
                    :
                    0)

                + writer.Write
                    (
                    FileInfo
                    .ExtraData,
                    0,
                    FileInfo
                    .ExtraData
                    .Length
                    )
                ;
        }

        /// <summary>
        /// Each direction falls back to SilenceFilter_2400, whose byte is 0, so any unmapped factor
        /// is written as 0 and any unmapped byte reads as SilenceFilter_2400.
        /// </summary>
        private static class VoiceEncodingFactorConverter
        {
            /// <summary>
            /// Indexes the table with the factor itself when present, otherwise with
            /// SilenceFilter_2400, so the lookup cannot miss.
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
                    VoiceEncodingFactor.SilenceFilter_2400
                    ];
            }
            /// <summary>
            /// Linear search by value; the two byte values are distinct, so at most one key
            /// matches. Example: 1 gives SilenceFilter_3200.
            /// </summary>
            public static VoiceEncodingFactor Convert(byte value)
            {
                foreach (var item in COLLECTION)
                {
                    if (item.Value == value)
                        return item.Key;
                }
                return VoiceEncodingFactor.SilenceFilter_2400;
            }
            // 호환성 때문에 값을 arith에 맞춤.
            private static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION = new Dictionary<VoiceEncodingFactor, byte>
            {
                {VoiceEncodingFactor.SilenceFilter_3200, 1 },
                {VoiceEncodingFactor.SilenceFilter_2400, 0 }
            };
        }
        // EQUALIZER
        private static class NoiseFilterEqOptimizerTypeConverter
        {
            /// <summary>
            /// An unmapped type is written as the byte of SS2400_3400, which is 0.
            /// </summary>
            public static byte Convert(NoiseFilterEqOptimizerType type)
            {
                return COLLECTION[COLLECTION.ContainsKey(type) ? type : NoiseFilterEqOptimizerType.SS2400_3400];
            }
            /// <summary>
            /// A byte not in the table, such as 2, reads back as SS2400_3400, while 0x81 reads as
            /// SS2400_6000.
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
                {NoiseFilterEqOptimizerType.SS2400_3400, 0 },
                {NoiseFilterEqOptimizerType.SS3600_6000, 1 },
                {NoiseFilterEqOptimizerType.SS2400_6000, 0x81 },
            };
        }
    }
}
