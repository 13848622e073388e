/*
 * Builds an md2 container from MIDI and IDB payloads. Constructors that take a path list filter it
 * down to existing files whose extension matches the Midi or IDB type, and load each whole file
 * into a data object during construction. Constructors that take data objects store the sequence
 * as given. Nothing is written until Dispose, which writes an xbif info chunk with a default
 * Md2FileInfo, then one xmid or xidb chunk per payload in sequence order.
 */
namespace Quaneno.QFile
{
    using Quaneno.Core;
    using Quaneno.Util;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    internal sealed class Md2FileWriter : QuanenoRiffFileWriter
    {
        private static readonly QuanenoRiffFileInfo _info = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.MD2), true, 1, 1, null, null);

        /// <summary>
        /// The sequence is enumerated only in Dispose, so a lazy sequence passed in is evaluated at
        /// that point.
        /// </summary>
        private readonly IEnumerable<AbstractFileData> _fileInfos;

        /// <summary>
        /// The output extension is forced to the md2 description, trimmed of its padding space.
        /// </summary>
        internal Md2FileWriter(string path, IList<string> fileList)
            : this(new FileStream(Path.ChangeExtension(path, FileType.MD2.GetDescription().Trim()), FileMode.Create), fileList)
        {

        }

        /// <summary>
        /// With an empty list, the output holds only the info chunk.
        /// </summary>
        internal Md2FileWriter(Stream outStream)
            : this(outStream, new List<string>())
        {

        }

        internal Md2FileWriter(Stream outStream, IList<string> fileList)
            : base(outStream, _info)
        {
            // Normalization edits the caller's list in place before the list is converted.
            Normalization(fileList);
            _fileInfos = FileInfoConverter(fileList);
        }

        internal Md2FileWriter(string path, IEnumerable<AbstractFileData> fileInfos)
            : this(new FileStream(Path.ChangeExtension(path, FileType.MD2.GetDescription().Trim()), FileMode.Create), fileInfos)
        {

        }

        internal Md2FileWriter(Stream outStream, IEnumerable<AbstractFileData> fileInfos)
            : base(outStream, _info)
        {
            _fileInfos = fileInfos;
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries not yet visited. An entry is
        /// removed when its file does not exist, when it lacks a name or an extension, or when its
        /// extension, compared case-insensitively, matches neither Midi nor IDB.
        /// </summary>
        private static void Normalization(IList<string> fileList)
        {
            for (var i = fileList.Count - 1; i >= 0; i--)
            {
                string fileExtension;
                var fileItem = fileList[i];
                if (!File.Exists(fileItem))
                {
                    fileList.RemoveAt(i);
                }
                else
                {
                    fileExtension = Path.GetExtension(fileItem);
                    var fileName = Path.GetFileNameWithoutExtension(fileItem);
                    if (string.IsNullOrEmpty(fileExtension) || string.IsNullOrEmpty(fileName))
                    {
                        fileList.RemoveAt(i);
                    }
                    else if (
                        !new[] { FileType.Midi, FileType.IDB }.Any(
                            type => fileExtension.ToLower() == $".{type.GetFileTypeExtension()}"))
                    {
                        fileList.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Reads each listed file whole into a byte array and wraps it as Md2MidiData or
        /// IdbFileData, named by the file name without its extension. A path whose extension
        /// matches neither type is opened but adds nothing.
        /// </summary>
        private static IEnumerable<AbstractFileData> FileInfoConverter(IEnumerable<string> fileList)
        {
            var fileinfos = new List<AbstractFileData>();
            foreach (var fileItem in fileList)
            {
                var fileExtension = Path.GetExtension(fileItem);
                var fileName = Path.GetFileNameWithoutExtension(fileItem);
                if (!string.IsNullOrEmpty(fileExtension) && !string.IsNullOrEmpty(fileName))
                {
                    using (var stream = new FileStream(fileItem, FileMode.Open, FileAccess.Read))
                    {
                        foreach (var type in new[] { FileType.Midi, FileType.IDB }.Where(type => fileExtension.ToLower() == $".{type.GetFileTypeExtension()}"))
                        {
                            var data = new byte[stream.Length];
                            stream.Read(data, 0, data.Length);
                            switch (type)
                            {
                                case FileType.Midi:
                                    fileinfos.Add(new Md2MidiData { Datas = data, FileName = fileName, FileType = FileType.Midi });
                                    break;
                                case FileType.IDB:
                                    fileinfos.Add(new IdbFileData { Datas = data, FileName = fileName, FileType = FileType.IDB });
                                    break;
                            }
                        }
                    }
                }
            }
            return fileinfos;
        }

        /// <summary>
        /// Chunk order is fixed: the info chunk first, then payloads in the order _fileInfos yields
        /// them. Items whose FileType is neither Midi nor IDB are skipped without error.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                WriteChunkBy("xbif", new Md2FileInfo());
                foreach (AbstractFileData item in _fileInfos)
                {
                    switch (item.FileType)
                    {
                        case FileType.Midi:
                            WriteChunkBy("xmid", item);
                            break;
                        case FileType.IDB:
                            WriteChunkBy("xidb", item);
                            break;
                    }
                }
            }
            catch (FormatException ex)
            {
                // A FormatException keeps its message, and any other failure is reported as a
                // generic md2 format error; base.Dispose runs in both cases.
                throw new FormatException(ex.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno md2 file format.");
            }
            finally
            {
                base.Dispose();
            }
        }
    }
}
