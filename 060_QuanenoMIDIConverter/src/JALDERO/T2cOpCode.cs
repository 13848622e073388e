/*
 * Builds the per-note opcode bytes for a two-channel format. Channel 0 notes take five bytes and
 * channel 1 notes two, and note length is measured in Division/32 tick units and turned into a
 * rhythm code. Note also writes NoteNumber and Octave back into the event. For rhythm codes listed
 * in RhythmCodeNotSupportFreq it adds a warning under each listed output number in
 * OutputSignalMessage, which grows across calls. Mute packs a rest the same way from a given tick
 * count, Tempo gives two bytes, and End gives an end marker sized to the channel.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using static Quaneno.MIDIConverter.NY2.Utility;

namespace Quaneno.MIDIConverter.NY2
{
    internal class T2cOpCode
    {
        public Dictionary<Byte, List<NY2ConverterMessage>> OutputSignalMessage { get; } = new Dictionary<byte, List<NY2ConverterMessage>>();
        /// <summary>
        /// The key is a rhythm code and the values are the output numbers that get a warning when a
        /// note has that code; codes 0 and 6 to 8 have no entry.
        /// </summary>
        readonly Dictionary<byte, List<byte>> RhythmCodeNotSupportFreq = new Dictionary<byte, List<byte>>
        {
            { 1, new List<byte>{2 } },
            { 2, new List<byte>{2, 4 } },
            { 3, new List<byte>{2, 4, 8 } },
            { 4, new List<byte>{2, 4, 8, 16 }},
            { 5, new List<byte>{2, 4, 8, 16 }},
        };

        public List<byte> Note(IMidiConverterNoteEvent iEvent, uint Division, PatchSettingType enCh0NodePatch16, PatchSettingType enCh1NodePatch16, Tuple<int, int, int> location)
        {
            List<byte> lstOpCode = new List<byte>();

            // Example with Division 480: a DeltaTime of 480 gives 32 (code 0), 240 gives 16 (code
            // 1) and 60 gives 4 (code 3). Any DeltaTime below 15 gives 0, and no bytes are
            // written.
            int noteLength = (int)((int)iEvent.DeltaTime * 32 / Division);
            //ノートナンバーの取得
            iEvent.NoteNumber = GetNoteNumberIndex(iEvent.Pitch);

            //ノードとパッチの取得
            switch (iEvent.Channel)
            {
                // Only channels 0 and 1 get an octave; other channels keep the Octave already set.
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
                // Channels other than 0 and 1 produce no bytes but still get the warnings below.
                if (iEvent.Channel == 0)
                {
                    //ノートバイトの算出
                    lstOpCode.Add(Byte_0(iEvent.EnvNote, iEvent.Octave, iEvent.NoteNumber)[0]);

                    //リズムパターンの算出2
                    lstOpCode.Add(Byte_1((IMidiConverterNoteEvent)iEvent, (byte)iEvent.LedLight, noteLength)[0]);

                    //出力信号Byte1LSのリズムパターン算出
                    lstOpCode.Add(Byte_2(iEvent, (byte)iEvent.LedLight, (byte)iEvent.OutputLed, 2)[0]);

                    //リズムパターンの算出3
                    lstOpCode.Add(Byte_2(iEvent, (byte)iEvent.LedLight, (byte)iEvent.OutputLed, 3)[0]);

                    //リズムパターンの算出4
                    lstOpCode.Add(Byte_2(iEvent, (byte)iEvent.LedLight, (byte)iEvent.OutputLed, 4)[0]);
                }
                else if (iEvent.Channel == 1)
                {
                    //ノートバイトの算出
                    lstOpCode.Add(Byte_0(iEvent.EnvNote, iEvent.Octave, iEvent.NoteNumber)[0]);

                    //リズムパターンの算出2
                    lstOpCode.Add(Byte_1((IMidiConverterNoteEvent)iEvent, (byte)iEvent.LedLight, noteLength)[0]);
                }
                // Example: a noteLength of 8 gives code 2, so a warning is added under outputs 2
                // and 4.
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
        /// <summary>
        /// Packs one byte of LED fields chosen by nByteNumber; any number other than 2, 3 or 4
        /// returns an empty list.
        /// </summary>
        List<byte> Byte_2(IMidiConverterNoteEvent iEvent, byte LedLight, byte OutputLed, int nByteNumber)
        {
            List<byte> lstOpCode = new List<byte>();

            switch (nByteNumber)
            {
                // LedLight2 goes in bits 6-7, OutputLed2 in bits 3-5 and OutputLed1 in bits 0-2.
                case 2:
                    lstOpCode.Add((byte)((iEvent.LedLight2 & 0x03) << 6 | (iEvent.OutputLed2 & 0x07) << 3 | iEvent.OutputLed1 & 0x07));
                    break;
                case 3:
                    // OutputLed4 goes in bits 5-7, LedLight3 in bits 3-4 and OutputLed3 in bits
                    // 0-2.
                    lstOpCode.Add((byte)((iEvent.OutputLed4 & 0x07) << 5 | (iEvent.LedLight3 & 0x03) << 3 | iEvent.OutputLed3 & 0x07));
                    break;
                case 4:
                    // Bit 7 is always set here, with LedLight5 in bits 5-6, OutputLed5 in bits 2-4
                    // and LedLight4 in bits 0-1.
                    lstOpCode.Add((byte)(0x80 | (iEvent.LedLight5 & 0x03) << 5 | (iEvent.OutputLed5 & 0x07) << 2 | iEvent.LedLight4 & 0x03));
                    break;
            }
            return lstOpCode;
        }
        /// <summary>
        /// The env flag goes in bit 7, the low four bits of the octave in bits 4 to 7 and the note
        /// index in bits 0 to 3. Env 1, octave 3 and note 5 give 0xB5.
        /// </summary>
        public List<byte> Byte_0(int nNoteEnv, int nOctave, int nNoteNumber)
        {
            return new List<byte> { (byte)((nNoteEnv & 0x01) << 7 | (nOctave & 0x0f) << 4 | nNoteNumber & 0x0f) };
        }
        /// <summary>
        /// Any length other than the eight listed returns 8.
        /// </summary>
        byte NoteLengthToRhythmCode(int noteLength)
        {
            byte nRet = 8;
            //1バイト目のリズム
            switch (noteLength)
            {
                case 32:
                    nRet = 0;
                    break;
                case 16:
                    nRet = 1;
                    break;
                case 8:
                    nRet = 2;
                    break;
                case 4:
                    nRet = 3;
                    break;
                case 2:
                    nRet = 4;
                    break;
                case 1:
                    nRet = 5;
                    break;
                case 128:
                    nRet = 6;
                    break;
                case 64:
                    nRet = 7;
                    break;
            }
            return nRet;
        }

        public List<byte> Byte_1(IMidiConverterNoteEvent iEvent, byte LedLight, int nNoteLength)
        {
            List<byte> lstOpCode = new List<byte>();
            // Only the low three bits of the code are packed, so code 8 for an unlisted length
            // packs like code 0.
            ushort nRhythm4bit = NoteLengthToRhythmCode(nNoteLength);
            // Channel 0 layout: EnvCount in bit 7, LedLight1 in bits 5-6, EndNote in bit 4,
            // Sustain in bit 3 and rhythm in bits 0-2. Channel 1 sets bits 5-6 to 1 instead, and
            // other channels get an empty list.
            if (iEvent.Channel == 0)
                lstOpCode.Add((byte)((iEvent.EnvCount & 0x01) << 7 | (iEvent.LedLight1 & 0x03) << 5 | (iEvent.EndNote & 0x01) << 4 | (iEvent.Sustain & 0x01) << 3 | nRhythm4bit & 0x07));
            else if (iEvent.Channel == 1)
                lstOpCode.Add((byte)((iEvent.EnvCount & 0x01) << 7 | 0x60 | (iEvent.EndNote & 0x01) << 4 | (iEvent.Sustain & 0x01) << 3 | nRhythm4bit & 0x07));

            return lstOpCode;
        }

        /// <summary>
        /// Unlike Note, the duration comes from nTick and NoteNumber and Octave are used as already
        /// set. No warnings are added, and the event must be an IMidiConverterNoteEvent for the
        /// casts.
        /// </summary>
        public List<byte> Mute(IMidiConverterEvent iEvent, double nTick, uint Division)
        {
            List<byte> lstOpCode = new List<byte>();
            // Example: nTick 240 with Division 480 gives 16.
            int noteLength = (int)(nTick * 32 / Division);
            //DeltaTimeが有では無い場合は1バイトも出力しない
            if (noteLength > 0)
            {
                if (iEvent.Channel == 0)
                {
                    //ノートバイトの算出
                    lstOpCode.Add(Byte_0(iEvent.EnvNote, iEvent.Octave, iEvent.NoteNumber)[0]);

                    //リズムパターンの算出2
                    lstOpCode.Add(Byte_1((IMidiConverterNoteEvent)iEvent, (byte)iEvent.LedLight, noteLength)[0]);

                    //出力信号Byte1LSのリズムパターン算出
                    lstOpCode.Add(Byte_2((IMidiConverterNoteEvent)iEvent, (byte)iEvent.LedLight, (byte)iEvent.OutputLed, 2)[0]);

                    //リズムパターンの算出3
                    lstOpCode.Add(Byte_2((IMidiConverterNoteEvent)iEvent, (byte)iEvent.LedLight, (byte)iEvent.OutputLed, 3)[0]);

                    //リズムパターンの算出4
                    lstOpCode.Add(Byte_2((IMidiConverterNoteEvent)iEvent, (byte)iEvent.LedLight, (byte)iEvent.OutputLed, 4)[0]);
                }
                else if (iEvent.Channel == 1)
                {
                    //ノートバイトの算出
                    lstOpCode.Add(Byte_0(iEvent.EnvNote, iEvent.Octave, iEvent.NoteNumber)[0]);

                    //リズムパターンの算出2
                    lstOpCode.Add(Byte_1((IMidiConverterNoteEvent)iEvent, (byte)iEvent.LedLight, noteLength)[0]);
                }
            }
            return lstOpCode;
        }

        /// <summary>
        /// Takes bytes 1 then 0 of the BitConverter array, which on little-endian hosts puts 0x1234
        /// out as 0x12, 0x34; bits above the low 16 are dropped.
        /// </summary>
        public List<byte> Tempo(int tempo)
        {
            List<byte> lstRet = new List<byte>();
            byte[] arrayTempo = BitConverter.GetBytes(tempo);
            lstRet.Add(arrayTempo[1]);
            lstRet.Add(arrayTempo[0]);
            return lstRet;
        }


        public List<byte> End(IMidiConverterEvent iEvent)
        {
            List<byte> lstOpCode = new List<byte>();

            // Channel 0 ends with five 0xFF bytes and other channels with two, the same counts a
            // note writes on channels 0 and 1.
            if (iEvent.Channel == 0)
            {
                lstOpCode.Add(0xff);
                lstOpCode.Add(0xff);
                lstOpCode.Add(0xff);
                lstOpCode.Add(0xff);
                lstOpCode.Add(0xff);
            }
            else
            {
                lstOpCode.Add(0xff);
                lstOpCode.Add(0xff);
            }
            return lstOpCode;
        }
    }
}
