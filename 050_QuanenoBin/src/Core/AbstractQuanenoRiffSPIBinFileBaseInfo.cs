/*
 * Reads and writes the shared start of an SPI bin info chunk and hands the chip-specific fields to
 * subclasses. Both directions begin with the Int32 format version and then call Load or Write, so
 * each subclass must read exactly what it writes, in the same order. Reading fills a new info
 * object, marks the chunk finished and restores the stream position. Writing uses the info object
 * of an existing file description.
 */
using System;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal abstract class AbstractQuanenoRiffSPIBinFileBaseInfo : IRiffFormatSerializable
    {
        #region Property

        /// <summary>
        /// riff格式的表單資料
        /// </summary>
        internal SPIBinFileInfo BinFileInfo { get; private set; }

        #endregion

        #region ConstructorVariable

        /// <summary>
        /// One instance serves every failure; both the catch and the finally throw it.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a spi base bin file format.");

        #endregion

        #region Override

        protected abstract void Load(BinaryReader reader, RiffChunk infoChunk);

        protected abstract long Write(RiffFileWriter writer);
        #endregion

        #region ConstructorFunction
        /// <summary>
        /// Every other constructor chains here, so BinFileInfo already holds an object before Load
        /// fills it or before it is replaced.
        /// </summary>
        private AbstractQuanenoRiffSPIBinFileBaseInfo()
        {
            BaseInitialization();
        }
        internal AbstractQuanenoRiffSPIBinFileBaseInfo(AbstractQuanenoRiffSPIBinFileInfo binFileInfo) : this()
        {
            // Replaces the object made by Initialization with the caller's own, so later changes
            // to binFileInfo show up in Serialize.
            BinFileInfo = binFileInfo.SPIBinFIleInfo;
        }
        internal AbstractQuanenoRiffSPIBinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            BaseLoad(reader, infoChunk);
        }
        #endregion

        #region BaseMethod

        private void BaseLoad(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // Saving the caller's position lets the chunk be read out of order while the outer
                // reader continues where it was.
                long streamPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                BinFileInfo.SPIBinFileFormatVer = reader.ReadInt32();
                Load(reader, infoChunk);
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = streamPosition;
            }
            catch { throw ErrorMessageException; }
            finally
            {
                // Runs after every load; subclasses add their fields to ErrorObject to have them
                // checked here.
                if (ErrorObject.Any(obj => obj == null)) { throw ErrorMessageException; }
            }
        }

        protected virtual object[] ErrorObject
        {
            get
            {
                return new object[]
                {
                    BinFileInfo.SPIBinFileFormatVer,
                };
            }
        }

        private void BaseInitialization()
        {
            Initialization();
        }

        /// <summary>
        /// Returns the version's count plus what Write reports, mirroring the read order in
        /// BaseLoad.
        /// </summary>
        public virtual long Serialize(RiffFileWriter writer)
        {
            long streamLength = 0;
            streamLength += writer.WriteValue32(BinFileInfo.SPIBinFileFormatVer);
            streamLength += Write(writer);
            return streamLength;
        }
        #endregion

        #region Virtual Method

        /// <summary>
        /// This is virtual and called from the base constructor, so an override runs before any
        /// derived constructor body.
        /// </summary>
        protected virtual void Initialization()
        {
            BinFileInfo = new SPIBinFileInfo();
        }
        #endregion
    }
}
