/*
 * Maps project file extensions to file types and builds either the matching file object or an
 * open-dialog filter string. GetFileType accepts only existing files with a known extension, and
 * everything else is Unknown. Create uses that type to choose among EncodedFile, WaveFile,
 * EncodableFile, EnvelopFile and MissingFile, so a path that does not exist always becomes a
 * MissingFile. GetFilter reads the same extension table plus a description table to build entries
 * of the form description (*.ext)|*.ext.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Util;

namespace Quaneno.QCode.Core
{
    public static class QCodeFileFactory
    {
        public static FileType GetFileType(string fileName)
        {
            var ext = Path.GetExtension(fileName);

            // Both a missing extension and a missing file give Unknown, checked before the table
            // lookup.
            if (string.IsNullOrEmpty(ext) || !File.Exists(fileName))
                return FileType.Unknown;

            FileType type;
            // The extension is lowercased first, so .WAV and .wav both map to Wave, and .csv and
            // .ledstr both map to LEDStrip.
            if (!ExtNameTable.TryGetValue(ext.ToLower(), out type))
                return FileType.Unknown;

            return type;
        }

        #region 

        /// <summary>
        /// Dialog label for each type. Action and LEDStrip have no entry here, so GetFilter labels
        /// them by their type name.
        /// </summary>
        static readonly Dictionary<FileType, string> DescriptionTable = new Dictionary<FileType, string>
        {
            { FileType.Wave, "Wave File"},
            { FileType.NYW, "NYW File" },
            { FileType.TELREVAN, "Quick-IO File" },
            { FileType.MDB, "Music DataBase File" },
            { FileType.M4X, "Music File" },
            { FileType.M5X, "Music File" },
            { FileType.T4X, "T4X File"},
            { FileType.T5X, "T5X File"},
            { FileType.V4X, "V4X File"},
            { FileType.V5X, "V5X File"},
            { FileType.V5PX,"V5PX File"},
            { FileType.V6X, "V6X File"},
            { FileType.V7X, "V7X File"},
            { FileType.VNX, "VNX File"},
            { FileType.ENV, "Envelop File"},
        };

        /// <summary>
        /// Keys include the dot and are lowercase, matching what GetFileType looks up.
        /// </summary>
        static readonly Dictionary<string, FileType> ExtNameTable = new Dictionary<string, FileType>()
        {
            {".wav",  FileType.Wave },
            {".nyw",  FileType.NYW },
            {".telrevan",  FileType.TELREVAN },
            {".mdb",  FileType.MDB },
            {".m4x",  FileType.M4X },
            {".m5x",  FileType.M5X },
            {".t4x",  FileType.T4X },
            {".t5x",  FileType.T5X },
            {".v4x",  FileType.V4X },
            {".v5x",  FileType.V5X },
            {".v5px",  FileType.V5PX },
            {".v6x",  FileType.V6X },
            {".v7x",  FileType.V7X },
            {".vnx",  FileType.VNX },
            {".env",  FileType.ENV},
            {".csv",  FileType.LEDStrip},
            {".vio",  FileType.Action},
            {".ledstr",  FileType.LEDStrip}
        };

        #endregion

        public static string GetFilter(FileType[] types, bool allFile = false)
        {
            StringBuilder filter = new StringBuilder();

            // Null or empty input returns null rather than an empty filter.
            if (types == null || !types.Any())
                return null;

            // exts and fileExts are indexed by the same i below. A type missing from ExtNameTable
            // throws there, because fileExts is then shorter than types.
            var exts = types.Select(type => DescriptionTable.ContainsKey(type) ? DescriptionTable[type] : type.ToString()).ToList();

            var fileExts = new List<string>();

            foreach (var item in types)
            {
                // Takes the first extension the enumeration yields for the type and stops, so
                // LEDStrip, which has two, contributes one pattern.
                foreach (var extType in ExtNameTable)
                {
                    if (extType.Value == item)
                    {
                        fileExts.Add(extType.Key);
                        break;
                    }
                }
            }

            // The combined entry appears only for two or more extensions, and its trailing
            // semicolon is dropped by shortening the length.
            if (fileExts.Count() > 1)
            {
                StringBuilder allType = new StringBuilder();
                foreach (var exts1 in fileExts)
                {
                    allType.AppendFormat("*{0};", exts1);
                }
                allType.Length--;
                filter.AppendFormat("All Supported Files ({0})|{0}|", allType);
            }
            // For Wave and V5X with allFile true the result is All Supported Files
            // (*.wav;*.v5x)|*.wav;*.v5x|Wave File (*.wav)|*.wav|V5X File (*.v5x)|*.v5x|All
            // Files|*.*.
            for (int i = 0; i < types.Count(); i++)
            {
                filter.AppendFormat("{0} (*{1})|*{1}|", exts[i], fileExts[i]);
            }
            // Removes the last separator pipe so the filter does not end in an empty pair.
            filter.Length--;
            if (allFile)
            {
                filter.Append("|All Files|*.*");
            }

            return filter.ToString();
        }

        public static IQCodeFile Create(string label, string fileName, string fullPath, Dictionary<string, object> options = null)
        {
            // The type comes from fullPath, not fileName, and needs the file to exist.
            var type = GetFileType(fullPath);
            switch (type)
            {
                // Encoded files, including Action, get no encode options. Options passed in are
                // dropped here, as they are for ENV.
                case FileType.Action:
                case FileType.M4X:
                case FileType.M5X:
                case FileType.T4X:
                case FileType.T5X:
                case FileType.V4X:
                case FileType.V5X:
                case FileType.V6X:
                case FileType.V7X:
                case FileType.VNX:
                case FileType.V5PX:
                    return new EncodedFile()
                    {
                        Label = label,
                        FileName = fileName,
                        FullPath = fullPath,
                        FileType = type
                    };
                // Source formats that can be encoded keep the options given by the caller.
                case FileType.Wave:
                case FileType.TELREVAN:
                    return new WaveFile()
                    {
                        Label = label,
                        FileName = fileName,
                        FullPath = fullPath,
                        EncodeOptions = options,
                        FileType = type
                    };
                case FileType.MDB:
                case FileType.NYW:
                case FileType.LEDStrip:
                    return new EncodableFile()
                    {
                        Label = label,
                        FileName = fileName,
                        FullPath = fullPath,
                        EncodeOptions = options,
                        FileType = type
                    };
                case FileType.ENV:
                    return new EnvelopFile()
                    {
                        Label = label,
                        FileName = fileName,
                        FullPath = fullPath,
                        FileType = type
                    };

                // Unknown types and missing files keep the options, so they survive while the file
                // is absent.
                default:
                    return new MissingFile()
                    {
                        Label = label,
                        FileName = fileName,
                        FullPath = fullPath,
                        EncodeOptions = options,
                        FileType = type
                    };
            }
        }
    }
}
