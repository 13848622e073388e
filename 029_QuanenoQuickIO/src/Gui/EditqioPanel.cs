/*
 * Draws an editing view of a waveform as a Grid of stacked layers: vertical and horizontal grid
 * lines, sync points, and a white band and a foreground layer that are both clipped to the current
 * selection. Data flows in two stages. First, CalculateSyncsPointCollection turns the size,
 * horizontal Range, Syncs, SampleDatas, SelectIndexs and SyncCount into SyncsPointCollection. Then
 * GenerateSyncsPointFrameworkElementCollection turns that into FrameworkElementCollection, which
 * the sync point and foreground layers render. Setting a ViewModel as DataContext attaches a
 * context menu built for it and this panel.
 */
using Quaneno.Quick_IO.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    public class EditqioPanel : QioPanel
    {
        /// <summary>
        /// Intermediate result of the first binding stage, keyed by an int. It is written by the
        /// OneWay binding set in the constructor and read by the second stage. The default
        /// dictionary sits in metadata and is the one object shared by every panel that never
        /// receives a value.
        /// </summary>
        internal static readonly DependencyProperty SyncsPointCollectionProperty = DependencyProperty.Register("SyncsPointCollection",
            typeof(Dictionary<int, ObservableCollection<PointStatus>>), typeof(EditqioPanel), new PropertyMetadata(new Dictionary<int, ObservableCollection<PointStatus>>()));
        internal Dictionary<int, ObservableCollection<PointStatus>> SyncsPointCollection
        {
            get => (Dictionary<int, ObservableCollection<PointStatus>>)GetValue(SyncsPointCollectionProperty);
            set => SetValue(SyncsPointCollectionProperty, value);
        }
        /// <summary>
        /// Has no CLR wrapper here. The selection clips below reach Selected through their
        /// inherited DataContext, not through this property.
        /// </summary>
        internal static readonly DependencyProperty SelectedProperty = DependencyProperty.Register("Selected",
            typeof(Selected), typeof(EditqioPanel), new PropertyMetadata(new Selected()));
        /// <summary>
        /// Starts as a collection holding only index 0, so that entry is selected until a caller
        /// replaces the collection.
        /// </summary>
        public static DependencyProperty SelectIndexsProperty = DependencyProperty.Register("SelectIndexs",
            typeof(ObservableCollection<int>), typeof(EditqioPanel), new PropertyMetadata(new ObservableCollection<int>(new int[] { 0 })));
        public ObservableCollection<int> SelectIndexs
        {
            get => (ObservableCollection<int>)GetValue(SelectIndexsProperty);
            set => SetValue(SelectIndexsProperty, value);
        }
        public static DependencyProperty SampleDatasProperty = DependencyProperty.Register("SampleDatas",
            typeof(short[]), typeof(EditqioPanel), new PropertyMetadata(new short[] { }));
        public short[] SampleDatas
        {
            get => (short[])GetValue(SampleDatasProperty);
            set => SetValue(SampleDatasProperty, value);
        }
        /// <summary>
        /// Output of the second binding stage. Both the sync point layer and the foreground layer
        /// bind to it, so they draw from the same element lists.
        /// </summary>
        internal static readonly DependencyProperty FrameworkElementCollectionProperty = DependencyProperty.Register("FrameworkElementCollection",
            typeof(Dictionary<int, List<IElement>>), typeof(EditqioPanel), new PropertyMetadata(new Dictionary<int, List<IElement>>()));
        internal Dictionary<int, List<IElement>> FrameworkElementCollection
        {
            get => (Dictionary<int, List<IElement>>)GetValue(FrameworkElementCollectionProperty);
            set => SetValue(FrameworkElementCollectionProperty, value);
        }
        private readonly BaseOption<Size> UserControlSize = new BaseOption<Size>(Size.Empty, true);
        internal EditqioPanel(BaseOption<bool> stopBinding, Linear_RulerProperties vRulerProperties, Linear_RulerProperties hRulerProperties)
        {
            BindingGroup = new BindingGroup();

            var waveformPanels = new Grid() { Background = Brushes.Black };


            // Second stage: whenever SyncsPointCollection changes, the converter builds
            // FrameworkElementCollection from it. The size given to the converter's constructor is
            // the UserControlSize value at construction time, before any SizeChanged has run.
            SetBinding(FrameworkElementCollectionProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSyncsPointFrameworkElementCollection(hRulerProperties, UserControlSize.Value),
                Bindings =
                {
                    new Binding{ Path = new PropertyPath("SyncsPointCollection"), Source = this, Mode = BindingMode.OneWay },
                }
            });

            // First stage: six inputs, in this order, go to CalculateSyncsPointCollection, which
            // also receives stopBinding and both rulers. Syncs and SyncCount are read from this
            // panel as binding sources. The resulting expression is registered in the BindingGroup
            // created above.
            BindingGroup.BindingExpressions.Add(
            SetBinding(SyncsPointCollectionProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new CalculateSyncsPointCollection(stopBinding, hRulerProperties, vRulerProperties),
                Bindings =
                {
                    new Binding{ Path = new PropertyPath("Value"), Source = UserControlSize, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Range"), Source = hRulerProperties, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Syncs"), Source = this, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("SampleDatas"), Source = this, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("SelectIndexs"), Source = this, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("SyncCount"), Source = this, Mode = BindingMode.OneWay },
                }
            }));

            // Layers are added to the Grid back to front, so later children draw over earlier
            // ones: vertical lines first, then horizontal lines, sync points, the selection band
            // and the foreground.
            var vLineCanvas = new UserControl { Background = Brushes.Transparent };
            vLineCanvas.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeVLineContent(vRulerProperties),
                Bindings =
                {
                    new Binding{ Path = new PropertyPath("Value"), Source = UserControlSize, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Range"), Source = vRulerProperties, Mode = BindingMode.OneWay },
                }
            });
            waveformPanels.Children.Add(vLineCanvas);

            var hlinesCanvas = new UserControl { Background = Brushes.Transparent };
            hlinesCanvas.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeHLineContent(hRulerProperties),
                Bindings =
                {
                    new Binding{ Path = new PropertyPath("Value"), Source = UserControlSize, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Range"), Source = hRulerProperties, Mode = BindingMode.OneWay },
                }
            });
            waveformPanels.Children.Add(hlinesCanvas);

            var syncPointsCanvas = new UserControl { Background = Brushes.Transparent };
            syncPointsCanvas.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeEditqioContent(hRulerProperties, UserControlSize.Value),
                Bindings =
                {
                    new Binding{ Path = new PropertyPath("FrameworkElementCollection"), Source = this, Mode = BindingMode.OneWay },
                }
            });
            waveformPanels.Children.Add(syncPointsCanvas);


            // A white band filled by the select line converter. Its Clip comes from the selection
            // mask, so only the selected address span stays visible.
            var selectHByAddress = new UserControl { Background = Brushes.White };
            selectHByAddress.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeSelectHLineContent(hRulerProperties),
                Bindings =
                {
                    new Binding{ Path = new PropertyPath("Value"), Source = UserControlSize, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Range"), Source = hRulerProperties, Mode = BindingMode.OneWay },
                }
            });
            // Turns off anti-aliasing for this layer so the clipped band's edges stay sharp.
            selectHByAddress.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            // These bindings have no Source, so Selected.StartAddress, Selected.EndAddress and
            // Selected resolve against the inherited DataContext.
            selectHByAddress.SetBinding(ClipProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeSelectMask(hRulerProperties),
                Bindings =
                {
                    new Binding{ Path = new PropertyPath("Selected.StartAddress"), Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Selected.EndAddress"), Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Selected"), Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Value"), Source = UserControlSize, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Range"), Source = hRulerProperties, Mode = BindingMode.OneWay },
                }
            });
            waveformPanels.Children.Add(selectHByAddress);

            var foregroundPanel = new UserControl { Background = Brushes.Transparent };
            foregroundPanel.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeEditqioForegroundContent(hRulerProperties, UserControlSize.Value),
                Bindings =
                {
                    new Binding{ Path = new PropertyPath("FrameworkElementCollection"), Source = this, Mode = BindingMode.OneWay },
                }
            });
            // The foreground uses the same mask inputs as the white band, so both are cut to an
            // identical selection area.
            foregroundPanel.SetBinding(ClipProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeSelectMask(hRulerProperties),
                Bindings =
                {
                    new Binding{ Path = new PropertyPath("Selected.StartAddress"), Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Selected.EndAddress"), Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Selected"), Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Value"), Source = UserControlSize, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Range"), Source = hRulerProperties, Mode = BindingMode.OneWay },
                }
            });
            waveformPanels.Children.Add(foregroundPanel);


            Content = waveformPanels;

            SizeChanged += (sender, e) => 
            {
                // Feeds the new size into UserControlSize, the source each size binding in this
                // panel reads.
                UserControlSize.Value = e.NewSize;
            };

            DataContextChanged += (sender, args) => 
            {
                // Any other DataContext, including null, leaves the existing context menu in
                // place.
                if (!(args.NewValue is ViewModel viewModel))
                    return;

                // A new menu is built on each change to a ViewModel and is tied to both that view
                // model and this panel.
                ContextMenu = new EditQioContextMenu(viewModel, this);
            };
        }

        /// <summary>
        /// Maps a set of selected indices to 32 flags, one per index from 0 to 31, for use as a
        /// binding converter.
        /// </summary>
        internal class SelectIndexsToSyncsEnabledConverter : IValueConverters<ObservableCollection<bool>>
        {
            /// <summary>
            /// Keeps the last collection accepted by Convert, which is the only place it is set.
            /// </summary>
            protected ObservableCollection<int> SelectIndexs { get; private set; }

            /// <summary>
            /// The base gets an empty collection, and then DefaultValue is replaced with 32 false
            /// flags, so a rejected input yields all flags false.
            /// </summary>
            public SelectIndexsToSyncsEnabledConverter() : base(new ObservableCollection<bool>())
            {
                var def = new ObservableCollection<bool>();
                for (var i = 0; i < 32; i++)
                    def.Add(false);

                DefaultValue = def;
            }

            public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                try
                {
                    // The type test is exact, so a subclass of ObservableCollection<int> or any
                    // other type falls back to the default.
                    if (!VerifyValue(value) || value.GetType() != typeof(ObservableCollection<int>))
                        return DefaultValue;

                   SelectIndexs = (ObservableCollection<int>)value;

                    var syncsEnabled = new ObservableCollection<bool>();

                    // Example: SelectIndexs {0, 3} gives true at positions 0 and 3 and false at
                    // the other 30. Indices outside 0 to 31 are ignored, and duplicates still give
                    // a single true.
                    for (var i = 0; i < 32; i++)
                        syncsEnabled.Add(SelectIndexs.IndexOf(i) != -1);

                    return syncsEnabled;
                }
                catch
                {
                    // Any exception during conversion returns the same DefaultValue instance
                    // instead of reaching the binding engine.
                    return DefaultValue;
                }
            }
        }
    }
}
