/*
 * Code-behind for a window derived from BaseWindow whose constructor only loads its XAML-defined
 * layout through InitializeComponent.
 */
using System.Windows;
using Quaneno.Gui;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Gui
{
	/// <summary>
	/// FlashingLightsAnalyzerWindow.xaml 的交互逻辑
	/// </summary>
	public partial class FlashingLightsAnalyzerWindow : BaseWindow
	{
		public FlashingLightsAnalyzerWindow()
		{
			this.InitializeComponent();
		}
	}
}
