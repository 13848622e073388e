using System.Windows.Controls;

namespace Quaneno.VoiceEncoder.Gui
{
	/// <summary>
	/// The play list grid of the steps of the chosen sentence; its ItemsSource is that sentence.
	/// </summary>
	public class StepDataGrid : DataGrid
	{
	}
}
