/*
 * Focuses the tab item that belongs to one menu item type. The type is fixed at construction.
 * Execute searches the UIElement parameter for SpecialTabItem children whose Source binding
 * carries that type as its converter parameter.
 */
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command {
    internal class TabItemFocusCommand : ICommands {
        private readonly MenuItemType _type;

        public override void Execute(object parameter) {
            if (!(parameter is UIElement sp)) return;
            // Tab items without a Source binding are skipped. Every match gets focus in turn, and
            // the layout is updated after each one.
            foreach (var tabItem in DependencyFactory.GetChildOfTypes<SpecialTabItem>(sp)
                                                     .Select(tabItem => new { tabItem, binding = BindingOperations.GetBinding(tabItem, SpecialTabItem.SourceProperty) })
                                                     .Where(d => d.binding != null && (MenuItemType)d.binding.ConverterParameter == _type)
                                                     .Select(d => d.tabItem)) {
                tabItem.Focus();
                sp.UpdateLayout();
            }
        }

        public TabItemFocusCommand(MenuItemType type) {
            _type = type;
        }
    }
}
