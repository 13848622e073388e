/*
 * Gives keyboard focus to each SpecialTabItem under an element whose Source binding carries the
 * MenuItemType given at construction. Execute receives the root element as its parameter, walks
 * its SpecialTabItem children, and focuses every match found.
 */
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    internal class TabItemFocusCommand : ICommands
    {
        private readonly MenuItemType _type;
        public override void Execute(object parameter)
        {
            // check parameter
            var element = (UIElement)parameter;
            if (element == null)
                return;

            // focus that tabbed item
            foreach (var tabItem in DependencyFactory.GetChildOfTypes<SpecialTabItem>(element).Select(tabItem =>
                new
                {
                    tabItem,
                    binding = BindingOperations.GetBinding(tabItem, SpecialTabItem.SourceProperty)
		        }).Where(_ => _.binding != null && (MenuItemType)_.binding.ConverterParameter == _type).Select(_ => _.tabItem))
            {
                tabItem.Focus();
                // Layout is updated after each focus call, once per matching tab.
                element.UpdateLayout();
            }
        }

        // ctor
        public TabItemFocusCommand(MenuItemType type)
        {
            _type = type;
        }
    }
}
