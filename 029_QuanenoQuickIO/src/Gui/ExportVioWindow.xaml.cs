/*
 * Code-behind for an export window whose constructor only loads the XAML-defined layout.
 */
using System.Windows;
using Quaneno.Gui;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Gui
{
	/// <summary>
	/// ExportVioWindow.xaml 的交互逻辑
	/// </summary>
	public partial class ExportVioWindow : BaseWindow
	{
		public ExportVioWindow()
		{
			InitializeComponent();
		}
	}
}
