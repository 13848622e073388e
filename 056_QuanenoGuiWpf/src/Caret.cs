/*
 * Draws a blinking one-pixel vertical caret over a hex editor, placed and shown through
 * multi-bindings to the editor's view model. Whenever the DataContext changes, the constructor
 * binds three properties. Visibility comes from whether the caret offset lies in the loaded
 * buffer. Left and Top come from finding the AbstractByte control for the caret's byte and
 * translating its origin into HexEditor coordinates. A thread-pool timer runs only while the
 * element is visible and flips Visible each second. Any move sets Visible back to true, so the
 * line shows at once at its new place.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quaneno.Gui.Wpf
{
    using System.Threading;
    using System.Windows.Media;
    using Quaneno.Gui.Wpf.Core;

    public sealed class Caret : FrameworkElement
    {
        readonly Pen _pen = new Pen(Brushes.Black, 1);
        private Timer _timer;

        public Caret()
        {
            // Each Binding's Source is fixed to the DataContext at the time it is built, so all
            // three bindings are rebuilt on every DataContext change; SetBinding replaces the
            // earlier binding on the same property.
            DataContextChanged += (sender, args) =>
            {
                // Four inputs feed the visibility test: first visible offset, caret offset, loaded
                // bytes and total length.
                SetBinding(VisibilityProperty, new MultiBinding
                {
                    Converter = new CaretVisibilityConverter(),
                    Bindings =
                    {
                        new Binding
                        {
                            Path = new PropertyPath("StartOffset"),
                            Source = DataContext,
                            Mode = BindingMode.OneWay
                        },
                        new Binding
                        {
                            Path = new PropertyPath("CaretOffset"),
                            Source = DataContext,
                            Mode = BindingMode.OneWay
                        },
                        new Binding
                        {
                            Path = new PropertyPath("ViewBuffer"),
                            Source = DataContext,
                            Mode = BindingMode.OneWay
                        },
                        new Binding
                        {
                            Path = new PropertyPath("Length"),
                            Source = DataContext,
                            Mode = BindingMode.OneWay
                        }
                    }
                });

                // Left and Top also bind to this element's own Visibility, so they are recomputed
                // when the caret is shown or hidden; while it is collapsed their converters return
                // their fallback value.
                SetBinding(LeftProperty, new MultiBinding
                    {
                        Converter = new CaretLeftConverter(this),
                        Bindings =
                        {
                            new Binding
                            {
                                Path = new PropertyPath("Visibility"),
                                Source = this,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("CaretOffset"),
                                Source = DataContext,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("CaretIsHexByte"),
                                Source = DataContext,
                                Mode = BindingMode.OneWay
                            },
                            new Binding
                            {
                                Path = new PropertyPath("CaretIsSecond"),
                                Source = DataContext,
                                Mode = BindingMode.OneWay
                            }
                        }
                    }
                );

                SetBinding(TopProperty, new MultiBinding
                {
                    Converter = new CaretTopConverter(this),
                    Bindings =
                    {
                        new Binding
                        {
                            Path = new PropertyPath("Visibility"),
                            Source = this,
                            Mode = BindingMode.OneWay
                        },
                        new Binding
                        {
                            Path = new PropertyPath("CaretOffset"),
                            Source = DataContext,
                            Mode = BindingMode.OneWay
                        },
                        new Binding
                        {
                            Path = new PropertyPath("CaretIsHexByte"),
                            Source = DataContext,
                            Mode = BindingMode.OneWay
                        }
                    }
                });
            };

            // The blink timer lives only while the element is visible, so a hidden caret leaves no
            // timer ticking.
            IsVisibleChanged += (sender, args) =>
            {
                if (IsVisible)
                {
                    InitializeTimer();
                }
                else
                {
                    DisposeTimer();
                }
            };
            // A frozen pen cannot change, so WPF skips change tracking on it when OnRender uses
            // it.
            _pen.Freeze();
        }

        /// <summary>
        /// Runs on a thread-pool thread; the toggle is marshalled with Dispatcher.Invoke because a
        /// dependency property may only be set on the thread that owns the element.
        /// </summary>
        private void BlinkCaret(object state)
        {
            Dispatcher?.Invoke((System.Action) (() => { Visible = !Visible; }));
        }

        private void InitializeTimer()
        {
            // Disposing first keeps repeated calls from leaving two timers toggling against each
            // other.
            DisposeTimer();
            // Due time 0 toggles at once, then every 1000 ms.
            _timer = new Timer(BlinkCaret, null, 0, 1000);
        }

        private void DisposeTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }


        /// <summary>
        /// Blink phase, separate from Visibility; OnRender needs both to be on before it draws.
        /// </summary>
        public bool Visible
        {
            get { return (bool) GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>
        /// AffectsRender makes every toggle call OnRender again, which is how the blink appears.
        /// </summary>
        private static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(Caret),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public double CaretHeight
        {
            get { return (double) GetValue(CaretHeightProperty); }
            set { SetValue(CaretHeightProperty, value); }
        }

        /// <summary>
        /// Default height is 18 device-independent units.
        /// </summary>
        private static readonly DependencyProperty CaretHeightProperty =
            DependencyProperty.Register("CaretHeight", typeof(double), typeof(Caret),
                new FrameworkPropertyMetadata(18.0,
                    delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                    {
                        if (e.NewValue != e.OldValue)
                        {
                            (d as Caret)?.InitializeTimer();
                        }
                    }));


        public double Left
        {
            get { return (double) GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }

        /// <summary>
        /// The change callback forces the caret on, so after a move it is drawn right away instead
        /// of waiting out an off phase of the blink.
        /// </summary>
        private static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(double), typeof(Caret),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender,
                    (o, args) =>
                    {
                        var caret = o as Caret;
                        if (caret != null && (args.NewValue != args.OldValue))
                        {
                            caret.Visible = true;
                        }
                    }));

        public double Top
        {
            get { return (double) GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }


        private static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(double), typeof(Caret),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender,
                    (o, args) =>
                    {
                        var caret = o as Caret;
                        if (caret != null && (args.NewValue != args.OldValue))
                        {
                            caret.Visible = true;
                        }
                    }));

        protected override void OnRender(DrawingContext dc)
        {
            // Draws from (Left, Top) straight down CaretHeight units; for Top 40 and the default
            // height 18 the line ends at y 58.
            if (Visible && Visibility == Visibility.Visible)
            {
                dc.DrawLine(_pen, new Point(Left, Top), new Point(Left, Top + CaretHeight));
            }
        }


        /// <summary>
        /// Resolves the caret's Y as the top of the AbstractByte control that shows the caret byte
        /// in the matching column.
        /// </summary>
        class CaretTopConverter : IMultiValueConverters
        {
            UserControl UserControl { get; }

            /// <summary>
            /// The HexEditor is looked up once, from the window the caret is in; if there is no
            /// window, UserControl stays null and Convert always falls back to DefaultValue.
            /// </summary>
            public CaretTopConverter(Caret caret) : base(3, 0.0)
            {
                var window = caret.GetWindow();
                UserControl = window?.GetFirstChildOfTypes<HexEditor>();
            }

            List<AbstractByte> Controls { get; set; }

            /// <summary>
            /// Starts at double.MinValue, so the first Convert always fills Controls, since any
            /// real ActualHeight is larger.
            /// </summary>
            double ActualHeight { get; set; } = double.MinValue;


            public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                try
                {
                    // Checks the three bound values' types before the casts below; any mismatch,
                    // or a missing editor, yields DefaultValue.
                    if (!VerifyValues(values) || !values[0].GetType().IsEnum ||
                        values[1].GetType() != typeof(long) ||
                        values[2].GetType() != typeof(bool) || UserControl == null)
                        return DefaultValue;
                    // The byte-control list is refreshed only when the editor grows past its
                    // largest height seen so far; for heights 300, then 500, then 400, only the
                    // first two calls rebuild it.
                    if (ActualHeight < UserControl.ActualHeight)
                    {
                        ActualHeight = UserControl.ActualHeight;
                        Controls = UserControl.GetChildOfTypes<AbstractByte>();
                    }


                    var visibility = (Visibility)values[0];
                    var caretOffsetOfByte = (long)values[1];
                    var caretIsHexByte = (bool)values[2];
                    if (visibility != Visibility.Visible) return DefaultValue;
                    // Takes the first control whose file position and hex-or-text column both
                    // match the caret; if none matches, the fallback is returned.
                    foreach (var control in Controls)
                    {
                        if (control.BytePositionInFile == caretOffsetOfByte && control.IsHexByte == caretIsHexByte)
                        {
                            return control.TranslatePoint(new Point(0, 0), UserControl).Y;
                        }
                    }

                    return DefaultValue;
                }
                catch (Exception)
                {
                    return DefaultValue;
                }
            }
        }

        /// <summary>
        /// Works like the Top converter, but returns an X offset inside the matching byte control.
        /// </summary>
        class CaretLeftConverter : IMultiValueConverters
        {
            UserControl UserControl { get; }

            public CaretLeftConverter(Caret caret) : base(4, 0.0)
            {
                var window = caret.GetWindow();
                UserControl = window?.GetFirstChildOfTypes<HexEditor>();
            }

            List<AbstractByte> Controls { get; set; }

            double ActualHeight { get; set; } = double.MinValue;

            public override object Convert(object[] values, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
            {
                try
                {
                    if (!VerifyValues(values) || !values[0].GetType().IsEnum ||
                        values[1].GetType() != typeof(long) || values[2].GetType() != typeof(bool) ||
                        values[3].GetType() != typeof(bool) || UserControl == null)
                        return DefaultValue;
                    if (ActualHeight < UserControl.ActualHeight)
                    {
                        ActualHeight = UserControl.ActualHeight;
                        Controls = UserControl.GetChildOfTypes<AbstractByte>();
                    }


                    var visibility = (Visibility)values[0];
                    var caretOffsetOfByte = (long)values[1];
                    var caretIsHexByte = (bool)values[2];
                    var isSecond = (bool)values[3];
                    if (visibility != Visibility.Visible) return DefaultValue;
                    foreach (var control in Controls)
                    {
                        if (control.BytePositionInFile == caretOffsetOfByte && control.IsHexByte == caretIsHexByte)
                        {
                            // The caret sits 2 units into a hex cell or 1 into a text cell, and
                            // moves to the cell's middle less 2 when CaretIsSecond is set; a hex
                            // cell at X 100 that is 20 wide gives 102, or 110 for the second
                            // position.
                            return control.TranslatePoint(new Point(0, 0), UserControl).X +
                                   (caretIsHexByte ? 2 : 1) + (isSecond ? control.ActualWidth / 2 - 2 : 0);
                        }
                    }

                    return DefaultValue;
                }
                catch (Exception)
                {
                    return DefaultValue;
                }
            }
        }

        /// <summary>
        /// Shows the caret only when its offset lies in the bytes currently loaded in the view.
        /// </summary>
        class CaretVisibilityConverter : IMultiValueConverters
        {
            public CaretVisibilityConverter() : base(4, Visibility.Collapsed)
            {
            }

            public override object Convert(object[] values, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
            {
                try
                {
                    if (!VerifyValues(values) || values[0].GetType() != typeof(long) ||
                        values[1].GetType() != typeof(long) || values[2].GetType() != typeof(byte[]) ||
                        values[3].GetType() != typeof(long))
                        return DefaultValue;
                    var startOffset = (long) values[0];
                    var caretOffset = (long) values[1];
                    var bytes = (byte[]) values[2];
                    var length = (long) values[3];
                    // The range is half-open over the buffer and also bounded by Length; with
                    // StartOffset 256 and a 512-byte buffer, offsets 256 through 767 are visible,
                    // as long as they do not exceed Length.
                    return caretOffset >= startOffset && caretOffset < startOffset + bytes.Length
                           && caretOffset <= length ? Visibility.Visible : DefaultValue;
                }
                catch (Exception)
                {
                    return DefaultValue;
                }
            }
        }
    }
}
