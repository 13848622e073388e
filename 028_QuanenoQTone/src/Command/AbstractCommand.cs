/*
 * Base for menu commands, holding the view model, a grid and the menu entry type; VerifyValue and
 * VerifyValues reject null and DependencyProperty.UnsetValue, and SetEnabled stores a flag in the
 * view model's command for that type and returns it.
 */
using Quaneno.QTone.Core;
using Quaneno.QTone.Gui;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Command
{
	internal abstract class AbstractCommand : ICommands
	{
		protected DataGrid DataGrid { get; set; }
		protected ViewModel ViewModel { get; }
		protected MenuItemType MenuItemType { get; }

		protected AbstractCommand(ViewModel viewModel, MenuItemType menuItemType)
		{
			MenuItemType = menuItemType;
			ViewModel = viewModel;
		}

		/// <summary>
		/// Example: length 2 with [x, UnsetValue] gives false, as does a null array or one of
		/// another length.
		/// </summary>
		protected bool VerifyValues(object[] values, int length)
		{
			if (values == null || values.Length != length)
			{
				return false;
			}
			return values.All(t => t != DependencyProperty.UnsetValue);
		}

		protected internal bool VerifyValue(object value)
		{
			if (value == null)
			{
				return false;
			}
			return value != DependencyProperty.UnsetValue;
		}

		protected bool SetEnabled(bool enabled)
		{
			ViewModel.Commands[MenuItemType].IsEnabled = enabled;
			return enabled;
		}
	}
}
