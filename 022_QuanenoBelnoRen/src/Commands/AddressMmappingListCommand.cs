using System.Text;
using System.Windows;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Gui;

namespace Quaneno.BelnoRen.Commands
{
	/// <summary>
	/// Lists where each source address lies in the converted program; a source word that became
	/// several words starts at the address shown.
	/// </summary>
	internal class AddressMmappingListCommand : ICommands
	{
		public override void Execute(object parameter)
		{
            var viewModel = FormSingleton.MainForm.DataContext as ViewModel;
            var instructions = viewModel?.CodeConverterProject.BinFile?.OriginalInstructions;
            if (instructions == null || instructions.QuanenoInstructionCount == 0) return;

            var list = new StringBuilder();
            var address = 0;
            for (var index = 0; index < instructions.Count; index++)
            {
                list.AppendLine($"0x{index:X4} -> 0x{address:X4}");
                address += instructions[index].QuanenoInstructions.Count;
            }
            MessageBox.Show(FormSingleton.MainForm, list.ToString(), MenuItemType.AddressMmappingList.GetLanguage());
        }
	}
}
