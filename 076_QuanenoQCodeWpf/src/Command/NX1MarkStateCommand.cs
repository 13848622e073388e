/*
 * Mark-state commands for the NX1 chip, offering four tabs: wave, melody, note-on and action. The
 * wave and action ranges also count files bound to the project's SPI0 and SPI1 images when those
 * files exist. The melody database comes from the project setting or from the SPI0 binding. Each
 * small subclass only chooses which tab opens first.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Data;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.View.MarkState;
using Quaneno.QCode.Wpf.ViewModel.MarkState;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QCode.Wpf.Command {
    internal class NX1MarkStateCommand : MarkStateCommand {
        /// <summary>
        /// Values follow the tab order passed to MarkStateViewModel, so casting one gives the tab
        /// index.
        /// </summary>
        protected enum MarkType {
            WaveMark = 0,
            MelodyMark,
            NoteOn,
            ActionMark,
        }

        /// <summary>
        /// Opens on the melody tab unless a subclass sets another type.
        /// </summary>
        protected MarkType CurrentType {
            get;
            set;
        } = MarkType.MelodyMark;

        protected override MarkStateViewModel CreateViewModel() {
            return new MarkStateViewModel(CreateWaveMark(),
                CreateMelodyMark(CreateMelodyDataBase()),
                CreateNoteOn(),
                CreateActionMark()
                ) {
                // PowerOn is passed as a reserved path in the view model.
                SelectedTabIndex = (int)CurrentType,
                ReservePaths = new List<string>() { "PowerOn" },
                Pathes = this.CurrentProject.Pathes,
                Background1s = this.CurrentProject.Background1s,
                Background2s = this.CurrentProject.Background2s,
                Background3s = this.CurrentProject.Background3s,
            };
        }

        /// <summary>
        /// Takes the largest wave mark across the project's voice files and the voice files bound
        /// to SPI0 and SPI1, then caps the list at the chip's limit.
        /// </summary>
        protected override EditorViewModel CreateWaveMark() {
            int maxMark = GetMaxWaveMark(this.CurrentProject.VoiceFiles.Files);
            List<string> markList = new List<string>();

            //if this project has beed bind to any SPI.
            string spi0Path = this.CurrentProject.Memory.SPI0.FilePath;
            // An SPI path whose file does not exist is skipped, so an unbound image adds nothing.
            if (File.Exists(spi0Path)) {
                var files = FileService.GetVoiceFilePath(spi0Path);
                int newMax = GetMaxWaveMark(files);
                if (newMax > maxMark)
                    maxMark = newMax;
            }
            string spi1Path = this.CurrentProject.Memory.SPI1.FilePath;
            if (File.Exists(spi1Path)) {
                var files = FileService.GetVoiceFilePath(spi1Path);
                int newMax = GetMaxWaveMark(files);
                if (newMax > maxMark)
                    maxMark = newMax;
            }

            for (int i = 1; i <= maxMark && i <= this.CurrentProject.CurrentChip.MaximumWaveMark; i++) {
                markList.Add(string.Format("M{0}", i));
            }
            EditorViewModel editorVM = new EditorViewModel(markList) {
                Label = "Wave Mark",
                Label_Old = "WaveMark",
                PresetName = "WaveMark",
            };
            editorVM.Load(this.CurrentProject.WaveMarks);
            return editorVM;
        }

        /// <summary>
        /// Same SPI scan as CreateWaveMark, but for action files. No Label_Old is set, so
        /// SectionGenerate looks only for the "Action Mark" section.
        /// </summary>
        protected override EditorViewModel CreateActionMark() {
            int maxMark = ActionFile.GetActionFileMaxMark(this.CurrentProject.ActionFiles);
            List<string> actionList;
            string spi0Path = this.CurrentProject.Memory.SPI0.FilePath;
            if (File.Exists(spi0Path)) {
                var files = FileService.GetActionFilePath(spi0Path);
                int newMax = ActionFile.GetActionFileMaxMark(files);
                if (newMax > maxMark)
                    maxMark = newMax;
            }
            string spi1Path = this.CurrentProject.Memory.SPI1.FilePath;
            if (File.Exists(spi1Path)) {
                var files = FileService.GetActionFilePath(spi1Path);
                int newMax = ActionFile.GetActionFileMaxMark(files);
                if (newMax > maxMark)
                    maxMark = newMax;
            }

            actionList = new List<string>();
            for (int i = 1; i <= maxMark && i <= this.CurrentProject.CurrentChip.MaximumActionMark; i++) {
                actionList.Add("A" + i.ToString());
            }

            EditorViewModel editorVM = new EditorViewModel(actionList) {
                Label = "Action Mark",
                PresetName = "ActionMark_",
            };
            editorVM.Load(this.CurrentProject.ActionMarks);
            return editorVM;
        }

        /// <summary>
        /// Prefers the project's own MelodyDatabase setting over the one bound to SPI0, since it is
        /// assigned last. It returns null when the file is missing, when the constructor throws, or
        /// when the format is unsupported.
        /// </summary>
        private MelodyDatabase CreateMelodyDataBase() {
            string databasePath = string.Empty;
            string spi0Path = this.CurrentProject.Memory.SPI0.FilePath;
            if (!string.IsNullOrWhiteSpace(spi0Path)) {
                string bindDatabasePath = FileService.GetMelodyDatabasePath(spi0Path);
                if (!string.IsNullOrWhiteSpace(bindDatabasePath))
                    databasePath = bindDatabasePath;
            }
            if (!string.IsNullOrWhiteSpace(this.CurrentProject.MelodyDatabase))
                databasePath = this.CurrentProject.MelodyDatabase;

            if (File.Exists(databasePath)) {
                try {
                    NX1MelodyDatabase melody = new NX1MelodyDatabase(databasePath);
                    if (melody.IsSupportFormat)
                        return melody;
                }
                catch {
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps each path that the factory classifies as a wave file in a WaveFile, so the base
        /// overload can read its MaxMark. Paths of other types are skipped.
        /// </summary>
        private int GetMaxWaveMark(IList<string> files) {
            List<IQCodeFile> nextFiles = new List<IQCodeFile>();
            foreach (string file in files) {
                if (QCodeFileFactory.GetFileType(file) == FileType.WaveFile) {
                    nextFiles.Add(new WaveFile() {
                        Label = "V",
                        FileName = file,
                        FullPath = file,
                        EncodeOptions = new Dictionary<string, object>(),
                    });
                }
            }
            return base.GetMaxWaveMark(nextFiles);
        }
    }

    /// <summary>
    /// Opens the NX1 dialog on the melody tab.
    /// </summary>
    internal class NX1MelodyMarkCommand : NX1MarkStateCommand {
        public NX1MelodyMarkCommand() {
            CurrentType = MarkType.MelodyMark;
        }
    }

    internal class NX1NoteOnCommand : NX1MarkStateCommand {
        public NX1NoteOnCommand() {
            CurrentType = MarkType.NoteOn;
        }
    }

    internal class NX1ActionMarkCommand : NX1MarkStateCommand {
        public NX1ActionMarkCommand() {
            CurrentType = MarkType.ActionMark;
        }
    }

    internal class NX1WaveMarkCommand : NX1MarkStateCommand {
        public NX1WaveMarkCommand() {
            CurrentType = MarkType.WaveMark;
        }
    }
}
