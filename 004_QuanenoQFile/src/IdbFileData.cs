/*
 * Holds an IDB file's bytes for an md2 container. The public constructor loads them from disk, and
 * the internal constructors serve chunk reading and in-memory building.
 */
namespace Quaneno.QFile
{
    using Quaneno.Core;
    using Quaneno.Util;

    using System;
    using System.IO;

    public class IdbFileData : AbstractFileData
    {
        internal IdbFileData()
        {

        }

        internal IdbFileData(BinaryReader reader, RiffChunk infoChunk)
            : base(reader, infoChunk)
        {

        }

        public IdbFileData(string filePath)
        {
            var extension = Path.GetExtension(filePath);
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            if (string.IsNullOrEmpty(extension) || string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("file path error!!");
            }
            // The file is opened before its extension is checked, so a missing file fails with the
            // FileStream exception rather than with ArgumentException.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // The extension comparison is case-insensitive and must match the IDB
                // extension.
                if (extension.ToLower() != $".{FileType.IDB.GetFileTypeExtension()}")
                {
                    throw new ArgumentException("file path error!!");
                }

                Datas = new byte[stream.Length];
                stream.Read(Datas, 0, Datas.Length);
                FileType = FileType.IDB;
                FileName = fileName;
            }
        }
    }
}
