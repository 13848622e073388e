/*
 * Holds the per-channel waveforms that LogicAnalyzerFileReader built, keyed by channel name. Each
 * waveform is a point list with X the sample index and Y either 0 or 100. GetData always answers
 * NO_DATA, and ExternChunk starts empty.
 */
using Quaneno.Core;
using Quaneno.Signal.Core;
using System.Collections.Generic;
using System.Drawing;

namespace Quaneno.Signal
{
    public class LogicAnalyzerFile : ISignalFile
    {
        public string FilePath { get; }

        public FileType FileType => FileType.CSV_SECOND;

        public Dictionary<string, List<Point>> Signals { get; private set; } = new Dictionary<string, List<Point>>();

        public List<IExternalRiffSerializable> ExternChunk { get; } = new List<IExternalRiffSerializable>();

        internal LogicAnalyzerFile(LogicAnalyzerFileReader reader)
        {
            FilePath = reader.FilePath;
            Signals = reader.Signals;
        }

        public DataResult GetData(IConfigData configData = null)
        {
            return new DataResult(DataErrorCode.NO_DATA);
        }
    }
}
