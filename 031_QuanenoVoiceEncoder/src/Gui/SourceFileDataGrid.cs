using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.VoiceEncoder.Gui
{
	/// <summary>
	/// The play list grid of the voice sections a demo can use. Each selection change is handed to
	/// SelectionChangedCommand as the grid and its event arguments.
	/// </summary>
	public class SourceFileDataGrid : DataGrid
	{
		public static readonly DependencyProperty SelectionChangedCommandProperty =
			DependencyProperty.Register
			(
				"SelectionChangedCommand",
				typeof(ICommand),
				typeof(SourceFileDataGrid),
				new PropertyMetadata((ICommand)null)
			);

		public ICommand SelectionChangedCommand
		{
			get
			{
				return (ICommand)GetValue(SelectionChangedCommandProperty);
			}
			set
			{
				SetValue(SelectionChangedCommandProperty, value);
			}
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			SelectionChangedCommand?.Execute(new KeyValuePair<DataGrid, SelectionChangedEventArgs>(this, e));
		}
	}
}
