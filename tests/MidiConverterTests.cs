using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Audio;
using Quaneno.Md2FileConverter;
using Quaneno.QFile;
using Quaneno.Resource.Convert;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The MIDI and Md2 converters (047, 058, 085) and the Md2/Qmd packages (004) they read and
    /// write, each run on a small song made here.
    /// </summary>
    public class MidiConverterTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "midi-" + Guid.NewGuid().ToString("N"));

        public MidiConverterTests()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        /// <summary>
        /// One track: 4/4, tempo 120, program 5 on channel 1, then on the second beat one middle C of a
        /// quarter note; without tempo, the song has no tempo event.
        /// </summary>
        private string WriteMidi(string name, bool withTempo = true)
        {
            var path = Path.Combine(directory, name + ".mid");
            var events = new NAudio.Midi.MidiEventCollection(1, 480);
            events.AddTrack();
            events.AddEvent(new NAudio.Midi.TimeSignatureEvent(0, 4, 2, 24, 8), 0);
            if (withTempo)
            {
                events.AddEvent(new NAudio.Midi.TempoEvent(500000, 0), 0);
            }
            events.AddEvent(new NAudio.Midi.PatchChangeEvent(0, 1, 5), 0);
            var noteOn = new NAudio.Midi.NoteOnEvent(480, 1, 60, 100, 480);
            events.AddEvent(noteOn, 0);
            events.AddEvent(noteOn.OffEvent, 0);
            events.PrepareForExport();
            NAudio.Midi.MidiFile.Export(path, events);
            return path;
        }

        /// <summary>
        /// An instrument database (RIFF "IDB ") with instrument 5 "Piano": one sub patch of one
        /// 8-bit attack-decay piece (mode 1) of 256 samples at 8000 Hz, base pitch 60.
        /// </summary>
        private string WriteIdb(string name)
        {
            Func<string, byte[]> text = value => Encoding.ASCII.GetBytes(value);
            Func<string, byte[]> idName = value => { var bytes = new byte[20]; text(value).CopyTo(bytes, 0); return bytes; };
            Func<int[], byte[]> ints = values => values.SelectMany(BitConverter.GetBytes).ToArray();
            Func<string, byte[], byte[]> chunk = (id, data) => text(id).Concat(BitConverter.GetBytes(data.Length)).Concat(data).ToArray();
            var body = text("IDB ")
                .Concat(chunk("smpl", Enumerable.Range(0, 256).Select(i => (byte)(128 + (i % 16) * 4)).ToArray()))
                .Concat(chunk("gnlh", idName("Piano").Concat(ints(new[] { 5, 0 })).ToArray()))
                .Concat(chunk("shdr", idName("s1").Concat(ints(new[] { 8000, 60, 24, 119, 8, 1 })).Concat(idName("a1")).Concat(ints(new[] { 0, 256 })).ToArray()))
                .Concat(chunk("pbag", ints(new[] { 0, 0 })))
                .Concat(chunk("synt", ints(new[] { 0, -1, 0, 0, 1, 0, 256, 0 })))
                .ToArray();
            var path = Path.Combine(directory, name + ".idb");
            File.WriteAllBytes(path, text("RIFF").Concat(BitConverter.GetBytes(body.Length)).Concat(body).ToArray());
            return path;
        }

        private string WriteMd2()
        {
            var md2Path = Path.Combine(directory, "t.md2");
            Quaneno.Audio.Md2.Md2FileWriter.CreateFile(md2Path, new[] { WriteMidi("song") }, WriteIdb("bank"));
            return md2Path;
        }

        [Fact]
        public void Md2PackageKeepsSongsAndDatabase()
        {
            var md2Path = WriteMd2();

            var reader = Md2FileManager.Read(md2Path);
            var song = Assert.Single(reader.MidiDatas);
            Assert.Equal("song", Path.GetFileNameWithoutExtension(song.FileName));
            Assert.Equal(File.ReadAllBytes(Path.Combine(directory, "song.mid")), song.Datas);
            Assert.Equal(File.ReadAllBytes(Path.Combine(directory, "bank.idb")), reader.IdbDatas.Datas);
        }

        [Fact(Skip = "The NY5 quantization tables are not in the source: the instrument encoding stops with PROCESSING_FAILED.")]
        public void Md2ConvertsToM5XSongAndTable()
        {
            var output = Path.Combine(directory, "out");
            Directory.CreateDirectory(output);
            // As the resource manager (015) runs it.
            var options = new Md2FileConverterOptions { OutputPath = output, Listing = false };

            var result = Quaneno.Md2FileConverter.Convert.ToM5XFile(WriteMd2(), options);

            Assert.Empty(result.Errors.Where(error => !error.IsWarning).Select(error => error.FullDescription));
            Assert.NotEqual(Md2FileConverterResults.Error, result.Result);
            var song = Assert.Single(result.M5XFileFacts);
            Assert.Equal("song", Path.GetFileNameWithoutExtension(song.Name));
            Assert.True(song.UsedChannelCount >= 1);
            Assert.NotEmpty(result.Exported.AsmFileNames);
            Assert.True(File.Exists(Path.Combine(output, result.Exported.AsmFileNames[0])), result.Exported.AsmFileNames[0]);
            Assert.True(File.Exists(Path.Combine(output, result.Exported.OutputM5XDirectoryPath, "song.m5x")), result.Exported.OutputM5XDirectoryPath);
        }

        [Fact]
        public void Md2ConvertsToMelodyDatabasePackage()
        {
            var output = Path.Combine(directory, "qmd");
            Directory.CreateDirectory(output);

            Assert.True(ResourceConvertManager.MD2FileConvert(WriteMd2(), new MD2FileConvertConfig(new FileOutputStreamProvider(output))));

            using (var reader = new QmdFileReader(Path.Combine(output, "t.qmd")))
            {
                Assert.Equal(new[] { "ConvertMd2", "song", "midiOption" }.OrderBy(name => name), reader.FileList.Select(file => file.FileName).OrderBy(name => name));
                var song = new NAudio.Midi.MidiFile(reader.GetFullFilePath(reader.FileList.Single(file => file.FileName == "song")), false);
                var notes = Enumerable.Range(0, song.Tracks).SelectMany(track => song.Events[track]).OfType<NAudio.Midi.NoteOnEvent>().Where(note => note.Velocity > 0);
                Assert.Equal(60, Assert.Single(notes).NoteNumber);
                Assert.Contains("<MIDIChannel>8</MIDIChannel>", File.ReadAllText(reader.GetFullFilePath(reader.FileList.Single(file => file.FileName == "midiOption"))));
            }
        }

        /// <summary>
        /// A package whose song cannot be read (another program holds it open) raises an error
        /// instead of leaving a package without the song.
        /// </summary>
        [Fact]
        public void QmdPackageWriteFailureIsReported()
        {
            var song = WriteMidi("song");
            using (new FileStream(song, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            using (var stream = new FileStream(Path.Combine(directory, "w.qmd"), FileMode.Create))
            {
                Assert.ThrowsAny<Exception>(() => new QmdFileWriter(stream, new QmdFile(new List<string> { song })));
            }
        }

        [Fact]
        public void MidiExportKeepsNotesAndPatches()
        {
            var target = Path.Combine(directory, "ny5.mid");

            Assert.True(AudioManager.ConvertToNY5MIDIFile(new NAudio.Midi.MidiFile(WriteMidi("source"), false), target));

            var back = new NAudio.Midi.MidiFile(target, false);
            var all = Enumerable.Range(0, back.Tracks).SelectMany(track => back.Events[track]).ToList();
            var note = Assert.Single(all.OfType<NAudio.Midi.NoteOnEvent>().Where(n => n.Velocity > 0));
            Assert.Equal(60, note.NoteNumber);
            Assert.Equal(480, note.NoteLength);
            Assert.Contains(all.OfType<NAudio.Midi.PatchChangeEvent>(), change => change.Patch == 5);
        }

        /// <summary>
        /// One track: a middle C on channel 1, and on channels 2 and 3 only a volume change each.
        /// </summary>
        private MemoryStream MidiWithVolumeOnlyChannels()
        {
            var events = new NAudio.Midi.MidiEventCollection(1, 480);
            events.AddTrack();
            events.AddEvent(new NAudio.Midi.TempoEvent(500000, 0), 0);
            events.AddEvent(new NAudio.Midi.PatchChangeEvent(0, 1, 5), 0);
            events.AddEvent(new NAudio.Midi.ControlChangeEvent(0, 2, NAudio.Midi.MidiController.MainVolume, 100), 0);
            events.AddEvent(new NAudio.Midi.ControlChangeEvent(0, 3, NAudio.Midi.MidiController.MainVolume, 90), 0);
            var noteOn = new NAudio.Midi.NoteOnEvent(0, 1, 60, 100, 480);
            events.AddEvent(noteOn, 0);
            events.AddEvent(noteOn.OffEvent, 0);
            events.PrepareForExport();
            var path = Path.Combine(directory, "volume.mid");
            NAudio.Midi.MidiFile.Export(path, events);
            return new MemoryStream(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Channels that carry only volume changes take no note slots, and two of them in one song
        /// do not stop the song from being read (IxbeZo format V1 and NY6).
        /// </summary>
        [Fact]
        public void SongWithTwoVolumeOnlyChannelsIsRead()
        {
            var ixbeZo = new Quaneno.MIDIConverter.Core.IxbeZoMidiInfoProvider(MidiWithVolumeOnlyChannels(), "song.mid", 4, Quaneno.MIDIConverter.Core.MidiFormatVersion.V1);
            Assert.Equal(new[] { 0 }, ixbeZo.DuplicateSnNumberByChannel.Keys);

            var ny6 = new Quaneno.MIDIConverter.Core.NY6MidiInfoProvider(MidiWithVolumeOnlyChannels(), "song.mid", 4);
            Assert.Equal(new[] { 0 }, ny6.DuplicateSnNumberByChannel.Keys);
        }

        /// <summary>
        /// The instrument table of an IxbeZo tone conversion (no full MIDI) of the song of
        /// WriteMidi, as the exporter writes it: instrument 5 "Piano" has one sub patch at the given
        /// base pitch (16000 Hz, head only), played with the envelope "env" of the given nodes
        /// (ms, %).
        /// </summary>
        private string ToneInstrumentTable(int subPatchLimit, int basePitch, params double[] envelope)
        {
            var config = new Quaneno.MIDIConverter.Core.IxbeZoQMidiConfig(new List<Quaneno.MIDIConverter.Core.MIDIConverterFileData>(), null)
            {
                IsFullMidi = false,
                SubPatchLimitCount = subPatchLimit,
            };
            var env = new Quaneno.Audio.Idb3.EvFile { Name = "env" };
            for (var i = 0; i < envelope.Length; i += 2)
            {
                env.EnvNodes.Add(new Quaneno.Audio.Idb2.AmplitudeNode(envelope[i], envelope[i + 1]));
            }
            config.EnvFiles = new List<Quaneno.Audio.Idb3.EvFile> { env };
            var subPatch = new Quaneno.Audio.Idb2.SubPatchDataBase("Piano_" + basePitch)
            {
                BasePitch = basePitch,
                MinPitch = 24,
                MaxPitch = 119,
                SourceFileInfo = new Quaneno.Audio.Idb3.SourceFile { Name = "s1", SampleRate = 16000, Length = 512 },
                UsedWaveMode = Quaneno.Audio.Idb2.SourceWaveMode.Single,
                EnvFileName = "env",
            };
            var patches = new Quaneno.MIDIConverter.PatchTableCollection
            {
                new Quaneno.Audio.Idb2.IdbFileV2Patch(5, "Piano", new[] { subPatch }, false),
            };
            var song = new Quaneno.MIDIConverter.Core.IxbeZoMidiInfoProvider(WriteMidi("song"), 4);
            var midiInfo = new Quaneno.MIDIConverter.Core.IxbeZoConvertedMidiInfo(new List<Quaneno.MIDIConverter.Core.IxbeZoMidiInfoProvider> { song }, patches);
            var output = Path.Combine(directory, "tone");
            new Quaneno.MIDIConverter.Core.IxbeZoInstrumentTableOutputter(patches, midiInfo, config)
                .Export(new Quaneno.MIDIConverter.FileOutputStreamProvider(output), out var names, new Quaneno.Core.NullProgressHandler());
            return File.ReadAllText(Path.Combine(output, Assert.Single(names)));
        }

        /// <summary>
        /// A quick attack: 0 ms 0 %, 5.12 ms 100 %, 10.24 ms 50 %, 51.2 ms 0 %, that is ticks 0, 1, 2
        /// and 10 of 5.12 ms. The first gap is 1 tick, so the nodes from the second on move 2 ticks
        /// later; the second gap is then 1 tick again and the later nodes move 2 more: ticks 0, 3,
        /// 6, 14. Each row is slope * 256 (low, high byte) and target level of 255.
        /// </summary>
        [Fact]
        public void ToneEnvelopeNodesCloseTogetherKeepTheirTimes()
        {
            var text = ToneInstrumentTable(2, 60, 0, 0, 5.12, 100, 10.24, 50, 51.2, 0);

            var lines = text.Split('\n').Select(line => line.Trim()).ToList();
            var table = lines.IndexOf("L_MID_EnvTab00:");
            Assert.True(table >= 0, text);
            Assert.Equal(
                new[]
                {
                    "dw 0x0003", "dw 0x0000",
                    "dw 0x0000", "dw 0x0055", "dw 0x00FF", // 255 in 3 ticks: 85 = 0x5500
                    "dw 0x0055", "dw 0x00D5", "dw 0x007F", // -128 in 3 ticks: -10923 = 0xD555
                    "dw 0x0020", "dw 0x00F0", "dw 0x0000", // -127 in 8 ticks: -4064 = 0xF020
                },
                lines.Skip(table + 1).Take(11));
        }

        /// <summary>
        /// With four sub patches an instrument has four entries, even when its only sub patch lies
        /// at none of the fixed pitches C2, C4, C6 and C7 (here A4).
        /// </summary>
        [Fact]
        public void ToneInstrumentOfFourSubPatchesWithoutFixedPitchIsWritten()
        {
            var text = ToneInstrumentTable(4, 69, 0, 100, 51.2, 0);

            var lines = text.Split('\n').Select(line => line.Trim()).ToList();
            var instrument = lines.IndexOf("L_MID_InstIndexTab000:");
            Assert.True(instrument >= 0, text);
            var entries = lines.Skip(instrument + 1).TakeWhile(line => !line.StartsWith(";")).Where(line => line.StartsWith("dw ")).ToList();
            Assert.Equal(8, entries.Count);
            Assert.All(entries, entry => Assert.Contains("L_MID_Address00", entry));
        }

        /// <summary>
        /// One track at 480 ticks per quarter, program 5 on channel 1, and the given notes as
        /// (start, length) in ticks; a 4/4 time signature and further ones at the given ticks
        /// (3/4 each) when asked.
        /// </summary>
        private string WriteNotes(string name, bool timeSignature, long[] threeFourAt, params long[][] notes)
        {
            var path = Path.Combine(directory, name + ".mid");
            var events = new NAudio.Midi.MidiEventCollection(1, 480);
            events.AddTrack();
            if (timeSignature)
                events.AddEvent(new NAudio.Midi.TimeSignatureEvent(0, 4, 2, 24, 8), 0);
            foreach (var at in threeFourAt)
                events.AddEvent(new NAudio.Midi.TimeSignatureEvent(at, 3, 2, 24, 8), 0);
            events.AddEvent(new NAudio.Midi.TempoEvent(500000, 0), 0);
            events.AddEvent(new NAudio.Midi.PatchChangeEvent(0, 1, 5), 0);
            foreach (var note in notes)
            {
                var noteOn = new NAudio.Midi.NoteOnEvent(note[0], 1, 60, 100, (int)note[1]);
                events.AddEvent(noteOn, 0);
                events.AddEvent(noteOn.OffEvent, 0);
            }
            events.PrepareForExport();
            NAudio.Midi.MidiFile.Export(path, events);
            return path;
        }

        /// <summary>
        /// As WriteIdb, but instrument 5 has one sustain piece (mode 0) whose envelope, (0,100) to
        /// (4,0), gives five values, fewer than its step of 10.
        /// </summary>
        private string WriteSustainIdb(string name)
        {
            Func<string, byte[]> text = value => Encoding.ASCII.GetBytes(value);
            Func<string, byte[]> idName = value => { var bytes = new byte[20]; text(value).CopyTo(bytes, 0); return bytes; };
            Func<int[], byte[]> ints = values => values.SelectMany(BitConverter.GetBytes).ToArray();
            Func<string, byte[], byte[]> chunk = (id, data) => text(id).Concat(BitConverter.GetBytes(data.Length)).Concat(data).ToArray();
            var body = text("IDB ")
                .Concat(chunk("smpl", Enumerable.Range(0, 256).Select(i => (byte)(128 + (i % 16) * 4)).ToArray()))
                .Concat(chunk("envp", ints(new[] { 0, 100, 4, 0 })))
                .Concat(chunk("gnlh", idName("Organ").Concat(ints(new[] { 5, 0 })).ToArray()))
                .Concat(chunk("shdr", idName("s1").Concat(ints(new[] { 8000, 60, 24, 119, 8, 1 })).Concat(idName("a1")).Concat(ints(new[] { 0, 256 })).ToArray()))
                .Concat(chunk("pbag", ints(new[] { 0, 0 })))
                .Concat(chunk("ebag", ints(new[] { 0, 1 })))
                .Concat(chunk("synt", ints(new[] { 0, 0, 1, 10, 0, 0, 256, 0 })))
                .ToArray();
            var path = Path.Combine(directory, name + ".idb");
            File.WriteAllBytes(path, text("RIFF").Concat(BitConverter.GetBytes(body.Length)).Concat(body).ToArray());
            return path;
        }

        private Md2FileConvertToM5XFileResult ConvertNotes(string idbPath, params string[] midiPaths)
        {
            var output = Path.Combine(directory, "out-" + Path.GetFileNameWithoutExtension(idbPath));
            Directory.CreateDirectory(output);
            return Quaneno.Md2FileConverter.Convert.ToM5XFile(midiPaths, idbPath, new Md2FileConverterOptions { OutputPath = output, Listing = false });
        }

        /// <summary>
        /// A song without a time signature is located in 4/4: the skipped second note (it starts
        /// inside the first) is on the third beat.
        /// </summary>
        [Fact]
        public void Md2ConversionLocatesNotesWithoutTimeSignature()
        {
            var result = ConvertNotes(WriteIdb("bank"), WriteNotes("plain", false, new long[0], new long[] { 480, 960 }, new long[] { 960, 480 }));

            var warning = Assert.Single(result.Errors.OfType<Md2ConverterMidiError>().Where(error => error.IsWarning));
            Assert.Equal(new[] { 1, 3, 0 }, new[] { warning.Location.Measure, warning.Location.Beat, warning.Location.Tick });
        }

        /// <summary>
        /// A note exactly where 3/4 follows 4/4 is located in the 3/4 signature, as the notes just
        /// after it are.
        /// </summary>
        [Fact]
        public void Md2ConversionLocatesNoteAtSignatureChangeInNewSignature()
        {
            var result = ConvertNotes(WriteIdb("bank"), WriteNotes("change", true, new long[] { 1920 }, new long[] { 1440, 960 }, new long[] { 1920, 480 }));

            var warning = Assert.Single(result.Errors.OfType<Md2ConverterMidiError>().Where(error => error.IsWarning));
            Assert.Equal(new[] { 1, 1, 0 }, new[] { warning.Location.Measure, warning.Location.Beat, warning.Location.Tick });
        }

        /// <summary>
        /// A long note is held by continue codes (at most 255 units of 1/24 quarter each). A second
        /// note that starts while the last of them sounds, and one that starts in an earlier one and
        /// is long itself, are each reported as starting inside the previous note.
        /// </summary>
        [Fact]
        public void Md2ConversionReportsNoteStartingInsideHeldNote()
        {
            var lastPiece = WriteNotes("last", true, new long[0], new long[] { 480, 12000 }, new long[] { 10880, 800 });
            var earlierPiece = WriteNotes("earlier", true, new long[0], new long[] { 480, 12000 }, new long[] { 6480, 6000 });

            var result = ConvertNotes(WriteIdb("bank"), lastPiece, earlierPiece);

            Assert.Equal(2, result.Errors.Count(error => error.IsWarning && error.Description.Contains("starts inside the previous note")));
        }

        /// <summary>
        /// An instrument whose sustain envelope has fewer values than its step is read.
        /// </summary>
        [Fact]
        public void Md2ConversionReadsShortSustainEnvelope()
        {
            var result = ConvertNotes(WriteSustainIdb("sustain"), WriteNotes("held", true, new long[0], new long[] { 480, 480 }));

            Assert.Equal("held", Path.GetFileNameWithoutExtension(Assert.Single(result.M5XFileFacts).Name));
        }

        /// <summary>
        /// A song without a tempo event is read by the TELTENIX tone provider at the MIDI default of
        /// 120 BPM, 500000 us a quarter.
        /// </summary>
        [Fact]
        public void SongWithoutTempoIsReadAt120Bpm()
        {
            var path = WriteMidi("notempo", false);

            var tone = new Quaneno.MIDIConverter.Core.TELTENIXMidiInfoProvider(new MemoryStream(File.ReadAllBytes(path)), "notempo.mid");

            Assert.Equal(500000, Assert.Single(tone.TempoEvents).MicrosecondsPerQuarterNote);
        }

        /// <summary>
        /// A TELTENIX tone conversion of the song of WriteMidi writes the note and, where it ends, a
        /// mute of its track.
        /// </summary>
        [Fact]
        public void TelteNixToneConversionMutesNoteAtItsEnd()
        {
            var song = new Quaneno.MIDIConverter.Core.TELTENIXMidiInfoProvider(new MemoryStream(File.ReadAllBytes(WriteMidi("song"))), "song.mid");
            var config = new Quaneno.MIDIConverter.Core.TELTENIXToneConfig(new List<Quaneno.MIDIConverter.Core.MIDIConverterFileData>(), null);
            var conversion = new Quaneno.MIDIConverter.Core.TELTENIXConvertToneEventData(new[] { song }, config);

            conversion.Convert();

            var stream = new MemoryStream();
            using (var writer = new Quaneno.MIDIConverter.Core.ConvertTextWriter(new StreamWriter(stream)))
            {
                foreach (var eventState in conversion.EventStates)
                {
                    eventState.ConvertToChip(writer, config);
                }
            }
            var text = Encoding.UTF8.GetString(stream.ToArray());
            Assert.Equal(2, conversion.EventStates.OfType<Quaneno.MIDIConverter.TELTENIX.TonePitchEventData>().Count());
            Assert.Contains("Mute", text);
        }

        /// <summary>
        /// The NX1 envelope of a looped sub patch with an attack, a sustain and a release but no
        /// decay is converted.
        /// </summary>
        [Fact]
        public void Nx1EnvelopeWithoutDecayIsConverted()
        {
            var subPatch = new Quaneno.Audio.Idb2.SubPatchDataBase("Organ_60")
            {
                UsedWaveMode = Quaneno.Audio.Idb2.SourceWaveMode.HeadTail,
                SynthesizeNodes = new List<Quaneno.Audio.Idb2.AmplitudeNode>
                {
                    new Quaneno.Audio.Idb2.AmplitudeNode(0, 0),
                    new Quaneno.Audio.Idb2.AmplitudeNode(20.48, 100),
                    new Quaneno.Audio.Idb2.AmplitudeNode(40.96, 100),
                    new Quaneno.Audio.Idb2.AmplitudeNode(81.92, 0),
                },
                ADSR = new Quaneno.Audio.Idb3.AdsrSynthesize
                {
                    Attack = new Quaneno.Audio.Idb2.Range(0, 1),
                    Sustain = new Quaneno.Audio.Idb2.Range(1, 2),
                    Release = new Quaneno.Audio.Idb2.Range(2, 3),
                },
            };
            var envConfigure = new Quaneno.MIDIConverter.Core.EnvConfigure(subPatch.UsedWaveMode,
                new Quaneno.MIDIConverter.Core.ChangeNameOutputStreamProvider("Env_Organ_60", new Quaneno.MIDIConverter.Core.OutputStream()), 4.0, 50.0);

            Assert.True(Quaneno.MIDIConverter.Core.NX1SubPatchTable.EnvelopeConvert(subPatch, envConfigure).EnvelopeCount > 0);
        }

        /// <summary>
        /// The NX1 instrument table without encryption writes its envelope table, C source, to
        /// EnvTab.c beside TimberTab.c.
        /// </summary>
        [Fact]
        public void Nx1PlainInstrumentTableWritesEnvelopesToCFile()
        {
            var config = new Quaneno.MIDIConverter.Core.NX1QMidiConfig(new List<Quaneno.MIDIConverter.Core.MIDIConverterFileData>(), null, Quaneno.Core.MaskRomId.NX11P22A) { IsEncrypt = false };
            var output = Path.Combine(directory, "nx1");
            Directory.CreateDirectory(output);

            using (var stream = new MemoryStream())
            {
                new Quaneno.MIDIConverter.Core.NX1InstrumentTable(new Quaneno.MIDIConverter.PatchTableCollection(), config)
                    .Export(new Quaneno.MIDIConverter.FileOutputStreamProvider(output), stream, new Quaneno.Core.NullProgressHandler());
            }

            Assert.Contains("EnvTab.c", Directory.GetFiles(output).Select(Path.GetFileName));
        }

        /// <summary>
        /// One track: a bend range of 2 set through RPN 0, each side an NRPN data entry of 24 on
        /// channel 1.
        /// </summary>
        [Fact]
        public void Nx1DataEntryOfNrpnIsNoBendRange()
        {
            var events = new NAudio.Midi.MidiEventCollection(1, 480);
            events.AddTrack();
            events.AddEvent(new NAudio.Midi.TempoEvent(500000, 0), 0);
            long tick = 0;
            foreach (var controller in new[] { 99, 98, 6, 101, 100, 6, 99, 98, 6 })
            {
                var value = controller == 6 ? (tick == 50 ? 2 : 24) : 0;
                events.AddEvent(new NAudio.Midi.ControlChangeEvent(tick, 1, (NAudio.Midi.MidiController)controller, value), 0);
                tick += 10;
            }
            events.PrepareForExport();
            var path = Path.Combine(directory, "nrpn.mid");
            NAudio.Midi.MidiFile.Export(path, events);

            var song = new Quaneno.MIDIConverter.Core.NX1MidiInfoProvider(new MemoryStream(File.ReadAllBytes(path)), "nrpn.mid", 8);

            Assert.Equal(2, Assert.Single(song.PitchWheelRangeSettings).SemitoneNumber);
        }

        /// <summary>
        /// The text that one converted event writes for the chip.
        /// </summary>
        private static string ChipText(Action<Quaneno.MIDIConverter.Core.IPrintData> print)
        {
            var stream = new MemoryStream();
            using (var writer = new Quaneno.MIDIConverter.Core.ConvertTextWriter(new StreamWriter(stream)))
            {
                print(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>
        /// A full marker (number 100) of the IxbeZo format V2 takes the marker opcode 0xDD0 in
        /// words, split as the tempo's 0xDD1 is, and opcode 8 of the serial-flash table.
        /// </summary>
        [Fact]
        public void IxbeZoV2MarkerTakesMarkerOpcode()
        {
            Assert.True(Quaneno.Audio.Midi.InsertMarker.TryParse("M100-0-0-0-0", out var marker));
            var data = new Quaneno.MIDIConverter.IxbeZoV2.MarkerEventData(marker, Quaneno.MIDIConverter.Collection.MidiEventConvertType.Marker);

            var words = ChipText(writer => data.ConvertToChip(writer, null, null, null)).Split('\n').Select(line => line.Trim()).Where(line => line.StartsWith("DW "));
            var bytes = ChipText(writer => data.ConvertToSPIChip(writer, null, null, null)).Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0);

            Assert.Equal(new[] { "DW 0x0374", "DW 0x0064" }, words);
            Assert.Equal(new[] { ".byte 0x08", ".byte 0x64" }, bytes);
        }

        /// <summary>
        /// An NY6 program change on the drum channel, between two events, leaves the time to the
        /// next event whole: the song writes as it does without it.
        /// </summary>
        [Fact]
        public void Ny6DrumProgramChangeKeepsTimeToNextEvent()
        {
            var song = new Quaneno.MIDIConverter.Core.NY6MidiInfoProvider(new MemoryStream(File.ReadAllBytes(WriteNotes("drum", true, new long[0]))), "drum.mid", 4);
            var config = new Quaneno.MIDIConverter.Core.NY6QMidiConfig(new List<Quaneno.MIDIConverter.Core.MIDIConverterFileData>(), null);
            var idb = new Quaneno.MIDIConverter.Core.InstrumentDatabaseFileFormat();
            idb.InstrumentPatches.Add(new Quaneno.Audio.Idb2.IdbFileV2Patch(5, "Piano", false));
            idb.PercussionPatches.Add(new Quaneno.Audio.Idb2.IdbFileV2Patch(0, "Kit", true));
            var conversion = new Quaneno.MIDIConverter.Core.NY6ConvertMidiEventData(new[] { song }, idb, config);
            conversion.Convert(new Quaneno.Core.NullProgressHandler());
            Func<NAudio.Midi.PatchChangeEvent[], string> convert = changes =>
            {
                conversion.TimeLine = new Quaneno.MIDIConverter.Core.TimeLine();
                conversion.EventStates.Clear();
                foreach (var change in changes)
                {
                    new Quaneno.MIDIConverter.NY6.PatchChangeEventDataConvert(conversion, change, config).Execute();
                }
                return ChipText(writer => conversion.EventStates.ForEach(state => state.ConvertToChip(writer, idb.InstrumentPatches, idb.PercussionPatches, config)));
            };

            var withDrum = convert(new[] { new NAudio.Midi.PatchChangeEvent(480, 10, 0), new NAudio.Midi.PatchChangeEvent(960, 1, 5) });
            var without = convert(new[] { new NAudio.Midi.PatchChangeEvent(960, 1, 5) });

            Assert.Equal(without, withDrum);
        }

        /// <summary>
        /// A TELTENIX tone conversion plays a note of the voice track (track 3) once: its end adds
        /// no second voice melody event.
        /// </summary>
        [Fact]
        public void TelteNixVoiceNoteEndDoesNotPlayItAgain()
        {
            var events = new NAudio.Midi.MidiEventCollection(1, 480);
            for (var track = 0; track < 4; track++)
            {
                events.AddTrack();
            }
            events.AddEvent(new NAudio.Midi.TimeSignatureEvent(0, 4, 2, 24, 8), 0);
            events.AddEvent(new NAudio.Midi.TempoEvent(500000, 0), 0);
            // Export drops empty tracks: tracks 1 and 2 keep a name each.
            events.AddEvent(new NAudio.Midi.TextEvent("tone 1", NAudio.Midi.MetaEventType.SequenceTrackName, 0), 1);
            events.AddEvent(new NAudio.Midi.TextEvent("tone 2", NAudio.Midi.MetaEventType.SequenceTrackName, 0), 2);
            var noteOn = new NAudio.Midi.NoteOnEvent(480, 1, 60, 100, 480);
            events.AddEvent(noteOn, 3);
            events.AddEvent(noteOn.OffEvent, 3);
            events.PrepareForExport();
            var path = Path.Combine(directory, "voice.mid");
            NAudio.Midi.MidiFile.Export(path, events);
            var wav = Path.Combine(directory, "voice.wav");
            using (var writer = new NAudio.Wave.WaveFileWriter(wav, new NAudio.Wave.WaveFormat(16000, 16, 1)))
            {
                writer.Write(new byte[3200], 0, 3200);
            }
            var song = new Quaneno.MIDIConverter.Core.TELTENIXMidiInfoProvider(new MemoryStream(File.ReadAllBytes(path)), path);
            var config = new Quaneno.MIDIConverter.Core.TELTENIXToneConfig(new List<Quaneno.MIDIConverter.Core.MIDIConverterFileData>(),
                new List<Quaneno.MIDIConverter.Core.TelteNixInstrumentFile> { new Quaneno.MIDIConverter.Core.TelteNixInstrumentFile { Name = "voice", FilePath = wav, BasePitch = 60 } });
            var conversion = new Quaneno.MIDIConverter.Core.TELTENIXConvertToneEventData(new[] { song }, config);

            conversion.Convert();

            Assert.Single(conversion.EventStates.OfType<Quaneno.MIDIConverter.TELTENIX.VoiceMelodyEventData>());
        }
    }
}
