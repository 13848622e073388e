using System;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.QFile;
using Quaneno.Util;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// One input file of a conversion: its name without extension, its type and its bytes.
    /// </summary>
    public class MIDIConverterFileData
    {
        /// <summary>
        /// Reads the whole file at once; the type is the file type whose extension matches.
        /// </summary>
        public MIDIConverterFileData(string filePath)
        {
            this.FileName = Path.GetFileNameWithoutExtension(filePath);
            var extension = Path.GetExtension(filePath).TrimStart('.');
            this.FileType = Enum.GetValues(typeof(FileType)).Cast<FileType>()
                .FirstOrDefault(type => string.Equals(type.GetFileTypeExtension(), extension, StringComparison.OrdinalIgnoreCase));
            this.Datas = File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Takes an entry of a packaged project as it is.
        /// </summary>
        public MIDIConverterFileData(AbstractFileData fileData)
        {
            this.FileName = fileData.FileName;
            this.FileType = fileData.FileType;
            this.Datas = fileData.Datas;
        }

        public string FileName { get; }

        public FileType FileType { get; }

        public byte[] Datas { get; }
    }
}
