/*
 * Defines a WPF control whose Header string is stored as a dependency property, so it can be bound
 * and styled.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Assembly.UI.Gui.Controls
{
	class HeaderedSeparator : Control
	{
		public HeaderedSeparator()
		{
		}

		public string Header
		{
			get { return (string)GetValue(HeaderProperty); }
			set { SetValue(HeaderProperty, value); }
		}
		public static DependencyProperty HeaderProperty =
			DependencyProperty.Register("Header", typeof(string), typeof(HeaderedSeparator));
	}
}
