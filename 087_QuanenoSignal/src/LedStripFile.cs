/*
 * Holds LED strip signals in two forms: per-channel byte lists, and one flat byte array in the
 * inherited Datas. It converts between the two. When built from the CSV reader, it takes over the
 * reader's channel dictionary, records the channel count and total length, and flattens the
 * channels at once. DataConvertToSignal does the reverse split, using Information.Count and
 * Length. DataConvertToTurningPoint runs a caller-supplied function over each channel, reporting
 * progress and honouring cancellation.
 */
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Signal.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;

namespace Quaneno.Signal
{
    // LED Strip
    public class LEDStripFile : absSignalFile
    {
        #region Variable
        public string FilePath { get; }
        public override FileType FileType { get { return fileType; } }
        /// <summary>
        /// Defaults to LEDSTR. The CSV constructor overwrites it with CSV, which is allowed for a
        /// readonly field inside a constructor.
        /// </summary>
        private readonly FileType fileType = FileType.LEDSTR;
        public LEDStripFileInformation Information { get; internal set; } = new LEDStripFileInformation();
        public Dictionary<int, List<byte>> Signals { get; private set; } = new Dictionary<int, List<byte>>();
        #endregion

        #region Initial Function
        internal LEDStripFile(LEDStripCommaSeparatedValuesFileReader reader)
        {
            FilePath = reader.FilePath;
            // The reader's dictionary is shared, not copied.
            Signals = reader.Signals;
            // Count is the number of channels and Length is the total number of bytes across all
            // of them. For example, 3 channels of 100 values give Count 3 and Length 300.
            Information.Count = reader.Signals.Keys.Count;
            Information.Length = reader.Signals.Sum((KeyValuePair<int, List<byte>> item) => item.Value.Count);
            fileType = FileType.CSV;
            SignalConvertToData();
        }
        public LEDStripFile()
        {
            // void
        }
        internal LEDStripFile(QuanenoRiffFileInfo quanenoInfo, string filePath) : base(quanenoInfo)
        {
            FilePath = filePath;
        }
        #endregion

        #region Convert
        internal bool DataConvertToSignal()
        {
            // The flat data must divide evenly into channels. Length 10 with Count 3 returns
            // false, and Signals is left untouched.
            if (Information.Length % Information.Count != 0)
                return false;
            Signals.Clear();
            // For example, Length 12 and Count 3 give a step of 4, so channel 1 receives
            // Datas[4..7].
            var step = Information.Length / Information.Count;
            for (var i = 0; i < Information.Count; i++)
            {
                var bytes = new byte[step];
                Buffer.BlockCopy(Datas, step * i, bytes, 0, bytes.Length);
                Signals.Add(i, bytes.ToList());
            }
            return true;
        }
        private void SignalConvertToData()
        {
            // Channels are appended in the dictionary's enumeration order, one after another, with
            // no separators or lengths stored.
            var list = new List<byte>();
            foreach (var item in Signals)
                list.AddRange(item.Value);
            Datas = list.ToArray();
        }
        #endregion

        public override DataResult GetData(IConfigData configData = null)
        {
            try
            {
                // Datas is built lazily when it is missing or empty. Any exception becomes an
                // UNKNOWN_ERROR result instead of being thrown.
                if (Datas == null || Datas.Length == 0)
                    SignalConvertToData();
                return new DataResult(Datas);
            }
            catch
            {
                return new DataResult(DataErrorCode.UNKNOWN_ERROR);
            }
        }
        public Tuple<SignalFileErrorCode, Dictionary<int, List<Point>>> DataConvertToTurningPoint(Func<List<byte>, int, byte, List<Point>> function, IProgressHandler handler = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var datas = new Dictionary<int, List<Point>>();
            // A null function returns INVALID_FILE together with the empty dictionary.
            if (function == null) return Tuple.Create(SignalFileErrorCode.INVALID_FILE, datas);
            var progresser = new MultiTaskProgressProvider(Signals.Count, new RangeProgressHandler(handler, 0, 99));
            foreach (var sample in Signals)
            {
                // Without a caller handler, no per-task handler is created, and the ProgressChange
                // call below is skipped through the null-conditional.
                var hd = handler == null ? null : progresser.CreateWrapperHandlerForTask();
                // The function receives the channel's values with 1 and 0xff as its other two
                // arguments. Its result is stored under the same channel key.
                datas.Add(sample.Key, function(sample.Value, 1, 0xff));
                hd?.ProgressChange(100);
                // Cancellation is checked only after a channel finishes. The partially filled
                // dictionary is returned with CANCEL.
                if (cancellationToken.IsCancellationRequested) return Tuple.Create(SignalFileErrorCode.CANCEL, datas);
            }
            return Tuple.Create(SignalFileErrorCode.NO_ERROR, datas);
        }
    }
}
