/*
 * Overlays a playback cursor on a waveform area. The panel's only visible content is a transparent
 * layer whose Content is rebuilt by GenerateSynthesizeCursorPlayContent from the play time, sample
 * rate, current size, sample data and the ruler's Range. The size reaches that converter through
 * UserControlSize, which the SizeChanged handler keeps up to date. Callers therefore only set
 * PlayTime, SampleRate and SampleDatas.
 */
using Quaneno.Quick_IO.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class CursorPlayPanel : UserControl
    {
        public static DependencyProperty PlayTimeProperty = DependencyProperty.Register("PlayTime", typeof(long), typeof(CursorPlayPanel), new PropertyMetadata(0L));
        public long PlayTime
        {
            get => (long)GetValue(PlayTimeProperty);
            set => SetValue(PlayTimeProperty, value);
        }
        public static DependencyProperty SampleRateProperty = DependencyProperty.Register("SampleRate", typeof(int), typeof(CursorPlayPanel), new PropertyMetadata(0));
        public int SampleRate
        {
            get => (int)GetValue(SampleRateProperty);
            set => SetValue(SampleRateProperty, value);
        }
        /// <summary>
        /// The empty default array lives in the property metadata, so every panel without its own
        /// value shares that one instance.
        /// </summary>
        public static DependencyProperty SampleDatasProperty = DependencyProperty.Register("SampleDatas",
            typeof(short[]), typeof(CursorPlayPanel), new PropertyMetadata(new short[] { }));
        public short[] SampleDatas
        {
            get => (short[])GetValue(SampleDatasProperty);
            set => SetValue(SampleDatasProperty, value);
        }

        /// <summary>
        /// Holds the last rendered size so it can serve as a binding source. It starts as
        /// Size.Empty until the first SizeChanged arrives.
        /// </summary>
        private readonly BaseOption<Size> UserControlSize = new BaseOption<Size>(Size.Empty, true);

        internal CursorPlayPanel(Linear_RulerProperties rulerProperties)
        {
            var waveformPanels = new Grid();

            var vLineCanvas = new UserControl { Background = Brushes.Transparent };
            // All five inputs feed one converter, so a change to any of them, including the
            // ruler's Range, produces fresh cursor content. The converter receives the values in
            // the order the bindings are listed.
            vLineCanvas.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeCursorPlayContent(rulerProperties),
                Bindings =
                {
                    new Binding{ Path = new PropertyPath("PlayTime"), Source = this, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("SampleRate"), Source = this, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Value"), Source = UserControlSize, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("SampleDatas"), Source = this, Mode = BindingMode.OneWay },
                    new Binding{ Path = new PropertyPath("Range"), Source = rulerProperties, Mode = BindingMode.OneWay },
                }
            });
            waveformPanels.Children.Add(vLineCanvas);

            Content = waveformPanels;

            SizeChanged += (sender, e) => 
            {
                // Each new size replaces Value, which the size binding above reads through its
                // Value path.
                UserControlSize.Value = e.NewSize;
            };
        }
    }
}
