/*
 * NY4 mark-state commands offer only the wave and action tabs. The two subclasses set TabIndex to
 * 0 or 1 to pick the tab that opens first, in the order the editors are passed. Only the
 * foreground and two background path lists are supplied.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.MarkState;
using Quaneno.QCode.Wpf.ViewModel.MarkState;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command {
    internal class NY4MarkStateCommand : MarkStateCommand {
        protected enum MarkType {
            WaveMark = 0,
            ActionMark,
        }
        protected int TabIndex { get; set; }
        protected override MarkStateViewModel CreateViewModel() {
            return new MarkStateViewModel(
                CreateWaveMark(),
                CreateActionMark()
                ) {
                SelectedTabIndex = TabIndex,
                ReservePaths = new List<string>() { "PowerOn" },
                Pathes = this.CurrentProject.Pathes,
                Background1s = this.CurrentProject.Background1s,
                Background2s = this.CurrentProject.Background2s,
            };
        }
    }

    internal class NY4WaveMarkCommand : NY4MarkStateCommand {
        public NY4WaveMarkCommand() {
            this.TabIndex = 0;
        }
    }

    internal class NY4ActionMarkCommand : NY4MarkStateCommand {
        public NY4ActionMarkCommand() {
            this.TabIndex = 1;
        }
    }
}
