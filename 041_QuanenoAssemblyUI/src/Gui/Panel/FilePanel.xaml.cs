/*
 * Panel that accepts files dropped from the shell and passes each path to the ProjectViewModel set
 * as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Assembly.UI.ViewModel;

namespace Quaneno.Assembly.UI.Gui.Panel
{
	/// <summary>
	/// FilePanel.xaml の相互作用ロジック
	/// </summary>
	public partial class FilePanel : UserControl
	{
		public FilePanel()
		{
			InitializeComponent();
		}

		protected override void OnDrop(DragEventArgs e)
		{
			base.OnDrop(e);

			// Drops that carry no file list are left unhandled.
			if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;
			foreach (string name in (string[])(e.Data.GetData(DataFormats.FileDrop)))
			{
				Context.AddFile(name);
			}
			e.Handled = true;
		}

		private ProjectViewModel Context => DataContext as ProjectViewModel;
	}
}
