/*
 * Builds the view model for the NY9T mark-state editor from action marks alone, with no melody
 * database or note-on data. The editor opens on the first tab, with PowerOn as the reserved path.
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
    class NY9TMarkStateCommand : MarkStateCommand
    {

        protected override Wpf.ViewModel.MarkState.MarkStateViewModel CreateViewModel()
        {
            var viewModel = new Wpf.ViewModel.MarkState.MarkStateViewModel(CreateActionMark());
            // Fixed at 0 because action marks are the only content, and there is no CurrentType
            // here.
            viewModel.SelectedTabIndex = 0;
            viewModel.ReservePaths = new List<string>() { "PowerOn" };
            viewModel.Pathes = CurrentProject.Pathes;
            viewModel.Background1s = CurrentProject.Background1s;
            viewModel.Background2s = CurrentProject.Background2s;
            return viewModel;
        }
    }
}
