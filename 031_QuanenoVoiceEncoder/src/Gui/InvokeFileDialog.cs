using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace Quaneno.VoiceEncoder.Gui
{
	/// <summary>
	/// A Windows Forms file dialog set up through its own properties and shown over a WPF window;
	/// the chosen files are read from InvokeDialog after Invoke returns OK.
	/// </summary>
	public abstract class InvokeFileDialog<T> where T : FileDialog
	{
		protected InvokeFileDialog(T dialog)
		{
			InvokeDialog = dialog;
		}

		/// <summary>
		/// The dialog itself, holding FileName and FileNames once it has been shown.
		/// </summary>
		public T InvokeDialog { get; }

		public string Filter
		{
			get => InvokeDialog.Filter;
			set => InvokeDialog.Filter = value;
		}

		public string DefaultExt
		{
			get => InvokeDialog.DefaultExt;
			set => InvokeDialog.DefaultExt = value;
		}

		public string InitialDirectory
		{
			get => InvokeDialog.InitialDirectory;
			set => InvokeDialog.InitialDirectory = value;
		}

		public bool RestoreDirectory
		{
			get => InvokeDialog.RestoreDirectory;
			set => InvokeDialog.RestoreDirectory = value;
		}

		public string FileName
		{
			get => InvokeDialog.FileName;
			set => InvokeDialog.FileName = value;
		}

		/// <summary>
		/// Shows the dialog modal to the owner; a null owner shows it without one.
		/// </summary>
		public DialogResult Invoke(IWin32Window owner)
		{
			return owner == null ? InvokeDialog.ShowDialog() : InvokeDialog.ShowDialog(owner);
		}
	}

	public class InvokeOpenFileDialog : InvokeFileDialog<OpenFileDialog>
	{
		public InvokeOpenFileDialog() : base(new OpenFileDialog())
		{
		}

		public bool Multiselect
		{
			get => InvokeDialog.Multiselect;
			set => InvokeDialog.Multiselect = value;
		}
	}

	public class InvokeSaveFileDialog : InvokeFileDialog<SaveFileDialog>
	{
		public InvokeSaveFileDialog() : base(new SaveFileDialog())
		{
		}
	}

	/// <summary>
	/// A WPF window as the owner of a Windows Forms dialog.
	/// </summary>
	public class Wpf32Window : IWin32Window
	{
		public Wpf32Window(Window window)
		{
			Handle = new WindowInteropHelper(window).Handle;
		}

		public IntPtr Handle { get; }
	}
}
