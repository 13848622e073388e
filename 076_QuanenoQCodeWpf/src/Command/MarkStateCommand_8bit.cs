/*
 * Builds the tabbed mark state editor with wave, melody, note on, action and PWM pages, and opens
 * it on the page chosen by a subclass. Each small subclass only sets CurrentType in its
 * constructor, so one command class serves every tab. The melody page receives a database loaded
 * from the project's melody database path, or null when the path is blank or loading fails.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.MarkState;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    internal class MarkStateCommand_IxbeZo : MarkStateCommand
    {
        protected MarkType CurrentType { get; set; }

        protected override MarkStateViewModel CreateViewModel()
        {
            return new MarkStateViewModel(new EditorViewModel[] {
                CreateWaveMark(),
                CreateMelodyMark(CreateMelodyDataBase()),
                CreateNoteOn(),
                CreateActionMark(),
                CreatePWMMark()
            })
            {
                // The cast works only because MarkType lists its members in the same order as the
                // editors array above, so WaveMark is 0 and PWMMark is 4; reordering either one
                // changes which tab opens.
                SelectedTabIndex = (int)CurrentType,
                ReservePaths = new List<string>()
                {
                    "PowerOn"
                },
                Pathes = CurrentProject.Pathes,
                Background1s = CurrentProject.Background1s,
                Background2s = CurrentProject.Background2s
            };
        }

        private MelodyDatabase CreateMelodyDataBase()
        {
            if (!string.IsNullOrWhiteSpace(CurrentProject.MelodyDatabase))
            {
                // Any exception from loading is swallowed and the method falls through to return
                // null.
                try
                {
                    return new NY5MelodyDatabase(CurrentProject.MelodyDatabase);
                }
                catch { }
            }
            return null;
        }

        protected enum MarkType
        {
            WaveMark,
            MelodyMark,
            NoteOn,
            ActionMark,
            PWMMark
        }
    }

    class WaveMarkCommand_IxbeZo : MarkStateCommand_IxbeZo
    {
        public WaveMarkCommand_IxbeZo()
        {
            CurrentType = MarkType.WaveMark;
        }
    }

    class NoteOnCommand_IxbeZo : MarkStateCommand_IxbeZo
    {
        public NoteOnCommand_IxbeZo()
            : base()
        {
            CurrentType = MarkType.NoteOn;
        }
    }

    class MelodyMarkCommand_IxbeZo : MarkStateCommand_IxbeZo
    {
        public MelodyMarkCommand_IxbeZo()
        {
            CurrentType = MarkType.MelodyMark; ;
        }
    }

    class ActionMarkCommand_IxbeZo : MarkStateCommand_IxbeZo
    {
        public ActionMarkCommand_IxbeZo()
        {
            CurrentType = MarkType.ActionMark;
        }
    }

    class PWMMarkCommand_IxbeZo : MarkStateCommand_IxbeZo
    {
        public PWMMarkCommand_IxbeZo()
        {
            CurrentType = MarkType.PWMMark;
        }
    }
}
