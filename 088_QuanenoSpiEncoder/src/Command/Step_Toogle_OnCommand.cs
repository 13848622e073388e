/*
 * Turns on the project's sentences by setting Enabled to true; the parameter is ignored and the
 * command is always enabled.
 */
using System.Windows;

using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    internal class Step_Toogle_OnCommand : Abstract_GuiCommand
    {
        public Step_Toogle_OnCommand(ViewModel viewModel) : base(viewModel) {}
        override public void Execute(object parameter) => ViewModel.Project.Sentences.Enabled = true     ;

        override public bool CanExecute(object parameter) => true;
    }
}
