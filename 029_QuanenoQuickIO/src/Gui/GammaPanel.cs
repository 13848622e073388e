/*
 * Shows a curve of nodes, each a Sample and a Level on 0–100 rulers, and switches between a
 * read-only view and an interactive editor according to IsView. A value converter bound to IsView
 * builds a new ViewContent or EditContent each time the flag changes, and binds that content's
 * CoordinateCollection two-way back to the panel. Inside both contents, every drawn layer follows
 * one pattern: SizeChanged writes the layer's size into a BaseOption<Size>, and a MultiBinding on
 * that size, plus ruler ranges or node lists, asks a converter to rebuild the canvas. In edit
 * mode, mouse handlers turn pixel positions into nodes through GetCoordinate. They add nodes, drag
 * or delete them through a shared EllipseAction, and publish drag previews through
 * CoordinateCollectionTemp before a release commits a new collection. The two ruler settings
 * objects are created once per panel and handed by reference to whichever content is built.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using MouseHook = Quaneno.Gui.Wpf.Core.MouseHook;
using Quaneno.Audio.Telrevan;
using Quaneno.Gui.Wpf;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Util;
using Point = System.Windows.Point;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// User control whose Content is replaced whenever IsView changes; CoordinateCollection is the
    /// node list that the current content draws or edits through a two-way binding.
    /// </summary>
    public class GammaPanel : NotifyUserControl
    {
        /// <summary>
        /// Default list of two nodes at the ruler corners (0,0) and (100,100); this class exposes
        /// only a private setter for it.
        /// </summary>
        private static readonly DependencyProperty CoordinateCollectionTempProperty =
            DependencyProperty.Register("CoordinateCollectionTemp", typeof(ObservableCollection<TelrevanNode>),
                typeof(GammaPanel), new PropertyMetadata(new ObservableCollection<TelrevanNode>
                {
                    new TelrevanNode(0, 0), new TelrevanNode(100, 100)
                }));

        /// <summary>
        /// The metadata default is one collection instance, shared by every GammaPanel that never
        /// assigns its own; the editor below replaces the collection on each change rather than
        /// adding to the existing one.
        /// </summary>
        public static DependencyProperty CoordinateCollectionProperty =
            DependencyProperty.Register("CoordinateCollection", typeof(ObservableCollection<TelrevanNode>),
                typeof(GammaPanel), new PropertyMetadata(new ObservableCollection<TelrevanNode>
                {
                    new TelrevanNode(0, 0), new TelrevanNode(100, 100)
                }));

        /// <summary>
        /// False by default, so a newly created panel shows the edit content until IsView is set to
        /// true.
        /// </summary>
        public static DependencyProperty IsViewProperty = DependencyProperty.Register("IsView", typeof(bool),
            typeof(GammaPanel), new PropertyMetadata(false));

        /// <summary>
        /// Handed by reference to each content the converter builds, so view and edit layouts use
        /// the same ranges and offsets.
        /// </summary>
        private readonly Linear_RulerProperties _synthesizeHRulerProperties;
        private readonly Linear_RulerProperties _synthesizeVRulerProperties;

        public GammaPanel()
        {
            // StartOffset and EndOffset are the pixel margins that EditContent subtracts when it
            // tests and maps mouse positions; the range is 0 to 100 with an increment of 10.
            _synthesizeVRulerProperties = new Linear_RulerProperties
            {
                StartOffset = 6.0,
                EndOffset = 7.0,
                Minimum = 0,
                Maximum = 100,
                Incremental = 10,
                RangeLock = true
            };
            // Same values as the vertical ruler, so both axes run 0 to 100 with identical margins.
            _synthesizeHRulerProperties = new Linear_RulerProperties
            {
                StartOffset = 6.0,
                EndOffset = 7.0,
                Minimum = 0,
                Maximum = 100,
                Incremental = 10,
                RangeLock = true
            };
            // Binds Content one-way to this panel's own IsView; each change runs the converter,
            // which builds brand-new content, so size caches and drag state held by the old
            // content are dropped.
            SetBinding(ContentProperty, new Binding
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeContent(this),
                Path = new PropertyPath("IsView"),
                Source = this
            });
        }

        /// <summary>
        /// Write-only wrapper over the registered temp property.
        /// </summary>
        private ObservableCollection<TelrevanNode> CoordinateCollectionTemp
        {
            set => SetValue(CoordinateCollectionTempProperty, value);
        }

        /// <summary>
        /// The bound converters rebuild only when this property is assigned a new collection;
        /// changing items inside the current collection does not re-run them.
        /// </summary>
        public ObservableCollection<TelrevanNode> CoordinateCollection
        {
            get => (ObservableCollection<TelrevanNode>)GetValue(CoordinateCollectionProperty);
            set => SetValue(CoordinateCollectionProperty, value);
        }

        /// <summary>
        /// True shows ViewContent, false shows EditContent; see the converter below.
        /// </summary>
        public bool IsView
        {
            get => (bool)GetValue(IsViewProperty);
            set => SetValue(IsViewProperty, value);
        }

        /// Transform collection UI content
        internal class GenerateSynthesizeContent : IValueConverters<UserControl>
        {
            /// <summary>
            /// Keeps the owning panel so Convert can pass it the panel's private ruler settings and
            /// bind the new content back to it; the base receives a new empty UserControl.
            /// </summary>
            public GenerateSynthesizeContent(GammaPanel gammaPanel) :
                base(new UserControl())
            {
                GammaPanel = gammaPanel;
            }

            protected GammaPanel GammaPanel { get; }

/// <inheritdoc />
            public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Any exception while building the content returns DefaultValue instead of
                // propagating into the binding engine.
                try
                {
                    // Null, a non-bool value or a value that fails VerifyValue yields DefaultValue
                    // rather than either content.
                    if (!VerifyValue(value) || value == null || value.GetType() != typeof(bool)) return DefaultValue;
                    if ((bool)value)
                    {
                        // View branch: builds the read-only content with the shared rulers and
                        // ties its collection to the panel's.
                        var viewContent = new ViewContent(GammaPanel._synthesizeHRulerProperties,
                            GammaPanel._synthesizeVRulerProperties);
                        // Two-way, so the content starts with the panel's current list and any
                        // collection assigned inside the content flows back to
                        // GammaPanel.CoordinateCollection.
                        viewContent.SetBinding(ViewContent.CoordinateCollectionProperty, new Binding
                        {
                            Mode = BindingMode.TwoWay,
                            Path = new PropertyPath("CoordinateCollection"),
                            Source = GammaPanel
                        });
                        return viewContent;
                    }
                    else
                    {
                        // Edit branch: same wiring as the view branch; because the editor assigns
                        // new collections on add, drag and delete, the two-way binding is what
                        // carries those edits out to the panel.
                        var editContent = new EditContent(GammaPanel._synthesizeHRulerProperties,
                            GammaPanel._synthesizeVRulerProperties);
                        editContent.SetBinding(EditContent.CoordinateCollectionProperty, new Binding
                        {
                            Mode = BindingMode.TwoWay,
                            Path = new PropertyPath("CoordinateCollection"),
                            Source = GammaPanel
                        });
                        return editContent;
                    }
                }
                catch
                {
                    return DefaultValue;
                }
            }
        }

        /// UI content for viewing
        internal class ViewContent : UserControl
        {
            /// <summary>
            /// Same two-corner default as the panel; in practice the two-way binding from the
            /// converter supplies the real list.
            /// </summary>
            internal static DependencyProperty CoordinateCollectionProperty =
                DependencyProperty.Register("CoordinateCollection", typeof(ObservableCollection<TelrevanNode>),
                    typeof(ViewContent), new PropertyMetadata(new ObservableCollection<TelrevanNode>
                    {
                        new TelrevanNode(0, 0),
                        new TelrevanNode(100, 100)
                    }));

            internal ObservableCollection<TelrevanNode> CoordinateCollection
            {
                get => (ObservableCollection<TelrevanNode>)GetValue(CoordinateCollectionProperty);
                set => SetValue(CoordinateCollectionProperty, value);
            }

            /// <summary>
            /// Lays out three columns with a bordered square cell in the middle, and draws the
            /// smoothed curve on a canvas inside that cell.
            /// </summary>
            internal ViewContent(Linear_RulerProperties hRulerProperties, Linear_RulerProperties vRulerProperties)
            {
                // Two star columns surround the middle column so the square cell stays centered;
                // its initial 20 px width is replaced once the border reports a height.
                var viewContent = new Grid
                {
                    Margin = new Thickness(1),
                    UseLayoutRounding = true,
                    Background = Brushes.Transparent,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(20, GridUnitType.Pixel) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };

                // The border's background is white while enabled and Settings.DisableBrush while
                // disabled, through two triggers on IsEnabled.
                var background = new Border
                {
                    BorderThickness = new Thickness(1),
                    BorderBrush = Brushes.Black,
                    Style = new Style(typeof(Border))
                    {
                        Triggers =
                        {
                            new Trigger
                            {
                                Property = IsEnabledProperty,
                                Value = true,
                                Setters = { new Setter(Border.BackgroundProperty, Brushes.White) }
                            },
                            new Trigger
                            {
                                Property = IsEnabledProperty,
                                Value = false,
                                Setters = { new Setter(Border.BackgroundProperty, Settings.DisableBrush) }
                            }
                        }
                    }
                };
                // Places the border in the fixed middle column.
                background.SetValue(Grid.ColumnProperty, 1);
                // Keeps the cell square: the middle column takes the border's height as its width,
                // and the border's width becomes the larger of its height and width. Example: a
                // border 120 high and 80 wide gives a 120 px column and a border width of 120.
                background.SizeChanged += (sender, e) =>
                {
                    // Ignores width-only changes and the empty size, so the column follows height
                    // alone.
                    if (!e.HeightChanged || e.NewSize == Size.Empty) return;
                    viewContent.ColumnDefinitions[1].Width = new GridLength(e.NewSize.Height, GridUnitType.Pixel);
                    var width = new[] { e.NewSize.Height, e.NewSize.Width }.Max();
                    background.SetValue(WidthProperty, width);
                };

                #region Synthesize Polyline panel

                // Bindable size source for the curve converter; it starts empty, and the converter
                // returns its default until the first layout pass stores a real size.
                var synthesizePolylineContentSize = new BaseOption<Size>(Size.Empty);
                var synthesizePolylineContent = new UserControl
                {
                    Background = Brushes.Transparent
                };
                // Publishes a square whose side is the larger dimension, so both axes scale
                // equally. Example: 150 wide and 100 high stores 150×150.
                synthesizePolylineContent.SizeChanged += (sender, e) =>
                {
                    if (e.NewSize == Size.Empty) return;
                    var width = new[] { e.NewSize.Height, e.NewSize.Width }.Max();
                    synthesizePolylineContentSize.Value = new Size(width, width);
                };
                // Redraws whenever the collection reference or the square size changes.
                synthesizePolylineContent.SetBinding(ContentProperty, new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    Converter = new GenerateSynthesizePolylineContent(hRulerProperties, vRulerProperties),
                    Bindings =
                    {
                        new Binding
                        {
                            Path = new PropertyPath("CoordinateCollection"),
                            Source = this,
                            Mode = BindingMode.OneWay
                        },
                        new Binding
                        {
                            Path = new PropertyPath("Value"),
                            Source = synthesizePolylineContentSize,
                            Mode = BindingMode.OneWay
                        }
                    }
                });

                #endregion

                // The curve layer sits inside the border, and the border sits in the grid, which
                // becomes this control's content.
                background.Child = synthesizePolylineContent;
                viewContent.Children.Add(background);
                Content = viewContent;
            }

            /// Synthesize Bezier point by collection
            internal class GenerateSynthesizePolylineContent : AbstractCanvasContent
            {
                /// <summary>
                /// Stores the ruler settings used for scaling; the base receives 2 and a new
                /// QuanenoCanvas.
                /// </summary>
                public GenerateSynthesizePolylineContent(Linear_RulerProperties hRulerProperties,
                    Linear_RulerProperties vRulerProperties) :
                    base(2, new QuanenoCanvas())
                {
                    HRulerProperties = hRulerProperties;
                    VRulerProperties = vRulerProperties;
                }

                /// <summary>
                /// Hold the collection and size from the most recent Convert call.
                /// </summary>
                protected ObservableCollection<TelrevanNode> Collection { get; private set; }
                protected Size Size { get; private set; }
                protected Linear_RulerProperties HRulerProperties { get; }
                protected Linear_RulerProperties VRulerProperties { get; }
                
/// <inheritdoc />
                public override object Convert(object[] values, Type targetType, object parameter,
                    CultureInfo culture)
                {
                    // The values must be exactly an ObservableCollection of TelrevanNode and a Size. A
                    // derived collection type fails this exact type check and shows the default.
                    if (!VerifyValues(values) ||
                        values[0].GetType() != typeof(ObservableCollection<TelrevanNode>) ||
                        values[1].GetType() != typeof(Size))
                        return DefaultValue;
                    // A fresh canvas on every call, so the previous polyline is never reused.
                    var content = new QuanenoCanvas();
                    Collection = (ObservableCollection<TelrevanNode>)values[0];
                    Size = (Size)values[1];
                    // An empty size returns the default before any division by the size.
                    if (Size.IsEmpty) return DefaultValue;

                    // Maps each node to a pixel position: Sample is scaled from [Minimum, Maximum]
                    // across the width, and Level is flipped so Maximum sits at the top. No ruler
                    // offsets are subtracted here, so the curve spans the whole square. Example: a
                    // 200×200 size with range 0–100 maps node (25, 75) to x = 2·25 = 50 and y =
                    // 2·(100−75) = 50.
                    var points = new PointCollection();
                    foreach (var coordinate in Collection)
                    {
                        var x = Size.Width / (HRulerProperties.Maximum - HRulerProperties.Minimum) *
                                (coordinate.Sample - HRulerProperties.Minimum);
                        var y = Size.Height / (VRulerProperties.Maximum - VRulerProperties.Minimum) *
                                (VRulerProperties.Maximum - coordinate.Level);
                        points.Add(new Point(x, y));
                    }

                    // GuiCalculateUtil.SynthesizeBezierPoint builds the smoothed points; the first
                    // and last mapped nodes are then added at both ends, so the line begins and
                    // ends exactly on the end nodes.
                    var polylinePoints = GuiCalculateUtil.SynthesizeBezierPoint(points);
                    polylinePoints.Insert(0, points[0]);
                    polylinePoints.Add(points[points.Count - 1]);
                    var polyline = new Polyline
                    {
                        StrokeThickness = 1.0,
                        StrokeMiterLimit = 0.0
                    };
                    // When no point has a positive Y, meaning the whole curve lies on the top
                    // edge, the polyline is placed 1 unit down from the canvas top.
                    if (!polylinePoints.Any(point => point.Y > 0.0)) polyline.SetValue(Canvas.TopProperty, 1.0);
                    // Aliased edge mode draws the 1-unit stroke without antialiasing blur.
                    polyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    polyline.SetValue(Polyline.PointsProperty, polylinePoints);
                    // The stroke is red while enabled and transparent while disabled, so a
                    // disabled panel hides the curve but keeps the border.
                    polyline.Style = new Style(typeof(Polyline))
                    {
                        Triggers =
                        {
                            new Trigger
                            {
                                Property = IsEnabledProperty,
                                Value = true,
                                Setters = { new Setter(Shape.StrokeProperty, Brushes.Red) }
                            },
                            new Trigger
                            {
                                Property = IsEnabledProperty,
                                Value = false,
                                Setters = { new Setter(Shape.StrokeProperty, Brushes.Transparent) }
                            }
                        }
                    };

                    content.Children.Add(polyline);
                    return content;
                }
            }
        }

        /// UI content for editing
        internal class EditContent : UserControl
        {
            /// <summary>
            /// Default list for the editor; the converter's two-way binding replaces it with the
            /// panel's list.
            /// </summary>
            internal static DependencyProperty CoordinateCollectionProperty =
                DependencyProperty.Register("CoordinateCollection", typeof(ObservableCollection<TelrevanNode>),
                    typeof(EditContent), new PropertyMetadata(new ObservableCollection<TelrevanNode>
                    {
                        new TelrevanNode(0, 0),
                        new TelrevanNode(100, 100)
                    }));

            /// <summary>
            /// Drag preview list, given to the gamma polyline converter as its third value and
            /// replaced on each mouse move while a node is being moved.
            /// </summary>
            private static readonly DependencyProperty CoordinateCollectionTempProperty =
                DependencyProperty.Register("CoordinateCollectionTemp", typeof(ObservableCollection<TelrevanNode>),
                    typeof(EditContent),
                    new PropertyMetadata(new ObservableCollection<TelrevanNode>
                    {
                        new TelrevanNode(10, 100), new TelrevanNode(4000, 100)
                    }));

            /// <summary>
            /// Pointer readout, set from the Sample of the coordinate under the mouse; -1 means the
            /// pointer is outside the plot area or has left the layer.
            /// </summary>
            private static readonly DependencyProperty LuminanceProperty =
                DependencyProperty.Register("Luminance", typeof(sbyte), typeof(EditContent), new PropertyMetadata(
                    (sbyte)-1
                ));

            /// <summary>
            /// Pointer readout, set from the Level under the mouse; -1 carries the same meaning as
            /// for Luminance.
            /// </summary>
            private static readonly DependencyProperty PercentageProperty =
                DependencyProperty.Register("Percentage", typeof(sbyte), typeof(EditContent), new PropertyMetadata(
                    (sbyte)-1
                ));

            /// <summary>
            /// Drag and focus state shared by the ellipse and polyline converters and by the mouse
            /// handlers, so all of them see the same node being moved.
            /// </summary>
            private readonly EllipseAction _ellipseAction = new EllipseAction();
            /// <summary>
            /// Size of the ellipse layer, kept in a field because GetCoordinate and the mouse
            /// handlers read it outside the constructor.
            /// </summary>
            private readonly BaseOption<Size> _synthesizeEllipseContentSize;
            private readonly Linear_RulerProperties _synthesizeHRulerProperties;
            private readonly Linear_RulerProperties _synthesizeVRulerProperties;

            /// <summary>
            /// Builds a gray grid with a 30 px left column for the vertical ruler, a star plot
            /// column and a 5 px right margin. Its rows are 2 px, a star plot row, 2 px and 24 px
            /// for the horizontal ruler. All plot layers stack in cell (1,1) in the order they are
            /// added, so the ellipse layer, added last, lies on top.
            /// </summary>
            internal EditContent(Linear_RulerProperties hRulerProperties, Linear_RulerProperties vRulerProperties)
            {
                _synthesizeHRulerProperties = hRulerProperties;
                _synthesizeVRulerProperties = vRulerProperties;
                var synthesizePolylineContent = new Grid
                {
                    Background = Brushes.Gray,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(30) },
                        new ColumnDefinition(),
                        new ColumnDefinition { Width = new GridLength(5) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(2) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(2) },
                        new RowDefinition { Height = new GridLength(24) }
                    }
                };

                #region Synthesize H Ruler Panel

                {
                    // The size cache starts empty and is refreshed on every resize; together with
                    // the ruler's Range, it drives the ruler converter.
                    var synthesizeLinearHRulerSize = new BaseOption<Size>(Size.Empty);
                    var synthesizeLinearHRuler = new UserControl();
                    synthesizeLinearHRuler.SizeChanged += (sender, e) => { synthesizeLinearHRulerSize.Value = e.NewSize; };
                    synthesizeLinearHRuler.SetBinding(ContentProperty, new MultiBinding
                    {
                        Mode = BindingMode.OneWay,
                        Converter = new GenerateSynthesizeGammaHRulerContent(hRulerProperties),
                        Bindings =
                        {
                            new Binding
                            {
                                Path = new PropertyPath("Value"),
                                Source = synthesizeLinearHRulerSize,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("Range"),
                                Source = hRulerProperties,
                                Mode = BindingMode.OneWay
                            }
                        }
                    });
                    // The horizontal ruler goes below the plot, in column 1 and row 3.
                    synthesizeLinearHRuler.SetValue(Grid.ColumnProperty, 1);
                    synthesizeLinearHRuler.SetValue(Grid.RowProperty, 3);
                    synthesizePolylineContent.Children.Add(synthesizeLinearHRuler);
                }

                #endregion

                #region Synthesize V Ruler Panel

                {
                    // Same size-plus-Range pattern as the horizontal ruler, but with the vertical
                    // ruler settings.
                    var synthesizeVRulerSize = new BaseOption<Size>(Size.Empty);
                    var synthesizeVRuler = new UserControl();
                    synthesizeVRuler.SizeChanged += (sender, e) => { synthesizeVRulerSize.Value = e.NewSize; };
                    synthesizeVRuler.SetBinding(ContentProperty, new MultiBinding
                    {
                        Mode = BindingMode.OneWay,
                        Converter = new GenerateSynthesizeGammaVRulerContent(vRulerProperties),
                        Bindings =
                        {
                            new Binding
                            {
                                Path = new PropertyPath("Value"),
                                Source = synthesizeVRulerSize,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("Range"),
                                Source = vRulerProperties,
                                Mode = BindingMode.OneWay
                            }
                        }
                    });
                    // The vertical ruler goes in the left column, beside the plot row.
                    synthesizeVRuler.SetValue(Grid.ColumnProperty, 0);
                    synthesizeVRuler.SetValue(Grid.RowProperty, 1);
                    synthesizePolylineContent.Children.Add(synthesizeVRuler);
                }

                #endregion

                #region Synthesize H Line Panel

                {
                    // Solid black backdrop that sits at the bottom of the plot cell's layers.
                    var synthesizeLinearHLine = new UserControl
                    {
                        Background = Brushes.Black
                    };
                    synthesizeLinearHLine.SetValue(Grid.ColumnProperty, 1);
                    synthesizeLinearHLine.SetValue(Grid.RowProperty, 1);
                    synthesizePolylineContent.Children.Add(synthesizeLinearHLine);

                    // Layer for horizontal grid lines, rebuilt from its own size and the
                    // horizontal ruler's Range.
                    var synthesizeLinearHLineContentSize = new BaseOption<Size>(Size.Empty);
                    var synthesizeLinearHLineContent = new UserControl
                    {
                        Background = Brushes.Transparent
                    };
                    synthesizeLinearHLineContent.SetValue(Grid.ColumnProperty, 1);
                    synthesizeLinearHLineContent.SetValue(Grid.RowProperty, 1);
                    synthesizeLinearHLineContent.SizeChanged += (sender, e) =>
                    {
                        synthesizeLinearHLineContentSize.Value = e.NewSize;
                    };
                    synthesizeLinearHLineContent.SetBinding(ContentProperty, new MultiBinding
                    {
                        Mode = BindingMode.OneWay,
                        Converter = new GenerateSynthesizeGammaEditHLineContent(hRulerProperties),
                        Bindings =
                        {
                            new Binding
                            {
                                Path = new PropertyPath("Value"),
                                Source = synthesizeLinearHLineContentSize,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("Range"),
                                Source = hRulerProperties,
                                Mode = BindingMode.OneWay
                            }
                        }
                    });
                    synthesizePolylineContent.Children.Add(synthesizeLinearHLineContent);
                }

                #endregion

                #region Synthesize V Line Panel

                {
                    // Layer for vertical grid lines, drawn in gray by
                    // GenerateSynthesizeFFTVLineContent from its size and the vertical ruler's
                    // Range.
                    var synthesizeVLineContentSize = new BaseOption<Size>(Size.Empty);
                    var synthesizeVLineContent = new UserControl
                    {
                        Background = Brushes.Transparent
                    };
                    synthesizeVLineContent.SetValue(Grid.ColumnProperty, 1);
                    synthesizeVLineContent.SetValue(Grid.RowProperty, 1);
                    synthesizeVLineContent.SizeChanged += (sender, e) => { synthesizeVLineContentSize.Value = e.NewSize; };
                    synthesizeVLineContent.SetBinding(ContentProperty, new MultiBinding
                    {
                        Mode = BindingMode.OneWay,
                        Converter =
                            new GenerateSynthesizeFFTVLineContent(vRulerProperties, Brushes.Gray),
                        Bindings =
                        {
                            new Binding
                            {
                                Path = new PropertyPath("Value"),
                                Source = synthesizeVLineContentSize,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("Range"),
                                Source = vRulerProperties,
                                Mode = BindingMode.OneWay
                            }
                        }
                    });
                    synthesizePolylineContent.Children.Add(synthesizeVLineContent);
                }

                #endregion

                #region Synthesize Polyline Dotted Panel

                {
                    // The dotted curve layer is bound to its own size alone, so it redraws only
                    // when resized.
                    var synthesizePolylineDottedContentSize = new BaseOption<Size>(Size.Empty);
                    var synthesizePolylineDottedContent = new UserControl
                    {
                        Background = Brushes.Transparent
                    };
                    synthesizePolylineDottedContent.SetValue(Grid.ColumnProperty, 1);
                    synthesizePolylineDottedContent.SetValue(Grid.RowProperty, 1);
                    synthesizePolylineDottedContent.SizeChanged += (sender, e) =>
                    {
                        synthesizePolylineDottedContentSize.Value = e.NewSize;
                    };
                    synthesizePolylineDottedContent.SetBinding(ContentProperty, new MultiBinding
                    {
                        Mode = BindingMode.OneWay,
                        Converter =
                            new GenerateSynthesizeGammaDottedPolylineContent(hRulerProperties, hRulerProperties),
                        Bindings =
                        {
                            new Binding
                            {
                                Path = new PropertyPath("Value"),
                                Source = synthesizePolylineDottedContentSize,
                                Mode = BindingMode.OneWay
                            }
                        }
                    });
                    synthesizePolylineContent.Children.Add(synthesizePolylineDottedContent);
                }

                #endregion

                #region Synthesize Polyline Panel

                {
                    // The gamma curve layer redraws when the committed collection, its size or the
                    // drag preview changes; during a drag, each new CoordinateCollectionTemp
                    // redraws it without committing anything.
                    var synthesizeGammaPolylineContentSize = new BaseOption<Size>(Size.Empty);
                    var synthesizeGammaPolylineContent = new UserControl
                    {
                        Background = Brushes.Transparent
                    };
                    synthesizeGammaPolylineContent.SetValue(Grid.ColumnProperty, 1);
                    synthesizeGammaPolylineContent.SetValue(Grid.RowProperty, 1);
                    synthesizeGammaPolylineContent.SizeChanged += (sender, e) => { synthesizeGammaPolylineContentSize.Value = e.NewSize; };
                    synthesizeGammaPolylineContent.SetBinding(ContentProperty, new MultiBinding
                    {
                        Mode = BindingMode.OneWay,
                        Converter = new GenerateSynthesizeGammaPolylineContent(_ellipseAction, hRulerProperties,
                            hRulerProperties),
                        Bindings =
                        {
                            new Binding
                            {
                                Path = new PropertyPath("CoordinateCollection"),
                                Source = this,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("Value"),
                                Source = synthesizeGammaPolylineContentSize,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("CoordinateCollectionTemp"),
                                Source = this,
                                Mode = BindingMode.OneWay
                            }
                        }
                    });
                    synthesizePolylineContent.Children.Add(synthesizeGammaPolylineContent);
                }

                #endregion

                #region Synthesize Ellipse Panel

                // The top layer: it receives mouse input, draws the node markers, and its size is
                // what GetCoordinate maps against.
                _synthesizeEllipseContentSize = new BaseOption<Size>(Size.Empty);
                var synthesizeEllipseContent = new UserControl
                {
                    Background = Brushes.Transparent
                };
                synthesizeEllipseContent.SetValue(Grid.ColumnProperty, 1);
                synthesizeEllipseContent.SetValue(Grid.RowProperty, 1);
                synthesizeEllipseContent.SizeChanged += (sender, e) => { _synthesizeEllipseContentSize.Value = e.NewSize; };
                // Leaving the layer clears both readouts to -1.
                synthesizeEllipseContent.MouseLeave += (sender, args) =>
                {
                    Percentage = Luminance = -1;
                };
                // Updates the readouts first; then, only while a node is being moved, builds a
                // preview list with that node at its new place.
                synthesizeEllipseContent.MouseMove += (sender, args) =>
                {
                    var point = args.GetPosition(synthesizeEllipseContent);
                    // The point counts as inside when StartOffset ≤ X ≤ width − EndOffset and
                    // EndOffset ≤ Y ≤ height − StartOffset. The vertical ruler's start margin is
                    // therefore at the bottom. Rounding to 4 decimals lets points a hair outside a
                    // margin count as on it. Example: width 213 accepts X from 6 to 206.
                    if (Math.Round(point.X - hRulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                        Math.Round(_synthesizeEllipseContentSize.Value.Width - hRulerProperties.EndOffset - point.X, 
                            4, MidpointRounding.AwayFromZero) >= 0 &&
                        Math.Round(point.Y - vRulerProperties.EndOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                        Math.Round(_synthesizeEllipseContentSize.Value.Height - vRulerProperties.StartOffset - point.Y,
                            4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        var currentCoordinate = GetCoordinate(point);
                        // Inside the plot, both values lie within the 0–100 ruler ranges, which
                        // fit in sbyte; Sample is truncated from long.
                        Luminance = (sbyte)currentCoordinate.Sample;
                        Percentage = (sbyte)currentCoordinate.Level;
                    }
                    else
                    {
                        Percentage = Luminance = -1;
                    }

                    // Without a node being moved, the handler stops after the readouts.
                    if (_ellipseAction.MoveCoordinate == null) return;
                    var isExistence = false;
                    var isOnRange = false;
                    var range = 0;
                    var index = 0;
                    // Finds the moved node by Equals. The first and last nodes are marked as
                    // pinned, with their Sample fixed to the ruler Minimum and Maximum.
                    for (; index < CoordinateCollection.Count; index++)
                        if (CoordinateCollection[index].Equals(_ellipseAction.MoveCoordinate))
                        {
                            isExistence = true;

                            if (index == 0 || index == CoordinateCollection.Count - 1)
                            {
                                range = index == 0 ? hRulerProperties.Minimum : hRulerProperties.Maximum;
                                isOnRange = true;
                            }

                            break;
                        }

                    // If the moved node is no longer in the collection, no preview is produced.
                    if (!isExistence) return;

                    // Inner nodes move sideways only inside the plot, and only strictly between
                    // their neighbours' Samples, so the order and the uniqueness of Samples
                    // survive the drag. The neighbours at index − 1 and index + 1 exist because
                    // the end nodes are excluded by isOnRange.
                    if (!isOnRange && 
                        Math.Round(point.X - hRulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                        Math.Round(_synthesizeEllipseContentSize.Value.Width - hRulerProperties.EndOffset - point.X, 
                            4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        var currentCoordinate = GetCoordinate(point);
                        if (currentCoordinate.Sample > CoordinateCollection[index - 1].Sample &&
                            currentCoordinate.Sample < CoordinateCollection[index + 1].Sample)
                            _ellipseAction.X = point.X;
                    }

                    // Any node, including a pinned end node, may move vertically while the pointer
                    // stays inside the vertical margins.
                    if (Math.Round(point.Y - vRulerProperties.EndOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                        Math.Round(_synthesizeEllipseContentSize.Value.Height - vRulerProperties.StartOffset - point.Y,
                            4, MidpointRounding.AwayFromZero) >= 0)
                        _ellipseAction.Y = point.Y;

                    // Copies the committed list so that only the preview changes; the moved entry
                    // is replaced by the coordinate of _ellipseAction.MovePoint.
                    var tempCollection = new ObservableCollection<TelrevanNode>();
                    foreach (var coordinate in CoordinateCollection) tempCollection.Add(coordinate);

                    var temp = GetCoordinate(_ellipseAction.MovePoint);
                    // End nodes keep their ruler Minimum or Maximum Sample, whatever horizontal
                    // position MovePoint maps to.
                    if (isOnRange) temp.Sample = range;
                    tempCollection[index] = temp;
                    CoordinateCollectionTemp = tempCollection;
                };
                // A single left click adds a node when EllipseAction reports no focus, and
                // otherwise starts moving the focused node with MouseHookMouseUp as the release
                // callback; a single right click deletes through EllipseAction.
                synthesizeEllipseContent.MouseDown += (sender, args) =>
                {
                    if (args.ClickCount == 1 && args.ChangedButton == MouseButton.Left)
                    {
                        if (_ellipseAction.IsNullFocus)
                        {
                            // Maps the click position straight to a node, using the same scaling
                            // as the mouse-move readouts.
                            var newCoordinate = GetCoordinate(args.GetPosition(synthesizeEllipseContent));
                            // A new node is accepted only inside both ruler ranges and only if no
                            // existing node has the same Sample. The list is copied, extended and
                            // sorted by TelrevanNode's own ordering, then assigned as a new
                            // collection so that every bound layer redraws.
                            if (newCoordinate.Sample >= hRulerProperties.Minimum &&
                                newCoordinate.Sample <= hRulerProperties.Maximum &&
                                newCoordinate.Level >= vRulerProperties.Minimum &&
                                newCoordinate.Level <= vRulerProperties.Maximum &&
                                CoordinateCollection.All(
                                    coordinate => coordinate.Sample != newCoordinate.Sample))
                            {
                                var collection = CoordinateCollection.ToList();
                                collection.Add(newCoordinate);
                                collection.Sort();
                                var observableCollection = new ObservableCollection<TelrevanNode>();
                                foreach (var coordinate in collection) observableCollection.Add(coordinate);
                                // Assigns through the dependency property, which also pushes the
                                // new list to the panel through the two-way binding.
                                SetValue(CoordinateCollectionProperty, observableCollection);
                            }
                        }
                        else
                        {
                            _ellipseAction.StartMove(CoordinateCollection, MouseHookMouseUp);
                        }
                    }

                    // Assigns the collection returned by Delete, so the layers redraw and the
                    // panel receives the result.
                    if (args.ClickCount == 1 && args.ChangedButton == MouseButton.Right)
                        CoordinateCollection = _ellipseAction.Delete(CoordinateCollection);
                };
                // The marker layer shares _ellipseAction with the mouse handlers and redraws
                // whenever the collection or its size changes.
                synthesizeEllipseContent.SetBinding(ContentProperty, new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    Converter = new GenerateSynthesizeGammaEllipseContent(_ellipseAction, hRulerProperties,
                        vRulerProperties),
                    Bindings =
                    {
                        new Binding
                        {
                            Path = new PropertyPath("CoordinateCollection"),
                            Source = this,
                            Mode = BindingMode.OneWay
                        },
                        new Binding
                        {
                            Path = new PropertyPath("Value"),
                            Source = _synthesizeEllipseContentSize,
                            Mode = BindingMode.OneWay
                        }
                    }
                });
                // Added last, so it sits above every other plot layer.
                synthesizePolylineContent.Children.Add(synthesizeEllipseContent);

                #endregion

                // The finished grid becomes the editor's visible content.
                Content = synthesizePolylineContent;
            }

            /// <summary>
            /// Every edit in this class assigns a new list here rather than mutating the current
            /// one, which is what re-runs the bound converters.
            /// </summary>
            internal ObservableCollection<TelrevanNode> CoordinateCollection
            {
                get => (ObservableCollection<TelrevanNode>)GetValue(CoordinateCollectionProperty);
                set => SetValue(CoordinateCollectionProperty, value);
            }

            private sbyte Luminance
            {
                set => SetValue(LuminanceProperty, value);
            }

            private sbyte Percentage
            {
                set => SetValue(PercentageProperty, value);
            }

            private ObservableCollection<TelrevanNode> CoordinateCollectionTemp
            {
                set => SetValue(CoordinateCollectionTempProperty, value);
            }

            /// <summary>
            /// Release callback registered by StartMove. It does nothing when no move is active;
            /// otherwise it passes the collection, itself and the coordinate of the final MovePoint
            /// to EllipseAction.MouseUp, and assigns the returned list.
            /// </summary>
            private void MouseHookMouseUp(object sender, MouseHook.MouseEventArgs e)
            {
                if (_ellipseAction.IsNullMove) return;
                CoordinateCollection = _ellipseAction.MouseUp(CoordinateCollection, MouseHookMouseUp,
                    GetCoordinate(_ellipseAction.MovePoint));
            }

            /// From the point return to the coordinate
            private TelrevanNode GetCoordinate(Point point)
            {
                // Inverse of the drawing scale. Sample = (X − StartOffset) / (width − TotalOffset)
                // · (Max − Min) + Min, truncated to long. Level = Max − (Y − EndOffset) / (height
                // − TotalOffset) · (Max − Min), truncated to int. Example: with a usable width and
                // height of 200, point (106, 57) gives Sample 50 and Level 75.
                return new TelrevanNode(0, 0)
                {
                    Sample = (long)((point.X - _synthesizeHRulerProperties.StartOffset) /
                                    (_synthesizeEllipseContentSize.Value.Width - _synthesizeHRulerProperties
                                        .TotalOffset)
                                    * (_synthesizeHRulerProperties.Maximum -
                                       _synthesizeHRulerProperties.Minimum) +
                                    _synthesizeHRulerProperties.Minimum),
                    Level = (int)(_synthesizeVRulerProperties.Maximum -
                                  (point.Y - _synthesizeVRulerProperties.EndOffset) /
                                  (_synthesizeEllipseContentSize.Value.Height - _synthesizeVRulerProperties
                                      .TotalOffset)
                                  * (_synthesizeVRulerProperties.Maximum -
                                     _synthesizeVRulerProperties.Minimum))
                };
            }
        }
    }
}
