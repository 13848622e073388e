/*
 * Holds the blink intervals that BlnkFileReader parsed, taking the reader's path and list when it
 * is built. GetData always answers NO_DATA, so callers read Datas directly. ExternChunk starts
 * empty.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Signal.Core;

namespace Quaneno.Signal
{
    public class BlnkFile : ISignalFile
    {
        public string FilePath { get; }

        public FileType FileType => FileType.BLNK;

        public List<BlnkData> Datas { get; private set; } = new List<BlnkData>();

        public List<IExternalRiffSerializable> ExternChunk { get; } = new List<IExternalRiffSerializable>();

        internal BlnkFile(BlnkFileReader reader)
        {
            FilePath = reader.FilePath;
            Datas = reader.Datas;
        }

        public DataResult GetData(IConfigData configData = null)
        {
            return new DataResult(DataErrorCode.NO_DATA);
        }
    }
}
