/*
 * Parses the payload of a RIFF WAVE "smpl" chunk: nine 32-bit little-endian header fields (36
 * bytes), then one 24-byte record per loop. Each record's six 32-bit fields go to SampleLoop in
 * order. The loop count read from the header sets how many records are read, so a payload shorter
 * than 36 + 24 * count makes Array.Copy throw.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Idb2.Wave
{
    class SamplerChunk
    {
        private int _numOfSampleLoop;

        public const string ChunkId = "smpl";


        public List<SampleLoop> SampleLoops { get; set; }


        public int Manufacturer { get; set; }


        public int Product { get; set; }


        public int SamplePeriod { get; set; }


        public int MidiUnityNote { get; set; }


        public int MidiPitchFraction { get; set; }

        public int SMPTEFormate { get; set; }


        public int SMPTEOffset { get; set; }


        public int SamplerData { get; set; }


        /// <summary>
        /// SampleLoops stays null with this constructor.
        /// </summary>
        public SamplerChunk()
        {

        }


        public SamplerChunk(byte[] chunkData)
        {
            // The 36-byte minimum covers only the fixed header. SampleLoops is created before
            // parsing so ReadChunkData can add to it.
            if (chunkData.Length < 36)
            {
                throw new System.FormatException("Invalid Smpl Chunk");
            }
            SampleLoops = new List<SampleLoop>();
            this.ReadChunkData(chunkData);
        }

        private void ReadChunkData(byte[] chunkData)
        {
            int index = 0;
            this.Manufacturer = ConvertLittleEnddienToDecimal(chunkData, index, 4);
            index += 4; 

            this.Product = ConvertLittleEnddienToDecimal(chunkData, index, 4);
            index += 4;

            this.SamplePeriod = ConvertLittleEnddienToDecimal(chunkData, index, 4);
            index += 4;

            this.MidiUnityNote = ConvertLittleEnddienToDecimal(chunkData, index, 4);
            index += 4;

            this.MidiPitchFraction = ConvertLittleEnddienToDecimal(chunkData, index, 4);
            index += 4;

            this.SMPTEFormate = ConvertLittleEnddienToDecimal(chunkData, index, 4);
            index += 4;

            this.SMPTEOffset = ConvertLittleEnddienToDecimal(chunkData, index, 4);
            index += 4;

            this._numOfSampleLoop = ConvertLittleEnddienToDecimal(chunkData, index, 4);
            index += 4;

            this.SamplerData = ConvertLittleEnddienToDecimal(chunkData, index, 4);
            index += 4;


            // Records start right after the 36-byte header and follow every 24 bytes, so the
            // second loop begins at offset 60.
            for (int i = 0; i < _numOfSampleLoop; i++)
            {
                this.SampleLoops.Add(ReadSampleLoop(chunkData, index + i * 24));
            }

        }

        /// <summary>
        /// Adds each byte shifted by 8 * i, lowest byte first: 0x3C, 0, 0, 0 gives 60. A top byte
        /// of 0x80 or more yields a negative int.
        /// </summary>
        private int ConvertLittleEnddienToDecimal(byte[] data, int startOffset, int length)
        {
            int value = 0;
            byte[] temp = new byte[length];
            Array.Copy(data, startOffset, temp, 0, length);
            for (int i = 0; i < length; i++)
            {
                value += (temp[i] << (8 * i));
            }
            return value;
        }

        private SampleLoop ReadSampleLoop(byte[] data, int index)
        {

            // Reads six consecutive fields in order: cue point id, type, start, end, fraction and
            // play count.
            int cuePointId = ConvertLittleEnddienToDecimal(data, index, 4);
            index += 4;

            int type = ConvertLittleEnddienToDecimal(data, index, 4);
            index += 4;

            int start = ConvertLittleEnddienToDecimal(data, index, 4);
            index += 4;

            int end = ConvertLittleEnddienToDecimal(data, index, 4);
            index += 4;

            int fraction = ConvertLittleEnddienToDecimal(data, index, 4);
            index += 4;


            int playCount = ConvertLittleEnddienToDecimal(data, index, 4);

            return new SampleLoop(cuePointId, type, start, end, fraction, playCount);
        }

    }
}
