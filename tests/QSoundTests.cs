/*
 * Tests for the Q-Sound services, each run on its own 16 kHz tone-and-silence wave in a fresh temp
 * folder. ProjectService.Open makes the opened file the CurrentItem, and Save and the wave
 * component later act on that same shared item, so each test opens first. Splitting copies
 * TrimFactory's marks into the file's CuePoints before SplitFactory.Split turns them into
 * sections. The remaining tests cover the undo manager, the console return line, WaveStorage's
 * pixel layout, the NY3CB play-rate pick and language-file loading.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;
using Quaneno.QSound.Core;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Component.WaveComponent;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;
using Quaneno.Tools.QSound;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Q-Sound (027): open a wave, split it at its quiet runs, save it as NYW and open that again,
    /// through the services the main form's commands call (ProjectService, TrimFactory,
    /// SplitFactory), and the "/e" export line the start prints for the calling tool.
    /// </summary>
    public class QSoundTests
    {
        /// <summary>
        /// Every sample count below is derived from this rate, e.g. 0.4 s is 6400 samples.
        /// </summary>
        private const int Rate = 16000;

        /// <summary>0.4 s tone, 0.4 s silence, 0.4 s tone, 0.2 s silence: 16-bit mono PCM.</summary>
        private static string MakeWave(string name = "voice.wav")
        {
            var dir = Path.Combine(Path.GetTempPath(), "qsound-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Counts: 6400 tone, 6400 zeros, 6400 tone, 3200 zeros, 22400 in all, so the second
            // tone starts at sample 12800.
            var samples = Tone(0.4, 440).Concat(new short[Rate * 4 / 10]).Concat(Tone(0.4, 880)).Concat(new short[Rate * 2 / 10]).ToArray();
            var path = Path.Combine(dir, name);
            // A GUID folder per call keeps each test's wave and its derived .nyw file apart.
            TestWave.Write(path, Rate, samples);
            return path;
        }

        /// <summary>
        /// The sample count is truncated to int, and 12000 keeps the sine well inside the 16-bit
        /// range.
        /// </summary>
        private static short[] Tone(double seconds, double hz) =>
            Enumerable.Range(0, (int)(seconds * Rate)).Select(i => (short)(12000 * Math.Sin(2 * Math.PI * hz * i / Rate))).ToArray();

        /// <summary>The Splitter > Split command: marks from TrimFactory, then sections from SplitFactory.</summary>
        private static void Split(QSoundFile file, TrimConfigure configure)
        {
            // ToArray collects the marks in full before the file's own list is cleared and
            // refilled.
            var cues = TrimFactory.Trim(file.Samples, file.Format, configure, 0).ToArray();
            file.CuePoints.Clear();
            file.CuePoints.AddRange(cues);
            // Split reads the marks now held in the file's CuePoints, so they must be in place
            // before this call.
            SplitFactory.Split(file, configure);
        }

        [Fact]
        public void OpenWaveReadsSamplesAndFormat()
        {
            var path = MakeWave();
            var file = ProjectService.Open(path);

            Assert.Same(file, ProjectService.CurrentItem);
            // 22400 is the sum traced in MakeWave, showing the reader neither dropped nor added
            // samples.
            Assert.Equal(22400, file.Samples.Count);
            Assert.Equal(Rate, file.Format.SampleRate);
            Assert.Equal(16, file.Format.BitsPerSample);
            Assert.Equal(path, file.FilePath);
            Assert.False(file.IsFileChange);
        }

        [Fact]
        public void SplitCutsVoiceAndMuteSectionsAtTheQuietRuns()
        {
            var file = ProjectService.Open(MakeWave());
            Split(file, new TrimConfigure());

            Assert.Equal(new[] { SectionType.Voice, SectionType.Mute, SectionType.Voice, SectionType.Mute },
                file.Sections.Select(s => s.SectionType).ToArray());
            Assert.Equal(new[] { "voice_Sub1", "voice_Sub2" },
                file.Sections.Where(s => s.SectionType == SectionType.Voice).Select(s => s.SectionName).ToArray());
            // One segment index per section, 0 to 3.
            Assert.Equal(Enumerable.Range(0, 4), file.Segment);
            // The second tone starts 0.8 s in; its section starts at the mark closing the quiet run.
            Assert.InRange(file.Sections[2].SampleOffset, Rate * 8 / 10 - 400, Rate * 8 / 10);
        }

        [Fact]
        public void SplitWithRunsShorterThanMiniLengthKeepsOneVoiceSection()
        {
            var file = ProjectService.Open(MakeWave());
            // With MiniLength at 500 neither quiet run qualifies, so no marks are made and the
            // whole 22400-sample wave stays one Voice section.
            Split(file, new TrimConfigure { MiniLength = 500 });

            Assert.Empty(file.CuePoints);
            Assert.Single(file.Sections);
            Assert.Equal(SectionType.Voice, file.Sections[0].SectionType);
            Assert.Equal(file.Samples.Count, file.Sections[0].Length);
        }

        [Fact]
        public void SplitFindsAQuietRunOfMoreThanTwoMillionSamples()
        {
            // 2.2 million samples times 1000 passed int's range, so the run counted as too short.
            var file = ProjectService.Open(MakeWave());
            // The zeros go in at sample 6400, right after the first tone, so the first quiet run
            // becomes 2206400 samples long.
            file.Samples.InsertRange(Rate * 4 / 10, new short[2200000]);
            Split(file, new TrimConfigure());

            Assert.Equal(new[] { SectionType.Voice, SectionType.Mute, SectionType.Voice, SectionType.Mute },
                file.Sections.Select(s => s.SectionType).ToArray());
        }

        [Fact]
        public void SplitTakesAFullScaleNegativeSample()
        {
            // -32768 has no positive short: Math.Abs on the short threw.
            var file = ProjectService.Open(MakeWave());
            // Sample 0 of the first tone is sin(0), so this puts the extreme value into an
            // otherwise voiced stretch.
            file.Samples[0] = short.MinValue;
            Split(file, new TrimConfigure());

            Assert.Equal(new[] { SectionType.Voice, SectionType.Mute, SectionType.Voice, SectionType.Mute },
                file.Sections.Select(s => s.SectionType).ToArray());
        }

        [Fact]
        public void SaveAsNywOpensAgainWithMarksAndSections()
        {
            var file = ProjectService.Open(MakeWave());
            Split(file, new TrimConfigure());
            // Samples and marks are copied now so they can be compared with what is read back from
            // the saved file.
            var samples = file.Samples.ToArray();
            // Positions are sorted on both sides so the check does not depend on the order the NYW
            // reader returns marks in.
            var marks = file.CuePoints.Select(c => c.Position).OrderBy(p => p).ToArray();
            var nyw = Path.ChangeExtension(file.FilePath, ".nyw");

            // Save takes only a path and writes ProjectService.CurrentItem, which the Open above
            // set to this file.
            ProjectService.Save(nyw);
            Assert.False(file.IsFileChange);

            var back = ProjectService.Open(nyw);
            Assert.Equal(Quaneno.Core.FileType.Nyw, back.FileType);
            Assert.Equal(samples, back.Samples);
            Assert.Equal(marks, back.CuePoints.Select(c => c.Position).OrderBy(p => p).ToArray());
            Assert.Equal(file.Sections.Select(s => s.SectionType), back.Sections.Select(s => s.SectionType));
        }

        [Fact]
        public void RedoneMarkMoveMarksTheFileChanged()
        {
            XDisplay.Ensure();
            var file = ProjectService.Open(MakeWave());
            Quaneno.QSound.FormSingleton.Initialize();
            Quaneno.QSound.FormSingleton.WaveComponent.OpenFile(file);
            // The cue starts at 8000 and is then moved to 9000 by hand; the command gets the old
            // position 8000 so it can record the move as one undoable step.
            var cue = new Quaneno.Audio.Wave.WaveCue.WaveCuePoint(8000, 8000);
            file.CuePoints.Add(cue);
            cue.Position = cue.SampleOffset = 9000;
            new Quaneno.QSound.Command.MenuCommandMoveMark(cue, 8000).Run();

            // Undo returns the mark to 8000 and clears the change flag; Redo must put 9000 back
            // and set the flag again.
            file.UndoManager.Undo();
            Assert.False(file.IsFileChange);
            file.UndoManager.Redo();

            Assert.Equal(9000, cue.SampleOffset);
            Assert.True(file.IsFileChange);
        }

        [Fact]
        public void AlgorithmChoiceIsKeptByTheSoundConfigure()
        {
            // The Algorithm Type box selects by the value the configure reads back.
            foreach (var algorithm in ImproveSoundService.Algorithms.Keys)
            {
                // Each key is assigned and read back, so the configure must keep the value exactly
                // as given.
                ImproveSoundService.CurrentItem.Algorithm = algorithm;
                Assert.True(ImproveSoundService.Algorithms.ContainsKey(ImproveSoundService.CurrentItem.Algorithm));
                Assert.Equal(algorithm, ImproveSoundService.CurrentItem.Algorithm);
            }
        }

        [Fact]
        public void ExportLineGivesTheFileBackToTheCaller()
        {
            // "Q-Sound.exe <file> /e" prints this line when its window closes; the calling tool parses it.
            var path = Path.Combine(Path.GetTempPath(), "Ton \"1\" 聲音.wav");
            var line = new QSoundConsoleReturnFile(path).GetConsoleText();
            QSoundConsoleReturnFile received = null;
            // The parser hands the file back through the handler's ReturnFile, which is stored in
            // received here.
            var parser = new QSoundConsoleParser(new Handler(f => received = f));

            Assert.True(parser.Parse(line));
            Assert.Equal(path, received.FileName);
        }

        [Fact]
        public void WavePanelLaysOutAWaveThatEndsShortOfItsRightEdge()
        {
            // 500 samples on 1000 pixels: at scale 1/2 the last sample lands on pixel 998, and the
            // layout ran past the samples.
            var storage = new WaveStorage { Bound = new Rectangle(0, 0, 1000, 200) };
            // 500 samples across a 1000-pixel bound with no cue points; every index 0 to 499 must
            // be laid out once.
            storage.Load(Tone(500.0 / Rate, 440).ToList(), new NAudio.Wave.WaveFormat(Rate, 16, 1), new List<Quaneno.Audio.Wave.WaveCue.WaveCuePoint>());

            Assert.Equal(Enumerable.Range(0, 500), storage.SampleList.Select(s => s.Index));
        }

        [Fact]
        public void EditKeepsTheWaveLaidOutAtTheScrolledPosition()
        {
            var storage = new WaveStorage { Bound = new Rectangle(0, 0, 1000, 200) };
            storage.Load(Tone(100000.0 / Rate, 440).ToList(), new NAudio.Wave.WaveFormat(Rate, 16, 1), new List<Quaneno.Audio.Wave.WaveCue.WaveCuePoint>());
            // After a zoom in, Move(500) scrolls far enough that the first shown sample is past
            // index 0.
            storage.ZoomIn(0);
            storage.Move(500);
            var shown = storage.SampleList.Select(s => s.Index).ToArray();
            Assert.True(shown[0] > 0);

            // ModifyData must keep StartPixel at 500 and lay out the same sample indices as before
            // it ran.
            storage.ModifyData();

            Assert.Equal(500, storage.StartPixel);
            Assert.Equal(shown, storage.SampleList.Select(s => s.Index));
        }

        [Fact]
        public void NY3CBDemoTakesTheNearestPlayRate()
        {
            // 16100 Hz lies between 17100 and 15000, nearer 17100; the pick fell through to 3800.
            Assert.Equal(17100, PlayRate.Of(16100));
            // 16000 is 1000 from 15000 and 1100 from 17100, so this pick goes the other way.
            Assert.Equal(15000, PlayRate.Of(16000));
        }

        [Fact]
        public void MessagesLoadFromALanguageFileWithAComment()
        {
            // The XML comment node sits before the message element and must be skipped while M0001
            // is still read.
            var messages = new MessageCollection(new Dictionary<string, string>
            {
                { "en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings><!-- file messages --><M0001 Text=\"Saved.\" /></LangSettings>" },
            });

            Assert.Equal("Saved.", messages.Messages["M0001"].Text);
        }

        /// <summary>
        /// The derived class only gives the test a way to call GetSampleRate.
        /// </summary>
        private sealed class PlayRate : NY3CB_PrjFileGenerator
        {
            public static int Of(int sampleRate) => GetSampleRate(sampleRate);
        }

        /// <summary>
        /// Adapts a delegate to the console message handler so the test can capture the returned
        /// file.
        /// </summary>
        private sealed class Handler : IQSoundConsoleMessageHandler
        {
            private readonly Action<QSoundConsoleReturnFile> _action;
            public Handler(Action<QSoundConsoleReturnFile> action) { _action = action; }
            public void ReturnFile(QSoundConsoleReturnFile file) => _action(file);
        }
    }
}
