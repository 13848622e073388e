/*
 * Builds a WPF editing context menu from the command entries held by a view model, adding menu
 * items in a fixed grouped order. The constructor walks several groups of command types and keeps
 * only those that have an entry in viewModel.Commands. It adds a Separator between groups.
 * GenerateMenuItem binds each item's header, command, gesture text, visibility, tooltip and
 * enabled state one-way to the matching ContextMenuItem entry. It builds the QAction and QColor
 * submenus by calling itself for their child types.
 */
using Quaneno.Quick_IO.Core;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quaneno.Quick_IO.Gui
{
    class EditQioContextMenu : ContextMenu
    {
        protected ViewModel ViewModel { get; }
        /// <summary>
        /// Serves as the Source of the CommandParameter and Icon bindings, so those converters
        /// receive this control rather than the command entry.
        /// </summary>
        protected UserControl UserControl { get; }

        /// <summary>
        /// UserControl is assigned before any GenerateMenuItem call because every item's
        /// CommandParameter and Icon bindings read it when they are created.
        /// </summary>
        public EditQioContextMenu(ViewModel viewModel, UserControl userControl)
        {
            UserControl = userControl;
            ViewModel = viewModel;
            //zoomin,zoomout
            foreach (MenuItemType type in new[] { MenuItemType.ZoomIn, MenuItemType.ZoomToSelectionStart, MenuItemType.ZoomToSelect, MenuItemType.ZoomToSelectionEnd, MenuItemType.ZoomOut,  MenuItemType.ZoomToOriginal }.Where(type => viewModel.Commands.ContainsKey(type)))
            {
                Items.Add(GenerateMenuItem(type, viewModel));
            }
            // A separator is added even when the group above produced no items, so an empty group
            // leaves two separators next to each other.
            Items.Add(new Separator());
            //cut,copy,paste
            foreach (MenuItemType type in new[] { MenuItemType.Cut, MenuItemType.Copy, MenuItemType.Paste, MenuItemType.RepeatedlyPaste }.Where(type => viewModel.Commands.ContainsKey(type)))
            {
                Items.Add(GenerateMenuItem(type, viewModel));
            }
            Items.Add(new Separator());
            //invert,reverse,shift
            foreach (MenuItemType type in new[] { MenuItemType.Invert, MenuItemType.Reverse, MenuItemType.Offset, MenuItemType.Shift }.Where(type => viewModel.Commands.ContainsKey(type)))
            {
                Items.Add(GenerateMenuItem(type, viewModel));
            }
            Items.Add(new Separator());
            //QioSelect
            foreach (MenuItemType type in new[] { MenuItemType.QIOSelect }.Where(type => viewModel.Commands.ContainsKey(type)))
            {
                Items.Add(GenerateMenuItem(type, viewModel));
            }
            Items.Add(new Separator());
            //LevelHigh,LevelLow,LevelControl,Ascend,Descend,Flashing
            foreach (MenuItemType type in new[] { MenuItemType.LevelHigh, MenuItemType.LevelLow, MenuItemType.LevelControl, MenuItemType.Ascend, MenuItemType.Descend, MenuItemType.Flashing }.Where(type => viewModel.Commands.ContainsKey(type)))
            {
                Items.Add(GenerateMenuItem(type, viewModel));
            }
            Items.Add(new Separator());
            foreach (MenuItemType type in new[] {MenuItemType.NonLinear, }.Where(type => viewModel.Commands.ContainsKey(type)))
            {
                Items.Add(GenerateMenuItem(type, viewModel));
            }
            Items.Add(new Separator());
            //QAction ,QColor,PowerMeter,Animator
            foreach (MenuItemType type in new[] { MenuItemType.QAction, MenuItemType.QColor, MenuItemType.PowerMeter, MenuItemType.Animator }.Where(type => viewModel.Commands.ContainsKey(type)))
            {
                // These calls pass false, so the QAction, QColor, PowerMeter and Animator items
                // themselves get no ToolTip binding. The submenu children built inside
                // GenerateMenuItem use the default and do get one.
                Items.Add(GenerateMenuItem(type, viewModel, false));
            }
            Items.Add(new Separator());
            //ConvertCueToQio
            foreach (MenuItemType type in new[] { MenuItemType.ConvertCueToQio, }.Where(type => viewModel.Commands.ContainsKey(type)))
            {
                Items.Add(GenerateMenuItem(type, viewModel, false));
            }
            Items.Add(new Separator());
            //ViewProperty,EditProperty
            foreach (MenuItemType type in new[] { MenuItemType.ViewProperty, MenuItemType.EditProperty }.Where(type => viewModel.Commands.ContainsKey(type)))
            {
                Items.Add(GenerateMenuItem(type, viewModel, false));
            }
        }

        /// <summary>
        /// Creates one MenuItem for type by reading viewModel.Commands[type]. Every caller filters
        /// with ContainsKey first, so the lookup always finds an entry.
        /// </summary>
        MenuItem GenerateMenuItem(MenuItemType type, ViewModel viewModel, bool isShowToolTip = true)
        {
            MenuItem menuItem = new MenuItem();

            menuItem.SetBinding(MenuItem.HeaderProperty, new Binding() { Path = new System.Windows.PropertyPath(nameof(ContextMenuItem.Title)), Source = viewModel.Commands[type], Mode = BindingMode.OneWay });
            menuItem.SetBinding(MenuItem.CommandProperty, new Binding() { Path = new System.Windows.PropertyPath(nameof(ContextMenuItem.Command)), Source = viewModel.Commands[type], Mode = BindingMode.OneWay });
            // The parameter passed to the command is the UserControl run through
            // UserControlToWindowConverter, not the command entry, so commands receive whatever
            // that converter returns.
            menuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding() { Source = UserControl, Converter = new UserControlToWindowConverter(), Mode = BindingMode.OneWay });
            menuItem.SetBinding(MenuItem.InputGestureTextProperty, new Binding() { Path = new System.Windows.PropertyPath(nameof(ContextMenuItem.InputGestureText)), Source = viewModel.Commands[type], Mode = BindingMode.OneWay });
            menuItem.SetBinding(MenuItem.VisibilityProperty, new Binding() { Path = new System.Windows.PropertyPath(nameof(ContextMenuItem.Visibility)), Source = viewModel.Commands[type], Mode = BindingMode.OneWay });

            if (isShowToolTip)
            {
                menuItem.SetBinding(MenuItem.ToolTipProperty, new Binding() { Path = new System.Windows.PropertyPath(nameof(ContextMenuItem.ToolTip)), Source = viewModel.Commands[type], Mode = BindingMode.OneWay });
            }

            // The icon is derived from the UserControl, with the menu type as the converter
            // parameter. This lets StringToIconConverter pick the image per type without the
            // command entry.
            menuItem.SetBinding(MenuItem.IconProperty, new Binding() { Source = UserControl, Converter = new StringToIconConverter(), ConverterParameter = type, Mode = BindingMode.OneWay });

            switch (type)
            {
                case MenuItemType.QAction:
                    // Each child comes from a recursive call with the default tooltip flag.
                    // Children missing from Commands are skipped, so the submenu can end up
                    // shorter or empty.
                    foreach (MenuItemType localType in new[] { MenuItemType.QActionPower, MenuItemType.QActionLevel, MenuItemType.QActionEnvelope, MenuItemType.QActionBeatDetection }.Where(loaclYype => viewModel.Commands.ContainsKey(loaclYype)))
                    {
                        menuItem.Items.Add(GenerateMenuItem(localType, viewModel));
                    }
                    // The parent is set enabled instead of bound to its entry's Enabled, so it
                    // stays enabled whatever that entry reports.
                    menuItem.SetValue(MenuItem.IsEnabledProperty, true);
                    break;
                case MenuItemType.QColor:
                    foreach (MenuItemType localType in new[] { MenuItemType.QColorTakeTurn, MenuItemType.QColorOnRoute, MenuItemType.QColorPowerGauge }.Where(loaclYype => viewModel.Commands.ContainsKey(loaclYype)))
                    {
                        menuItem.Items.Add(GenerateMenuItem(localType, viewModel));
                    }
                    // The separator is added even if none of the three colour children matched, in
                    // which case the submenu opens with a separator.
                    menuItem.Items.Add(new Separator());
                    foreach (MenuItemType localType in new[] { MenuItemType.AtRandom }.Where(loaclYype => viewModel.Commands.ContainsKey(loaclYype)))
                    {
                        menuItem.Items.Add(GenerateMenuItem(localType, viewModel));
                    }
                    menuItem.SetValue(MenuItem.IsEnabledProperty, true);
                    break;
                default:
                    // Every other type, including each nested child, follows its own entry's
                    // Enabled value.
                    menuItem.SetBinding(MenuItem.IsEnabledProperty, new Binding() { Path = new System.Windows.PropertyPath(nameof(ContextMenuItem.Enabled)), Source = viewModel.Commands[type], Mode = BindingMode.OneWay });
                    break;
            }
            return menuItem;
        }
    }
}
