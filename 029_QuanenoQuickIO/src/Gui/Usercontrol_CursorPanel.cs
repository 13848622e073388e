/*
 * Two overlay panels that draw cursor graphics over sample data. Their drawings come from
 * multi-value converters that are re-run whenever any bound input changes. CursorPanel feeds its
 * converter the panel size, the sample array and a horizontal position X. CursorFocusPanel feeds
 * the selection, its start address, the size, the samples and the ruler range. Each panel copies
 * its own size into a BaseOption on SizeChanged, and that copy is what makes a resize trigger a
 * redraw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    internal class CursorPanel : UserControl
    {
        /// <summary>
        /// Sample values the cursor content is drawn against; the default is an empty array.
        /// </summary>
        public static DependencyProperty SampleDatasProperty = DependencyProperty.Register("SampleDatas",
            typeof(short[]), typeof(CursorPanel), new PropertyMetadata(new short[0]));

        /// <summary>
        /// Horizontal cursor position passed to the converter as its third input; setting it
        /// re-runs the drawing.
        /// </summary>
        public static DependencyProperty XProperty = DependencyProperty.Register("X",
            typeof(double), typeof(CursorPanel), new PropertyMetadata(0.0));

        /// <summary>
        /// Last size reported by SizeChanged, starting as Size.Empty until the first layout.
        /// </summary>
        private readonly BaseOption<Size> UserControlSize = new BaseOption<Size>(Size.Empty, true);

        public short[] SampleDatas
        {
            get { return (short[])GetValue(SampleDatasProperty); }
            set { SetValue(SampleDatasProperty, value); }
        }

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        internal CursorPanel()
        {
            var grid = new Grid();

            var userControlPanel = new UserControl();
            userControlPanel.SetValue(BackgroundProperty, Brushes.Transparent);
            // Inputs, in order: size, sample array, X; a change to any one rebuilds the content.
            userControlPanel.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeCursorContent(),
                Bindings = {
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = this.UserControlSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("SampleDatas"),
                        Source = this,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("X"),
                        Source = this,
                        Mode = BindingMode.OneWay
                    }
                }
            });
            grid.Children.Add(userControlPanel);

            Content = grid;
            // Updating the size option here drives the redraw after a resize.
            SizeChanged += (sender, e) => { UserControlSize.Value = e.NewSize; };
        }
    }

    /// <summary>
    /// Draws the focus graphics for the current selection, scaled by the ruler passed to the
    /// constructor.
    /// </summary>
    internal class CursorFocusPanel : UserControl
    {
        public static DependencyProperty SelectedProperty = DependencyProperty.Register("Selected",
            typeof(Selected), typeof(CursorFocusPanel), new PropertyMetadata(new Selected()));

        public static DependencyProperty SampleDatasProperty = DependencyProperty.Register("SampleDatas",
            typeof(short[]), typeof(CursorFocusPanel), new PropertyMetadata(new short[0]));

        private readonly BaseOption<Size> UserControlSize = new BaseOption<Size>(Size.Empty, true);

        public Selected Selected
        {
            get { return (Selected)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        public short[] SampleDatas
        {
            get { return (short[])GetValue(SampleDatasProperty); }
            set { SetValue(SampleDatasProperty, value); }
        }

        internal CursorFocusPanel(Linear_RulerProperties rulerProperties)
        {
            var grid = new Grid();

            var userControlPanel = new UserControl();
            userControlPanel.SetValue(BackgroundProperty, Brushes.Transparent);
            userControlPanel.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeCursorFocusContent(rulerProperties),
                Bindings = {
                    new Binding()
                    {
                        // Binding to Selected.StartAddress as well as Selected lets a change of
                        // the start address trigger a redraw even when the Selected object itself
                        // stays the same.
                        Path = new PropertyPath("Selected.StartAddress"),
                        Source = this,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Selected"),
                        Source = this,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Value"),
                        Source = this.UserControlSize,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("SampleDatas"),
                        Source = this,
                        Mode = BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path = new PropertyPath("Range"),
                        Source = rulerProperties,
                        Mode = BindingMode.OneWay
                    }
                }
            });
            grid.Children.Add(userControlPanel);

            Content = grid;
            SizeChanged += (sender, e) => { UserControlSize.Value = e.NewSize; };
        }
    }
}
