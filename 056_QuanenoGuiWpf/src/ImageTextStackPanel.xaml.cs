/*
 * Shows an image and a text label side by side and exposes their look as dependency properties on
 * the panel itself. The constructor builds the children in code, and each child property is bound
 * back to a panel property through a FindAncestor lookup, so setting Text on the panel, for
 * example, changes the label's content. The image's scaling mode is first chosen from the screen
 * DPI and is replaced whenever BitmapScalingMode is set.
 */
namespace Quaneno.Gui.Wpf
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;


    public class ImageTextStackPanel : StackPanel
    {
        public ImageTextStackPanel()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Turns the panel's FontSize into a usable label size: null, unset, non-double and zero
        /// values fall back to TextBlock's default font size.
        /// </summary>
        private class FontSizeConverter : IValueConverter
        {
            private static object DefaultValue => TextBlock.FontSizeProperty.DefaultMetadata.DefaultValue;


            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value == null || value == DependencyProperty.UnsetValue || value.GetType() != typeof(double))
                    return DefaultValue;

                var FontSize = (double) value;
                // FontSize is registered without a default, so an unset panel yields 0.0 and gets
                // the TextBlock default here, while a size such as 14 is returned as is.
                return Math.Abs(FontSize) > double.Epsilon ? FontSize : DefaultValue;
            }

            /// <summary>
            /// Passes label-side sizes back to the panel unchanged for the TwoWay binding.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value;
            }
        }

        /// <summary>
        /// Created in InitializeComponent and written by BitmapScalingMode's setter and change
        /// callback.
        /// </summary>
        private System.Windows.Controls.Image _image;


        /// <summary>
        /// Adds the children in order, an empty Grid, the Image, then the Label, in one horizontal
        /// row. At 96 DPI on both axes the image uses NearestNeighbor so unscaled bitmaps stay
        /// sharp; any other DPI gets HighQuality for resized bitmaps. Each binding finds this panel
        /// as the nearest ImageTextStackPanel ancestor; FontFamily shows TextBlock's default when
        /// the panel's value is null, and Label.Target points at the panel.
        /// </summary>
        private void InitializeComponent()
        {
            var graphicsObj = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            var DpiX        = (int) graphicsObj.DpiX;
            var DpiY        = (int) graphicsObj.DpiY;


            Orientation = Orientation.Horizontal;


            var grid = new Grid();
            Children.Add(grid);


            _image = new System.Windows.Controls.Image();

            if (DpiX == 96 && DpiY == 96)
            {
                RenderOptions.SetBitmapScalingMode(_image, BitmapScalingMode.NearestNeighbor);
            }
            else
            {
                RenderOptions.SetBitmapScalingMode(_image, BitmapScalingMode.HighQuality);
            }

            _image.UseLayoutRounding = true;
            _image.SetBinding(FrameworkElement.StyleProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(ImageStyle)),
                    Mode = BindingMode.TwoWay,
                });

            _image.SetBinding(System.Windows.Controls.Image.SourceProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(Source)),
                    Mode = BindingMode.TwoWay,
                });


            _image.SetBinding(FrameworkElement.WidthProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(ImageWidth)),
                    Mode = BindingMode.TwoWay,
                });

            _image.SetBinding(FrameworkElement.HeightProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(ImageHeight)),
                    Mode = BindingMode.TwoWay,
                });


            _image.SetBinding(System.Windows.Controls.Image.StretchProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(Stretch)),
                    Mode = BindingMode.TwoWay
                });


            Children.Add(_image);

            var label = new Label
            {
                VerticalAlignment = VerticalAlignment.Center,
                Style = DefaultStyle
            };


            label.SetBinding(Control.FontSizeProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(FontSize)),
                    Mode = BindingMode.TwoWay,
                    Converter = new FontSizeConverter()
                });


            label.SetBinding(Control.ForegroundProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(Foreground)),
                    Mode = BindingMode.TwoWay
                });

            label.SetBinding(Control.FontWeightProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(FontWeight)),
                    Mode = BindingMode.TwoWay
                });

            label.SetBinding(Control.PaddingProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(Padding)),
                    Mode = BindingMode.TwoWay
                });


            label.SetBinding(Control.FontFamilyProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(FontFamily)),
                    Mode = BindingMode.TwoWay,
                    TargetNullValue = TextBlock.FontFamilyProperty.DefaultMetadata.DefaultValue
                });

            label.SetBinding(ContentControl.ContentProperty,
                new Binding
                {
                    RelativeSource = new RelativeSource()
                    {
                        AncestorType = typeof(ImageTextStackPanel)
                    },
                    Path = new PropertyPath(nameof(Text)),
                    Mode = BindingMode.TwoWay
                });


            label.SetValue(Label.TargetProperty, this);

            Children.Add(label);
        }


        /// <summary>
        /// Defaults to NearestNeighbor, but the constructor's DPI choice writes to the image
        /// directly, so on a screen that is not 96 DPI this property and the image differ until it
        /// is set.
        /// </summary>
        public static DependencyProperty BitmapScalingModeProperty =
            DependencyProperty.Register(nameof(BitmapScalingMode), typeof(BitmapScalingMode), typeof(ImageTextStackPanel),
                new PropertyMetadata(BitmapScalingMode.NearestNeighbor, BitmapScalingModeChang));


        public BitmapScalingMode BitmapScalingMode
        {
            get => (BitmapScalingMode) GetValue(BitmapScalingModeProperty);
            set
            {
                SetValue(BitmapScalingModeProperty, value);
                // Applied directly as well, because setting a value equal to the current one
                // raises no change callback; setting NearestNeighbor on a high-DPI screen still
                // reaches the image.
                RenderOptions.SetBitmapScalingMode(_image, value);
            }
        }


        /// <summary>
        /// Handles changes made through SetValue by styles, bindings or XAML, which bypass the CLR
        /// setter.
        /// </summary>
        private static void BitmapScalingModeChang(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == BitmapScalingModeProperty)
            {
                RenderOptions.SetBitmapScalingMode(((ImageTextStackPanel) d)._image, (BitmapScalingMode) e.NewValue);
            }
        }


        /// <summary>
        /// Builds a new Style on each read that halves opacity while the element is disabled; the
        /// label gets its own copy, and ImageStyle's default is the single copy made at
        /// registration, shared by every panel.
        /// </summary>
        private static Style DefaultStyle
        {
            get
            {
                var style = new Style();
                var trigger = new Trigger
                {
                    Property = IsEnabledProperty,
                    Value = false
                };

                trigger.Setters.Add(new Setter(OpacityProperty, 0.5));
                style.Triggers.Add(trigger);

                return style;
            }
        }

        public static DependencyProperty ImageStyleProperty =
            DependencyProperty.Register(nameof(ImageStyle), typeof(Style), typeof(ImageTextStackPanel), new PropertyMetadata(DefaultStyle));


        public Style ImageStyle
        {
            get => (Style) GetValue(ImageStyleProperty);
            set => SetValue(ImageStyleProperty, value);
        }


        public static DependencyProperty StretchProperty =
            DependencyProperty.Register(nameof(Stretch), typeof(Stretch), typeof(ImageTextStackPanel), new PropertyMetadata(Stretch.None));


        public Stretch Stretch
        {
            get => (Stretch) GetValue(StretchProperty);
            set => SetValue(StretchProperty, value);
        }


        /// <summary>
        /// NaN leaves the image's height automatic, sized by its source.
        /// </summary>
        public static DependencyProperty ImageHeightProperty =
            DependencyProperty.Register(nameof(ImageHeight), typeof(double), typeof(ImageTextStackPanel), new PropertyMetadata(double.NaN));


        public double ImageHeight
        {
            get => (double) GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }


        public static DependencyProperty ImageWidthProperty =
            DependencyProperty.Register(nameof(ImageWidth), typeof(double), typeof(ImageTextStackPanel), new PropertyMetadata(double.NaN));


        public double ImageWidth
        {
            get => (double) GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }


        public static DependencyProperty FontFamilyProperty =
            DependencyProperty.Register(nameof(FontFamily), typeof(FontFamily), typeof(ImageTextStackPanel));


        public FontFamily FontFamily
        {
            get => (FontFamily) GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }


        public static DependencyProperty PaddingProperty = DependencyProperty.Register(nameof(Padding), typeof(Thickness), typeof(ImageTextStackPanel));


        public Thickness Padding
        {
            get => (Thickness) GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }


        public static DependencyProperty
            FontWeightProperty = DependencyProperty.Register(nameof(FontWeight), typeof(FontWeight), typeof(ImageTextStackPanel),
                new PropertyMetadata(FontWeights.Bold));


        public FontWeight FontWeight
        {
            get => (FontWeight) GetValue(FontWeightProperty);
            set => SetValue(FontWeightProperty, value);
        }


        public static DependencyProperty ForegroundProperty =
            DependencyProperty.Register(nameof(Foreground), typeof(Brush), typeof(ImageTextStackPanel), new PropertyMetadata(Brushes.Black));


        public Brush Foreground
        {
            get => (Brush) GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }


        public static DependencyProperty FontSizeProperty =
            DependencyProperty.Register(nameof(FontSize), typeof(double), typeof(ImageTextStackPanel));


        public double FontSize
        {
            get => (double) GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }


        public static DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(String), typeof(ImageTextStackPanel));

        public String Text
        {
            get => (String) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }


        public static DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(ImageSource), typeof(ImageTextStackPanel));


        public ImageSource Source
        {
            get => (ImageSource) GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
    }
}
