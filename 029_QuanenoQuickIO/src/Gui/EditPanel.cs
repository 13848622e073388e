using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// The edit area of the main window, on the main view model: the waveform above the IO signals
    /// of the project, the selection and mark layer over both, and a scroll bar. The horizontal
    /// ruler (SynthesizeHRulerProperties) is the visible sample range that zooming and scrolling
    /// change.
    /// </summary>
    public class EditPanel : UserControl
    {
        public static DependencyProperty SampleDatasProperty = DependencyProperty.Register("SampleDatas", typeof(short[]), typeof(EditPanel), new PropertyMetadata(new short[0], SampleDatasChanged));

        /// <summary>
        /// The sound of the open project; a new sound shows whole.
        /// </summary>
        public short[] SampleDatas
        {
            get => (short[])GetValue(SampleDatasProperty);
            set => SetValue(SampleDatasProperty, value);
        }

        /// <summary>
        /// Visible sample range of the waveform and the IO signals.
        /// </summary>
        internal Linear_RulerProperties SynthesizeHRulerProperties { get; } = new Linear_RulerProperties();

        /// <summary>
        /// Level range of the IO signals, 0 to 100.
        /// </summary>
        internal Linear_RulerProperties SynthesizeVRulerProperties { get; } = new Linear_RulerProperties();

        /// <summary>
        /// The sample under the mouse, or the start of the visible range before the mouse has
        /// moved over the panel.
        /// </summary>
        internal int ViewSample { get; private set; }

        private readonly BaseOption<bool> _stopBinding = new BaseOption<bool>(false, true);
        private readonly BaseOption<Size> _waveformSize = new BaseOption<Size>(Size.Empty, true);
        private readonly BaseOption<Size> _qioSize = new BaseOption<Size>(Size.Empty, true);

        public EditPanel()
        {
            SynthesizeVRulerProperties.SampleCahnge(0, 100, 1);

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var waveform = new WaveformPanel(SynthesizeVRulerProperties, SynthesizeHRulerProperties);
            waveform.SizeChanged += (sender, args) => _waveformSize.Value = args.NewSize;
            waveform.SetBinding(WaveformPanel.SelectedProperty, new Binding("Selected") { Mode = BindingMode.OneWay });
            waveform.SetBinding(WaveformPanel.CuePointsProperty, new Binding("TelrevanFile.CuePoints") { Mode = BindingMode.OneWay });
            waveform.SetBinding(WaveformPanel.DisplayCueProperty, new Binding("DisplayCue") { Mode = BindingMode.OneWay });
            waveform.SetBinding(WaveformPanel.SamplePointCollectionProperty, new MultiBinding
            {
                Mode = BindingMode.OneWay,
                Converter = new CalculateSamplePointPolylineCollection(_stopBinding, SynthesizeHRulerProperties, SynthesizeVRulerProperties),
                Bindings =
                {
                    new Binding("Value") { Source = _waveformSize, Mode = BindingMode.OneWay },
                    new Binding("Range") { Source = SynthesizeHRulerProperties, Mode = BindingMode.OneWay },
                    new Binding("TelrevanFile.SampleDatas") { Mode = BindingMode.OneWay },
                }
            });
            Grid.SetRow(waveform, 0);
            grid.Children.Add(waveform);

            var editqio = new EditqioPanel(_stopBinding, SynthesizeVRulerProperties, SynthesizeHRulerProperties);
            editqio.SizeChanged += (sender, args) => _qioSize.Value = args.NewSize;
            editqio.SetBinding(QioPanel.SyncsProperty, new Binding("TelrevanFile.Syncs") { Mode = BindingMode.OneWay, Converter = new SyncsCollectionConverter() });
            editqio.SetBinding(QioPanel.SyncCountProperty, new Binding("TelrevanFile.FileInfo.SyncCount") { Mode = BindingMode.OneWay, Converter = new ByteToIntConverter() });
            editqio.SetBinding(EditqioPanel.SampleDatasProperty, new Binding("TelrevanFile.SampleDatas") { Mode = BindingMode.OneWay });
            editqio.SetBinding(EditqioPanel.SelectIndexsProperty, new Binding("SelectSyncIndexs.Value") { Mode = BindingMode.TwoWay });
            editqio.SetBinding(EditqioPanel.SyncsPointCollectionProperty, new MultiBinding
            {
                Mode = BindingMode.OneWay,
                Converter = new CalculateSyncsPointCollection(_stopBinding, SynthesizeHRulerProperties, SynthesizeVRulerProperties),
                Bindings =
                {
                    new Binding("Value") { Source = _qioSize, Mode = BindingMode.OneWay },
                    new Binding("Range") { Source = SynthesizeHRulerProperties, Mode = BindingMode.OneWay },
                    new Binding("TelrevanFile.Syncs") { Mode = BindingMode.OneWay, Converter = new SyncsCollectionConverter() },
                    new Binding("TelrevanFile.SampleDatas") { Mode = BindingMode.OneWay },
                    new Binding("SelectSyncIndexs.Value") { Mode = BindingMode.OneWay },
                    new Binding("TelrevanFile.FileInfo.SyncCount") { Mode = BindingMode.OneWay, Converter = new ByteToIntConverter() },
                }
            });
            Grid.SetRow(editqio, 1);
            grid.Children.Add(editqio);

            var ctrl = new CtrlPanel(SynthesizeHRulerProperties);
            ctrl.SetBinding(CtrlPanel.MarksProperty, new Binding("TelrevanFile.Marks") { Mode = BindingMode.OneWay });
            Grid.SetRow(ctrl, 0);
            Grid.SetRowSpan(ctrl, 2);
            grid.Children.Add(ctrl);

            var scrollBar = new ScrollBar { Orientation = Orientation.Horizontal, Minimum = 0, SmallChange = 1 };
            scrollBar.SetBinding(RangeBase.MaximumProperty, new Binding("ScrollMax") { Source = SynthesizeHRulerProperties, Mode = BindingMode.OneWay });
            scrollBar.SetBinding(ScrollBar.ViewportSizeProperty, new Binding("Range") { Source = SynthesizeHRulerProperties, Mode = BindingMode.OneWay });
            scrollBar.SetBinding(RangeBase.ValueProperty, new Binding("Minimum") { Source = SynthesizeHRulerProperties, Mode = BindingMode.TwoWay });
            Grid.SetRow(scrollBar, 2);
            grid.Children.Add(scrollBar);

            MouseWheel += (sender, args) => new MouseWheelChangeCommand(scrollBar, this, ctrl, SynthesizeHRulerProperties).Execute(args);
            Content = grid;
            SetBinding(SampleDatasProperty, new Binding("TelrevanFile.SampleDatas") { Mode = BindingMode.OneWay });
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (ActualWidth <= SynthesizeHRulerProperties.TotalOffset)
                return;
            var x = e.GetPosition(this).X - SynthesizeHRulerProperties.StartOffset;
            var width = ActualWidth - SynthesizeHRulerProperties.TotalOffset;
            ViewSample = Math.Max(0, Math.Min(SampleDatas.Length - 1, SynthesizeHRulerProperties.Minimum + (int)Math.Round(x * SynthesizeHRulerProperties.Range / width, MidpointRounding.AwayFromZero)));
        }

        private static void SampleDatasChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var panel = (EditPanel)obj;
            var length = ((short[])args.NewValue)?.Length ?? 0;
            panel.SynthesizeHRulerProperties.SampleCahnge(0, Math.Max(0, length - 1), 1);
            panel.SynthesizeHRulerProperties.ScrollMin = 0;
            panel.SynthesizeHRulerProperties.ScrollMax = 0;
            panel.SynthesizeHRulerProperties.OnPropertyChanged();
            panel.ViewSample = 0;
        }

        /// <summary>
        /// SyncCount of the file is a byte; the converters take an int.
        /// </summary>
        private class ByteToIntConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value is byte count ? (int)count : value;

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => Binding.DoNothing;
        }

        /// <summary>
        /// Zooms the visible range one step per wheel notch (the steps halve the whole length), in
        /// for a positive delta and out for a negative one, keeping the middle of the view where
        /// it is.
        /// </summary>
        internal class MouseWheelChangeCommand : ICommands
        {
            protected ScrollBar ScrollBar { get; }
            protected EditPanel EditPanel { get; }
            protected CtrlPanel CtrlPanel { get; }
            protected Linear_RulerProperties RulerProperties { get; }

            internal MouseWheelChangeCommand(ScrollBar scrollBar, EditPanel editPanel, CtrlPanel ctrlPanel, Linear_RulerProperties rulerProperties)
            {
                ScrollBar = scrollBar;
                EditPanel = editPanel;
                CtrlPanel = ctrlPanel;
                RulerProperties = rulerProperties;
            }

            public override bool CanExecute(object parameter) => parameter is MouseWheelEventArgs && EditPanel.SampleDatas.Length > 1;

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                    return;
                var length = EditPanel.SampleDatas.Length;
                var deltas = GuiFactory.GetRulerDeltas(length).OrderBy(delta => delta.Key).Select(delta => delta.Value).ToList();
                // The step whose range is the current one, or the nearest larger step.
                var index = deltas.FindLastIndex(delta => delta >= RulerProperties.Range);
                index = Math.Max(0, index);
                index += ((MouseWheelEventArgs)parameter).Delta > 0 ? 1 : -1;
                index = Math.Max(0, Math.Min(deltas.Count - 1, index));
                Show(RulerProperties.Minimum + RulerProperties.Range / 2, deltas[index], length);
            }

            /// <summary>
            /// Shows range samples around the centre, within the sound.
            /// </summary>
            protected void Show(int centre, int range, int length)
            {
                var minimum = Math.Max(0, Math.Min(length - 1 - range, centre - range / 2));
                RulerProperties.SampleCahnge(minimum, minimum + range, 1);
                RulerProperties.ScrollMin = 0;
                RulerProperties.ScrollMax = length - 1 - range;
                RulerProperties.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Zooms the view to the selection.
        /// </summary>
        internal class MouseWheelSelectCommand : MouseWheelChangeCommand
        {
            protected ViewModel ViewModel { get; }

            internal MouseWheelSelectCommand(ViewModel viewModel, ScrollBar scrollBar, EditPanel editPanel, CtrlPanel ctrlPanel, Linear_RulerProperties rulerProperties)
                : base(scrollBar, editPanel, ctrlPanel, rulerProperties)
            {
                ViewModel = viewModel;
            }

            public override bool CanExecute(object parameter) => ViewModel.Selected.Length > 0 && EditPanel.SampleDatas.Length > 1;

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                    return;
                var length = EditPanel.SampleDatas.Length;
                var range = Math.Min(length - 1, ViewModel.Selected.Length);
                Show(ViewModel.Selected.StartAddress + range / 2, range, length);
            }
        }
    }
}
