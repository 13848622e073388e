/*
 * A Button whose template is built in code: a Grid holds an image with a text label on top of it.
 * Template triggers set ImageType to Focus, Press or Disable according to mouse-over, pressed and
 * enabled state. A multi-binding then passes ImageSource and ImageType to
 * ImageToBitmapImageConverter, which picks the picture for that state. The label shows Content in
 * Setting.FontFamily, is visible only when TextVisibility says so, and gets its font size from
 * ContentToFontSizeConverter, which shrinks the text until it fits ActualWidth.
 */
using Quaneno.BelnoRen.Core;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// QuanenoButton 圖片按鈕
    /// </summary>
    public class QuanenoButton : Button
    {
        #region 屬性

        /// <summary>
        /// Defaults to General, which is the state shown whenever none of the template triggers
        /// apply.
        /// </summary>
        public static readonly DependencyProperty ImageTypeProperty =
            DependencyProperty.Register("ImageType", typeof(ImageStateType), typeof(QuanenoButton),
            new PropertyMetadata(ImageStateType.General));
        /// <summary>
        /// The wrapper is internal, but the triggers set the value through ImageTypeProperty
        /// directly, so the wrapper is not needed for state changes.
        /// </summary>
        internal ImageStateType ImageType
        {
            get
            {
                return (ImageStateType)GetValue(ImageTypeProperty);
            }
            set
            {
                SetValue(ImageTypeProperty, value);
            }
        }

        /// <summary>
        /// The property is typed as Object, but the image converter only produces a picture when
        /// the value is an IDictionary keyed by ImageStateType; anything else shows no image.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(Object), typeof(QuanenoButton),
            new PropertyMetadata(null));
        public Object ImageSource
        {
            get
            {
                return GetValue(ImageSourceProperty);
            }
            set
            {
                SetValue(ImageSourceProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Collapsed, so the label stays hidden until a caller sets TextVisibility.
        /// </summary>
        public static readonly DependencyProperty TextVisibilityProperty =
            DependencyProperty.Register("TextVisibility", typeof(Visibility), typeof(QuanenoButton),
            new PropertyMetadata(Visibility.Collapsed));
        public Visibility TextVisibility
        {
            get
            {
                return (Visibility)GetValue(TextVisibilityProperty);
            }
            set
            {
                SetValue(TextVisibilityProperty, value);
            }
        }
        #endregion
        #region 建構子
        public QuanenoButton()
        {
            // ControlTemplate
            ControlTemplate controlTemplate = new ControlTemplate(typeof(Button));


            // Container
            FrameworkElementFactory frameworkElementFactory_grd = new FrameworkElementFactory(typeof(Grid));
            // Image
            FrameworkElementFactory frameworkElementFactory_img = new FrameworkElementFactory(typeof(Image));
            frameworkElementFactory_img.SetValue(Image.StretchProperty, Stretch.Fill);
            // The order of the inner bindings matters: the converter treats values[0] as the
            // dictionary and values[1] as the key.
            MultiBinding multiBinding_img_source = new MultiBinding()
            {
                Converter = new ImageToBitmapImageConverter(),
            };
            // With only AncestorType set, the binding searches upward from the template element
            // and finds this button as the nearest QuanenoButton.
            multiBinding_img_source.Bindings.Add(new Binding()
            {
                RelativeSource = new RelativeSource() { AncestorType = typeof(QuanenoButton) },
                Path = new PropertyPath("ImageSource"),
                Mode = BindingMode.OneWay,
            });
            multiBinding_img_source.Bindings.Add(new Binding()
            {
                RelativeSource = new RelativeSource() { AncestorType = typeof(QuanenoButton) },
                Path = new PropertyPath("ImageType"),
                Mode = BindingMode.OneWay,
            });
            frameworkElementFactory_img.SetBinding(Image.SourceProperty, multiBinding_img_source);
            // The image's enabled state follows the button, so a disabled button also disables its
            // image.
            frameworkElementFactory_img.SetBinding(Image.IsEnabledProperty, new Binding()
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                Path = new PropertyPath("IsEnabled"),
            });

            // Label
            FrameworkElementFactory frameworkElementFactory_lbl = new FrameworkElementFactory(typeof(Label));
            frameworkElementFactory_lbl.SetValue(Label.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            frameworkElementFactory_lbl.SetValue(Label.VerticalAlignmentProperty, VerticalAlignment.Center);
            // The same FontFamily is used when ContentToFontSizeConverter measures the text, so
            // the measured width matches what is drawn.
            frameworkElementFactory_lbl.SetValue(Label.FontFamilyProperty, Setting.FontFamily);
            frameworkElementFactory_lbl.SetValue(Label.MarginProperty, new Thickness(5));
            // The DPI is read once while the button is being constructed and fixed in the
            // converter, so text measurement does not follow later DPI changes.
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            // The converter expects Content first and ActualWidth second. Either one changing
            // re-runs the size fit.
            MultiBinding multiBinding_lbl_content2fontSize = new MultiBinding()
            {
                Converter = new ContentToFontSizeConverter(pixelsPerDip),
                Mode = BindingMode.OneWay,
            };
            multiBinding_lbl_content2fontSize.Bindings.Add(new Binding()
            {
                RelativeSource = new RelativeSource() { AncestorType = typeof(QuanenoButton) },
                Path = new PropertyPath("Content"),
                Mode = BindingMode.OneWay,
            });
            multiBinding_lbl_content2fontSize.Bindings.Add(new Binding()
            {
                RelativeSource = new RelativeSource() { AncestorType = typeof(QuanenoButton) },
                Path = new PropertyPath("ActualWidth"),
                Mode = BindingMode.OneWay,
            });
            frameworkElementFactory_lbl.SetBinding(Label.FontSizeProperty, multiBinding_lbl_content2fontSize);
            frameworkElementFactory_lbl.SetBinding(Label.VisibilityProperty, new Binding()
            {
                RelativeSource = new RelativeSource() { AncestorType = typeof(QuanenoButton) },
                Path = new PropertyPath("TextVisibility"),
                Mode = BindingMode.OneWay,
            });
            // The label takes the button's Foreground, which the triggers below switch between
            // White and Yellow.
            frameworkElementFactory_lbl.SetBinding(Label.ForegroundProperty, new Binding()
            {
                RelativeSource = new RelativeSource() { AncestorType = typeof(QuanenoButton) },
                Path = new PropertyPath("Foreground"),
                Mode = BindingMode.OneWay,
            });
            frameworkElementFactory_lbl.SetBinding(Label.ContentProperty, new Binding()
            {
                RelativeSource = new RelativeSource() { AncestorType = typeof(QuanenoButton) },
                Path = new PropertyPath("Content"),
                Mode = BindingMode.OneWay,
            });

            // Both children sit in the Grid's single cell; the label is appended second, so it is
            // drawn over the image.
            frameworkElementFactory_grd.AppendChild(frameworkElementFactory_img);
            frameworkElementFactory_grd.AppendChild(frameworkElementFactory_lbl);

            // 判斷式
            Trigger trigger_IsEnabled_true = new Trigger
            {
                Property = Button.IsEnabledProperty,
                Value = true,
            };
            trigger_IsEnabled_true.Setters.Add(new Setter()
            {
                Property = Button.ForegroundProperty,
                Value = Brushes.White as Brush,
            });

            Trigger trigger_IsMouseOver_true = new Trigger
            {
                Property = Button.IsMouseOverProperty,
                Value = true,
            };
            trigger_IsMouseOver_true.Setters.Add(new Setter()
            {
                Property = QuanenoButton.ImageTypeProperty,
                Value = ImageStateType.Focus,
            });
            trigger_IsMouseOver_true.Setters.Add(new Setter()
            {
                Property = Button.ForegroundProperty,
                Value = Brushes.Yellow as Brush,
            });

            Trigger trigger_IsPressed_true = new Trigger
            {
                Property = Button.IsPressedProperty,
                Value = true,
            };
            trigger_IsPressed_true.Setters.Add(new Setter()
            {
                Property = QuanenoButton.ImageTypeProperty,
                Value = ImageStateType.Press,
            });
            trigger_IsPressed_true.Setters.Add(new Setter()
            {
                Property = Button.ForegroundProperty,
                Value = Brushes.Yellow as Brush,
            });

            Trigger trigger_IsEnabled_false = new Trigger
            {
                Property = Button.IsEnabledProperty,
                Value = false,
            };
            trigger_IsEnabled_false.Setters.Add(new Setter()
            {
                Property = QuanenoButton.ImageTypeProperty,
                Value = ImageStateType.Disable,
            });
            trigger_IsEnabled_false.Setters.Add(new Setter()
            {
                Property = Button.ForegroundProperty,
                Value = Brushes.White as Brush,
            });

            // 設定
            controlTemplate.VisualTree = frameworkElementFactory_grd;
            controlTemplate.Triggers.Add(trigger_IsEnabled_true);
            controlTemplate.Triggers.Add(trigger_IsMouseOver_true);
            controlTemplate.Triggers.Add(trigger_IsPressed_true);
            controlTemplate.Triggers.Add(trigger_IsEnabled_false);
            // The template is assigned as a local value, so it overrides any Template setter
            // coming from a style.
            Template = controlTemplate;
        }
        #endregion
        #region 字體組件
        /// <summary>
        /// Finds a font size at which Content, plus 13 units of padding, fits within the button's
        /// width. It starts at 15.5 and steps down by 0.1 until the text fits. A missing or empty
        /// string, rejected inputs, or any exception give 15.5.
        /// </summary>
        private class ContentToFontSizeConverter : IMultiValueConverters
        {
            #region 屬性
            protected double PixelsPerDip { get; }
            #endregion
            #region 建構子
            /// <summary>
            /// Two inputs are expected, and 15.5 is both the starting size and the fallback.
            /// </summary>
            public ContentToFontSizeConverter(double pixelsPerDip) : base(2, 15.5)
            {
                PixelsPerDip = pixelsPerDip;
            }
            #endregion
            #region 類別方法
            public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                try
                {
                    // 檢查
                    if (!VerifyValues(values))
                    {
                        return DefaultValue;
                    }


                    // 初始化
                    Typeface typeface = new Typeface(Setting.FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                    // Content that is not a string becomes null and takes the 15.5 default.
                    string content = values[0] as string;
                    double width = (double)values[1];
                    // 檢查
                    if (string.IsNullOrEmpty(content))
                    {
                        return DefaultValue;
                    }

                    FormattedText formattedText = new FormattedText(content,
                             System.Threading.Thread.CurrentThread.CurrentUICulture,
                             FlowDirection.LeftToRight, typeface, 15.5, Brushes.White, PixelsPerDip);
                    // 檢查
                    if (width >= formattedText.Width + 13)
                    {
                        return DefaultValue;
                    }

                    double fontSize = 15.5;
                    // Each pass re-measures the text at the current size and returns the first
                    // size that fits. For example, with a width of 100 and text 100 wide at 15.5,
                    // the text must shrink to 87 wide. Because text width scales roughly with the
                    // size, the loop returns a size of about 13.5.
                    while (width < formattedText.Width + 13)
                    {
                        formattedText = new FormattedText(content,
                            System.Threading.Thread.CurrentThread.CurrentUICulture,
                            FlowDirection.LeftToRight, typeface, fontSize, Brushes.White, PixelsPerDip);
                        if (width >= formattedText.Width + 13)
                        {
                            return fontSize;
                        }

                        fontSize -= 0.1;
                    }

                    return DefaultValue;
                }
                catch
                {
                    return DefaultValue;
                }
            }
            #endregion
        }
        #endregion
    }
}
