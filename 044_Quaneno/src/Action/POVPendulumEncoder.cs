/*
 * Encodes the POV pendulum format. Signals must be laid out as resolution steps, then pins, then
 * LEDs, then three channels. For each frame t, it collects one resolution step at a time,
 * optionally reorders pins and reverses LEDs, and interleaves all pins byte by byte. It then
 * places that step in the frame by polarity. All frames are then bit-packed into 32-bit words. The
 * payload follows the header, format byte and information block, prefixed by its own four-byte
 * length, and the result records a minimum tool version.
 */
using Quaneno.Action.Collection;
using Quaneno.Action.Core;
using Quaneno.Core;
using Quaneno.Signal;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.Action
{
    class POVPendulumEncoder : AbstractLEDStripEncoder<POVPendulumEncodingConfigure>
    {
        #region enum
        /// <summary>
        /// Decides where each resolution step goes in a frame's buffer; a polarity missing from the
        /// table uses Disable.
        /// </summary>
        static readonly Dictionary<PendulumPolarity, Action<int, List<byte>, List<byte>>> PENDULUM_POLARITY_ACTION_COLLECTION = new Dictionary<PendulumPolarity, Action<int, List<byte>, List<byte>>>()
        {
            { PendulumPolarity.Disable, PendulumPolarityDisableAction },
            { PendulumPolarity.Positive, PendulumPolarityPositiveAction },
            { PendulumPolarity.Negative, PendulumPolarityNegativeAction },
        };

        private static void PendulumPolarityDisableAction(int count, List<byte> sourceDatas, List<byte> targetDatas)
        {
            targetDatas.AddRange(sourceDatas);
        }

        /// <summary>
        /// Even frames append steps in order. Odd frames prepend each step, so steps A, B, C end up
        /// as C, B, A, reversing the sweep on alternate frames.
        /// </summary>
        private static void PendulumPolarityPositiveAction(int count, List<byte> sourceDatas, List<byte> targetDatas)
        {
            if (count % 2 == 0)
                targetDatas.AddRange(sourceDatas);
            else
                targetDatas.InsertRange(0, sourceDatas);
        }

        /// <summary>
        /// Mirror of the positive rule: odd frames stay in order and even frames come out reversed.
        /// </summary>
        private static void PendulumPolarityNegativeAction(int count, List<byte> sourceDatas, List<byte> targetDatas)
        {
            if (count % 2 != 0)
                targetDatas.AddRange(sourceDatas);
            else
                targetDatas.InsertRange(0, sourceDatas);
        }
        #endregion

        internal override LEDStripEncodingResult Encode(LEDStripFile file, LEDStripEncodingConfigure iconfigure, IProgressHandler handler)
        {
            if (!iconfigure.AnalyzeConfigure())
                throw new ArgumentException("set single string encoding configure not support this function.", nameof(POVPendulumEncodingConfigure));
            if ((file.Signals.Count % 3) != 0) // 3 line(source)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0000, iconfigure.FilePath);

            var configure = GetFullConfigure(iconfigure);

            if (configure == null)
                throw new ArgumentException("set single string encoding configure not support this function.", nameof(POVPendulumEncodingConfigure));

            // Example: 2 pins, 10 LEDs and resolution 4 need 2*10*4*3 = 240 signals.
            if (file.Signals.Count != (configure.LEDPinCount * configure.LEDCount * configure.Resolution * 3))// rgb
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0002, iconfigure.FilePath, additionReplacements: new Tuple<string, string>("LED_STRIP_FORMAT", "POV Pendulum"));

            // Each signal list is indexed by frame, and the list index is ledsLength*r +
            // pin*LEDCount*3 + led*3 + channel.
            var signals = GenerateSignals(file, iconfigure.FileColorOrder, configure.LEDColorOrder);
            //result
            var result = new LEDStripEncodingResult(ActionEncodingResultCode.I0000, file);

            //header
            var datas = GenerateHeader();
            datas.Add(ActionEncodingLEDStripFormatConverter.Convert(iconfigure.Format));
            datas.AddRange(GenerateInformation(new List<SingleStringDataInformation>(), 0, configure));

            if (iconfigure.Token.IsCancellationRequested)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);

            // The frame count comes from the first signal, and every other signal is read at the
            // same frame indices.
            var sourceCount = signals[0].Count;
            var multiHandler = new MultiTaskProgressProvider(sourceCount, new RangeProgressHandler(handler, 80, 100));
            // Marks where the payload starts, so the length prefix can be inserted there after
            // packing.
            var src = datas.Count;

            var ledsLength = configure.LEDPinCount * configure.LEDCount * 3;
            var polarityAction = PENDULUM_POLARITY_ACTION_COLLECTION[PENDULUM_POLARITY_ACTION_COLLECTION.ContainsKey(configure.Polarity) ? configure.Polarity : PendulumPolarity.Disable];
            var allData = new List<byte>();
            for (var t = 0; t < sourceCount; t++)
            {
                var wh = multiHandler.CreateWrapperHandlerForTask();
                var oneTurnData = new List<byte>();

                for (var r = 0; r < configure.Resolution; r++)
                {
                    var ledsDic = new Dictionary<int, List<byte>>();
                    for (int i = 0; i < configure.LEDPinCount; i++)
                    {
                        var leds = new List<byte>();
                        // Example: LEDCount 10 and 2 pins give ledsLength 60, so step r=1, pin i=1
                        // starts at 60 + 30 = 90 and takes bytes 90 to 119.
                        var start = ledsLength * r + i * configure.LEDCount * 3;

                        for (int j = 0; j < configure.LEDCount * 3; j++)
                            leds.Add(signals[start + j][t]);

                        ledsDic.Add(i, leds);
                    }

                    var sortLedsDic = new Dictionary<int, List<byte>>();
                    // Without ReorderIndexs, pins keep their order. Otherwise output slot i takes
                    // pin ReorderIndexs[i], and the array length sets how many pins are written.
                    if (configure.ReorderIndexs == null)
                    {
                        foreach (var kvp in ledsDic)
                            sortLedsDic.Add(kvp.Key, Sequence(configure.LEDSequence, kvp.Value));
                    }
                    else
                        for (var i = 0; i < configure.ReorderIndexs.Length; i++)
                            sortLedsDic.Add(i, Sequence(configure.LEDSequence, ledsDic[configure.ReorderIndexs[i]]));

                    // For each LED and channel, one byte per pin is written in slot order. Each
                    // run of LEDPinCount bytes therefore holds the same channel of the same LED on
                    // every pin, which is the group ConvertToBit reads.
                    var oneDatas = new List<byte>();
                    for (var i = 0; i < configure.LEDCount; i++)
                    {
                        for (var j = 0; j < 3; j++)
                            foreach (var kvp in sortLedsDic)
                                oneDatas.Add(kvp.Value[i * 3 + j]);
                    }

                    polarityAction(t, oneDatas, oneTurnData);
                }
                allData.AddRange(oneTurnData);
                wh.ProgressChange(100);
            }

            datas.AddRange(ConvertToBit(allData, configure));

            // The length counts only the packed payload after src, and the four bytes go in front
            // of it.
            datas.InsertRange(src, BitConverter.GetBytes(datas.Count - src));

            result.Data = datas;
            result.UncompressedSizeInByte = datas.Count;

            if (iconfigure.Token.IsCancellationRequested)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);
            else
            {
                // Raises the recorded minimum version for the POV_Pendulum tool through the shared
                // helper.
                InsertMinVersion(result.MinVersion, ToolId.POV_Pendulum, new ProductVersion("0", "390", "0", "00"));
                return result;
            }
        }

        /// <summary>
        /// Walks items in groups of LEDPinCount, one byte per pin. For each bit from 7 down to 0,
        /// it puts pin c's bit at position l + c of a 32-bit word. Example with 4 pins: 8 bit
        /// planes of 4 bits each fill exactly one word per group. With 3 pins, 10 planes use 30
        /// bits, and the 11th would pass 32, so the word is flushed with its top 2 bits zero.
        /// </summary>
        private List<byte> ConvertToBit(List<byte> items, POVPendulumEncodingConfigure configure)
        {
            var results = new List<byte>();
            uint o = 0;
            var l = 0;

            for (var i = 0; i < items.Count; i += configure.LEDPinCount)
                for (var j = 7; j >= 0; j--)
                {
                    // Flushes before writing when the next group would not fit, so a group's bits
                    // never span two words.
                    if (l + configure.LEDPinCount > 32)
                    {
                        results.AddRange(BitConverter.GetBytes(o));
                        l = 0;
                        o = 0;
                    }

                    for (var c = 0; c < configure.LEDPinCount; c++)
                        o |= (((uint)items[i + c] >> j) & 1) << (c + l);

                    l += configure.LEDPinCount;
                    if (l == 32)
                    {
                        results.AddRange(BitConverter.GetBytes(o));
                        l = 0;
                        o = 0;
                    }
                }

            // Writes out a last, partly filled word; bits above l stay zero.
            if (l != 0)
                results.AddRange(BitConverter.GetBytes(o));

            return results;
        }

        /// <summary>
        /// Normal returns the same list. Any other sequence reverses LED order in 3-byte groups
        /// while keeping channel order, so [a1 a2 a3 b1 b2 b3] becomes [b1 b2 b3 a1 a2 a3].
        /// </summary>
        private List<byte> Sequence(Sequence ledSequence, List<byte> items)
        {
            if (ledSequence == Quaneno.Action.Sequence.Normal)
                return items;

            var result = new List<byte>();
            for (var i = items.Count - 3; i >= 0; i -= 3)
                result.AddRange(items.GetRange(i, 3));

            return result;
        }

        internal override List<byte> GenerateInformation(List<SingleStringDataInformation> signals, byte controlCodeUnit, POVPendulumEncodingConfigure configure)
        {
            var result = new List<byte>();
            result.Add((byte)(configure.LEDPinCount));
            result.AddRange(BitConverter.GetBytes((UInt16)configure.LEDCount));
            result.Add((byte)(configure.Resolution));

            // The block is a byte for pin count, a UInt16 for LED count and a byte for resolution,
            // prefixed by its own length as a UInt16 (4).
            result.InsertRange(0, BitConverter.GetBytes((UInt16)result.Count));

            return result;
        }
    }
}
