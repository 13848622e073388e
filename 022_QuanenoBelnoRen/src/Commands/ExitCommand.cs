/*
 * Closes the main window when executed, with no checks first.
 */
using Quaneno.BelnoRen.Gui;
using System.Windows;

namespace Quaneno.BelnoRen.Commands
{
	internal class ExitCommand : ICommands
	{
		public override void Execute(object parameter) { FormSingleton.MainForm.Close(); }
	}
}
