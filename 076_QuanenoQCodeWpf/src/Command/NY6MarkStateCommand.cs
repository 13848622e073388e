/*
 * NY6 mark-state commands have no wave tab, so the enum starts at MelodyMark = 0 to keep matching
 * the three editors' order. The melody database is taken from the project setting when it loads
 * with a supported format; otherwise it comes from the melody database path reported by the SPI0
 * project information. Only a note-on subclass is provided, while the base default opens on the
 * melody tab.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.MarkState;
using Quaneno.QCode.Wpf.ViewModel.MarkState;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command {
    internal class NY6MarkStateCommand : MarkStateCommand {
        protected enum MarkType {
            MelodyMark,
            NoteOn,
            ActionMark,
        }

        protected MarkType CurrentType {
            get;
            set;
        }

        protected override MarkStateViewModel CreateViewModel() {
            return new MarkStateViewModel(
                CreateMelodyMark(CreateMelodyDataBase()),
                CreateNoteOn(),
                CreateActionMark()
                ) {
                SelectedTabIndex = (int)CurrentType,
                ReservePaths = new List<string>() { "PowerOn" },
                Pathes = this.CurrentProject.Pathes,
                Background1s = this.CurrentProject.Background1s,
                Background2s = this.CurrentProject.Background2s,
            };
        }

        /// <summary>
        /// Returns the first supported database, trying the project setting first and then the SPI0
        /// project information. It returns null if neither gives one.
        /// </summary>
        private MelodyDatabase CreateMelodyDataBase() {
            if (!string.IsNullOrWhiteSpace(this.CurrentProject.MelodyDatabase)) {
                try {
                    NY6MelodyDatabase melody = new NY6MelodyDatabase(this.CurrentProject.MelodyDatabase);
                    if (melody.IsSupportFormat)
                        return melody;
                }
                catch {
                }
            }
            //Try to get information from SPI.
            if (!string.IsNullOrWhiteSpace(this.CurrentProject.Memory.SPI0.FilePath)) {
                var projInfo = Quaneno.QCode.Wpf.Service.FileService.GetSpiProjectInformation(this.CurrentProject.Memory.SPI0.FilePath);
                // The SPI fallback is used only if the lookup succeeded and named a database file.
                if (projInfo != null && projInfo.Success && !string.IsNullOrWhiteSpace(projInfo.MelodyDatabaseFilePath)) {
                    NY6MelodyDatabase melody = new NY6MelodyDatabase(projInfo.MelodyDatabaseFilePath);
                    if (melody.IsSupportFormat)
                        return melody;
                }
            }
            return null;
        }
    }

    internal class NY6NoteOnCommand : NY6MarkStateCommand {
        public NY6NoteOnCommand() {
            this.CurrentType = MarkType.NoteOn;
        }
    }
}
