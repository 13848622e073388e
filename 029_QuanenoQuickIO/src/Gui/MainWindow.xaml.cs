/*
 * Forwards drag-and-drop and double-click events raised by the window's XAML to ICommand objects
 * bound through dependency properties, so the handling logic lives outside the window. Each
 * handler wraps the window and the event args in a Tuple and asks CanExecute. Only when that
 * passes does it call Execute with a fresh Tuple. A null command makes the event a no-op.
 * ElementDragEnter decides the drag cursor before any drop handler runs.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quaneno.Quick_IO.Core;
using Quaneno.Gui;

namespace Quaneno.Quick_IO.Gui
{
	/// <summary>
	/// BatchConvertWindow.xaml 的交互逻辑
	/// </summary>
	public partial class BatchConvertWindow : BaseWindow
	{
		/// <summary>
		/// These are registered as dependency properties so XAML can bind commands from a view
		/// model; until a binding sets one, its value is null and the matching handler does
		/// nothing.
		/// </summary>
		public static readonly DependencyProperty SingleFileDropCommandProperty = DependencyProperty.Register("SingleFileDropCommand", typeof(ICommand), typeof(BatchConvertWindow));
		public static readonly DependencyProperty MultiFileDropCommandProperty = DependencyProperty.Register("MultiFileDropCommand", typeof(ICommand), typeof(BatchConvertWindow));
		public static readonly DependencyProperty ReplaceAudioFileMouseDoubleClickCommandProperty = DependencyProperty.Register("ReplaceAudioFileMouseDoubleClickCommand", typeof(ICommand), typeof(BatchConvertWindow));

		public ICommand SingleFileDropCommand { get { return (ICommand)this.GetValue(SingleFileDropCommandProperty); } set { this.SetValue(SingleFileDropCommandProperty, value); } }
		public ICommand MultiFileDropCommand { get { return (ICommand)this.GetValue(MultiFileDropCommandProperty); } set { this.SetValue(MultiFileDropCommandProperty, value); } }
		public ICommand ReplaceAudioFileMouseDoubleClickCommand { get { return (ICommand)this.GetValue(ReplaceAudioFileMouseDoubleClickCommandProperty); } set { this.SetValue(ReplaceAudioFileMouseDoubleClickCommandProperty, value); } }

		public BatchConvertWindow()
		{
			this.InitializeComponent();
		}

		private void SingleFileDrop(object sender, DragEventArgs e)
		{
			// CanExecute and Execute each receive a separately built Tuple, so a command cannot
			// rely on getting the same parameter instance in both calls.
			if (this.SingleFileDropCommand != null && this.SingleFileDropCommand.CanExecute(new Tuple<Window, DragEventArgs>(this, e)))
			{
				this.SingleFileDropCommand.Execute(new Tuple<Window, DragEventArgs>(this, e));
			}
		}
		private void MultiFileDrop(object sender, DragEventArgs e)
		{
			if (this.MultiFileDropCommand != null && this.MultiFileDropCommand.CanExecute(new Tuple<Window, DragEventArgs>(this, e)))
			{
				this.MultiFileDropCommand.Execute(new Tuple<Window, DragEventArgs>(this, e));
			}
		}
		private void ElementDragEnter(object sender, DragEventArgs e)
		{
			// Dragged data without the FileDrop format gets DragDropEffects.None, which shows the
			// no-drop cursor; only file drags show the copy cursor.
			e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		private void ReplaceAudioFile_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (this.ReplaceAudioFileMouseDoubleClickCommand != null && this.ReplaceAudioFileMouseDoubleClickCommand.CanExecute(new Tuple<Window, MouseButtonEventArgs>(this, e)))
			{
				this.ReplaceAudioFileMouseDoubleClickCommand.Execute(new Tuple<Window, MouseButtonEventArgs>(this, e));
			}
		}
	}
}
