/*
 * Collects every section child chunk of a sections chunk into VoiceSectons and writes them back as
 * one Section chunk each. Reading hands each child to QuanenoRiffNywFileSection, which seeks and
 * restores the stream on its own, so children are read in chunk order no matter where the stream
 * stands. Writing reverses this through WriteChunkBy and adds up the sizes it returns.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Quaneno.Audio.Nyw;
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;

#pragma warning disable CA2201
    /// <summary>
    /// Quaneno NYW file VoiceSecton Sectons format.
    /// </summary>
    internal class QuanenoRiffNywFileSectons : IRiffFormatSerializable
    {
        /// <summary>The error message exception.</summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno nyw voice sections format.");

        /// <summary>Gets the voice sections.</summary>
        internal List<Section> VoiceSectons { get; } = new List<Section>();

        /// <summary>
        /// Initializes a new instance of the <see cref="QuanenoRiffNywFileSectons" /> class.
        /// </summary>
        /// <param name="reader">BinaryReader class</param>
        /// <param name="infoChunk">RiffChunk class (Sections)</param>
        /// <exception cref="FormatException">not a Quaneno nyw voice sections format.</exception>
        internal QuanenoRiffNywFileSectons(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long position = reader.BaseStream.Position;
                // This seek is not what locates the children, because each child seeks to its own
                // payload; the saved position is still restored once all children are read.
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Sections are appended in the order of infoChunk.Chunks. The list is neither
                // sorted nor de-duplicated, so repeated sections stay repeated.
                foreach (var chunk in infoChunk.Chunks)
                {
                    // A version mismatch in any child propagates with its code. A child's own
                    // FormatException is caught below and replaced by this class's message, so the
                    // error names the sections chunk.
                    this.VoiceSectons.Add(new QuanenoRiffNywFileSection(reader, chunk).Section);
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> faultException)
            {
                throw new FaultException<FileFormatErrorCode>(faultException.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if (new object[] { VoiceSectons }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }
#pragma warning restore CA2201

        /// <summary>Initializes a new instance of the <see cref="QuanenoRiffNywFileSectons" /> class.</summary>
        /// <param name="voiceSectons">Voice Sectons.</param>
		internal QuanenoRiffNywFileSectons(List<Section> voiceSectons)
        {
            // The list is the caller's own, not a copy, so the caller and this object share one
            // list.
            VoiceSectons = voiceSectons;
        }

        /// <summary>This function serialize the class content by using specific format.</summary>
        /// <param name="writer">RiffFileWriter class.</param>
        /// <returns>The size of bytes to be serialized.</returns>
        public long Serialize(RiffFileWriter writer) => VoiceSectons.Sum((Section voiceSecton) => writer.WriteChunkBy(ChunkId.Section.GetDescription(), new Core.QuanenoRiffNywFileSection(voiceSecton)));
    }
}
