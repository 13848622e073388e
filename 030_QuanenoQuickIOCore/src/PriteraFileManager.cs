/*
 * Reads a binary project file into a SynFile. It checks a four-byte ASCII signature, scans forward
 * for marker strings and finds the wave file whose name the project stores, loading it from the
 * project's own folder. It then reads signal tracks whose timestamped levels become sample-indexed
 * turning points. All helpers advance one shared BinaryReader, so the searches in Read must run in
 * the order the sections sit in the file. Any failure, thrown exceptions included, returns (false,
 * null), and success returns (true, file).
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;
using System.Text;
using System.Text.RegularExpressions;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 3D感測觸發器檔案管理類別
    /// </summary>
    public static class PriteraFileManager
    {
        /// <summary>
        /// 讀取Sonix檔案
        /// </summary>
        /// <param name="filePath">SynFile檔案位置</param>
        public static Tuple<bool, SynFile> Read(string filePath)
        {
            // Exceptions land in the catch below and become (false, null); these include errors
            // opening the file, reading past the end, casting the audio format, or indexing an
            // empty node list.
            try
            {
                // 讀檔
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The bytes are read into a buffer of the stream's full length and copied into
                    // a MemoryStream, which the BinaryReader then scans and seeks within.
                    MemoryStream memoryStream = new MemoryStream();

                    var length = fileStream.Length;
                    byte[] so = new byte[length];
                    fileStream.Read(so, 0, (int)length);
                    memoryStream.Write(so, 0, (int)length);

                    // Writing left the position at the end, so it is reset before the signature is
                    // read.
                    memoryStream.Position = 0;
                    using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                    {
                        // Head 0..3
                        if (Encoding.ASCII.GetString(binaryReader.ReadBytes(4)) != "XZSN"
                        || !SearchString(binaryReader, "C_EzIOComponent"))
                        {
                            return new Tuple<bool, SynFile>(false, null);
                        }

                        // Relative URL
                        var tuple = SearchCrucialString(binaryReader, "Audio");
                        // The next Unicode string found after the Audio marker is taken as the
                        // audio file path below.
                        if (!tuple.Item1)
                        {
                            return new Tuple<bool, SynFile>(false, null);
                        }

                        // Path
                        tuple = SearchCrucialString(binaryReader);
                        if (!tuple.Item1 || string.IsNullOrEmpty(tuple.Item2)
                            || !SearchString(binaryReader, "C_EzIOSequenceTrack"))
                        {
                            return new Tuple<bool, SynFile>(false, null);
                        }

                        // Only the file name of the stored path is kept and joined to the
                        // project's folder; e.g. a project at C:\a\p with stored path D:\old\s.wav
                        // looks for C:\a\s.wav.
                        var waveFilePath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileName(tuple.Item2));
                        if (!File.Exists(waveFilePath))
                        {
                            return new Tuple<bool, SynFile>(false, null);
                        }

                        // Wave
                        var audioSource = AudioManager.Read(
                            waveFilePath,
                            new AudioReadConfigure
                            {
                                FileType = FileType.WaveFile
                            });

                        // The as-cast gives null when the loaded source is not raw audio, which is
                        // handled like a failed read.
                        var rawAudioSource = audioSource.AudioSource as IRawAudioSource;
                        if (!audioSource.IsReadOk || rawAudioSource == null)
                        {
                            return new Tuple<bool, SynFile>(false, null);
                        }

                        var result = new SynFile(rawAudioSource);

                        // Action
                        var tuple2 = new Tuple<bool, string, int>(true, string.Empty, 0);
                        // tuple2 starts as true only to enter the loop; the loop ends at the first
                        // point where SearchSignalInformation finds no further valid track, and
                        // the file still counts as read.
                        while (tuple2.Item1)
                        {
                            tuple2 = SearchSignalInformation(binaryReader);
                            if (tuple2.Item1)
                            {
                                var sampleRate = ((SpeechAudioFormatInfo)rawAudioSource.Format).SamplesPerSecond;
                                var sync = new TelrevanSync(rawAudioSource.Format.SampleCount, sampleRate);

                                // Node
                                int nodeCount = binaryReader.ReadInt32();
                                List<TelrevanNode> nodes = new List<TelrevanNode>();
                                for (int i = 0; i < nodeCount; i++)
                                {
                                    uint timestamp = binaryReader.ReadUInt32();
                                    int level = binaryReader.ReadInt32();
                                    binaryReader.BaseStream.Position += 12;

                                    // A level outside 0..255 fails the whole file, not just this
                                    // track.
                                    if (level > 0xFF || level < 0)
                                    {
                                        return new Tuple<bool, SynFile>(false, null);
                                    }

                                    // The timestamp is scaled as milliseconds: at 44100 Hz, 1500
                                    // becomes 66150; at 500 Hz, 1 gives 0.5, which rounds away
                                    // from zero to 1.
                                    long sample = Convert.ToInt64(Math.Round(((long)timestamp) * sampleRate / 1000.0, MidpointRounding.AwayFromZero));
                                    // A node landing on sample 0 after others discards those
                                    // earlier nodes, so the list restarts from this node.
                                    if (sample == 0 && nodes.Count != 0)
                                    {
                                        nodes.Clear();
                                    }

                                    // Samples already taken are skipped upward: a second node at
                                    // 100 moves to 101, a third to 102.
                                    while (nodes.Any(node => node.Sample == sample))
                                    {
                                        sample++;
                                    }

                                    // The last node is pinned to the final sample index whatever
                                    // its timestamp said.
                                    if (i == nodeCount - 1)
                                    {
                                        sample = rawAudioSource.Format.SampleCount - 1;
                                    }

                                    nodes.Add(new TelrevanNode(sample, level));
                                }

                                // 避免超出
                                List <TelrevanNode> fixNodes = new List<TelrevanNode>();
                                // Walks from last node to first, lowering each sample until it
                                // lies inside the audio and below every node already placed after
                                // it, so samples end strictly increasing; e.g. with 1000 samples,
                                // [0, 1200, 999] becomes [0, 998, 999].
                                for (int i = nodes.Count - 1; i >= 0; i--)
                                {
                                    var lastNode = nodes[i];
                                    long sample = lastNode.Sample;
                                    while (sample >= rawAudioSource.Format.SampleCount || fixNodes.Any(node => node.Sample <= sample))
                                    {
                                        sample--;
                                    }

                                    fixNodes.Insert(0, new TelrevanNode(sample, nodes[i].Level));
                                }

                                // 錯誤檔案
                                if (fixNodes.Any(node => node.Sample < 0 || node.Sample >= rawAudioSource.Format.SampleCount)
                                    || fixNodes[0].Sample != 0 || fixNodes[fixNodes.Count - 1].Sample != rawAudioSource.Format.SampleCount - 1)
                                {
                                    // Rejected when any node lies outside the audio or the ends
                                    // are not exactly sample 0 and the last sample; e.g. a first
                                    // timestamp rounding to sample 3 stays at 3 and fails here.
                                    return new Tuple<bool, SynFile>(false, null);
                                }

                                // The sync's turning points are replaced by the fixed nodes before
                                // both go to AlgorithmUtil.SignalActionDataChange.
                                sync.DataTurningPoints.Clear();
                                sync.DataTurningPoints.AddRange(fixNodes);
                                AlgorithmUtil.SignalActionDataChange(sync, fixNodes);

                                result.Syncs.Add(tuple2.Item3, sync);
                            }
                        }

                        // No track is required; a file with none yields a SynFile whose Syncs is
                        // empty.
                        return new Tuple<bool, SynFile>(true, result);
                    }
                }
            }
            catch
            {
                return new Tuple<bool, SynFile>(false, null);
            }
        }

        /// <summary>
        /// 尋找標頭字串
        /// </summary>
        /// <param name="binaryReader">二進位讀檔</param>
        /// <param name="text">文字</param>
        private static bool SearchString(BinaryReader binaryReader, string text)
        {
            // Scans byte by byte for a record: a little-endian UInt32 whose low 16 bits are all
            // ones, a UInt16 length, then that many ASCII bytes; a match leaves the reader just
            // after the string.
            while (binaryReader.BaseStream.Position + 6 <= binaryReader.BaseStream.Length)
            {
                var now = binaryReader.BaseStream.Position;
                uint length = binaryReader.ReadUInt32();
                uint length2 = binaryReader.ReadUInt16();
                // If the header fits but the string differs, scanning resumes after that string;
                // e.g. FF FF, two more bytes, 0F 00 and the 15 characters C_EzIOComponent match
                // that marker.
                if ((length & 0x0000FFFF) == 0x0000FFFF && binaryReader.BaseStream.Position + length2 <= binaryReader.BaseStream.Length)
                {
                    string str = Encoding.ASCII.GetString(binaryReader.ReadBytes((int)length2));
                    if (str == text)
                    {
                        return true;
                    }
                }
                else
                {
                    binaryReader.BaseStream.Position = now + 1;
                }
            }

            return false;
        }

        /// <summary>
        /// 尋找關鍵字串
        /// </summary>
        /// <param name="binaryReader">二進位讀檔</param>
        /// <param name="text">文字</param>
        /// <returns>是否找到與找到的字串</returns>
        private static Tuple<bool, string> SearchCrucialString(BinaryReader binaryReader, string text = "")
        {
            // The header here must be exactly 0xFFFD0000 (bytes 00 00 FD FF), followed by a
            // one-byte character count and UTF-16LE text; an empty text returns the first such
            // string found.
            while (binaryReader.BaseStream.Position + 5 <= binaryReader.BaseStream.Length)
            {
                var now = binaryReader.BaseStream.Position;
                uint unicodeHead = binaryReader.ReadUInt32();
                // The count is in UTF-16 characters of two bytes each: a count byte of 5 reads 10
                // bytes, enough for Audio.
                int size = binaryReader.ReadByte() * 2;
                if (unicodeHead == 0xFFFD0000 && binaryReader.BaseStream.Position + size <= binaryReader.BaseStream.Length)
                {
                    string str = Encoding.Unicode.GetString(binaryReader.ReadBytes(size));
                    if (string.IsNullOrEmpty(text))
                    {
                        return new Tuple<bool, string>(true, str);
                    }

                    if (str == text)
                    {
                        return new Tuple<bool, string>(true, str);
                    }
                }
                else
                {
                    binaryReader.BaseStream.Position = now + 1;
                }
            }

            return new Tuple<bool, string>(false, string.Empty);
        }

        /// <summary>
        /// 尋找標頭字串
        /// </summary>
        /// <param name="binaryReader">二進位讀檔</param>
        /// <returns>是否找到與找到的字串</returns>
        private static Tuple<bool, string, int> SearchSignalInformation(BinaryReader binaryReader)
        {
            // A track is two consecutive Unicode strings: the first is returned as its name, and
            // the second must be a channel tag.
            var result1 = SearchCrucialString(binaryReader);
            if (!result1.Item1)
            {
                return new Tuple<bool, string, int>(false, string.Empty, 0);
            }

            string result = result1.Item2;
            result1 = SearchCrucialString(binaryReader);
            if (!result1.Item1)
            {
                return new Tuple<bool, string, int>(false, string.Empty, 0);
            }

            // The tag is P, a digit, a dot and a digit; the index is (x - 1) * 4 + y with y below
            // 4 and the index below 32, e.g. P2.3 gives 7 and P8.3 gives 31.
            Regex regex = new Regex(@"^P(\d{1})\.(\d{1})$");
            var result2 = regex.Match(result1.Item2);
            if (!result2.Success || !StringUtils.TryParseInteger(result2.Groups[1].Value, out var x) || !StringUtils.TryParseInteger(result2.Groups[2].Value, out var y) || y >= 4 || (x - 1) * 4 + y >= 32)
            {
                return new Tuple<bool, string, int>(false, string.Empty, 0);
            }

            // Ten more bytes are skipped so the reader lands on the node count that Read takes
            // next; too few bytes left ends the track loop.
            if (binaryReader.BaseStream.Position + 10 > binaryReader.BaseStream.Length)
            {
                return new Tuple<bool, string, int>(false, string.Empty, 0);
            }

            binaryReader.BaseStream.Position += 10;
            return new Tuple<bool, string, int>(true, result, (x - 1) * 4 + y);
        }
    }
}
