/*
 * Encodes an LED strip file for parallel output pins. LEDPinCounts assigns consecutive RGB channel
 * triples to each pin, and every frame is written in full with no run-length merging. Encode
 * checks that the channel count matches the pin counts, writes the header, format byte and a pin
 * information block, and then interleaves each frame's bytes across the pins. A 4-byte body length
 * is inserted at the end.
 */
#region Using Directives

using Quaneno.Action.Collection;
using Quaneno.Action.Core;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion Using Directives

namespace Quaneno.Action
{
    internal class SyncPlayEncoder : AbstractLEDStripEncoder<SyncPlayEncodingConfigure>
    {
        internal override LEDStripEncodingResult Encode(Signal.LEDStripFile file, LEDStripEncodingConfigure configure, IProgressHandler handler)
        {
            if (!configure.AnalyzeConfigure())
                throw new ArgumentException("set single string encoding configure not support this function.", nameof(SyncPlayEncodingConfigure));

            if (file.Signals.Count % 3 != 0)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0000, configure.FilePath);

            var fullConfigure = GetFullConfigure(configure);

            if (fullConfigure == null)
                throw new ArgumentException("set single string encoding configure not support this function.", nameof(SyncPlayEncodingConfigure));

            // The channel count must equal the total LED count times three. For example, pins {10,
            // 20} require 90 channels.
            if (file.Signals.Count != fullConfigure.LEDPinCounts.Sum() * 3)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0002, configure.FilePath, null, Tuple.Create("LED_STRIP_FORMAT", "Sync-Play"));

            var signals = GenerateSignals(file, configure.FileColorOrder, fullConfigure.LEDColorOrder);

            var returnvalue = new LEDStripEncodingResult(ActionEncodingResultCode.I0000, file);

            var datas = GenerateHeader();
            datas.Add(ActionEncodingLEDStripFormatConverter.Convert(configure.Format));
            // This block depends only on the pin configuration, so an empty run list and unit 0
            // are passed.
            datas.AddRange(GenerateInformation(new List<SingleStringDataInformation>(), 0, fullConfigure));

            if (configure.Token.IsCancellationRequested)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);

            var mergeCount = signals[0].Count;

            var provider = new MultiTaskProgressProvider(mergeCount, new RangeProgressHandler(handler, 80, 100));

            var initCount = datas.Count;

            for (var i = 0; i < mergeCount; i++)
            {
                var wrapperHandler = provider.CreateWrapperHandlerForTask();

                var parallels = new Dictionary<int, List<byte>>();

                // Channels fill pin groups in order, moving to the next pin once a group holds
                // pinCount × 3 bytes. With pins {2, 1}, channels 0–5 go to pin 0 and channels 6–8
                // go to pin 1.
                var shift = 0;
                foreach (var signal in signals)
                {
                    if (!parallels.ContainsKey(shift))
                        parallels.Add(shift, new List<byte>());

                    parallels[shift].Add(signal[i]);

                    if (parallels[shift].Count == fullConfigure.LEDPinCounts[shift] * 3)
                        shift++;
                }

                // The number of LEDs on the longest pin sets how many interleaving passes are
                // needed.
                var threshold = parallels.Values.Max(item => item.Count) / 3;

                // Add normal data group
                // (group count = max led pin count  * 3) and
                // every group Length is equal to parallel port count
                var shiftIndex = 0;
                // For each LED position, color byte 0 from every pin is written, then byte 1, then
                // byte 2. Pins with fewer LEDs drop out, so pins {2, 1} give p0[0] p1[0] p0[1]
                // p1[1] p0[2] p1[2], then p0[3] p0[4] p0[5].
                while (shiftIndex < threshold)
                {
                    for (var l = 0; l < 3; l++)
                    {
                        foreach (var item in parallels.Where(item => item.Value.Count > shiftIndex * 3))
                            datas.Add(item.Value[shiftIndex * 3 + l]);
                    }

                    shiftIndex++;
                }

                wrapperHandler.ProgressChange(100);
            }

            datas.InsertRange(initCount, BitConverter.GetBytes(datas.Count - initCount));

            returnvalue.Data = datas;
            // Unlike the single-string encoder, this is the actual buffer length, header included.
            returnvalue.UncompressedSizeInByte = datas.Count;

            if (configure.Token.IsCancellationRequested)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);

            return returnvalue;
        }

        internal override List<byte> GenerateInformation(List<SingleStringDataInformation> signals, byte controlCodeUnit, SyncPlayEncodingConfigure configure)
        {
            var list = new List<byte>();

            // Writes one byte for the pin count, then each count as a ushort, prefixed by the
            // block length. Pins {10, 20} give [5,0,2,10,0,20,0].
            list.Add((byte)configure.LEDPinCounts.Length);

            foreach (var count in configure.LEDPinCounts)
                list.AddRange(BitConverter.GetBytes((ushort)count));

            list.InsertRange(0, BitConverter.GetBytes((ushort)list.Count));

            return list;
        }
    }
}
