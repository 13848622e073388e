/*
 * Converts a Scale to and from the contents of a RIFF chunk. The reading constructor seeks to the
 * chunk's stream position, takes a 32-bit version and then the rest of the chunk as raw bytes,
 * marks the chunk finished and moves the reader back to where it was. Serialize writes the same
 * two parts in the same order. A failed read surfaces as the instance's FormatException.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Linq;

namespace Quaneno.Audio.Core
{
    internal class
        QuanenoRiffScale
        :
        IRiffFormatSerializable
    {

        public
        Scale
        Scale
        {
            get;
            internal set;
        }

        /// <summary>
        /// Built once per instance and thrown from both the catch and the finally block, so every
        /// read failure carries the same message and type.
        /// </summary>
        private readonly FormatException
            ErrorMessageException = new FormatException(message: "not a Quaneno scale format.");

        /// <summary>
        /// Writing path: the given Scale is stored as is, and Serialize later reads ScaleVer and
        /// Data from it.
        /// </summary>
        internal
        QuanenoRiffScale
        (
        Scale
        scale
        )
        {
            this
                .Scale
                =
                scale;

        }

        internal
        QuanenoRiffScale
        (
            System.IO.BinaryReader
            reader,
            RiffChunk
            infoChunk
        )
        {
            try
            {
                // Remembered so the caller's own read position can be restored once this chunk has
                // been consumed.
                var
                    scaleInfoBase
                    =
                    reader.BaseStream.Position;

                reader.BaseStream.Position
                    =
                    infoChunk
                    .StreamPosition;

                var
                    scaleVer
                    =
                    reader
                        .ReadInt32();

                // The chunk length counts the 4-byte version just read, so a chunk of Length 20
                // gives 16 bytes of Data; near the end of the stream ReadBytes can return fewer
                // bytes than asked for.
                var
                    data
                    =
                    reader
                        .ReadBytes
                            (
                            infoChunk
                                .Length - 4
                            );

                this
                    .Scale
                    =
                    new
                        Scale
                            (scaleVer, data);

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
                    scaleInfoBase;
            }
            catch
            {
                // Any exception from the reads or the Scale constructor is replaced by the shared
                // FormatException, so callers do not see the original exception type.
                throw
                    ErrorMessageException;
            }
            finally
            {
                // Runs on both success and failure. If reading failed before Scale was assigned,
                // the check throws the scale format exception.
                if (
                    this.Scale == null ||
                    new
                    object[]
                        {
                            this
                                .Scale
                                .ScaleVer,
                            this
                                .Scale
                                .Data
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

        public
        long
        Serialize
            (
            RiffFileWriter writer
            )
        {
            // Writes ScaleVer as a 32-bit value and then every byte of Data, and returns the sum
            // of what the writer reports for the two writes.
            return

                +
                writer
                .WriteValue32
                    (
                    this
                        .Scale
                        .ScaleVer
                    )

                + writer
                    .Write
                        (
                        this
                            .Scale
                            .Data,
                        0,
                        this
                            .Scale
                            .Data
                            .Length
                        )
            ;
        }
    }
}
