/*
 * Reads and writes one action block record inside a RIFF chunk. The record holds a two-int
 * version, an int index, then the block's own payload. The reading constructor first picks a
 * concrete block class by matching the chunk identifier against each LevelType's chunk ID. It then
 * seeks to the chunk data, rejects a different major version, and hands the rest of the stream to
 * that block's Unserialize. The writing constructor takes the chunk ID from the block's type.
 * Serialize emits fields in the same order the reader expects and returns the sum of the byte
 * counts the writer reports.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Core
{
    internal class QuanenoRiffTelrevanFileActionBlock : IRiffFormatSerializable
    {
        internal ISignalActionBlock ActionBlock { get; set; }
        internal int Index { get; set; }
        /// <summary>
        /// Thrown for any read failure that is not a FileFormatErrorCode fault, and by the null
        /// check in the finally block.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno telrevan action block format.");
        /// <summary>
        /// Only Major is compared when reading. A file stored as 0.1 has major 0 equal to 0 and is
        /// accepted, and its minor is passed on to the block's Unserialize.
        /// </summary>
        internal readonly Version Version = new Version(0, 2, 0, 0);

        /// <summary>
        /// Both other constructors chain here, so Initialization has assigned a non-null
        /// ActionBlock before either constructor body runs.
        /// </summary>
        private QuanenoRiffTelrevanFileActionBlock(String riffid)
        {
            Initialization(riffid);
        }

        internal QuanenoRiffTelrevanFileActionBlock(BinaryReader reader, RiffChunk infoChunk)
            : this(infoChunk.IdentifierAsString)
        {
            try
            {
                // The saved position is put back only after a successful read. If reading throws,
                // the stream stays wherever reading stopped.
                var lastPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // The first int read becomes Major and the second becomes Minor, matching the
                // write order in Serialize.
                var version = new Version(reader.ReadInt32(), reader.ReadInt32());
                if (version.Major > this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileFormatNewer);
                }
                else if (version.Major < this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileFormatOlder);
                }

                this.Index = reader.ReadInt32();
                // Passes the version read from the file rather than this.Version, so the block
                // sees the file's minor version.
                this.ActionBlock.Unserialize(reader, infoChunk,version);

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = lastPosition;
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                // Only the error code is carried into the new exception. Any other failure, such
                // as reading past the end of the stream, becomes ErrorMessageException below.
                throw new FaultException<FileFormatErrorCode>(ex.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                // This runs even while an exception is propagating, and a throw here would replace
                // that exception.
                new[] { this.ActionBlock }.Any(obj => obj == null).ThrowIfTrue(this.ErrorMessageException);
            }
        }

        /// <summary>
        /// Initialization builds a default block for the chunk ID, and the body then overwrites it
        /// with the supplied block.
        /// </summary>
        internal QuanenoRiffTelrevanFileActionBlock(int index, ISignalActionBlock actionBlock)
            : this(actionBlock.Type.GetLevelTypeChunkID())
        {
            this.Index = index;
            this.ActionBlock = actionBlock;
        }

        private void Initialization(String riffid)
        {
            this.Index = 0;
            // This is the fallback kept when no LevelType's chunk ID equals riffid.
            this.ActionBlock = new NormalSignalActionBlock(LevelType.UNKNOWN, 0, 0);
            // Enum values are tested in declaration order. Because of the break at the end of the
            // loop body, only the first type whose chunk ID matches is used.
            foreach (var type in Enum.GetValues(typeof(LevelType)).Cast<LevelType>().Where(type => type.GetLevelTypeChunkID() == riffid))
            {
                switch (type)
                {
                    case LevelType.LEVEL_CONTROL:
                        this.ActionBlock = new LevelControlSignalActionBlock(0, 0);
                        break;
                    case LevelType.FLASHING:
                        this.ActionBlock = new FlashingSignalActionBlock(0, 0);
                        break;
                    case LevelType.CURVE:
                        this.ActionBlock = new NonLinearSignalActionBlock(0, 0);
                        break;
                    case LevelType.POWER_METER:
                        this.ActionBlock = new PowerMeterSignalActionBlock(0, 0);
                        break;
                    case LevelType.ANIMATOR:
                        this.ActionBlock = new AnimatorSignalActionBlock(0, 0);
                        break;
                    case LevelType.ASCEND:
                        this.ActionBlock = new AscendSignalActionBlock(0, 0);
                        break;
                    case LevelType.DESCEND:
                        this.ActionBlock = new DescendSignalActionBlock(0, 0);
                        break;
                    case LevelType.OFFSET:
                        this.ActionBlock = new OffsetSignalActionBlock(0, 0);
                        break;
                    case LevelType.QACTION_POWER:
                        this.ActionBlock = new QActionPowerSignalActionBlock(0, 0);
                        break;
                    case LevelType.QACTION_LEVEL:
                        this.ActionBlock = new QActionLevelSignalActionBlock(0, 0);
                        break;
                    case LevelType.QCOLOR_TAKETURN:
                        this.ActionBlock = new QColorTakeTurnSignalActionBlock(0, 0);
                        break;
                    case LevelType.QCOLOR_ONROUTE:
                        this.ActionBlock = new QColorOnRouteSignalActionBlock(0, 0);
                        break;
                    case LevelType.QCOLOR_POWERGAUGE:
                        this.ActionBlock = new QColorPowerGaugeSignalActionBlock(0, 0);
                        break;
                    case LevelType.LEVEL_LOW:
                    case LevelType.LEVEL_HIGH:
                    case LevelType.INVERT:
                    case LevelType.REVERSE:
                    case LevelType.QACTION_ENVELOPE:
                    case LevelType.QCOLOR_ATRANDOM:
                        // These six types share NormalSignalActionBlock, which records the matched
                        // type. Every other listed type gets its own class.
                        this.ActionBlock = new NormalSignalActionBlock(type, 0, 0);
                        break;
                    // An unlisted matching type keeps the UNKNOWN fallback, and the loop still
                    // stops after it.
                    default:
                        break;
                }

                // Stops after the first matching type whichever case ran.
                break;
            }
        }

        /// <summary>
        /// Order is Major, Minor, Index, then the block payload, mirroring the reading constructor.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            size = size + writer.WriteValue32(this.Version.Major);
            size = size + writer.WriteValue32(this.Version.Minor);
            size = size + writer.WriteValue32(this.Index);
            size = size + this.ActionBlock.Serialize(writer);

            return size;
        }
    }
}
