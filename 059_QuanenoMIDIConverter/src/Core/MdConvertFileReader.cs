/*
 * Opens a packaged converter file, picks a reader by its RIFF file type, and exposes the packaged
 * entries filtered by type. Each list property asks the underlying reader for its file list again
 * on every access and builds a new list; only the option XML is parsed once and cached. Dispose
 * and Close both close the underlying reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Core.Files;
using System.Runtime.Remoting;
using Quaneno.QFile;
using Quaneno.Util;
using System.IO;
using Quaneno.Audio.Midi;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Encode;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    internal class MdConvertFileReader : IDisposable
    {
        readonly IMdFileReader _reader;
        OptionXmlFile _optionXmlFile;

        internal AbstractFileData Idb2File
        {
            get
            {
                // Returns the first IDB2 or IDB4 head entry in file-list order, or null when there
                // is none.
                return FileList.Where(list =>
                {
                    return new[] { FileType.IDB2Head, FileType.IDB4Head }.Any(fileType => fileType == list.FileType);
                }).ToList().FirstOrDefault();
            }
        }

        internal List<AbstractFileData> MidiFileList
        {
            get
            {
                return FileList.Where(list =>
                    {
                        return list.FileType == FileType.MidiFile;
                    }).ToList();
            }
        }
        internal List<AbstractFileData> IxbeZoEnvelopeFileList
        {
            get
            {
                return FileList.Where(list =>
                    {
                        // Returns entries of type Y5PlusEnv in file-list order, or an empty list
                        // when there are none.
                        return list.FileType == FileType.Y5PlusEnv;
                    }).ToList();
            }
        }

        internal OptionXmlFile OptionXmlFile
        {
            get
            {
                // The first OptionXmlFile entry is parsed from its bytes once and then cached.
                // When no such entry exists, null is returned and nothing is cached, so each later
                // read scans the list again.
                if (_optionXmlFile != null)
                {
                    return _optionXmlFile;
                }
                foreach (AbstractFileData data in FileList)
                {
                    if (data.FileType == FileType.OptionXmlFile)
                    {
                        _optionXmlFile = new OptionXmlFile();
                        _optionXmlFile.Read(new MemoryStream(data.Datas));
                        return _optionXmlFile;
                    }
                }
                return null;
            }
        }

        internal List<AbstractFileData> FileList
        {
            get
            {
                return _reader.GetFileList();
            }
        }

        internal string GetFullFilePath(AbstractFileData fileData)
        {
            return _reader.GetFullFilePath(fileData);
        }

        internal MdConvertFileReader(string fileName, bool isReadFormat = false, List<FileType> supportTypes = null)
        {
            try
            {
                // The RIFF reader is used only to read the file type and is disposed before the
                // chosen reader is used.
                using (QuanenoRiffBaseFileReader riffReader = new QuanenoRiffBaseFileReader(fileName))
                {
                    // QMD opens an Md3FileReader and QMD2 a QmdFileReader, each given the format
                    // flag and the supported types. Any other type leaves _reader null.
                    switch (riffReader.Info.FileType.FileType)
                    {
                        case FileType.QMD:
                            _reader = new Md3FileReader(fileName, isReadFormat, supportTypes);
                            break;
                        case FileType.QMD2:
                            _reader = new QmdFileReader(fileName, isReadFormat, supportTypes);
                            break;
                    }
                }
            }
            catch (FaultException<FileFormatErrorCode> e)
            {
                // Format errors are rethrown as the same FaultException, so callers keep the
                // FileFormatErrorCode. Other exceptions become a plain Exception carrying only the
                // message.
                throw e;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (_reader != null)
            {
                _reader.Close();
            }
        }
    }
}
