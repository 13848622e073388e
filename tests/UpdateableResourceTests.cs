/*
 * Checks that an updateable-resource project file reads back as it was written, and that
 * cancelling a step row edit puts back its earlier state. Each test instance makes its own temp
 * folder in the constructor and deletes it in Dispose. The first test writes LED sync-play data
 * and a MIDI path, then reads the file and compares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.UpdateableResource.Data.Option.LedStrip;
using Quaneno.Bin.UpdateableResource.Data.Section;
using Quaneno.Bin.UpdateableResource.File.Project;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The updateable-resource project file (052) that the resource window saves and opens again.
    /// </summary>
    public class UpdateableResourceTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so every instance gets its own
        /// folder.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "udr-" + Guid.NewGuid().ToString("N"));

        public UpdateableResourceTests()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            // The recursive delete also removes the written project file.
            Directory.Delete(directory, true);
        }

        [Fact]
        public void ProjectSavedWithOneLedOptionAndMidiInAFolderOpensTheSame()
        {
            var projectPath = Path.Combine(directory, "song.udr");
            var midiPath = Path.Combine(directory, "midi", "tune.mid");
            // Only the MIDI path goes into the project; neither the file nor its "midi" folder is
            // created.
            var info = new ProjectFileInfo
            {
                FilePath = projectPath,
                LedSyncPlayOption = new SyncPlayOption { LedDataList = new List<int> { 3, 5 } },
                MidiSource = new List<MidiData> { new MidiData { FilePath = midiPath } },
            };
            // Any message from Write fails the test at once, even if Write then returns true.
            Assert.True(new ProjectFile().Write(m => Assert.Fail(m), info));

            var read = (ProjectFileInfo)new ProjectFile().Read(projectPath).FileInfo;

            Assert.Equal(new[] { 3, 5 }, read.LedSyncPlayOption.LedDataList);
            // This option was never set, so it must read back as null, not as an empty object.
            Assert.Null(read.LedSingleStringOption);
            Assert.Equal(midiPath, Assert.Single(read.MidiSource).FilePath);
        }
    }

    /// <summary>
    /// A step row of the resource window's sentence grid, edited and rolled back.
    /// </summary>
    public class UpdateableResourceStepTests
    {
        [Fact]
        public void CancelledSectionEditRestoresTheMuteTime()
        {
            var step = new Quaneno.Gui.UpdateableResource.Model.StepModel { SectionModel = new Quaneno.Gui.UpdateableResource.Model.MuteModel() };
            step.TimeOrNumber = 10;

            // The mute time of 10 is set before BeginEdit, so it is part of the state that
            // CancelEdit restores.
            step.BeginEdit();
            step.SectionModel = new Quaneno.Gui.UpdateableResource.Model.MarkModel();
            step.CancelEdit();

            Assert.IsType<Quaneno.Gui.UpdateableResource.Model.MuteModel>(step.SectionModel);
            Assert.Equal(10, step.TimeOrNumber);
        }
    }
}
