/*
 * Lets the user pick an output path in a save dialog and hands it to ConverterCommand; the
 * parameter is never read.
 */
using System.IO;
using System.Windows.Forms;
using Quaneno.Core;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Gui;

namespace Quaneno.BelnoRen.Commands
{
	/// <summary>
	/// Asks where the converted output goes, then runs the conversion with that destination.
	/// </summary>
	internal class ConverterAsCommand : ICommands
	{
		public override void Execute(object parameter)
		{
            var viewModel = FormSingleton.MainForm.DataContext as ViewModel;
            var binFile = viewModel?.CodeConverterProject.BinFile;
            // Nothing is asked when there is no view model or no bin file loaded.
            if (binFile == null) return;

            var extension = Quaneno.Util.EnumEx.GetFileTypeExtension(FileType.nya);
            // The dialog opens in the bin file's folder and suggests the bin file's name with its
            // extension swapped, so "demo.bin" becomes "demo" plus the converted type's extension.
            var dialog = new SaveFileDialog
            {
                Title = LabelType.Savefile.GetLanguage(),
                Filter = $"{LabelType.Binfile.GetLanguage()} (*.{extension})|*.{extension}",
                InitialDirectory = Path.GetDirectoryName(binFile.FolderFileName),
                FileName = Path.ChangeExtension(Path.GetFileNameWithoutExtension(binFile.FileName), extension)
            };
            // Cancelling or closing the dialog leaves everything unchanged.
            if (dialog.ShowDialog() != DialogResult.OK) return;

            new ConverterCommand().Execute(dialog.FileName);
        }
	}
}
