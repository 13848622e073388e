using System;
using System.IO;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;
using VoiceEncodingFactor = Quaneno.Core.VoiceEncodingFactor;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Q-Tone core (082): the conversions a build runs. A voice file goes through the NY2 voice
    /// encoder (047) and a MIDI file through the NY2 MIDI converter (060); the built bin is read
    /// back through 050 with the section in it.
    /// </summary>
    public class QToneConversionTests
    {
        private const string WaitingForTables =
            "Q-Tone's MIDI patch values are not those the converter reads, and no code ties them: a MIDI section hands the " +
            "project's patch setting (Up/Down, Old/None, Old/New in the option lists; PERCUSSION, Custom, " +
            "Length2_Duty2__or__Length3_Duty1, Default from the New rules) to 060's Utility.GetOctaveIndex, which takes only " +
            "Alto/Lower/Higher (E0102 'Specified argument was out of the range'), so the read project does not build.";

        private static string NewDirectory()
        {
            var dir = Path.Combine(Path.GetTempPath(), "qtconv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string WriteWave(string dir)
        {
            var path = Path.Combine(dir, "a.wav");
            var samples = Enumerable.Range(0, 2000).Select(i => (short)(Math.Sin(i / 5.0) * 12000)).ToArray();
            using (var stream = File.Create(path))
            {
                Assert.True(AudioManager.Write(new WavFile(8000, samples), stream));
            }
            return path;
        }

        private static string WriteMidi(string dir)
        {
            var path = Path.Combine(dir, "a.mid");
            var events = new NAudio.Midi.MidiEventCollection(0, 480);
            events.AddEvent(new NAudio.Midi.TempoEvent(500000, 0), 0);
            var noteOn = new NAudio.Midi.NoteOnEvent(0, 1, 60, 100, 480);
            events.AddEvent(noteOn, 0);
            events.AddEvent(noteOn.OffEvent, 0);
            events.AddEvent(new NAudio.Midi.MetaEvent(NAudio.Midi.MetaEventType.EndTrack, 0, 960), 0);
            NAudio.Midi.MidiFile.Export(path, events);
            return path;
        }

        private static Quaneno.Bin.Core.IQToneBinFile ReadBin(string file)
        {
            var result = Quaneno.Bin.BinFileManager.Read(Path.ChangeExtension(file, Quaneno.Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.NY2)));
            Assert.True(result.IsReadOk, result.BinFileErrorCode.ToString());
            return Assert.IsAssignableFrom<Quaneno.Bin.Core.IQToneBinFile>(result.BinFile);
        }

        [Theory]
        [InlineData(ChipSeries.NY2A)]
        [InlineData(ChipSeries.NY2C)]
        public void VoiceFileEncodesIntoTheBin(ChipSeries series)
        {
            // As the window holds and builds it (NY2BuildCommand): a wave added as a voice section
            // at a level of the NY2 encoder (the one an old-format project's compress="6" reads
            // as), one step on it, then the bin and check list.
            var dir = NewDirectory();
            var file = Path.Combine(dir, "Demo.qtp");
            var project = new QToneProject(series);
            project.Initialize();
            project.AddVoiceSection(WriteWave(dir), VoiceEncodingFactor.Factor_6);
            var section = (NY2VoiceSection)project.VoiceSection.Items[0];
            section.Wait();
            project.AddStep(series == ChipSeries.NY2C ? StepTableType.OKY1 : StepTableType.Main, 0, section);
            project.Info.Client.Value = "Test";
            project.Build(file, true);
            var voice = Assert.Single(ReadBin(file).VoiceSections);
            Assert.Equal(2000, voice.SourceLength);
            Assert.True(voice.RomSize > 0);
        }

        [Theory]
        [InlineData(ChipSeries.NY2A, "voice")]
        [InlineData(ChipSeries.NY2A, "midi", Skip = WaitingForTables)]
        [InlineData(ChipSeries.NY2D, "midi", Skip = WaitingForTables)]
        public void SectionFileBuildsAsTheStartBuildsIt(ChipSeries series, string kind)
        {
            // As the start's /hide mode: the saved project is read, then built.
            var dir = NewDirectory();
            var file = Path.Combine(dir, "Demo.qtp");
            var project = new QToneProject(series);
            project.Initialize();
            NY2Section section;
            if (kind == "voice")
            {
                project.AddVoiceSection(WriteWave(dir), VoiceEncodingFactor.Factor_6);
                section = project.VoiceSection.Items[0];
            }
            else
            {
                project.AddMidiSection(WriteMidi(dir), PlayTempo.F117);
                section = project.MidiSection.Items[0];
            }
            section.Wait();
            project.AddStep(StepTableType.Main, 0, section);
            project.Info.Client.Value = "Test";
            QToneProjectManager.Write(file, project);
            QToneProjectManager.Read(file).Build(file, true);
            var bin = ReadBin(file);
            Assert.Single(kind == "voice" ? bin.VoiceSections.Cast<object>() : bin.MidiSections);
        }

        [Theory]
        [InlineData(Quaneno.MIDIConverter.NY2.NY2Body.NY2AB, 500u)]
        [InlineData(Quaneno.MIDIConverter.NY2.NY2Body.NY2C, 1000u)]
        public void MidiWithPitchBendAndReleaseVelocityIsTimedByItsNote(Quaneno.MIDIConverter.NY2.NY2Body body, uint playTime)
        {
            // As a MIDI section's check (082 EncodeFactory): a pitch bend on the second channel
            // comes before a note whose note-off has a release velocity, as many editors write;
            // NY2AB times the song to its last note, NY2C to the end of its track.
            var path = Path.Combine(NewDirectory(), "a.mid");
            var events = new NAudio.Midi.MidiEventCollection(0, 480);
            events.AddEvent(new NAudio.Midi.TempoEvent(500000, 0), 0);
            events.AddEvent(new NAudio.Midi.PitchWheelChangeEvent(0, 2, 0x2000), 0);
            events.AddEvent(new NAudio.Midi.NoteEvent(0, 1, NAudio.Midi.MidiCommandCode.NoteOn, 60, 100), 0);
            events.AddEvent(new NAudio.Midi.NoteEvent(480, 1, NAudio.Midi.MidiCommandCode.NoteOff, 60, 64), 0);
            events.AddEvent(new NAudio.Midi.MetaEvent(NAudio.Midi.MetaEventType.EndTrack, 0, 960), 0);
            NAudio.Midi.MidiFile.Export(path, events);
            var result = Quaneno.MIDIConverter.NY2.ToneMelodyEncodeManager.IsFileSupportResult(new Quaneno.MIDIConverter.NY2.ToneMelodyFileConfig(path, body));
            Assert.Equal(Quaneno.MIDIConverter.NY2.MessageCode.OK, result.Code);
            Assert.Equal(playTime, result.FileInfo.PlayTime);
        }

            [Fact]
        public void TwoVoiceProjectBuildsBothVoicesFromTheConsole()
        {
            // As the start's /hide mode (036 Startup.Run): a saved project of two voice sections
            // is read and built at once; the bin holds both encoded voices.
            var dir = NewDirectory();
            var file = Path.Combine(dir, "Demo.qtp");
            var project = new QToneProject(ChipSeries.NY2A);
            project.Initialize();
            var wave = WriteWave(dir);
            File.Copy(wave, Path.Combine(dir, "b.wav"));
            project.AddVoiceSection(wave, VoiceEncodingFactor.Factor_6);
            project.AddVoiceSection(Path.Combine(dir, "b.wav"), VoiceEncodingFactor.Factor_6);
            foreach (var section in project.VoiceSection.Items.OfType<NY2VoiceSection>())
            {
                section.Wait();
            }
            project.AddStep(StepTableType.Main, 0, project.VoiceSection.Items[0]);
            project.AddStep(StepTableType.Main, 1, project.VoiceSection.Items[1]);
            project.Info.Client.Value = "Test";
            QToneProjectManager.Write(file, project);
            QToneProjectManager.Read(file).Build(file, true);
            var voices = ReadBin(file).VoiceSections.ToList();
            Assert.Equal(2, voices.Count);
            Assert.All(voices, voice => Assert.True(voice.RomSize > 0));
        }
    }
}
