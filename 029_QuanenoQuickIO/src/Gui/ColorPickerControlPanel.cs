/*
 * Builds a color-choosing panel entirely in code. It has a fixed grid of 48 preset swatches, a
 * grid of editable custom swatches backed by EditColors, a check box for the GradualChange option,
 * and an embedded ColorPickerPanel with an add button. Clicking a swatch marks it by enabling it,
 * disables every other swatch, and copies its HSL and RGB values into the ColorPickerPanel. The
 * button's command writes the panel's current colors into the custom slot at _customColorIndex and
 * then advances that index, wrapping around at the end. Clicking a custom swatch whose key matches
 * an entry moves the index to that entry. Callers read the chosen color through HSLColor and
 * RGBColor, which forward to the embedded panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// The whole visual tree is created in the constructor and assigned to Content; the two mouse
    /// handlers and ButtonCommand then share _colorPickerPanel, EditColors and _customColorIndex.
    /// </summary>
    class ColorPickerControlPanel : UserControl
    {
        /// <summary>
        /// The default list holds 16 identical pairs of HSL (160, 0, 240) and RGB (255, 255, 255).
        /// The constructor lays the entries out two per column using integer division, so with an
        /// odd count the last entry gets no swatch.
        /// </summary>
        public static DependencyProperty EditColorsProperty = DependencyProperty.Register(
            "EditColors",
            typeof(ObservableCollection<KeyValuePair<HSLColor, RGBColor>>),
            typeof(ColorPickerControlPanel),
            new PropertyMetadata(new ObservableCollection<KeyValuePair<HSLColor, RGBColor>>
            {
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255))
            })
        );

        /// <summary>
        /// The check box binds two-way to the Value of this option object.
        /// </summary>
        public static DependencyProperty GradualChangeProperty = DependencyProperty.Register(
            "GradualChange",
            typeof(BaseOption<bool>),
            typeof(ColorPickerControlPanel),
            new PropertyMetadata(new BaseOption<bool>(false, true))
        );

        /// <summary>
        /// Each entry pairs an HSL Key with an RGB Value. ButtonCommand changes these objects in
        /// place instead of replacing entries in the collection.
        /// </summary>
        public ObservableCollection<KeyValuePair<HSLColor, RGBColor>> EditColors
        {
            get
            {
                return (ObservableCollection<KeyValuePair<HSLColor, RGBColor>>)GetValue(EditColorsProperty);
            }
            set
            {
                SetValue(EditColorsProperty, value);
            }
        }

        public BaseOption<bool> GradualChange
        {
            get
            {
                return (BaseOption<bool>)GetValue(GradualChangeProperty);
            }
            set
            {
                SetValue(GradualChangeProperty, value);
            }
        }

        /// <summary>
        /// Holds the working color. OnMouseDown writes a clicked swatch's color into it,
        /// ButtonCommand reads from it, and the HSLColor and RGBColor properties expose it.
        /// </summary>
        readonly ColorPickerPanel _colorPickerPanel;

        /// <summary>
        /// The custom slot that the next ButtonCommand.Execute writes to. It starts at 0, moves
        /// when a clicked swatch's key matches an EditColors entry, and advances with wrap-around
        /// after each write.
        /// </summary>
        int _customColorIndex = 0;

        /// <summary>
        /// Holds 48 preset pairs, drawn six per column in column-major order (index = column * 6 +
        /// row), so index 7 sits at column 1, row 1. Only the Key sets the swatch fill; the Value
        /// is copied into the picker on click.
        /// </summary>
        readonly ObservableCollection<KeyValuePair<HSLColor, RGBColor>> Colors = new ObservableCollection<KeyValuePair<HSLColor, RGBColor>>
            {
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(000, 240, 180), new RGBColor(255, 128, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(000, 240, 120), new RGBColor(255, 000, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(000, 080, 090), new RGBColor(128, 064, 064)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(000, 240, 060), new RGBColor(128, 000, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(000, 240, 030), new RGBColor(064, 000, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 000), new RGBColor(000, 000, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(040, 240, 180), new RGBColor(255, 255, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(040, 240, 120), new RGBColor(255, 255, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(013, 240, 150), new RGBColor(255, 128, 064)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(020, 240, 120), new RGBColor(255, 128, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(020, 240, 060), new RGBColor(128, 064, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(040, 240, 060), new RGBColor(128, 128, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(080, 240, 180), new RGBColor(128, 255, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(060, 240, 120), new RGBColor(128, 255, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(080, 240, 120), new RGBColor(000, 255, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(080, 240, 060), new RGBColor(000, 128, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(080, 240, 030), new RGBColor(000, 064, 000)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(040, 080, 090), new RGBColor(128, 128, 064)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(100, 240, 120), new RGBColor(000, 255, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(090, 240, 120), new RGBColor(000, 255, 064)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(120, 240, 060), new RGBColor(000, 128, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(100, 240, 060), new RGBColor(000, 128, 064)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(120, 240, 030), new RGBColor(000, 064, 064)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 120), new RGBColor(128, 128, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(120, 240, 180), new RGBColor(128, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(120, 240, 120), new RGBColor(000, 255, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(140, 240, 060), new RGBColor(000, 064, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 240, 120), new RGBColor(000, 000, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 240, 060), new RGBColor(000, 000, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(120, 080, 090), new RGBColor(064, 128, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(140, 240, 120), new RGBColor(000, 128, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(133, 240, 090), new RGBColor(000, 128, 192)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 240, 180), new RGBColor(128, 128, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 240, 075), new RGBColor(000, 000, 160)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 240, 030), new RGBColor(000, 000, 064)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 181), new RGBColor(192, 192, 192)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(220, 240, 180), new RGBColor(255, 129, 192)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 081, 151), new RGBColor(130, 129, 192)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(220, 240, 060), new RGBColor(128, 000, 064)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(200, 240, 060), new RGBColor(128, 000, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(200, 240, 030), new RGBColor(064, 000, 064)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(200, 240, 030), new RGBColor(064, 000, 064)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(200, 240, 180), new RGBColor(255, 128, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(200, 240, 120), new RGBColor(255, 000, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(220, 240, 120), new RGBColor(255, 000, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(180, 240, 120), new RGBColor(128, 000, 255)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(180, 240, 060), new RGBColor(064, 000, 128)),
                new KeyValuePair<HSLColor, RGBColor>(new HSLColor(160, 000, 240), new RGBColor(255, 255, 255))
            };

        public ColorPickerControlPanel()
        {
            // Must be assigned before the swatch loops below, which look up
            // ColorPickerBorder3DStyle in these resources.
            Resources = new ResourceDictionary
            {
                Source = new Uri("/Quaneno;component/029_quanenoquickio/src/gui/style/border3dstyle.xaml", UriKind.Relative),
            };
            // Three columns: swatches and check box on the left, a fixed 17-pixel gap, then the
            // picker and button on the right.
            var ColorPickerControlPanel_Grid = new Grid();
            ColorPickerControlPanel_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            ColorPickerControlPanel_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(17) });
            ColorPickerControlPanel_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            #region Base Colors
            var BaseColorsPanel_Grid = new Grid
            {
                Margin = new Thickness(5, 3, 0, 0),
            };
            BaseColorsPanel_Grid.SetValue(Grid.ColumnProperty, 0);
            // Row 0 holds the preset swatches, row 1 gets no child and acts as a 19-pixel gap, row
            // 2 holds the custom swatches, and the last row holds the check box.
            BaseColorsPanel_Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(135) });
            BaseColorsPanel_Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(19) });
            BaseColorsPanel_Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            BaseColorsPanel_Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            var BaseColorsPanel = new StackPanel { Orientation = Orientation.Vertical };
            BaseColorsPanel.SetValue(Grid.RowProperty, 0);
            var BaseColorsTitle_TextBlock = new TextBlock();
            // The title text comes from the XmlLanguageDataProvider resource through an XPath, so
            // it follows whatever language data that provider holds.
            BaseColorsTitle_TextBlock.SetBinding(TextBlock.TextProperty, new Binding { Source = Application.Current.Resources["XmlLanguageDataProvider"], XPath = "BaseColorsTitle" });
            BaseColorsTitle_TextBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            BaseColorsTitle_TextBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Top);
            BaseColorsTitle_TextBlock.SetValue(TextBlock.FontFamilyProperty, Settings.FontFamily);
            BaseColorsTitle_TextBlock.SetValue(TextBlock.FontSizeProperty, 12.0);
            BaseColorsPanel.Children.Add(BaseColorsTitle_TextBlock);
            var BaseColorsCanvas = new Canvas();
            // With 48 presets this draws 8 columns of 6 rows; a count that is not a multiple of 6
            // would leave the remainder undrawn.
            for (int ColumnIndex = 0; ColumnIndex < Colors.Count / 6; ColumnIndex++)
            {
                for (int RowIndex = 0; RowIndex < 6; RowIndex++)
                {
                    var BaseColors = new Border3D();
                    // The fill is computed once from the Key. Hue is divided by 239.0, and
                    // saturation and luminosity by 240.0, so (0, 240, 120) becomes 0, 1.0 and 0.5.
                    BaseColors.SetValue(BackgroundProperty, new SolidColorBrush(Util.GuiCalculateUtil.HSLToRGB(Colors[ColumnIndex * 6 + RowIndex].Key.Hue.Value / 239.0, Colors[ColumnIndex * 6 + RowIndex].Key.Saturation.Value / 240.0, Colors[ColumnIndex * 6 + RowIndex].Key.Luminosity.Value / 240.0)));
                    // Cells are 21 by 17 on a 26 by 21 pitch, leaving 5-pixel horizontal and
                    // 4-pixel vertical gaps; index 13 lands at column 2, row 1, so Left 52 and Top
                    // 21.
                    BaseColors.SetValue(Canvas.TopProperty, 21.0 * RowIndex);
                    BaseColors.SetValue(Canvas.LeftProperty, 26.0 * ColumnIndex);
                    BaseColors.SetValue(Border3D.BorderStyleProperty, System.Windows.Forms.BorderStyle.FixedSingle);
                    BaseColors.SetValue(WidthProperty, 21.0);
                    BaseColors.SetValue(HeightProperty, 17.0);
                    // A disabled swatch means unselected; OnMouseDown enables only the swatch
                    // under the click.
                    BaseColors.SetValue(IsEnabledProperty, false);
                    // The pair is stored on the swatch so OnMouseDown can read both color forms
                    // back from the clicked element.
                    BaseColors.SetValue(TagProperty, Colors[ColumnIndex * 6 + RowIndex]);
                    BaseColors.SetValue(StyleProperty, Resources["ColorPickerBorder3DStyle"]);
                    BaseColorsCanvas.Children.Add(BaseColors);
                }
            }
            BaseColorsPanel.Children.Add(BaseColorsCanvas);
            BaseColorsPanel_Grid.Children.Add(BaseColorsPanel);
            #endregion
            #region Custom Color
            var CustomColorsPanel = new StackPanel { Orientation = Orientation.Vertical };
            CustomColorsPanel.SetValue(Grid.RowProperty, 2);
            var CustomColorsTitle = new TextBlock();
            CustomColorsTitle.SetBinding(TextBlock.TextProperty, new Binding { Source = Application.Current.Resources["XmlLanguageDataProvider"], XPath = "CustomColorsTitle" });
            CustomColorsTitle.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            CustomColorsTitle.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Top);
            CustomColorsTitle.SetValue(TextBlock.FontFamilyProperty, Settings.FontFamily);
            CustomColorsTitle.SetValue(TextBlock.FontSizeProperty, 12.0);
            CustomColorsPanel.Children.Add(CustomColorsTitle);
            var CustomColorsCanvas = new Canvas();
            // The number of custom swatches is fixed here from the count at construction. With the
            // default 16 entries this gives 8 columns of 2 in column-major order, so index 5 sits
            // at column 2, row 1, which is Left 52 and Top 21.
            for (int ColumnIndex = 0; ColumnIndex < EditColors.Count / 2; ColumnIndex++)
            {
                for (int RowIndex = 0; RowIndex < 2; RowIndex++)
                {
                    var CustomColors = new Border3D();
                    // Unlike the presets, the fill is bound through this control's EditColors path
                    // to the Key's hue, saturation and luminosity values. That lets the swatch
                    // repaint when ButtonCommand changes those values; the converter turns the
                    // three values into the background.
                    CustomColors.SetBinding(BackgroundProperty, new MultiBinding
                    {
                        Mode = BindingMode.OneWay,
                        Converter = new GenerateSynthesizeColorPickerDisplayBorder(new RGBColor(0, 0, 0), new HSLColor(0, 0, 0)),
                        Bindings =
                            {
                                new Binding { Path = new PropertyPath(string.Format("EditColors[{0}].Key.Hue.Value", ColumnIndex * 2 + RowIndex)), Source= this, Mode = BindingMode.OneWay },
                                new Binding { Path = new PropertyPath(string.Format("EditColors[{0}].Key.Saturation.Value", ColumnIndex * 2 + RowIndex)), Source = this, Mode = BindingMode.OneWay },
                                new Binding { Path = new PropertyPath(string.Format("EditColors[{0}].Key.Luminosity.Value", ColumnIndex * 2 + RowIndex)), Source = this, Mode = BindingMode.OneWay },
                            },
                    });
                    CustomColors.SetValue(Canvas.TopProperty, 21.0 * RowIndex);
                    CustomColors.SetValue(Canvas.LeftProperty, 26.0 * ColumnIndex);
                    CustomColors.SetValue(Border3D.BorderStyleProperty, System.Windows.Forms.BorderStyle.FixedSingle);
                    CustomColors.SetValue(WidthProperty, 21.0);
                    CustomColors.SetValue(HeightProperty, 17.0);
                    CustomColors.SetValue(IsEnabledProperty, false);
                    // Tag is bound rather than set, so OnMouseDown reads whatever pair is
                    // currently at this index of EditColors.
                    CustomColors.SetBinding(TagProperty, new Binding { Mode = BindingMode.OneWay, Path = new PropertyPath(string.Format("EditColors[{0}]", ColumnIndex * 2 + RowIndex)), Source = this });
                    CustomColors.SetValue(StyleProperty, Resources["ColorPickerBorder3DStyle"]);
                    CustomColorsCanvas.Children.Add(CustomColors);
                }
            }
            CustomColorsPanel.Children.Add(CustomColorsCanvas);
            BaseColorsPanel_Grid.Children.Add(CustomColorsPanel);
            #endregion
            #region GradualChange
            var GradualChange_CheckBox = new CheckBox();
            GradualChange_CheckBox.SetValue(MarginProperty, new Thickness(0, 10, 0, 0));
            GradualChange_CheckBox.SetValue(Grid.RowProperty, 3);
            GradualChange_CheckBox.SetBinding(ContentProperty, new Binding { Source = Application.Current.Resources["XmlLanguageDataProvider"], XPath = "GradualChangeTitle" });
            GradualChange_CheckBox.SetValue(FontSizeProperty, 12.0);
            GradualChange_CheckBox.SetValue(FontFamilyProperty, Settings.FontFamily);
            GradualChange_CheckBox.SetValue(FontWeightProperty, FontWeights.Bold);
            // Source is captured once here, so the check box stays tied to the option object
            // present now; assigning a new GradualChange later does not rebind it.
            GradualChange_CheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding { Path = new PropertyPath("Value"), Source = GradualChange, Mode = BindingMode.TwoWay });
            BaseColorsPanel_Grid.Children.Add(GradualChange_CheckBox);
            #endregion

            ColorPickerControlPanel_Grid.Children.Add(BaseColorsPanel_Grid);

            #region Panel
            var AddCustomColorsPanel_Grid = new Grid();
            AddCustomColorsPanel_Grid.SetValue(Grid.ColumnProperty, 2);
            AddCustomColorsPanel_Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(250) });
            AddCustomColorsPanel_Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // Created here because the field is readonly; the button command and mouse handlers
            // below all take this same instance.
            _colorPickerPanel = new ColorPickerPanel();

            _colorPickerPanel.SetValue(Grid.RowProperty, 0);
            AddCustomColorsPanel_Grid.Children.Add(_colorPickerPanel);

            var AddCustomColorsButton = new Button();
            AddCustomColorsButton.SetValue(Grid.RowProperty, 1);
            // Unlike the titles, the button content goes through XmlElementToStringConverter.
            AddCustomColorsButton.SetBinding(ContentProperty, new Binding { Source = Application.Current.Resources["XmlLanguageDataProvider"], XPath = "AddCustomColorsHeader", Converter = new XmlElementToStringConverter()});
            // The command receives both this control and the picker, so Execute can write the
            // picker's color into EditColors and move _customColorIndex.
            AddCustomColorsButton.Command = new ButtonCommand(this, _colorPickerPanel);
            AddCustomColorsPanel_Grid.Children.Add(AddCustomColorsButton);

            ColorPickerControlPanel_Grid.Children.Add(AddCustomColorsPanel_Grid);
            #endregion

            // Both canvases pass both canvases to one handler, so a click on either grid can clear
            // the mark on a swatch in the other.
            CustomColorsCanvas.MouseDown += new MouseButtonEventHandler((sender, args) => OnMouseDown(_colorPickerPanel, BaseColorsCanvas, CustomColorsCanvas, args));
            BaseColorsCanvas.MouseDown += new MouseButtonEventHandler((sender, args) => OnMouseDown(_colorPickerPanel, BaseColorsCanvas, CustomColorsCanvas, args));

            Content = ColorPickerControlPanel_Grid;
        }

        /// <summary>
        /// Forwards the embedded picker's HSL color, which holds a clicked swatch's color or the
        /// user's edits.
        /// </summary>
        public HSLColor HSLColor
        {
            get
            {
                return _colorPickerPanel.HSLColor;
            }
        }

        /// <summary>
        /// Forwards the embedded picker's RGB color.
        /// </summary>
        public RGBColor RGBColor
        {
            get
            {
                return _colorPickerPanel.RGBColor;
            }
        }

        /// <summary>
        /// Finds the swatch under the pointer among all preset and custom swatches, marks only that
        /// one, loads its colors into the picker and, when the key matches a custom entry, moves
        /// the add target there.
        /// </summary>
        private void OnMouseDown(ColorPickerPanel colorPickerPanel, Canvas baseColorsCanvas, Canvas customColorsCanvas, MouseButtonEventArgs args)
        {
            var CanvasList = new List<Border3D>();
            CanvasList.AddRange(baseColorsCanvas.Children.OfType<Border3D>());
            CanvasList.AddRange(customColorsCanvas.Children.OfType<Border3D>());
            // Acts as a guard: unless some swatch contains the point (strictly past its left and
            // top edges, up to and including its right and bottom edges), nothing changes. A click
            // in a gap between swatches therefore keeps the current selection.
            if (CanvasList.Select((border) => new { border = border, position = args.GetPosition(border) }).Where((a) => a.position.X > 0 && a.position.Y > 0 && a.position.X <= a.border.ActualWidth && a.position.Y <= a.border.ActualHeight).Select((a) => a.border).Any())
            {
                foreach (Border3D Border in CanvasList)
                {
                    var Position = args.GetPosition(Border);
                    // Applies the same bounds after rounding to four decimal places; Width - X >=
                    // 0 is the same as X <= Width.
                    if (Math.Round(Position.X, 4, MidpointRounding.AwayFromZero) > 0 && Math.Round(Position.Y, 4, MidpointRounding.AwayFromZero) > 0 && Math.Round(Border.ActualWidth - Position.X, 4, MidpointRounding.AwayFromZero) >= 0 && Math.Round(Border.ActualHeight - Position.Y, 4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        Border.SetValue(IsEnabledProperty, true);
                        // This local shadows the Colors field; it is the pair stored in or bound
                        // to the clicked swatch's Tag.
                        var Colors = (KeyValuePair<HSLColor, RGBColor>)Border.GetValue(TagProperty);
                        // Changes the picker's existing color objects through Chnage instead of
                        // assigning new ones.
                        colorPickerPanel.HSLColor.Chnage(Colors.Key.Hue.Value, Colors.Key.Saturation.Value, Colors.Key.Luminosity.Value);
                        colorPickerPanel.RGBColor.Chnage(Colors.Value.Red.Value, Colors.Value.Green.Value, Colors.Value.Blue.Value);
                        // The loop does not stop at the first match, so when several entries are
                        // equal the last matching index wins. A key that no entry Equals leaves
                        // _customColorIndex unchanged.
                        for (int i = 0; i < EditColors.Count; i++)
                        {
                            if (EditColors[i].Key.Equals(Colors.Key))
                            {
                                _customColorIndex = i;
                            }
                        }
                    }
                    else
                    {
                        // Every swatch not under the point is disabled, which clears any earlier
                        // mark in either grid.
                        Border.SetValue(IsEnabledProperty, false);
                    }
                }
            }
        }

        /// <summary>
        /// Command for the add button. It copies the picker's current color into the custom slot at
        /// _customColorIndex and moves that slot on.
        /// </summary>
        internal class ButtonCommand : ICommands
        {
            protected ColorPickerControlPanel ColorPickerControlPanel { get; }
            protected ColorPickerPanel ColorPickerPanel { get; }

            internal ButtonCommand(ColorPickerControlPanel colorPickerControlPanel, ColorPickerPanel colorPickerPanel) => (ColorPickerControlPanel, ColorPickerPanel) = (colorPickerControlPanel, colorPickerPanel);

            public override void Execute(object parameter)
            {
                // Changes the Key and Value objects of the entry in place with Chnage. The entry
                // itself is not replaced, so the swatch's bindings on the hue, saturation and
                // luminosity paths carry the change to the display.
                ColorPickerControlPanel.EditColors[ColorPickerControlPanel._customColorIndex].Key.Chnage(ColorPickerPanel.HSLColor.Hue.Value, ColorPickerPanel.HSLColor.Saturation.Value, ColorPickerPanel.HSLColor.Luminosity.Value);
                ColorPickerControlPanel.EditColors[ColorPickerControlPanel._customColorIndex].Value.Chnage(ColorPickerPanel.RGBColor.Red.Value, ColorPickerPanel.RGBColor.Green.Value, ColorPickerPanel.RGBColor.Blue.Value);
                // Advances to the next slot and wraps: with 16 entries, writing slot 15 moves the
                // index to 16, which resets it to 0.
                ColorPickerControlPanel._customColorIndex++;
                if (ColorPickerControlPanel._customColorIndex >= ColorPickerControlPanel.EditColors.Count)
                {
                    ColorPickerControlPanel._customColorIndex = 0;
                }
            }

            /// <summary>
            /// Enabled only when the base command allows it and both of the picker's colors report
            /// Success.
            /// </summary>
            public override bool CanExecute(object parameter)
            {
                if (!base.CanExecute(parameter))
                {
                    return false;
                }
                return ColorPickerPanel.RGBColor.Success && ColorPickerPanel.HSLColor.Success;
            }
        }
    }
}
