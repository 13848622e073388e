/*
 * Encodes an LED strip file as a single-string byte stream. Channels must come in RGB triples,
 * consecutive identical frames are merged into runs, and the runs are costed to choose a layout
 * index. Encode writes the header, a format byte and an information block, then passes each run to
 * one of five writer methods chosen by that index, and finally inserts a 4-byte body length. The
 * writers share one byte list and the result's MinVersion dictionary through
 * SingleStringEncodingFormatConfigure. Cancellation is checked between stages and returns a new
 * E0001 result.
 */
#region Using Directives

using Quaneno.Action.Collection;
using Quaneno.Action.Core;
using Quaneno.Core;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

#endregion Using Directives

namespace Quaneno.Action
{
    internal class SingleStringEncoder : AbstractLEDStripEncoder<SingleStringEncodingConfigure>
    {
        #region Fields

        /// <summary>
        /// Run-length control codes. The top bit (0x80 or 0x8000) marks a continuation code, and
        /// the value below it stores the repeat count minus one. The LOCAL variants use the next
        /// bit down, halving the counts one code can hold: 64 or 16384 instead of 128 or 32768.
        /// </summary>
        private const byte ONE_UNIT_CONTROL_CODE = 0b1000_0000;
        private const byte LOCAL_ONE_UNIT_CONTROL_CODE = 0b0100_0000;
        private const ushort TWO_UNIT_CONTROL_CODE = 0b1000_0000_0000_0000;
        private const ushort LOCAL_TWO_UNIT_CONTROL_CODE = 0b0100_0000_0000_0000;

        #endregion

        #region Construct

        internal override LEDStripEncodingResult Encode(Signal.LEDStripFile file, LEDStripEncodingConfigure configure, IProgressHandler handler)
        {
            if (!configure.AnalyzeConfigure())
                throw new ArgumentException("set single string encoding configure not support this function.", nameof(SingleStringEncodingConfigure));

            // Each LED needs three channel lists. Any other count is rejected with E0000, and that
            // result is built from the path string, so its File stays null.
            if (file.Signals.Count % 3 != 0)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0000, configure.FilePath);

            var fullConfigure = GetFullConfigure(configure);

            if (fullConfigure == null)
                throw new ArgumentException("set single string encoding configure not support this function.", nameof(SingleStringEncodingConfigure));

            // MergeSignals reports into the 80–90 progress span and the per-run writing below into
            // 90–100. If MergeSignals is cancelled it returns an empty list, which is why the
            // token is checked immediately afterwards.
            var signals = MergeSignals(GenerateSignals(file, configure.FileColorOrder, fullConfigure.LEDColorOrder), new RangeProgressHandler(handler, 80, 90), configure.Token);

            if (configure.Token.IsCancellationRequested)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);

            // Item1 is the chosen layout index from 0 to 4; Item2 is the size in bytes of the data
            // written with no run-length coding.
            var result = Optimization(signals);
            var format = result.Item1;

