using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Util;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// The colour editor of the colour picker: the colour as hue, saturation and luminosity (each
    /// 0 to 240, hue to 239) and as red, green and blue, with a swatch of it. Editing one form
    /// updates the other.
    /// </summary>
    internal class ColorPickerPanel : UserControl
    {
        internal HSLColor HSLColor { get; } = new HSLColor(160, 0, 240);

        internal RGBColor RGBColor { get; } = new RGBColor(255, 255, 255);

        private readonly Border _swatch = new Border { Width = 48, Height = 48, BorderBrush = Brushes.Black, BorderThickness = new Thickness(1), Margin = new Thickness(0, 0, 8, 0) };
        private bool _changing;

        internal ColorPickerPanel()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            for (var i = 0; i < 4; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Grid.SetRowSpan(_swatch, 3);
            grid.Children.Add(_swatch);
            AddField(grid, 0, 1, "Hue", HSLColor.Hue);
            AddField(grid, 1, 1, "Sat", HSLColor.Saturation);
            AddField(grid, 2, 1, "Lum", HSLColor.Luminosity);
            AddField(grid, 0, 3, "Red", RGBColor.Red);
            AddField(grid, 1, 3, "Green", RGBColor.Green);
            AddField(grid, 2, 3, "Blue", RGBColor.Blue);
            Content = grid;

            HSLColor.Hue.ValueChanged += (oldValue, newValue) => FromHsl();
            HSLColor.Saturation.ValueChanged += (oldValue, newValue) => FromHsl();
            HSLColor.Luminosity.ValueChanged += (oldValue, newValue) => FromHsl();
            RGBColor.Red.ValueChanged += (oldValue, newValue) => FromRgb();
            RGBColor.Green.ValueChanged += (oldValue, newValue) => FromRgb();
            RGBColor.Blue.ValueChanged += (oldValue, newValue) => FromRgb();
            ShowSwatch();
        }

        private static void AddField(Grid grid, int row, int column, string label, GuiOption<byte> option)
        {
            var text = new TextBlock { Text = label, Margin = new Thickness(4, 2, 4, 2), VerticalAlignment = VerticalAlignment.Center };
            var box = new TextBox { Width = 40, Margin = new Thickness(0, 2, 4, 2) };
            box.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = option, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
            Grid.SetRow(text, row);
            Grid.SetColumn(text, column);
            Grid.SetRow(box, row);
            Grid.SetColumn(box, column + 1);
            grid.Children.Add(text);
            grid.Children.Add(box);
        }

        private void FromHsl()
        {
            if (_changing)
                return;
            _changing = true;
            var color = GuiCalculateUtil.HSLToRGB(HSLColor.Hue.Value / 239.0, HSLColor.Saturation.Value / 240.0, HSLColor.Luminosity.Value / 240.0);
            RGBColor.Chnage(color.R, color.G, color.B);
            _changing = false;
            ShowSwatch();
        }

        private void FromRgb()
        {
            if (_changing)
                return;
            _changing = true;
            var color = GuiCalculateUtil.RGBToHSL(RGBColor.Red.Value, RGBColor.Green.Value, RGBColor.Blue.Value);
            HSLColor.Chnage(color.R, color.G, color.B);
            _changing = false;
            ShowSwatch();
        }

        private void ShowSwatch()
        {
            _swatch.Background = new SolidColorBrush(Color.FromRgb(RGBColor.Red.Value, RGBColor.Green.Value, RGBColor.Blue.Value));
        }
    }
}
