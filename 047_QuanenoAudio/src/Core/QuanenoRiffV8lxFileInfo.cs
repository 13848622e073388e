/*
 * Converts V8lx file information to and from a RIFF info chunk. Reading seeks to the chunk and
 * takes the minor and major version as 16-bit values, refusing a major that differs from
 * FileInfo.Version.Major. It then reads a one-byte encoding factor and a 32-bit sample rate,
 * keeping any remaining chunk bytes as ExtraData, before marking the chunk finished and restoring
 * the reader's position. Serialize emits the same fields in that order, and the nested converter
 * maps factors to byte codes 0 to 12 and back.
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
        QuanenoRiffV8lxFileInfo
    : IRiffFormatSerializable
    {
        /// <summary>
        /// One instance per object, thrown for every failure that is not a version fault, including
        /// a failed null check in finally.
        /// </summary>
        private readonly FormatException
            ErrorMessageException = new FormatException(message: "not a Quaneno v8lx encoded audioSource audio source format.");

        public
        V8lxFileInfo
        FileInfo
        {
            get;
            internal set;
        } = new V8lxFileInfo
            (
            );

        /// <summary>
        /// Fixed layout: 2 bytes minor, 2 bytes major, 1 byte factor and 4 bytes sample rate, 9
        /// bytes in all, then optional extra bytes up to the chunk end.
        /// </summary>
        internal
        QuanenoRiffV8lxFileInfo
            (
            System.IO.BinaryReader
            reader,
            RiffChunk
            infoChunk
            )
        {
            try
            {
                // Kept so the caller's stream position is put back after a successful read.
                var
                    fileInfoBase
                    =
                    reader.BaseStream.Position;

                reader.BaseStream.Position
                    =
                    infoChunk
                    .StreamPosition;

                // Minor is stored ahead of Major, matching the write order in Serialize.
                FileInfo
                    .FileFormatVersion.Minor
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

                // A newer major version is reported as VERSION_CONTEMPORARY_ERROR and an older one
                // as VERSION_OLD_ERROR; the minor number is not checked.
                if (
                FileInfo
                    .FileFormatVersion.Major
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
                // An unknown byte falls back to Lv7_SSP_15_5600bps rather than failing, so a
                // stored 200 reads as that factor.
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

                // Any bytes between the fixed fields and the chunk end go to ExtraData. Example: a
                // 12-byte chunk leaves 12 - 9 = 3 bytes.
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
                        reader
                        .ReadBytes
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

                // Keeps the version fault's code for the caller instead of collapsing it into the
                // shared FormatException.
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
                // The null check runs on every exit from the try; a throw here replaces any
                // exception already leaving the constructor.
                if (
                    new object[]
                    {
                    FileInfo
                        .FileFormatVersion,
                    FileInfo
                        .Factor,
                    FileInfo
                        .SamplesPerSecond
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
        /// Writing path only: stores the given info for Serialize.
        /// </summary>
        internal
        QuanenoRiffV8lxFileInfo
            (
            V8lxFileInfo
            fileInfo
            )
        {
            FileInfo
                    =
                    fileInfo;

        }
        public
        long
        Serialize
            (
            RiffFileWriter
            writer
            )
        {
            // Returns the sum of the writer's results for each field, written in the order the
            // reading constructor consumes them, with ExtraData last.
            return

                + writer.WriteValue16
                    (
                    (ushort)
                    FileInfo
                    .FileFormatVersion.Minor
                    )

                + writer.WriteValue16
                    (
                    (ushort)
                    FileInfo
                    .FileFormatVersion.Major
                    )

                + writer.WriteValue8 // 부호화률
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
        /// Maps VoiceEncodingFactor to a byte code and back; each direction falls back to
        /// Lv7_SSP_15_5600bps, whose code is 5.
        /// </summary>
        private static class VoiceEncodingFactorConverter
        {
            public static byte Convert(VoiceEncodingFactor factor)
            {
                // An unmapped factor is looked up as Lv7_SSP_15_5600bps, so it is written as 5.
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
            /// Searches the table by value. The codes 0 to 12 are distinct, so each maps to exactly
            /// one factor; for example, 9 reads as Lv7_SP_15_3200bps.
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
                { VoiceEncodingFactor.Lv7_P_15_900bps, 12 },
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
                { VoiceEncodingFactor.Lv7_PP_15_700bps, 0 }
            };
        }
    }
}
