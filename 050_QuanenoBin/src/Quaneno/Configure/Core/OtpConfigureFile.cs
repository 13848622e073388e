/*
 * Reads and writes the .otpconfig RIFF format, whose payload is one EvData_Encrypt chunk. The
 * reader checks the file type the base parsed and passes the chunk to QuanenoRiffOTPConifgFile,
 * whose reading constructor fills an OTPConifgFile. The writer holds an OTPConifgFile and writes
 * the chunk only when it is disposed, through that same class's Serialize. Reading and writing
 * share one field order, gated by ConfigBlockInfoVer. The nested converters translate enum values
 * to and from stored codes and fall back to a default for anything unmapped.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Util;
using System.Security.Cryptography;
using TrimOffset = Quaneno.Bin.Core.Options.TrimOffset;

namespace Quaneno.Configure.Core
{
    #region Reader

    class OtpConfigureFileReader : QuanenoRiffFileReader
    {
        /// <summary>
        /// Stays null when a ReadOnMaskFile has no EvData_Encrypt chunk, because Init then skips
        /// parsing without throwing.
        /// </summary>
        public OTPConifgFile ConifgFile { get; private set; }
        public OtpConfigureFileReader(string fileName) : base(fileName)
        {
        }
        public OtpConfigureFileReader(Stream inStream, bool releaseStream = true) : base(inStream, releaseStream)
        {
        }
        protected override void Init()
        {
            switch (base.Info.FileType.FileType)
            {
                case FileType.ReadOnMaskFile:
                    // The chunk is found by the EvData_Encrypt description string, the same key
                    // that Dispose writes under.
                    if (base.Chunks.TryGetChunk(BinFileChunkId.EvData_Encrypt.GetDescription(), out var infoChunk) == true)
                    {
                        ConifgFile = new QuanenoRiffOTPConifgFile(BinaryReader, infoChunk).ConifgFile;
                    }

                    break;

                default:
                    {
                        throw new FormatException("not a otp config format.");
                    }
            }
        }
    }
    #endregion
    #region Writer

    class OtpConfigureFileWriter : QuanenoRiffFileWriter
    {
        protected OTPConifgFile ConifgFile { get; }

        /// <summary>
        /// Passes the file's QuanenoInfo to the base, so the header carries the ReadOnMaskFile type
        /// that the reader demands.
        /// </summary>
        internal OtpConfigureFileWriter(Stream outStream, OTPConifgFile conifgFile)
            : base(outStream, conifgFile.QuanenoInfo)
        {
            ConifgFile = conifgFile;
        }
        /// <summary>
        /// The extension is forced to .otpconfig, so "probe.bin" becomes "probe.otpconfig".
        /// FileMode.Create truncates any existing file at that path.
        /// </summary>
        internal OtpConfigureFileWriter(string path, OTPConifgFile conifgFile)
            : this(new FileStream(System.IO.Path.ChangeExtension(path, ".otpconfig"), FileMode.Create), conifgFile)
        {
        }

        /// <summary>
        /// The chunk is written only here, so a writer must be disposed for the file to get its
        /// content. A FormatException is rethrown with just its message, and any other failure
        /// becomes a generic FormatException. base.Dispose runs in every case, so the stream is
        /// released.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.WriteChunkBy(BinFileChunkId.EvData_Encrypt.GetDescription(), new QuanenoRiffOTPConifgFile(ConifgFile));
            }
            catch (FormatException ex)
            {
                throw new FormatException(ex.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno otp configure file format.");
            }
            finally
            {
                base.Dispose();
            }
        }
    }
    #endregion




    /// <summary>
    /// Maps an OTPConifgFile to and from an EvData_Encrypt chunk payload. The reading constructor
    /// and Serialize must keep the same field order.
    /// </summary>
    class QuanenoRiffOTPConifgFile : IRiffFormatSerializable
    {
        /// <summary>
        /// Reading starts from this fresh instance, and the writing constructor replaces it with
        /// the caller's object.
        /// </summary>
        internal OTPConifgFile ConifgFile { get; } = new OTPConifgFile();
        /// <summary>
        /// One shared instance is thrown for parse errors and for the null check below, so every
        /// read failure carries the same message.
        /// </summary>
        readonly FormatException ErrorMessageException = new FormatException("not a otp config format.");

        internal QuanenoRiffOTPConifgFile(OTPConifgFile conifgFile)
        {
            this.ConifgFile = conifgFile;
        }
        internal QuanenoRiffOTPConifgFile(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {


                // The caller's stream position is saved and restored at the end, so the reader can
                // continue where it was.
                var posOld = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // The whole payload is first kept raw in ChunkData, which
                // WriteTaiwanChipProbingSettingFile writes out. The stream then rewinds to parse
                // the fields.
                var bytes = new byte[infoChunk.Length];
                ConifgFile.ChunkData = reader.ReadBytes(bytes.Length);

                reader.BaseStream.Position = infoChunk.StreamPosition;

                // The fixed part is an Int32 version, five strings, two UInt32 codes and one byte.
                // Later fields depend on this version.
                ConifgFile.ConfigBlockInfoVer = reader.ReadInt32();
                ConifgFile.FileName = BinFiles.ReadString(reader);
                ConifgFile.CodeChecksum = BinFiles.ReadString(reader);
                ConifgFile.FileChecksum = BinFiles.ReadString(reader);
                ConifgFile.CodeNumber = BinFiles.ReadString(reader);
                ConifgFile.CodeVer = BinFiles.ReadString(reader);
                // Codes that the converters don't know decode to their default value instead of
                // failing.
                ConifgFile.TrimVDD = VoltageConverter.Convert(reader.ReadUInt32());
                ConifgFile.TrimOffset = TrimOffsetConverter.Convert(reader.ReadUInt32());
                ConifgFile.IRSelectedCode = IRSelectedCodeConverter.Convert(reader.ReadByte());

                // Each version adds one field: above 0 Body, above 1 the halt-mode byte, above 2
                // the protect byte. A version 1 chunk reads only Body and leaves HaltModeCurrent
                // and Protect untouched.
                if (ConifgFile.ConfigBlockInfoVer > 0)
                {
                    ConifgFile.Body = BinFiles.ReadString(reader);
                }
                if (ConifgFile.ConfigBlockInfoVer > 1)
                {
                    ConifgFile.HaltModeCurrent = HaltModeCurrentConverter.Convert(reader.ReadByte());
                }
                if (ConifgFile.ConfigBlockInfoVer > 2)
                {
                    // Any nonzero byte counts as Enabled.
                    ConifgFile.Protect = (reader.ReadByte() != 0) ? SwitchType.Enabled : SwitchType.Disabled;
                }
                // Bytes left after the known fields are kept in ExtraData, so Serialize writes
                // them back unchanged. For example, with a 100-byte chunk and parsing ending 92
                // bytes in, 8 bytes are kept.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ConifgFile.ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = posOld;
            }
            catch
            {
                // Any error while parsing, such as reading past the stream's end, surfaces as the
                // shared FormatException.
                throw ErrorMessageException;
            }
            finally
            {
                // Runs after success and after the catch alike, and rejects the result if any
                // listed field is null. The boxed int version can never be null, so the check
                // rests on the other values.
                if (new object[]
                {
                    ConifgFile.ConfigBlockInfoVer,
                    ConifgFile.FileName,
                    ConifgFile.CodeChecksum,
                    ConifgFile.FileChecksum,
                    ConifgFile.CodeNumber,
                    ConifgFile.CodeVer,
                    ConifgFile.TrimVDD,
                    ConifgFile.TrimOffset,
                    ConifgFile.IRSelectedCode,
                    ConifgFile.Body
                }.Any<object>(predicate: delegate (object obj) { return obj == null; }))
                {
                    throw ErrorMessageException;
                }

            }
        }
        /// <summary>
        /// Writes the fields present for ConfigBlockInfoVer, then ExtraData. The order must match
        /// the reader's parse order.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {

            // Returns the sum of the values returned by each write. The three version tests use
            // the same thresholds as the reader. ExtraData goes last, where the reader collected
            // it, so it must not be null.
            return 0
                + writer.WriteValue32(ConifgFile.ConfigBlockInfoVer)
                + writer.WriteString(ConifgFile.FileName)
                + writer.WriteString(ConifgFile.CodeChecksum)
                + writer.WriteString(ConifgFile.FileChecksum)
                + writer.WriteString(ConifgFile.CodeNumber)
                + writer.WriteString(ConifgFile.CodeVer)
                + writer.WriteValue32(VoltageConverter.Convert(ConifgFile.TrimVDD))
                + writer.WriteValue32(TrimOffsetConverter.Convert(ConifgFile.TrimOffset))
                + writer.WriteValue8(IRSelectedCodeConverter.Convert(ConifgFile.IRSelectedCode))
                + (ConifgFile.ConfigBlockInfoVer > 0 ? writer.WriteString(ConifgFile.Body) : 0)
                + (ConifgFile.ConfigBlockInfoVer > 1 ? writer.WriteValue8(HaltModeCurrentConverter.Convert(ConifgFile.HaltModeCurrent)) : 0)
                + (ConifgFile.ConfigBlockInfoVer > 2 ? writer.WriteValue8(ConifgFile.Protect == SwitchType.Enabled) : 0)
                + writer.Write(ConifgFile.ExtraData, 0, ConifgFile.ExtraData.Length);

        }

        /// <summary>
        /// Each converter pairs an enum with stored codes in COLLECTION. Encoding an unmapped value
        /// writes DEFAULT_VALUE's code. Decoding scans the entries for a matching code and returns
        /// DEFAULT_VALUE if none matches. For example, V45 encodes as 1, code 1 decodes back to
        /// V45, and 7 decodes to UNKNOWN, which itself encodes as 0xFFFFFFFF.
        /// </summary>
        internal static class VoltageConverter
        {
            #region class Method
            static VoltageType DEFAULT_VALUE => VoltageType.UNKNOWN;
            internal static uint Convert(VoltageType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            internal static VoltageType Convert(uint value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value)
                        {
                            return item.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
            #endregion
            #region database
            /// <summary>
            /// Codes must stay distinct, because decoding returns the first entry whose code
            /// matches. DEFAULT_VALUE must stay a key, or encoding throws KeyNotFoundException.
            /// </summary>
            internal static Dictionary<VoltageType, uint> COLLECTION = new Dictionary<VoltageType, uint>
            {
                { VoltageType.V30, 0 },
                { VoltageType.V45, 1 },
                { VoltageType.V50, 2 },
                { VoltageType.V15, 3 },
                { VoltageType.UNKNOWN, 0xFFFFffff },
            };
            #endregion
        }
        /// <summary>
        /// The default is NoChange with code 0, so an unmapped offset is written as 0 and an
        /// unknown code reads as NoChange.
        /// </summary>
        internal static class TrimOffsetConverter
        {
            #region class Method
            static TrimOffset DEFAULT_VALUE => TrimOffset.NoChange;
            internal static uint Convert(TrimOffset value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            internal static TrimOffset Convert(uint value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value)
                        {
                            return item.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
            #endregion
            #region database
            /// <summary>
            /// Positive05 to Positive100 take codes 1 to 20, and Negative05 to Negative100 take 21
            /// to 40. For example, Negative25 is stored as 25.
            /// </summary>
            internal static Dictionary<TrimOffset, uint> COLLECTION = new Dictionary<TrimOffset, uint>
            {
                { TrimOffset.NoChange, 0 },
                { TrimOffset.Positive05, 1 },
                { TrimOffset.Positive10, 2 },
                { TrimOffset.Positive15, 3 },
                { TrimOffset.Positive20, 4 },
                { TrimOffset.Positive25, 5 },
                { TrimOffset.Positive30, 6 },
                { TrimOffset.Positive35, 7 },
                { TrimOffset.Positive40, 8 },
                { TrimOffset.Positive45, 9 },
                { TrimOffset.Positive50, 10 },
                { TrimOffset.Positive55, 11 },
                { TrimOffset.Positive60, 12 },
                { TrimOffset.Positive65, 13 },
                { TrimOffset.Positive70, 14 },
                { TrimOffset.Positive75, 15 },
                { TrimOffset.Positive80, 16 },
                { TrimOffset.Positive85, 17 },
                { TrimOffset.Positive90, 18 },
                { TrimOffset.Positive95, 19 },
                { TrimOffset.Positive100, 20 },
                { TrimOffset.Negative05, 21 },
                { TrimOffset.Negative10, 22 },
                { TrimOffset.Negative15, 23 },
                { TrimOffset.Negative20, 24 },
                { TrimOffset.Negative25, 25 },
                { TrimOffset.Negative30, 26 },
                { TrimOffset.Negative35, 27 },
                { TrimOffset.Negative40, 28 },
                { TrimOffset.Negative45, 29 },
                { TrimOffset.Negative50, 30 },
                { TrimOffset.Negative55, 31 },
                { TrimOffset.Negative60, 32 },
                { TrimOffset.Negative65, 33 },
                { TrimOffset.Negative70, 34 },
                { TrimOffset.Negative75, 35 },
                { TrimOffset.Negative80, 36 },
                { TrimOffset.Negative85, 37 },
                { TrimOffset.Negative90, 38 },
                { TrimOffset.Negative95, 39 },
                { TrimOffset.Negative100, 40 },
            };
            #endregion
        }
        /// <summary>
        /// The one-byte code 0xFF is the UNKNOWN value, and it is also the result for any unmapped
        /// byte such as 16.
        /// </summary>
        internal static class IRSelectedCodeConverter
        {
            #region class Method
            static IRSelectedCode DEFAULT_VALUE => IRSelectedCode.UNKNOWN;
            internal static byte Convert(IRSelectedCode value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            internal static IRSelectedCode Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value)
                        {
                            return item.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
            #endregion
            #region database
            internal static Dictionary<IRSelectedCode, byte> COLLECTION = new Dictionary<IRSelectedCode, byte>
            {
                { IRSelectedCode.NEC6122_0 , 0 },
                { IRSelectedCode.NEC6122_1 , 1 },
                { IRSelectedCode.NEC6122_2 , 2 },
                { IRSelectedCode.NEC6122_3 , 3 },
                { IRSelectedCode.NEC6122_4 , 4 },
                { IRSelectedCode.NEC6122_5 , 5 },
                { IRSelectedCode.NEC6122_6 , 6 },
                { IRSelectedCode.NEC6122_7 , 7 },
                { IRSelectedCode.NEC6122_8 , 8 },
                { IRSelectedCode.NEC6122_9 , 9 },
                { IRSelectedCode.LX0773    , 10 },
                { IRSelectedCode.LC7461    , 11 },
                { IRSelectedCode.TC9028    , 12 },
                { IRSelectedCode.M50560P   , 13 },
                { IRSelectedCode.SAA3010   , 14 },
                { IRSelectedCode.SAA8521   , 15 },
                { IRSelectedCode.UNKNOWN   , 0xFF },
            };
            #endregion
        }
        /// <summary>
        /// The default A15 has code 0, so an unknown halt-mode byte reads as A15 rather than as a
        /// separate unknown value.
        /// </summary>
        internal static class HaltModeCurrentConverter
        {

            #region class Method
            static CurrentType DEFAULT_VALUE => CurrentType.A15;
            internal static byte Convert(CurrentType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            internal static CurrentType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value)
                        {
                            return item.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
            #endregion
            #region database

            internal static Dictionary<CurrentType, byte> COLLECTION = new Dictionary<CurrentType, byte>
            {
                { CurrentType.A15    , 0 },
                { CurrentType.A5     , 1 },
                { CurrentType.A10    , 2 },
            };
            #endregion
        }


    }





}
