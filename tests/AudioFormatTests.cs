/*
 * Round-trip tests for the audio file formats. Each test builds an audio object in memory, writes
 * it with AudioManager.Write into a MemoryStream, reads the bytes back with AudioManager.Read and
 * compares samples, rate, cue points and the format's own info fields. Samples, Write and Read are
 * the shared steps. Read fails the test at once, with the result code, when a read is refused.
 * Encoded formats come as rows from EncodedSources, and OlderMinorSources reuses a subset of those
 * rows. The Idb3 test works in a temp directory, and the NX1 tests feed hand-built headers
 * straight to the decoder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode.NX1;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Core;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The audio file formats the jobs read and write (047/048), each written from a small source
    /// made here, read back and compared.
    /// </summary>
    public class AudioFormatTests
    {
        /// <summary>
        /// Deterministic test signal: a sine of amplitude 12000 plus a ramp of (i % 7) * 10, at
        /// most 60, so values stay well inside the short range. For example, i = 3 gives sin(0.6) *
        /// 12000 ≈ 6775.7, plus 30, and the cast truncates that to 6805.
        /// </summary>
        private static short[] Samples(int count)
        {
            var samples = new short[count];
            for (var i = 0; i < count; i++)
            {
                samples[i] = (short)(Math.Sin(i / 5.0) * 12000 + (i % 7) * 10);
            }
            return samples;
        }

        /// <summary>
        /// The writer's return value is asserted, so a refused write stops the test here and not at
        /// a later comparison.
        /// </summary>
        private static byte[] Write(IAudioSource source)
        {
            var stream = new MemoryStream();
            Assert.True(AudioManager.Write(source, stream));
            return stream.ToArray();
        }

        /// <summary>
        /// Uses a default AudioReadConfigure; the result code becomes the failure message.
        /// </summary>
        private static IAudioSource Read(byte[] bytes)
        {
            var result = AudioManager.Read(new MemoryStream(bytes), new AudioReadConfigure());
            Assert.True(result.IsReadOk, result.Code.ToString());
            return result.AudioSource;
        }

        [Fact]
        public void WaveKeepsSamplesRateAndLabelledCues()
        {
            // Two cue points at offsets 100 and 500, and only the first one has a label; the
            // asserts check both the offset order and that the label survives.
            var wav = new WavFile(16000, Samples(1000), new[] { new WaveCuePoint(1, 100, 100) { Label = "3" }, new WaveCuePoint(2, 500, 500) });
            var bytes = Write(wav);

            // IsType needs the exact class, so the reader must choose WavFile from the bytes
            // alone.
            var back = Assert.IsType<WavFile>(Read(bytes));
            Assert.Equal(wav.SampleDatas, back.SampleDatas);
            Assert.Equal(16000, back.Format.SamplesPerSecond);
            Assert.Equal(new[] { 100, 500 }, back.CuePoints.Select(cue => cue.SampleOffset));
            Assert.Equal("3", back.CuePoints[0].Label);

            // A plain 16-bit mono PCM wave for any other reader.
            using (var reader = new NAudio.Wave.WaveFileReader(new MemoryStream(bytes)))
            {
                // NAudio parses the bytes on its own, so these checks do not depend on the
                // library's own reader.
                Assert.Equal(16000, reader.WaveFormat.SampleRate);
                Assert.Equal(16, reader.WaveFormat.BitsPerSample);
                Assert.Equal(1, reader.WaveFormat.Channels);
                // SampleCount 1000 means the data chunk holds exactly the 1000 written samples.
                Assert.Equal(1000, reader.SampleCount);
            }
        }

        [Fact]
        public void NywKeepsSamplesInfoSegmentsEnvelopeAndCues()
        {
            var samples = Samples(800);
            var format = new AudioSourceFormat(System.Speech.AudioFormat.EncodingFormat.Pcm, 22050, 16, 1, 44100, 2, samples.Length);
            // Each pitch and timing field gets a different value, so two swapped fields would fail
            // the ordered comparison at the assert below.
            var info = new NywFileInfo { BasePitch = 62, MaxPitch = 100, MinPitch = 30, Tempo = 96, Step = 128, Interval = 2, SegmentInfo = new[] { 0, 400 } };
            // The envelope's two points are compared as a list, so both order and values must
            // survive.
            info.Envelope.Add(new System.Drawing.PointF(0, 100));
            info.Envelope.Add(new System.Drawing.PointF(10, 50));

            var back = Assert.IsType<NywFile>(Read(Write(new NywFile(format, samples, info, new[] { new WaveCuePoint(1, 10, 10) }))));
            Assert.Equal(samples, back.SampleDatas);
            Assert.Equal(22050, back.Format.SamplesPerSecond);
            Assert.Equal(new[] { 62, 100, 30, 96, 128, 2 }, new[] { back.FileInfo.BasePitch, back.FileInfo.MaxPitch, back.FileInfo.MinPitch, back.FileInfo.Tempo, back.FileInfo.Step, back.FileInfo.Interval });
            Assert.Equal(new[] { 0, 400 }, back.FileInfo.SegmentInfo);
            Assert.Equal(info.Envelope, back.FileInfo.Envelope);
            Assert.Equal(10, Assert.Single(back.CuePoints).SampleOffset);
        }

        [Fact]
        public void TelrevanKeepsSamplesSyncNodesAndMarks()
        {
            var wav = new WavFile(16000, Samples(1600));
            // The signal file is made from plain audio inside the library (TelrevanFile(IRawAudioSource)).
            var telrevan = (TelrevanFile)typeof(TelrevanFile)
                .GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(IRawAudioSource) }, null)
                .Invoke(new object[] { wav });
            // Replaces the first sync, which must already exist after construction, with three
            // nodes; the last node sits at sample 1599, the final sample of the 1600 written.
            telrevan.Syncs[0] = new TelrevanSync(new List<TelrevanNode> { new TelrevanNode(0, 0), new TelrevanNode(100, 80), new TelrevanNode(1599, 0) });
            telrevan.Marks.Add(new Mark(200, 1));
            telrevan.Marks.Add(new Mark(900, 2));

            var back = Assert.IsType<TelrevanFile>(Read(Write(telrevan)));
            Assert.Equal(wav.SampleDatas, back.SampleDatas);
            // Only the number of syncs is compared; the nodes of the first sync are checked
            // through its non-public DataTurningPoints property.
            Assert.Equal(telrevan.Syncs.Count, back.Syncs.Count);
            var nodes = (List<TelrevanNode>)typeof(TelrevanSync)
                .GetProperty("DataTurningPoints", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(back.Syncs[0]);
            // Joining sample and level into one string checks both fields and their order in a
            // single assert.
            Assert.Equal(new[] { "0:0", "100:80", "1599:0" }, nodes.Select(node => node.Sample + ":" + node.Level));
            Assert.Equal(new[] { "200:1", "900:2" }, back.Marks.Select(mark => mark.Position + ":" + mark.Number));
        }

        /// <summary>
        /// Each row holds an encoded object and the scale types whose data must survive. The data
        /// bytes are i * 5 + 1, so 1, 6, …, 236, all within byte range. scale(v) holds 16 bytes
        /// running from v to v + 15, and scales gives the keys versions 1, 2, … in order.
        /// Non_Differential therefore gets 1..16 and Differential gets 2..17, so two swapped scales
        /// would not compare equal.
        /// </summary>
        public static IEnumerable<object[]> EncodedSources()
        {
            var data = Enumerable.Range(0, 48).Select(i => (byte)(i * 5 + 1)).ToList();
            Func<int, Scale> scale = version => new Scale(version, Enumerable.Range(0, 16).Select(i => (byte)(i + version)).ToArray());
            Func<ScaleType[], Dictionary<ScaleType, Scale>> scales = keys => keys.Select((key, i) => new { key, i }).ToDictionary(x => x.key, x => scale(x.i + 1));
            var bits = new[] { ScaleType.Bit4, ScaleType.Bit5 };
            var differentials = new[] { ScaleType.Non_Differential, ScaleType.Differential };
            var defaults = new[] { ScaleType.Default };
            // The same QIO bytes go to every format whose constructor takes them.
            var qio = new List<byte> { 9, 8, 7, 6 };

            // The Fnx file gets one sentence with one LPF step, so its filter data is
            // round-tripped as well.
            var fnx = new FnxFile(data);
            var sentence = new FnxFilterSentence { SampleRate = 16000, Bandwidth = VoiceEncodingBandwidth.Band4800Hz };
            sentence.Add(new FnxFilterStep { FilterType = Quaneno.Audio.Encode.FilterType.LPF, Frequency1 = 3000, Gain1 = 1.5 });
            fnx.FileInfo.Sentences.Add(sentence);

            // Formats built without scales get an empty type array, and the scale loop then does
            // nothing for them.
            yield return new object[] { fnx, new ScaleType[0] };
            yield return new object[] { new M5pxFile(data), new ScaleType[0] };
            yield return new object[] { new M5xFile(data), new ScaleType[0] };
            yield return new object[] { new M6xFile(data), new ScaleType[0] };
            yield return new object[] { new M7xFile(data), new ScaleType[0] };
            yield return new object[] { new MnxFile(data), new ScaleType[0] };
            yield return new object[] { new T5xFile(data), new ScaleType[0] };
            yield return new object[] { new T8lxFile(data), new ScaleType[0] };
            yield return new object[] { new T2xFile(data, new List<byte> { 1, 2 }), new ScaleType[0] };
            yield return new object[] { new Ad5File(data, scales(differentials), new Ad5FileInfo { SamplesPerSecond = 12000 }), differentials };
            yield return new object[] { new PctFile(data, scales(differentials), new PctFileInfo { SamplesPerSecond = 12000 }), differentials };
            yield return new object[] { new V4xFile(data, scales(bits), qio, new V4xFileInfo { SamplesPerSecond = 12000, HasQio = true, SoftwareQioUsedChannel = new List<int> { 1, 3 } }), bits };
            yield return new object[] { new V5xFile(data, scales(differentials), qio, new V5xFileInfo { SamplesPerSecond = 12000, HasQio = true, SoftwareQioUsedChannel = new List<int> { 2 } }), differentials };
            yield return new object[] { new V5pxFile(data, scales(defaults), qio, new V5pxFileInfo { SamplesPerSecond = 12000, HasHeader = true }), defaults };
            yield return new object[] { new V5pwFile(data, scales(defaults), qio), defaults };
            yield return new object[] { new V6xFile(data, scales(bits), new V6xFileInfo { SamplesPerSecond = 12000, Factor = VoiceEncodingFactor.F2 }), bits };
            yield return new object[] { new V7xFile(data, scales(defaults), new V7xFileInfo { SamplesPerSecond = 12000, NoiseFilter = true }), defaults };
            yield return new object[] { new V8lxFile(data, scales(bits), new V8lxFileInfo { SamplesPerSecond = 12000 }), bits };
            // Vnx is given an empty scale dictionary and no scale types to check.
            yield return new object[] { new VnxFile(data, new Dictionary<ScaleType, Scale>(), qio, new VnxFileInfo { SamplesPerSecond = 12000, HasHeader = true, Loop = true }), new ScaleType[0] };
        }

        [Theory]
        [MemberData(nameof(EncodedSources))]
        public void EncodedFileKeepsDataScalesAndInfo(IEncodedSource source, ScaleType[] scaleTypes)
        {
            var back = Read(Write(source));
            // The read must yield the same concrete class as the written object, not just any
            // IEncodedSource.
            Assert.IsType(source.GetType(), back);
            Assert.Equal(source.GetData(), ((IEncodedSource)back).GetData());
            foreach (var scaleType in scaleTypes)
            {
                // GetScale is called through dynamic, so it binds at run time on each concrete
                // type.
                Assert.Equal((byte[])((dynamic)source).GetScale(scaleType).Data, (byte[])((dynamic)back).GetScale(scaleType).Data);
            }

            // FileInfo is read by reflection because every format has its own info type.
            var info = source.GetType().GetProperty("FileInfo").GetValue(source);
            var backInfo = back.GetType().GetProperty("FileInfo").GetValue(back);
            // Factor is left out: each format keeps only the factors of its own table.
            foreach (var name in new[] { "SamplesPerSecond", "HasQio", "HasHeader", "NoiseFilter", "Loop" })
            {
                var property = info.GetType().GetProperty(name);
                // Names that a format's info type lacks are skipped; for example, Loop is only
                // compared where that property exists.
                if (property != null)
                {
                    Assert.Equal(property.GetValue(info), property.GetValue(backInfo));
                }
            }
            if (source is V6xFile v6x)
            {
                Assert.Equal(v6x.FileInfo.Factor, ((V6xFile)back).FileInfo.Factor);
            }
            if (source is FnxFile)
            {
                // The nested Single calls require exactly one sentence holding exactly one step.
                var step = Assert.Single(Assert.Single(((FnxFile)back).FileInfo.Sentences));
                Assert.Equal(Quaneno.Audio.Encode.FilterType.LPF, step.FilterType);
                Assert.Equal(3000, step.Frequency1);
                Assert.Equal(1.5, step.Gain1);
            }
        }

        public static IEnumerable<object[]> OlderMinorSources()
        {
            // Keeps only the rows of six formats and drops the scale-type column, since that
            // theory takes only the source.
            return EncodedSources().Where(row => row[0] is M5pxFile || row[0] is V4xFile || row[0] is V5xFile || row[0] is V5pxFile || row[0] is V6xFile || row[0] is V7xFile).Select(row => new[] { row[0] });
        }

        [Theory]
        [MemberData(nameof(OlderMinorSources))]
        public void EncodedFileOfAnOlderMinorSavesAgainUnchanged(IEncodedSource source)
        {
            // A file loaded at minor 0 and saved again: no field of a newer minor may come back as
            // extra data, which would grow the info chunk on every save.
            var info = source.GetType().GetProperty("FileInfo").GetValue(source);
            ((Quaneno.Core.Version)info.GetType().GetProperty("FileFormatVersion").GetValue(info)).Minor = 0;
            // Only the lengths are compared: the first write and the write after a read must match
            // byte count.
            var bytes = Write(source);
            Assert.Equal(bytes.Length, Write(Read(bytes)).Length);
        }

        [Fact]
        public void FnxStepWithExtraBytesKeepsTheStepsAfterIt()
        {
            // A step record longer than the known fields (a newer writer's), followed by a second step.
            var fnx = new FnxFile(Enumerable.Range(0, 48).Select(i => (byte)i).ToList());
            // The first step carries six bytes beyond its known fields, and a plain HPF step
            // follows it. Had those extra bytes been read as the next step, the second frequency
            // or filter type would come back wrong.
            var first = new FnxFilterStep { FilterType = Quaneno.Audio.Encode.FilterType.LPF, Frequency1 = 3000, ExtraData = new byte[] { 1, 2, 3, 4, 5, 6 } };
            fnx.FileInfo.Sentences.Add(new FnxFilterSentence { SampleRate = 16000, Bandwidth = VoiceEncodingBandwidth.Band4800Hz });
            fnx.FileInfo.Sentences[0].Add(first);
            fnx.FileInfo.Sentences[0].Add(new FnxFilterStep { FilterType = Quaneno.Audio.Encode.FilterType.HPF, Frequency1 = 500 });

            var steps = Assert.IsType<FnxFile>(Read(Write(fnx))).FileInfo.Sentences.Single();
            Assert.Equal(new[] { 3000, 500 }, steps.Select(step => step.Frequency1));
            Assert.Equal(Quaneno.Audio.Encode.FilterType.HPF, steps[1].FilterType);
        }

        [Fact]
        public void Idb3PackageKeepsPatchesSourceFilesAndWaves()
        {
            // A unique temp directory, removed in the finally block even when an assert fails.
            var directory = Path.Combine(Path.GetTempPath(), "idb3-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                var wavePath = Path.Combine(directory, "a.wav");
                // The wave is written with this class's Write helper; those exact bytes must come
                // back from extraction at the end.
                File.WriteAllBytes(wavePath, Write(new WavFile(16000, Samples(1000))));
                // The loop range and two synth nodes, one at a fractional time of 120.5, check
                // that integer and double fields both survive.
                var subPatch = new SubPatch { Name = "p1", BasePitch = "60", MinPitch = "0", MaxPitch = "127", SourceFile = "a.wav", LoopRange = new Quaneno.Audio.Idb2.Range(10, 90) };
                subPatch.SynthesizeNodes.Add(new Quaneno.Audio.Idb2.AmplitudeNode(0, 100));
                subPatch.SynthesizeNodes.Add(new Quaneno.Audio.Idb2.AmplitudeNode(120.5, 50));
                subPatch.Vibrato = new VibratoConfig { IsEnabled = true, Frequency = 6, Depth = 4, Delay = 0.5 };
                var xml = new Idb3XmlFile();
                xml.Instruments.Add(new Patch { Number = 1, Name = "Piano", SubPatches = { subPatch } });
                xml.SourceFiles.Add(new SourceFile { Name = "a.wav", SampleRate = 16000, Length = 1000, BasePitch = "60" });

                var file = new Idb3File();
                // The XML and the wave go into the package before Save writes it to disk.
                file.SaveIdbFile(xml);
                file.AddWaveSourceFiles(new List<string> { wavePath });
                var idbPath = Path.Combine(directory, "t.idb3");
                Assert.True(file.Save(idbPath));

                // The package is loaded fresh from the saved path, so nothing is carried over from
                // the first object.
                var back = new Idb3File(idbPath);
                var backXml = back.ReadIdbFile();
                var patch = Assert.Single(backXml.Instruments);
                Assert.Equal("Piano", patch.Name);
                var backSubPatch = Assert.Single(patch.SubPatches);
                Assert.Equal("a.wav", backSubPatch.SourceFile);
                Assert.Equal(new[] { 10, 90 }, new[] { backSubPatch.LoopRange.StartIndex, backSubPatch.LoopRange.EndIndex });
                Assert.Equal(new[] { 0.0, 120.5 }, backSubPatch.SynthesizeNodes.Select(node => node.Time));
                // Compared as object arrays, which mixes a bool, two ints and a double in one
                // assert.
                Assert.Equal(new object[] { true, 6, 4, 0.5 }, new object[] { backSubPatch.Vibrato.IsEnabled, backSubPatch.Vibrato.Frequency, backSubPatch.Vibrato.Depth, backSubPatch.Vibrato.Delay });
                Assert.Equal(16000, Assert.Single(backXml.SourceFiles).SampleRate);
                var outDirectory = Path.Combine(directory, "out");
                Directory.CreateDirectory(outDirectory);
                // ExtractSingleSourceFile returns the path it wrote in outDirectory; its bytes
                // must equal the original wave.
                Assert.Equal(File.ReadAllBytes(wavePath), File.ReadAllBytes(back.ExtractSingleSourceFile("a.wav", outDirectory)));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void Nx1PcmDecodesRawAndHeaderedData()
        {
            var samples = Samples(300);
            // Two bytes per short: 300 samples become 600 raw bytes, copied byte for byte by
            // BlockCopy.
            var raw = new byte[samples.Length * 2];
            Buffer.BlockCopy(samples, 0, raw, 0, raw.Length);
            // false means no header, so the bytes are decoded straight as samples.
            var rawResult = VoiceDecodeManager.Decode(new NX1DecodingConfigure(raw, false, DecodeType.PCM));
            Assert.True(rawResult.Success);
            Assert.Equal(samples, rawResult.SampleDatas);

            // Header: byte 3 the data offset, bytes 8..11 the sample count, bytes 22..23 the rate.
            var header = new byte[32];
            // A data offset of 32 makes the samples start right after the 32-byte header; the
            // count is set to 300 and the rate to 16000.
            header[3] = 32;
            BitConverter.GetBytes(samples.Length).CopyTo(header, 8);
            BitConverter.GetBytes((ushort)16000).CopyTo(header, 22);
            // The same samples with the header in front, and true so that the header is parsed.
            var headerResult = VoiceDecodeManager.Decode(new NX1DecodingConfigure(header.Concat(raw).ToArray(), true, DecodeType.PCM));
            Assert.True(headerResult.Success);
            Assert.Equal(samples, headerResult.SampleDatas);
            Assert.Equal(16000, headerResult.SamplesPerSecond);
        }

        [Fact]
        public void Nx1AdmSilenceBlockOf200KeepsItsLength()
        {
            // Header as above, bytes 12..15 the data length, 16..19 the block and frame sizes;
            // data: one silence block (0xE0) with its count byte 200.
            var data = new byte[34];
            // The same offset of 32; the sample count is 200, and the data length of 2 covers
            // exactly bytes 32 and 33 of the 34-byte array.
            data[3] = 32;
            BitConverter.GetBytes(200).CopyTo(data, 8);
            BitConverter.GetBytes(2).CopyTo(data, 12);
            BitConverter.GetBytes((short)17).CopyTo(data, 16);
            BitConverter.GetBytes((short)32).CopyTo(data, 18);
            data[32] = 0xE0;
            data[33] = 200;
            var result = VoiceDecodeManager.Decode(new NX1DecodingConfigure(data, true, DecodeType.ADM));
            Assert.True(result.Success);
            // The single silence block must expand to 200 zero samples, the number its count byte
            // gives.
            Assert.Equal(new short[200], result.SampleDatas);
        }
    }
}
