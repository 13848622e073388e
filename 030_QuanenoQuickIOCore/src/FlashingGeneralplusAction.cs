/*
 * Reads a flashing action record from a binary stream and turns it into level nodes on a
 * TelrevanSync, as a square, triangle or sine wave between LowLevel and HighLevel from
 * StartAddress to EndAddress. Serialize has to run first, because CalculateSignal uses the
 * Frequency, DutyCycle, FlashingType and TopPointShiftOffset it fills in. Each wave shape builds
 * its own node list and has GeneralplusFileManager and AlgorithmUtil fit the nodes and mark the
 * affected SignalActionData. It then passes the list to AddNodesRange together with the sample
 * just after the sync's last data turning point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
namespace Quaneno.Quick_IO.Core
{
    internal class FlashingGeneralplusAction : AbstractGeneralplusAction
    {
        public override GeneralplusActionType Type => GeneralplusActionType.Flashing;

        internal double Frequency { get; private set; }

        internal byte DutyCycle { get; private set; }

        internal FlashingType FlashingType { get; private set; }

        internal ushort TopPointShiftOffset { get; private set; }

        /// <summary>
        /// Reads 14 bytes after the base fields, in a fixed order: 4 skipped bytes, the frequency
        /// as two 16-bit halves, the duty cycle byte, the type byte, 4 more skipped bytes, then the
        /// offset.
        /// </summary>
        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);

            binaryReader.ReadBytes(4);
            // Integer part plus a 1/65536 fraction, so the halves are 16.16 fixed point: 3 and
            // 32768 give 3.5 Hz.
            Frequency = binaryReader.ReadUInt16() + binaryReader.ReadUInt16() / 65536.0;
            DutyCycle = binaryReader.ReadByte();
            // A byte other than 0, 1 or 2 yields FlashingType.Unknown, and CalculateSignal then
            // returns without doing anything.
            FlashingType = FlashingTypeConverter.Convert(binaryReader.ReadByte());
            binaryReader.ReadBytes(4);
            TopPointShiftOffset = binaryReader.ReadUInt16();
        }

        public override string ToString()
        {
            List<string> strings = new List<string>
            {
                $"    Flashing Type : {FlashingType}",
                $"    Frequency : {Frequency} Hz",
                $"    Duty Cycle : {DutyCycle}",
                $"    Top Point Shift Offset : {TopPointShiftOffset}"
            };

            return $"{base.ToString()}\n{string.Join("\n", strings)}";
        }

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
            // The sample right after the last data turning point, so the sync needs at least one
            // turning point.
            int lastStartAddress = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;

            List<TelrevanNode> tmpTelrevanNodes = new List<TelrevanNode>();
            List<TelrevanNode> newTelrevanNodes = new List<TelrevanNode>();

            switch (FlashingType)
            {
                case FlashingType.Square:

                    // Rescales the 0–255 duty cycle and high level to percent, with halves rounded
                    // away from zero: 128 gives 50.2, stored as 50, and 255 gives 100.
                    byte dutyCycle1 = Convert.ToByte(Math.Round(DutyCycle / 255.0 * 100, MidpointRounding.AwayFromZero));
                    byte highlevel = Convert.ToByte(Math.Round(HighLevel / 255.0 * 100, MidpointRounding.AwayFromZero));


                    // The start and end values for frequency, duty and level are passed equal, so
                    // the result is a constant square wave. The loop below treats the returned
                    // node levels as percent and scales them back to 0–255.
                    tmpTelrevanNodes = AlgorithmUtil.CalculateBaseFlashing(sampleRate, new Selected { EndAddress = EndAddress, StartAddress = StartAddress }, false, Frequency, Frequency, false, dutyCycle1, dutyCycle1, false, 100, 100, false);

                    foreach (TelrevanNode telrevanNode in tmpTelrevanNodes)
                    {
                        byte tmpSampleData = GeneralplusFileManager.CalculateValue(this, Convert.ToUInt16(Math.Round(telrevanNode.Level / 100.0 * 255, MidpointRounding.AwayFromZero)));
                        newTelrevanNodes.Add(new TelrevanNode(telrevanNode.Sample, tmpSampleData));
                    }

                    // changedRange holds the first and last SignalActionData indices, both
                    // inclusive, and the loop tags every one of them with a single shared block
                    // that describes this wave.
                    var changedRange = GeneralplusFileManager.FixNodes(this, newTelrevanNodes, lastStartAddress);

                    var flashingSignalActionBlock = new FlashingSignalActionBlock(Frequency, Frequency, dutyCycle1, dutyCycle1, highlevel, highlevel, false, StartAddress, EndAddress);
                    for (int index = changedRange.Item1; index <= changedRange.Item2; index++)
                    {
                        sync.SignalActionData[index] = flashingSignalActionBlock;
                    }
                    GeneralplusFileManager.AddNodesRange(this, sync, lastStartAddress, newTelrevanNodes);

                    break;
                case FlashingType.Triangle:

                    // Any offset other than 128 throws, so a triangle wave is built only for that
                    // value.
                    if (TopPointShiftOffset != 128)
                    {
                        throw new Exception("暫時放棄");
                    }
                    // Samples per cycle, kept at 2 or more: a 44100 Hz sample rate at 1000 Hz
                    // gives 44.1.
                    double framePerCycle = sampleRate / Frequency;
                    if (framePerCycle < 2)
                    {
                        framePerCycle = 2;
                    }

                    // Half and quarter cycle in whole samples: 44.1 gives 22 and 11.
                    int shortFrame = Convert.ToInt32(Math.Round(framePerCycle / 2, MidpointRounding.AwayFromZero)); //若為單數,需會有誤差值
                    int shortFrame2 = Convert.ToInt32(Math.Round(framePerCycle / 4, MidpointRounding.AwayFromZero));
                    // Span plus one extra cycle, rounded up: Start 0, End 100 and 44.1 samples per
                    // cycle give ceil(144.1 / 44.1) = 4 cycles.
                    int cycleCount = Convert.ToInt32(Math.Ceiling((EndAddress + framePerCycle - StartAddress) / framePerCycle));

                    for (double cycleIndex = 0; cycleIndex < cycleCount; cycleIndex++)
                    {
                        // Each cycle start is rounded from its exact fractional position, so
                        // rounding error does not build up from one cycle to the next.
                        long startAddress1 = Convert.ToInt64(Math.Round(StartAddress + cycleIndex * framePerCycle, MidpointRounding.AwayFromZero));
                        long startAddress2 = Convert.ToInt64(Math.Round(StartAddress + ((cycleIndex + 1) * framePerCycle), MidpointRounding.AwayFromZero));
                        // Each cycle adds a low node a quarter cycle before its start and a high
                        // node a quarter cycle after it. With 44.1 samples per cycle and a cycle
                        // start of 44, these land at 33 and 55.
                        tmpTelrevanNodes.Add(new TelrevanNode(startAddress1 - shortFrame2, GeneralplusFileManager.CalculateValue(this, LowLevel)));
                        tmpTelrevanNodes.Add(new TelrevanNode(startAddress1 + shortFrame - shortFrame2, GeneralplusFileManager.CalculateValue(this, HighLevel)));

                        // Only the last cycle adds a closing low node at the following cycle
                        // start, so the wave ends low.
                        if (cycleIndex == cycleCount - 1)
                        {
                            tmpTelrevanNodes.Add(new TelrevanNode(startAddress2 - shortFrame2, GeneralplusFileManager.CalculateValue(this, LowLevel)));
                        }
                    }
                    GeneralplusFileManager.GetRange(this, tmpTelrevanNodes, shortFrame2);
                    AlgorithmUtil.SignalActionDataChange(sync, tmpTelrevanNodes);
                    GeneralplusFileManager.AddNodesRange(this, sync, lastStartAddress, tmpTelrevanNodes);

                    break;
                case FlashingType.Sine:
                    if (TopPointShiftOffset != 128)
                    {
                        throw new Exception("暫時放棄");
                    }

                    // Produces one value per sample from StartAddress to EndAddress inclusive,
                    // that is End - Start + 1 values. The sine is at its midpoint at frame 0.
                    for (int frameIndex = 0; frameIndex < EndAddress - StartAddress + 1; frameIndex++)
                    {
                        // Maps the sine's -1..1 onto the converted low..high range: with a
                        // converted low of 0 and a high of 200, frame 0 gives 100 and a peak gives
                        // 200.
                        double value = ((Math.Sin(2 * Math.PI * Frequency * frameIndex / sampleRate) + 1) / 2) * (GeneralplusFileManager.CalculateValue(this, HighLevel) - GeneralplusFileManager.CalculateValue(this, LowLevel)) + GeneralplusFileManager.CalculateValue(this, LowLevel);

                        AlgorithmUtil.SetNodes(tmpTelrevanNodes, frameIndex + StartAddress, Convert.ToByte(Math.Round(value, MidpointRounding.AwayFromZero)));
                    }
                    // Passes a margin of 0 here, where the triangle case passes the quarter cycle
                    // its nodes were shifted by.
                    GeneralplusFileManager.GetRange(this, tmpTelrevanNodes, 0);
                    AlgorithmUtil.SignalActionDataChange(sync, tmpTelrevanNodes);
                    GeneralplusFileManager.AddNodesRange(this, sync, lastStartAddress, tmpTelrevanNodes);

                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Maps the record's type byte to a FlashingType by a linear search over the three known
        /// codes.
        /// </summary>
        static class FlashingTypeConverter
        {
            private static readonly Dictionary<FlashingType, byte> COLLECTION = new Dictionary<FlashingType, byte>
            {
                { FlashingType.Square, 0x00 },
                { FlashingType.Triangle, 0x01 },
                { FlashingType.Sine, 0x02 }
            };

            public static FlashingType Convert(byte value)
            {
                foreach (KeyValuePair<FlashingType, byte> e in COLLECTION)
                {
                    if (e.Value.Equals(value))
                    {
                        return e.Key;
                    }
                }
                // A byte that matches no code returns Unknown instead of throwing.
                return FlashingType.Unknown;
            }
        }
    }
}
