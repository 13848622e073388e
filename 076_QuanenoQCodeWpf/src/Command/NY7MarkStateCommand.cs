/*
 * Builds the view model for the NY7 mark-state editor from melody marks, note-on and action marks,
 * and opens it on the tab that CurrentType names. Melody marks come from the project's melody
 * database. The database is read here, and is passed on only when it parses and is in a supported
 * format; otherwise null goes in its place. The shown NY7 ActionMark, MelodyMark and NoteOn
 * commands only set CurrentType in their constructors.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.View.MarkState;
using Quaneno.QCode.Wpf.View.SingleFile;
using Quaneno.QCode.Wpf.ViewModel.MarkState;
using Quaneno.QCode.Wpf.ViewModel.SingleFile;
using System.Collections.Generic;
using System.Windows;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// 標準狀態值編輯指令。
    /// </summary>
    class NY7MarkStateCommand : MarkStateCommand
    {
        /// <summary>
        /// Values 0, 1 and 2 are cast straight to SelectedTabIndex, so their order must match the
        /// view model's tab order.
        /// </summary>
        protected enum MarkType
        {
            MelodyMark,
            NoteOn,
            ActionMark

        }
        protected MarkType CurrentType { get; set; }

        protected override Wpf.ViewModel.MarkState.MarkStateViewModel CreateViewModel()
        {
            var viewModel = new Wpf.ViewModel.MarkState.MarkStateViewModel(CreateMelodyMark(CreateMelodyDataBase()), CreateNoteOn(), CreateActionMark());
            viewModel.SelectedTabIndex = (int)CurrentType;
            // PowerOn is the one reserved path name passed to the editor.
            viewModel.ReservePaths = new List<string>() { "PowerOn" };
            viewModel.Pathes = CurrentProject.Pathes;
            viewModel.Background1s = CurrentProject.Background1s;
            viewModel.Background2s = CurrentProject.Background2s;
            return viewModel;
        }

        MelodyDatabase CreateMelodyDataBase()
        {
            // No database chosen gives null.
            if (string.IsNullOrWhiteSpace(CurrentProject.MelodyDatabase)) return null;
            try
            {
                var db = new NY7MelodyDatabase(CurrentProject.MelodyDatabase);
                // An unsupported format, like a parse exception, also gives null, and no error is
                // shown.
                if (db.IsSupportFormat) return db;
            }
            catch { }
            return null;
        }
    }
}
