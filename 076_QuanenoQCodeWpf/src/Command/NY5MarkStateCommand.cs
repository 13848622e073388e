/*
 * NY5 mark-state commands offer four tabs: wave, melody, note-on and action. The melody database
 * is read only from the project's MelodyDatabase setting. Each subclass sets CurrentType, and its
 * enum value is used as the selected tab index because the enum order matches the editor order.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.MarkState;
using Quaneno.QCode.Wpf.ViewModel.MarkState;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY5MarkStateCommand : MarkStateCommand {
        protected enum MarkType {
            WaveMark = 0,
            MelodyMark,
            NoteOn,
            ActionMark,
        }
        
        /// <summary>
        /// With no subclass setting it, this defaults to WaveMark, the enum's zero value.
        /// </summary>
        protected MarkType CurrentType
        {
            get;
            set;
        }

        protected override MarkStateViewModel CreateViewModel() {
            return new MarkStateViewModel(
                CreateWaveMark(),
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
        /// Any exception from the constructor yields null, which leaves the melody editor with no
        /// marks. No IsSupportFormat check is done here.
        /// </summary>
        private MelodyDatabase CreateMelodyDataBase() {
            if (!string.IsNullOrWhiteSpace(this.CurrentProject.MelodyDatabase)) {
                try {
                    return new NY5MelodyDatabase(this.CurrentProject.MelodyDatabase);
                } catch { }
            }
            return null;
        }
    }

    internal class NY5WaveMarkCommand : NY5MarkStateCommand {
        public NY5WaveMarkCommand() {
            this.CurrentType = MarkType.WaveMark;
        }
    }

    internal class NY5NoteOnCommand : NY5MarkStateCommand {
        public NY5NoteOnCommand() {
            this.CurrentType = MarkType.NoteOn;
        }
    }

    internal class NY5MelodyMarkCommand : NY5MarkStateCommand {
        public NY5MelodyMarkCommand() {
            this.CurrentType = MarkType.MelodyMark;
        }
    }

    internal class NY5ActionMarkCommand : NY5MarkStateCommand {
        public NY5ActionMarkCommand() {
            this.CurrentType = MarkType.ActionMark;
        }
    }
}
