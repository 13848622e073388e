/*
 * Focuses the tab items under a given UI element whose Source binding carries this command's menu
 * item type as its converter parameter. Execute gets the tab items from
 * DependencyFactory.GetChildOfTypes, keeps the matching ones, then focuses each and updates the
 * layout.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.SpiEncoder.Command
{
    /// <seealso cref="Quaneno.SpiEncoder.Command.ICommands" />
    internal class TabItemFocusCommand : ICommands
    {
        #region Fields

        /// <summary>
        /// Compared with each tab's Source binding converter parameter to choose which tabs get
        /// focus.
        /// </summary>
        private readonly MenuItemType _type;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TabItemFocusCommand"/> class.
        /// </summary>
        /// <param name="type">The <see cref="MenuItemType" />.</param>
        public TabItemFocusCommand(MenuItemType type)
        {
            _type = type;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Executes the Command.
        /// </summary>
        /// <param name="parameter">The <see cref="object"/> parameter.</param>
        public override void Execute(object parameter)
        {
            // A null parameter gets past the cast and is caught by the next check. A parameter
            // that is not a UIElement throws InvalidCastException.
            UIElement uiElement = (UIElement) parameter;
            if (uiElement == null)
                return;

            foreach (SpecialTabItem specialTabItem in DependencyFactory.GetChildOfTypes<SpecialTabItem>(uiElement)
                .Select(tabItem => new
                {
                    tabItem,
                    binding = BindingOperations.GetBinding(tabItem, SpecialTabItem.SourceProperty)
                })
                .Where(a => a.binding != null && (MenuItemType) a.binding.ConverterParameter == _type)
                .Select(a => a.tabItem))
            {
                specialTabItem.Focus();
                // Runs once for each matched tab, right after that tab is focused.
                uiElement.UpdateLayout();
            }
        }
        #endregion Methods
    }
}
