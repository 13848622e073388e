/*
 * Builds opcodes for a format where every note or rest is one 16-bit word. The low byte from
 * Byte_0 holds the env flag, octave and note index; the high byte from Byte_1 holds a forced
 * env-count bit, output status, sustain and a rhythm code. Note length is counted in Division/16
 * tick units. Note writes NoteNumber and Octave back into the event and records warnings in
 * OutputSignalMessage for rhythm codes 1 to 4. Mute packs a rest from a tick count, and End gives
 * a single 0xFFFF word.
 */
using static Quaneno.MIDIConverter.NY2.Utility;
using Quaneno.Audio.Core;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
    internal class T2xOPCode
    {
        public Dictionary<byte, List<NY2ConverterMessage>> OutputSignalMessage { get; } = new Dictionary<byte, List<NY2ConverterMessage>>();
        /// <summary>
        /// Maps a rhythm code to the output numbers that get a warning for it; codes 0, 5, 6 and 8
        /// have no entry.
        /// </summary>
        readonly Dictionary<byte, List<byte>> RhythmCodeNotSupportFreq = new Dictionary<byte, List<byte>> 
        {
            { 1, new List<byte>{2 } },
            { 2, new List<byte>{2, 4 } },
            { 3, new List<byte>{2, 4, 8 } },
            { 4, new List<byte>{2, 4, 8, 16}}
        };

        public List<ushort> Note(IMidiConverterNoteEvent iEvent, uint Division, PatchSettingType enCh0NodePatch16, PatchSettingType enCh1NodePatch16, Tuple<int, int, int> location)
        {
            List<ushort> lstOpCode = new List<ushort>();

            // Example with Division 480: a DeltaTime of 480 gives 16 (code 0) and 120 gives 4
            // (code 2). Below 30 ticks the length is 0 and nothing is written.
            int noteLength = (int)((int)iEvent.DeltaTime * 16 / Division);

            //ノートナンバーの取得
            iEvent.NoteNumber = Utility.GetNoteNumberIndex(iEvent.Pitch);

            //ノードとパッチの取得
            switch (iEvent.Channel)
            {
                // Only channels 0 and 1 get an octave from their patch setting; other channels
                // keep their earlier Octave.
                case 0:
                    iEvent.Octave = Utility.GetOctaveIndex(enCh0NodePatch16, iEvent.Pitch);
                    break;
                case 1:
                    iEvent.Octave = Utility.GetOctaveIndex(enCh1NodePatch16, iEvent.Pitch);
                    break;
            }

            //DeltaTimeが有では無い場合は1バイトも出力しない
            if (noteLength > 0)
            {
                //ノートバイトの算出
                ushort nTemp = (ushort)(Byte_0(iEvent.EnvNote, iEvent.Octave, iEvent.NoteNumber)[0] | Byte_1(iEvent.EnvCount, (byte)iEvent.OutputLed, iEvent.Sustain, noteLength)[0] << 8);
                lstOpCode.Add(nTemp);
                // Example: length 4 gives code 2, which adds a warning under outputs 2 and 4.
                byte RhythmCode = NoteLengthToRhythmCode(noteLength);
                if (RhythmCodeNotSupportFreq.ContainsKey(RhythmCode))
                    foreach (byte outputNumber in RhythmCodeNotSupportFreq[RhythmCode])
                    {
                        var message = new NY2ConverterMessage(NY2MessageTypes.Warning)
                        {
                            Track = iEvent.Track,
                            Meas = location.Item1,
                            Beat = location.Item2,
                            Tick = location.Item3,
                            Message = $"(Track{iEvent.Track}-[M{location.Item1}:B{location.Item2}:T{location.Item3}])"
                        };

                        if (OutputSignalMessage.ContainsKey(outputNumber))
                            OutputSignalMessage[outputNumber].Add(message);
                        else
                            OutputSignalMessage.Add(outputNumber, new List<NY2ConverterMessage> { message });
                    }

            }
            return lstOpCode;
        }
        public List<ushort> Byte_0(int nNoteEnv, int nOctave, int nNoteNumber)
        {
            return new List<ushort> { (ushort)((nNoteEnv & 0x01) << 7 | (nOctave & 0x0f) << 4 | nNoteNumber & 0x0f) };
        }
        /// <summary>
        /// Same mapping Byte_1 uses, with 8 for any other length.
        /// </summary>
        byte NoteLengthToRhythmCode(int noteLength)
        {
            byte nRet = 8;
            switch (noteLength)
            {
                case 16:
                    nRet = 0;
                    break;
                case 8:
                    nRet = 1;
                    break;
                case 4:
                    nRet = 2;
                    break;
                case 2:
                    nRet = 3;
                    break;
                case 1:
                    nRet = 4;
                    break;
                case 64:
                    nRet = 5;
                    break;
                case 32:
                    nRet = 6;
                    break;
            }
            return nRet;
        }
        /// <summary>
        /// Only lengths 1, 2, 4, 8, 16, 32 and 64 yield an element. Each packs bit 7 set, output
        /// status in bits 4-6, sustain in bit 3 and the rhythm code in bits 0-2.
        /// </summary>
        public List<ushort> Byte_1(int nEnvCount, byte nOutputStatus, int nSustain, int nNoteLength)
        {

            var lstOpCode = new List<ushort>();
            // The passed nEnvCount is replaced by 1, so bit 7 of the high byte is always set.
            nEnvCount = 1;
            switch (nNoteLength)
            {
                case 16:
                    ushort nRhythm8_16th = 0;
                    lstOpCode.Add((ushort)((nEnvCount & 0x01) << 7 | (nOutputStatus & 0x07) << 4 | (nSustain & 0x01) << 3 | nRhythm8_16th & 0x07));
                    break;

                case 8:
                    ushort nRhythm8_8th = 1;
                    lstOpCode.Add((ushort)((nEnvCount & 0x01) << 7 | (nOutputStatus & 0x07) << 4 | (nSustain & 0x01) << 3 | nRhythm8_8th & 0x07));
                    break;

                case 4:
                    ushort nRhythm8_4th = 2;
                    lstOpCode.Add((ushort)((nEnvCount & 0x01) << 7 | (nOutputStatus & 0x07) << 4 | (nSustain & 0x01) << 3 | nRhythm8_4th & 0x07));
                    break;

                case 2:
                    ushort nRhythm8_2nd = 3;
                    lstOpCode.Add((ushort)((nEnvCount & 0x01) << 7 | (nOutputStatus & 0x07) << 4 | (nSustain & 0x01) << 3 | nRhythm8_2nd & 0x07));
                    break;

                case 1:
                    ushort nRhythm8_1 = 4;
                    lstOpCode.Add((ushort)((nEnvCount & 0x01) << 7 | (nOutputStatus & 0x07) << 4 | (nSustain & 0x01) << 3 | nRhythm8_1 & 0x07));
                    break;

                case 64:
                    ushort nRhythm8_8 = 5;
                    lstOpCode.Add((ushort)((nEnvCount & 0x01) << 7 | (nOutputStatus & 0x07) << 4 | (nSustain & 0x01) << 3 | nRhythm8_8 & 0x07));
                    break;

                case 32:
                    ushort nRhythm8_16 = 6;
                    lstOpCode.Add((ushort)((nEnvCount & 0x01) << 7 | (nOutputStatus & 0x07) << 4 | (nSustain & 0x01) << 3 | nRhythm8_16 & 0x07));
                    break;

            }
            return lstOpCode;
        }

        public List<ushort> Mute(IMidiConverterEvent iEvent, double nTick, uint Division)
        {
            List<ushort> lstOpCode = new List<ushort>();
            // Example: nTick 240 with Division 480 gives 8, rhythm code 1.
            int noteLength = (int)(nTick * 16 / Division);

            //DeltaTimeが有の場合は1バイト出力する 
            if (noteLength > 0)
            {
                //ノートバイトの算出
                lstOpCode.Add((ushort)(Byte_0(iEvent.EnvNote, iEvent.Octave, iEvent.NoteNumber)[0] | Byte_1(iEvent.EnvCount, (byte)iEvent.OutputLed, iEvent.Sustain, noteLength)[0] << 8));
            }

            return lstOpCode;
        }

        /// <summary>
        /// The end marker is one 0xFFFF word on every channel.
        /// </summary>
        public List<ushort> End()
        {
            return new List<ushort> { 0xffff };
        }
    }
}
