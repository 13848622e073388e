/*
 * Writes a Quaneno pic file in RIFF form using a file info shared by all instances. The
 * constructor only stores the output stream and the node list, and nothing is written until
 * Dispose. Dispose emits an "xinf" chunk holding FileInfo, then an "xdat" chunk holding the nodes,
 * then lets the base writer finish, so a file is produced only once the writer is disposed.
 */
using Quaneno.Util;
using System;
using System.IO;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.QFile
{
    /// <summary>
    /// Picファイルクラスです。
    /// </summary>
    public sealed class PicFileWriter : QuanenoRiffFileWriter
    {
        #region QuanenoInfo

        /// <summary>
        /// ライブラリの情報を管理します。
        /// </summary>
        private static readonly QuanenoRiffFileInfo _info
        = new QuanenoRiffFileInfo(
        new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.PIC),
        true, 1, 1,
        null, null);
        #endregion

        #region Property

        /// <summary>
        /// 情報クラスを返す
        /// </summary>
        public PicFileInfo FileInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Nodes
        /// </summary>
        public List<PicNode> Nodes
        {
            get;
            set;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Stream指定時のコンストラクタで初期化
        /// </summary>
        /// <param name="outStream"></param>
        public PicFileWriter(Stream outStream, List<PicNode> nodes) : base(outStream, _info)
        {
            try
            {
                Initialization();

                // Replaces the empty list from Initialization with the caller's list, which may be
                // null; the list is read only when Dispose writes it.
                Nodes = nodes;
            }
            catch
            {
                Close();
            }
        }

        #endregion

        private void Initialization()
        {
            FileInfo = new PicFileInfo();

            Nodes = new List<PicNode>();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // The info chunk is always written before the data chunk.
                WriteChunkBy("xinf", FileInfo);

                WriteDataChunk(new PicNodes() { Nodes = Nodes });
            }
            catch (FormatException error)
            {
                // A format error keeps its message but is rethrown as a new FormatException.
                throw new FormatException(error.Message);
            }
            catch
            {
                // Any other failure is reported as a FormatException with a fixed message; the
                // finally block still disposes the base writer.
                throw new FormatException("not a Quaneno pic file format.");
            }
            finally
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// write data chunk
        /// </summary>
        /// <param name="nodes"></param>
        private void WriteDataChunk(IRiffFormatSerializable nodes)
        {
            WriteChunkBy("xdat", nodes);
        }
    }
}
