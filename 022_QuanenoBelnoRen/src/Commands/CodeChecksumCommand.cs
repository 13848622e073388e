using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Gui;

namespace Quaneno.BelnoRen.Commands
{
	/// <summary>
	/// Turns the code checksum of the converted image on or off.
	/// </summary>
	internal class CodeChecksumCommand : ICommands
	{
		public override void Execute(object parameter)
		{
            var viewModel = FormSingleton.MainForm.DataContext as ViewModel;
            if (viewModel == null) return;
            var codeChecksum = viewModel.CodeConverterProject.CodeChecksum;
            codeChecksum.Value = !codeChecksum.Value;
            viewModel.MenuItems[MenuItemType.CodeChecksum].IsChecked = codeChecksum.Value;
        }
	}
}