            if (configure.Token.IsCancellationRequested)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);

            var returnvalue = new LEDStripEncodingResult(ActionEncodingResultCode.I0000, file);

            var datas = GenerateHeader();
            // Layout 0 keeps the byte derived from the configured format. Any other layout
            // replaces it with the single-string format code for that layout.
            datas.Add(format != 0 ? ActionEncodingLEDStripSingleStringFormatConverter.Convert(format) : ActionEncodingLEDStripFormatConverter.Convert(configure.Format));
            datas.AddRange(GenerateInformation(signals, ActionEncodingLEDStripSingleStringUnitConverter.Convert(format), fullConfigure));

            if (configure.Token.IsCancellationRequested)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);

            // Marks where the body starts, so its length can be inserted at this position once
            // every run has been written.
            var initCount = datas.Count;

            var provider = new MultiTaskProgressProvider(signals.Count, new RangeProgressHandler(handler, 90, 100));

            // Keys match the order of the sizes array in Optimization: 0 repeats raw frames, 1 and
            // 2 use one- or two-byte run codes, and 3 and 4 add local changed-LED data.
            var actions = new Dictionary<byte, Action<SingleStringEncodingFormatConfigure>>()
            {
                {0, ControlCodeUnitZero },
                {1, SecondControlCodeUnitOne },
                {2, SecondControlCodeUnitTwo },
                {3, ThirdControlCodeUnitOne },
                {4, ThirdControlCodeUnitTwo },
            };

            // Falls back to layout 0 for any index that is not a key.
            var action = actions[actions.ContainsKey(format) ? format : (byte)0];

            foreach (var item in signals)
            {
                var wrapperHandler = provider.CreateWrapperHandlerForTask();

                action(new SingleStringEncodingFormatConfigure()
                {
                    Datas = datas,
                    Signal = item,
                    MinVersion = returnvalue.MinVersion,
                });

                wrapperHandler.ProgressChange(100);
            }

            // Inserts the body length as a 4-byte int (BitConverter byte order) between the
            // information block and the body.
            datas.InsertRange(initCount, BitConverter.GetBytes(datas.Count - initCount));

            returnvalue.Data = datas;
            // Reports the size as if layout 0 had been used. For example, with a 20-byte header
            // section and 900 bytes of raw frames, this is 20 + 4 + 900 = 924.
            returnvalue.UncompressedSizeInByte = initCount + 4 + result.Item2;

            // Cancellation at this point discards the finished data and returns a new E0001
            // result.
            if (configure.Token.IsCancellationRequested)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);

            return returnvalue;
        }

        /// <summary>
        /// Layout 0 has no control codes; the run's frame bytes are simply written Count times.
        /// </summary>
        private static void ControlCodeUnitZero(SingleStringEncodingFormatConfigure configure)
        {
            for (int i = 0; i < configure.Signal.Count; i++)
                configure.Datas.AddRange(configure.Signal.Data);

            InsertMinVersion(configure.MinVersion, ToolId.LEDStripTool, new ProductVersion("0", "370", "0", "00"));
        }

        private static void SecondControlCodeUnitOne(SingleStringEncodingFormatConfigure configure)
        {
            var count = configure.Signal.Count;
            // The first code covers up to 128 frames and stores the count minus one. For example,
            // with count 300 the codes are 127, then 127|0x80 = 255, then 43|0x80 = 171. The frame
            // bytes follow only the first code.
            var mark = (count - ONE_UNIT_CONTROL_CODE > 0 ? ONE_UNIT_CONTROL_CODE : count) - 1;

            configure.Datas.Add((byte)mark);
            configure.Datas.AddRange(configure.Signal.Data);

            count -= ONE_UNIT_CONTROL_CODE;

            while (count > 0)
            {
                mark = (count - ONE_UNIT_CONTROL_CODE > 0 ? ONE_UNIT_CONTROL_CODE : count) - 1;
                configure.Datas.Add((byte)(mark | ONE_UNIT_CONTROL_CODE));
                count -= ONE_UNIT_CONTROL_CODE;
            }

            InsertMinVersion(configure.MinVersion, ToolId.LEDStripTool, new ProductVersion("0", "380", "0", "00"));
        }

        private static void SecondControlCodeUnitTwo(SingleStringEncodingFormatConfigure configure)
        {
            var count = configure.Signal.Count;
            // Same scheme as the one-byte writer, but each code is a ushort holding up to 32768
            // frames, with 0x8000 marking continuation codes.
            var mark = (count - TWO_UNIT_CONTROL_CODE > 0 ? TWO_UNIT_CONTROL_CODE : count) - 1;

            configure.Datas.AddRange(BitConverter.GetBytes((ushort)mark));
            configure.Datas.AddRange(configure.Signal.Data);

            count -= TWO_UNIT_CONTROL_CODE;

            while (count > 0)
            {
                mark = (count - TWO_UNIT_CONTROL_CODE > 0 ? TWO_UNIT_CONTROL_CODE : count) - 1;
                configure.Datas.AddRange(BitConverter.GetBytes((ushort)(mark | TWO_UNIT_CONTROL_CODE)));
                count -= TWO_UNIT_CONTROL_CODE;
            }

            InsertMinVersion(configure.MinVersion, ToolId.LEDStripTool, new ProductVersion("0", "380", "0", "00"));
        }

        private static void ThirdControlCodeUnitOne(SingleStringEncodingFormatConfigure configure)
        {
            // LED indices in the local data are written as a byte when there are at most 256 LEDs
            // (indices 0–255), and as a ushort otherwise.
            var generatedata = configure.Signal.Data.Count / 3 > 256 ? GenerateUshortData : (Action<SingleStringEncodingFormatConfigure>)GenerateByteData;

            var count = configure.Signal.Count;
            var mark = (count - LOCAL_ONE_UNIT_CONTROL_CODE > 0 ? LOCAL_ONE_UNIT_CONTROL_CODE : count) - 1;

            // When the run was marked for local encoding, bit 0x40 is set in the first code and
            // the changed-LED list follows it; otherwise the full frame bytes follow.
            mark |= configure.Signal.Optimization ? LOCAL_ONE_UNIT_CONTROL_CODE : (byte)0;

            configure.Datas.Add((byte)mark);
            if (configure.Signal.Optimization)
                generatedata(configure);
            else
                configure.Datas.AddRange(configure.Signal.Data);

            // Continuation codes cover the remaining frames in blocks of up to 64, each tagged
            // with 0x40.
            count -= LOCAL_ONE_UNIT_CONTROL_CODE;

            while (count > 0)
            {
                mark = (count - LOCAL_ONE_UNIT_CONTROL_CODE > 0 ? LOCAL_ONE_UNIT_CONTROL_CODE : count) - 1;
                configure.Datas.Add((byte)(mark | LOCAL_ONE_UNIT_CONTROL_CODE));
                count -= LOCAL_ONE_UNIT_CONTROL_CODE;
            }

            InsertMinVersion(configure.MinVersion, ToolId.LEDStripTool, new ProductVersion("0", "440", "0", "00"));
        }

        private static void ThirdControlCodeUnitTwo(SingleStringEncodingFormatConfigure configure)
        {
            var generatedata = configure.Signal.Data.Count / 3 > 256 ? GenerateUshortData : (Action<SingleStringEncodingFormatConfigure>)GenerateByteData;

            var count = configure.Signal.Count;
            var mark = (count - LOCAL_TWO_UNIT_CONTROL_CODE > 0 ? LOCAL_TWO_UNIT_CONTROL_CODE : count) - 1;

            // Two-byte version of the local writer: blocks of up to 16384 frames, with flag
            // 0x4000.
            mark |= configure.Signal.Optimization ? LOCAL_TWO_UNIT_CONTROL_CODE : 0;

            configure.Datas.AddRange(BitConverter.GetBytes((ushort)mark));
            if (configure.Signal.Optimization)
                generatedata(configure);
            else
                configure.Datas.AddRange(configure.Signal.Data);

            count -= LOCAL_TWO_UNIT_CONTROL_CODE;

            while (count > 0)
            {
                mark = (count - LOCAL_TWO_UNIT_CONTROL_CODE > 0 ? LOCAL_TWO_UNIT_CONTROL_CODE : count) - 1;
                configure.Datas.AddRange(BitConverter.GetBytes((ushort)(mark | LOCAL_TWO_UNIT_CONTROL_CODE)));
                count -= LOCAL_TWO_UNIT_CONTROL_CODE;
            }

            InsertMinVersion(configure.MinVersion, ToolId.LEDStripTool, new ProductVersion("0", "440", "0", "00"));
        }

        private static void GenerateByteData(SingleStringEncodingFormatConfigure configure)
        {
            // Writes the number of changed LEDs minus one, then each LED's byte index followed by
            // its three color bytes.
            configure.Datas.Add((byte)(configure.Signal.Itmes.Count - 1));

            foreach (var item in configure.Signal.Itmes)
            {
                configure.Datas.Add((byte)item.Index);
                configure.Datas.AddRange(item.Data);
            }
        }

        private static void GenerateUshortData(SingleStringEncodingFormatConfigure configure)
        {
            // Same record layout as GenerateByteData, but the item count and each index are
            // written as ushort values.
            configure.Datas.AddRange(BitConverter.GetBytes((ushort)(configure.Signal.Itmes.Count - 1)));

            foreach (var item in configure.Signal.Itmes)
            {
                configure.Datas.AddRange(BitConverter.GetBytes((ushort)item.Index));
                configure.Datas.AddRange(item.Data);
            }
        }

        /// <summary>
        /// Builds a length-prefixed block: a ushort LED count taken from the first run, then the
        /// control-code unit byte when it is nonzero. For 100 LEDs and unit 1 this gives
        /// [3,0,100,0,1] in little-endian byte order. This assumes at least one run exists.
        /// </summary>
        internal override List<byte> GenerateInformation(List<SingleStringDataInformation> signals, byte controlCodeUnit, SingleStringEncodingConfigure configure)
        {
            var list = new List<byte>();

            list.AddRange(BitConverter.GetBytes((ushort)(signals[0].Data.Count / 3)));

            if (controlCodeUnit != 0)
                list.Add(controlCodeUnit);

            list.InsertRange(0, BitConverter.GetBytes((ushort)list.Count));

            return list;
        }

        /// <summary>
        /// The input holds one byte list per channel, indexed by frame. Each run stores the frame's
        /// bytes across all channels, the number of consecutive identical frames, and the LEDs
        /// whose three bytes changed from the previous frame. For example, frames A, A, B give runs
        /// (A, 2) and (B, 1).
        /// </summary>
        private List<SingleStringDataInformation> MergeSignals(List<List<byte>> signals, IProgressHandler handler, CancellationToken token)
        {
            var count = signals[0].Count;

            List<byte> signalData = new List<byte>();
            var signalivalData = new List<LocalSingleStringDataInformation>();

            var signalCount = 1;
            var list = new List<SingleStringDataInformation>();

            var provider = new MultiTaskProgressProvider(count, handler);

            for (var i = 0; i < count; i++)
            {
                if (token.IsCancellationRequested)
                    return new List<SingleStringDataInformation>();

                var wrapperHandler = provider.CreateWrapperHandlerForTask();

                // A new run starts at the first frame or when any channel differs from the
                // previous frame. The current run is saved before its buffers are replaced.
                if (i == 0 || signals.Any(signal => signal[i] != signal[i - 1]))
                {
                    if (signalData.Count != 0)
                        list.Add(new SingleStringDataInformation(signalCount, signalData, signalivalData));

                    signalData = new List<byte>();

                    foreach (var signal in signals)
                        signalData.Add(signal[i]);

                    signalivalData = new List<LocalSingleStringDataInformation>();

                    // Steps through the channels three at a time, one LED per step. On frame 0,
                    // every LED counts as changed.
                    for (var j = 0; j < signals.Count; j += 3)
                    {
                        var unchanged = true;

                        for (var k = 0; k < 3; k++)
                        {
                            // If the signal color data differs from the previous signal, 
                            // the signal color data is recorded as local color data.
                            if (i == 0 || signals[j + k][i] != signals[j + k][i - 1])
                            {
                                unchanged = false;
                                break;
                            }
                        }

                        if (!unchanged)
                        {
                            var record = new List<byte>();
                            for (var k = 0; k < 3; k++)
                                record.Add(signals[j + k][i]);

                            // The LED index is the channel offset divided by three.
                            signalivalData.Add(new LocalSingleStringDataInformation(j / 3, record));
                        }
                    }

                    signalCount = 1;
                }
                else signalCount++;

                // The loop saves a run only when a new one starts, so the final run is added here
                // on the last frame.
                if (i == count - 1 && signalData.Count != 0)
                    list.Add(new SingleStringDataInformation(signalCount, signalData, signalivalData));

                wrapperHandler.ProgressChange(100);
            }

            return list;
        }

        private Tuple<byte, long> Optimization(List<SingleStringDataInformation> signals)
        {
            // Index width for local data, matching the byte or ushort choice in the local writers.
            var length = signals[0].Data.Count / 3 > 256 ? 2 : 1;

            long basic = 0;
            long basicControlCodeUnit = 0;
            long basicTwoControlCodeUnit = 0;

            long primaryLocalControlCodeUnit = 0;
            long primaryLocalTwoControlCodeUnit = 0;

            foreach (var signal in signals)
            {
                basic += (signal.Data.Count * signal.Count);

                // The number of codes is the ceiling of Count divided by block size. For example,
                // a run of 300 frames with 30 data bytes costs 3 + 30 = 33 bytes with one-byte
                // codes, but 9000 bytes in layout 0.
                basicControlCodeUnit += (signal.Count - 1) / 128 + 1 + signal.Data.Count;
                basicTwoControlCodeUnit += ((signal.Count - 1) / 32768 + 1) * 2 + signal.Data.Count;

                // Cost of the changed-LED list: the count field plus, for each LED, its index and
                // three color bytes.
                var localColorCount = length + (signal.Itmes.Count * (3 + length)); // 3 is local color data size

                // A run uses local encoding only when its LED list is no larger than the full
                // frame.
                signal.Optimization = signal.Data.Count >= localColorCount;

                primaryLocalControlCodeUnit += (signal.Count - 1) / 64 + 1 + (signal.Optimization ? localColorCount : signal.Data.Count);
                primaryLocalTwoControlCodeUnit += ((signal.Count - 1) / 16384 + 1) * 2 + (signal.Optimization ? localColorCount : signal.Data.Count);
            }

            // Temporarily disable third control code unit.
            primaryLocalControlCodeUnit = long.MaxValue;
            // Since small starts at long.MaxValue and the comparison below is strict, these two
            // entries can never win, so only 0, 1 or 2 is returned.
            primaryLocalTwoControlCodeUnit = long.MaxValue;

            var sizes = new[] { basic, basicControlCodeUnit, basicTwoControlCodeUnit, primaryLocalControlCodeUnit, primaryLocalTwoControlCodeUnit };

            long small = long.MaxValue;
            byte returnvalue = 0;

            // Picks the first smallest size, so ties go to the lower layout index.
            for (byte i = 0; i < sizes.Length; i++)
            {
                if (small > sizes[i])
                {
                    small = sizes[i];
                    returnvalue = i;
                }
            }

            return Tuple.Create(returnvalue, basic);
        }

        private static class ActionEncodingLEDStripSingleStringFormatConverter
        {
            private static int DEFAULT_VALUE { get => 4; }

            /// <summary>
            /// Maps a layout index to a format byte: 1 and 2 give 0b0011, 4 and 5 give 0b0100, and
            /// any index that is not a key, 3 among them, falls back to key 4.
            /// </summary>
            private static readonly Dictionary<int, byte> COLLECTION = new Dictionary<int, byte>() {
                {0                  , 0b0000 },
                {1                  , 0b0011 },
                {2                  , 0b0011 },
                {4                  , 0b0100 },
                {5                  , 0b0100 },
            };

            internal static byte Convert(int value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
        }

        private static class ActionEncodingLEDStripSingleStringUnitConverter
        {
            private static int DEFAULT_VALUE { get => 0; }

            /// <summary>
            /// Maps a layout index to its control-code width: 1 or 2 bytes, or 0 for layout 0 and
            /// for any index that is not a key.
            /// </summary>
            private static readonly Dictionary<int, byte> COLLECTION = new Dictionary<int, byte>() {
                {0                  , 0b0000 },
                {1                  , 0b0001 },
                {2                  , 0b0010 },
                {3                  , 0b0001 },
                {4                  , 0b0010 },
            };

            internal static byte Convert(int value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
        }

        /// <summary>
        /// Per-run argument for the writers: the shared output list, the run being written and the
        /// result's MinVersion dictionary.
        /// </summary>
        private class SingleStringEncodingFormatConfigure
        {
            #region Properties

            internal List<byte> Datas { get; set; }
            internal SingleStringDataInformation Signal { get; set; }
            internal Dictionary<ToolId, ProductVersion> MinVersion { get; set; }

            #endregion
        }

        #endregion
    }
}
