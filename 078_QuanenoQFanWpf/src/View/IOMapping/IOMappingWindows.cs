/*
 * Builds the pin mapping dialogs in code, without XAML. Every control binds by property name to
 * the window's data context. PinDialog supplies the shared layout: the LED count, an optional
 * detect row, one pin list per side, and the reorder buttons and text. It also wires OK to
 * OKCommand. The colour LED window builds its own grid of R, G and B pin choices and reuses only
 * the OK wiring and the pin combo style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Quaneno.QFan.Wpf.View.IOMapping
{
    /// <summary>
    /// Pins of one-colour LEDs (MonoLedViewModel).
    /// </summary>
    public class MonoLedWindow : DialogWindow
    {
        public MonoLedWindow()
        {
            Title = "LED I/O";
            // No detect row; each side lists one LED button per pin.
            Body.Content = PinDialog.Create(this, OK, null, PinDialog.Pins("Left", "LED"), PinDialog.Pins("Right", "LED"));
        }
    }

    /// <summary>
    /// Pins of colour LEDs, three a LED (MultiColorViewModel).
    /// </summary>
    public class MulticolorLedWindow : DialogWindow
    {
        public MulticolorLedWindow()
        {
            Title = "RGB LED I/O";
            var panel = new StackPanel();
            // Binds "Count" rather than LedCount, and the combo has no enable binding, unlike the
            // other dialogs.
            panel.Children.Add(WorkArea.Row("LED count", WorkArea.Combo("LedItems", "Count")));
            panel.Children.Add(WorkArea.Row("Detect", WorkArea.Combo("FreePins", "Detect")));
            // Rows can't be added or removed here, so the rows come only from the view model's
            // Items.
            var grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false };
            grid.SetBinding(ItemsControl.ItemsSourceProperty, "Items");
            grid.Columns.Add(new DataGridTextColumn { Header = "LED", Binding = new Binding("Index"), IsReadOnly = true });
            foreach (var pin in new[] { "RPin", "GPin", "BPin" })
            {
                // One combo column per colour; the header is the first letter of the property, so
                // "RPin" gives "R".
                grid.Columns.Add(new DataGridComboBoxColumn
                {
                    Header = pin.Substring(0, 1),
                    SelectedItemBinding = new Binding(pin) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                    ElementStyle = PinDialog.PinsStyle,
                    EditingElementStyle = PinDialog.PinsStyle,
                });
            }
            panel.Children.Add(grid);
            Body.Content = panel;
            // The layout is custom, so only the OK wiring is taken from PinDialog.
            PinDialog.BindOK(this, OK);
        }
    }

    /// <summary>
    /// Pins of addressable LED strings (LedStringViewModel).
    /// </summary>
    public class LedStringWindow : DialogWindow
    {
        public LedStringWindow()
        {
            Title = "LED String I/O";
            // Both sides show two LED buttons per pin, LED0 and LED1.
            Body.Content = PinDialog.Create(this, OK, WorkArea.Row("Detect", WorkArea.Combo("FreePins", "Detect")),
                PinDialog.Pins("Left", "LED0", "LED1"), PinDialog.Pins("Right", "LED0", "LED1"));
        }
    }

    /// <summary>
    /// Pins of addressable LED strings on NX1EF chips (LedStringViewModel_NX1EF).
    /// </summary>
    public class LedStringWindow_NX1EF : DialogWindow
    {
        public LedStringWindow_NX1EF()
        {
            Title = "LED String I/O";
            // Detect is a text field here, not a combo, and only the Right side is shown.
            Body.Content = PinDialog.Create(this, OK, WorkArea.Row("Detect", WorkArea.Text("Detect", true)),
                PinDialog.Pins("Right", "LED0", "LED1"));
        }
    }

    /// <summary>
    /// The parts the pin dialogs share: the LED count, the pins with the LED each drives (a click
    /// on a LED numbers it while reordering), the reorder buttons and OK through the view model.
    /// </summary>
    internal static class PinDialog
    {
        /// <summary>
        /// Stacks, top to bottom: the LED count, the detect row when one is given, the sides side
        /// by side, and the reorder row. It also wires OK.
        /// </summary>
        public static FrameworkElement Create(Window window, Button ok, FrameworkElement detect, params FrameworkElement[] sides)
        {
            var panel = new StackPanel();
            // The count combo is wrapped by WorkArea.Enabled with the LedCountEnable path.
            panel.Children.Add(WorkArea.Row("LED count", WorkArea.Enabled(WorkArea.Combo("LedItems", "LedCount"), "LedCountEnable")));
            if (detect != null)
            {
                panel.Children.Add(detect);
            }
            var pins = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var side in sides)
            {
                pins.Children.Add(side);
            }
            panel.Children.Add(pins);
            var order = WorkArea.Buttons(WorkArea.Command("Reorder", "ReorderCommand"), WorkArea.Command("Default Order", "DefaultOrderCommand"));
            var count = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            count.SetBinding(TextBlock.TextProperty, "ReorderText");
            // The reorder text sits in the same row, after the two buttons.
            order.Children.Add(count);
            panel.Children.Add(order);
            BindOK(window, ok);
            return panel;
        }

        public static void BindOK(Window window, Button ok)
        {
            // OKCommand receives the dialog window itself as its parameter.
            ok.SetBinding(ButtonBase.CommandProperty, "OKCommand");
            ok.CommandParameter = window;
        }

        /// <summary>
        /// The pins of one side: each pin's name and a button for each LED it drives.
        /// </summary>
        public static ItemsControl Pins(string side, params string[] leds)
        {
            // DataTemplate needs element factories, not live elements. Each item of the side's
            // collection gets its own row built from this tree.
            var row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var pin = new FrameworkElementFactory(typeof(TextBlock));
            // Inside the template, bindings resolve against each pin item: its Pin, then
            // LED0.Text, LED0.MouseDownCommand and so on.
            pin.SetBinding(TextBlock.TextProperty, new Binding("Pin"));
            pin.SetValue(FrameworkElement.WidthProperty, 50.0);
            row.AppendChild(pin);
            foreach (var led in leds)
            {
                var button = new FrameworkElementFactory(typeof(Button));
                button.SetBinding(ContentControl.ContentProperty, new Binding(led + ".Text"));
                button.SetBinding(ButtonBase.CommandProperty, new Binding(led + ".MouseDownCommand"));
                // For example, Pins("Left", "LED0", "LED1") gives each pin a 50-wide name followed
                // by two buttons of at least 50 wide.
                button.SetValue(FrameworkElement.MinWidthProperty, 50.0);
                row.AppendChild(button);
            }
            var list = new ItemsControl { ItemTemplate = new DataTemplate { VisualTree = row }, Margin = new Thickness(4) };
            // The side name is the binding path; for example, "Left" binds the view model's Left
            // collection.
            list.SetBinding(ItemsControl.ItemsSourceProperty, side);
            return list;
        }

        /// <summary>
        /// The colour pins' combo boxes list the pins of their row.
        /// </summary>
        public static Style PinsStyle { get; } = CreatePinsStyle();

        /// <summary>
        /// Built once and shared by every colour column. The "Pins" path resolves against each grid
        /// row's item.
        /// </summary>
        private static Style CreatePinsStyle()
        {
            var style = new Style(typeof(ComboBox));
            style.Setters.Add(new Setter(ItemsControl.ItemsSourceProperty, new Binding("Pins")));
            return style;
        }
    }
}
