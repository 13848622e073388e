/*
 * Extends the project's WAV reader with the first loop of a RIFF "smpl" chunk and with reads of
 * frame ranges. The path constructor parses that chunk. The stream constructor does not, so
 * HasLoopSection, LoopStart, LoopEnd and MidiUnityNote stay false and 0. The head, tail and
 * file-writing methods build on GetSectionData, which moves Position and resets it to 0 when done.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Idb2;
using NAudio.Wave;
using WaveFileWriter = NAudio.Wave.WaveFileWriter;
using WaveFileReader = Quaneno.Audio.Wave.WaveFileReader;

namespace Quaneno.Audio.Idb2.Wave
{
    public class IdbWaveFileReader : WaveFileReader
    {
        #region parameter 
        public bool HasLoopSection { get; private set; }

        public int MidiUnityNote { get; private set; }

        public int LoopStart { get; private set; }

        public int LoopEnd { get; private set; }

        #endregion
        public IdbWaveFileReader(String waveFile)
            : base(waveFile)
        {
            SamplerChunk sampleChunk = GetSamplerChunk();
            HasLoopSection = false;
            // Only the first loop is kept. A chunk with zero loops counts as no loop, and
            // MidiUnityNote is set only when a loop exists.
            if (sampleChunk != null && sampleChunk.SampleLoops.Count != 0)
            {
                HasLoopSection = true;
                LoopStart = sampleChunk.SampleLoops.First().Start;
                LoopEnd = sampleChunk.SampleLoops.First().End;

                MidiUnityNote = sampleChunk.MidiUnityNote;
            }
        }

        public IdbWaveFileReader(Stream inputStream)
            : base(inputStream)
        {

        }

        public void WriteSectionToWavFile(string filePath, int start, int end)
        {
            WaveFileWriter writer = new WaveFileWriter(filePath, this.WaveFormat);
            byte[] writeData = GetSectionData(start, end);
            writer.WriteData(writeData, 0, writeData.Length);
            writer.Close();

        }

        public byte[] GetHeadSectionData()
        {
            // The head runs from frame 0 to the loop start, and the tail from the loop start to
            // the loop end, treated as exclusive. Both return null without a loop, and each parses
            // the chunk again.
            if (HasLoopSection)
            {
                return GetSectionData(0, GetSamplerChunk().SampleLoops[0].Start);
            }
            return null;
        }

        public byte[] GetTailSectionData()
        {
            if (HasLoopSection)
            {
                return GetSectionData(GetSamplerChunk().SampleLoops[0].Start, GetSamplerChunk().SampleLoops[0].End);
            }
            return null;
        }


        private SamplerChunk GetSamplerChunk()
        {
            // Matches the identifier case-insensitively and builds a new SamplerChunk on every
            // call.
            foreach (var extraChunk in ExtraChunks)
            {
                if (extraChunk.IdentifierAsString.ToLower().Equals("smpl"))
                {
                    return new SamplerChunk(GetChunkData(extraChunk));
                }
            }
            return null;
        }

        public byte[] GetSectionData(int start, int end)
        {
            // Frames become bytes via BlockAlign. Reads go in pieces of at most 1024 bytes until
            // the end or until Read returns nothing, so a range past the data returns fewer bytes.
            Position = start * BlockAlign;
            int needReadEnd = end * BlockAlign;
            List<byte> writeData = new List<byte>();

            byte[] readBuffer = new byte[1024];
            while (Position < needReadEnd)
            {
                int wantRead = (int)(needReadEnd - Position);
                if (wantRead > 0)
                {
                    int readNeed = Math.Min(wantRead, readBuffer.Length);
                    int bytesRead = Read(readBuffer, 0, readNeed);
                    if (bytesRead <= 0) break;
                    writeData.AddRange(readBuffer.Take(bytesRead));
                }
            }
            Position = 0;
            return writeData.ToArray();
        }
    }
}
