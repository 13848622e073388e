/*
 * Builds a progress window entirely in code: a fixed-size progress bar with a "value / maximum"
 * caption, both bound back to this window's Maximum and ProgressBarValue dependency properties.
 * Once the native handle exists, the system-menu style is stripped, which removes the title-bar
 * menu and close box. Callers set Maximum first and then raise ProgressBarValue, and the window
 * closes itself as soon as the value reaches or passes Maximum. The close check reads the changed
 * property from the event args and the other one from the object, so it gives the same answer
 * whether WPF's change callback or the setter invokes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;

namespace Quaneno.QSound.Gui.Dialog
{
    internal class ProcessWindow : Window
    {
        /// <summary>
        /// GWL_STYLE is the Win32 index for the window style, and WS_SYSMENU is the style bit for
        /// the title-bar system menu.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        internal ProcessWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SetValue(TitleProperty, "Process");
            SetValue(ShowInTaskbarProperty, false);
            SetValue(SizeToContentProperty, SizeToContent.WidthAndHeight);
            SetValue(ResizeModeProperty, ResizeMode.NoResize);
            SetValue(FontFamilyProperty, new FontFamily("Arial"));
            SetValue(TextOptions.TextFormattingModeProperty, TextFormattingMode.Display);

            var root = new Grid();
            root.SetValue(MarginProperty, new Thickness(20));

            var bar = new ProgressBar();
            bar.SetValue(WidthProperty, 342d);
            bar.SetValue(HeightProperty, 22d);
            bar.SetValue(RangeBase.MinimumProperty, 0d);
            // The relative-source bindings find this ProcessWindow as the nearest Window ancestor,
            // so the bar and captions follow its dependency properties.
            bar.SetBinding(RangeBase.MaximumProperty, new Binding()
            {
                RelativeSource = new RelativeSource { AncestorType = typeof(Window) },
                Path = new PropertyPath(nameof(Maximum)),
                Mode = BindingMode.TwoWay
            });
            bar.SetBinding(RangeBase.ValueProperty, new Binding()
            {
                RelativeSource = new RelativeSource { AncestorType = typeof(Window) },
                Path = new PropertyPath(nameof(ProgressBarValue)),
                Mode = BindingMode.OneWay
            });
            root.Children.Add(bar);

            // The caption grid sits in the same single root cell as the bar and is centred, so the
            // text overlays the bar.
            var sub = new Grid();
            sub.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            sub.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            sub.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            sub.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            sub.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            var tbv = new TextBlock();
            tbv.SetBinding(TextBlock.TextProperty, new Binding()
            {
                RelativeSource = new RelativeSource { AncestorType = typeof(Window) },
                Path = new PropertyPath(nameof(ProgressBarValue)),
                Mode = BindingMode.OneWay
            });
            sub.Children.Add(tbv);
            Grid.SetColumn(tbv, 0);

            var tbs = new TextBlock { Text = " / " };
            sub.Children.Add(tbs);
            Grid.SetColumn(tbs, 1);

            var tbm = new TextBlock();
            tbm.SetBinding(TextBlock.TextProperty, new Binding()
            {
                RelativeSource = new RelativeSource { AncestorType = typeof(Window) },
                Path = new PropertyPath(nameof(Maximum)),
                Mode = BindingMode.OneWay
            });
            sub.Children.Add(tbm);
            Grid.SetColumn(tbm, 2);

            root.Children.Add(sub);

            Content = root;
        }

        /// <summary>
        /// Maximum has no change callback, so changing it alone never closes the window; with the
        /// default of 0, any ProgressBarValue of 0 or more closes it.
        /// </summary>
        public static DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum),
            typeof(double), typeof(ProcessWindow), new PropertyMetadata(0d));

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            var hWnd = new WindowInteropHelper(this).Handle;
            var currentStyle = GetWindowLong(hWnd, GWL_STYLE);
            // Clearing only the WS_SYSMENU bit keeps every other style flag. This runs in
            // OnSourceInitialized because the handle does not exist before then.
            SetWindowLong(hWnd, GWL_STYLE, currentStyle & ~WS_SYSMENU);
            base.OnSourceInitialized(e);
        }

        public static DependencyProperty ProgressBarValueProperty = DependencyProperty.Register(nameof(
            ProgressBarValue), typeof(double), typeof(ProcessWindow), new PropertyMetadata(0d, AnyChange));

        public double ProgressBarValue
        {
            get => (double)GetValue(ProgressBarValueProperty);
            set
            {
                // The old value is read before SetValue so the manual event below carries the real
                // old/new pair.
                var current = (double)GetValue(ProgressBarValueProperty);
                SetValue(ProgressBarValueProperty, value);
                // SetValue fires AnyChange only when the value actually changes. This explicit
                // call also runs the check when the same value is set again.
                AnyChange(this, new DependencyPropertyChangedEventArgs(ProgressBarValueProperty, current, value));
            }
        }

        private static void AnyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a Window can be closed here; any other object is ignored.
            if (!(d is Window w)) return;
            double val = e.Property == ProgressBarValueProperty ? (double)e.NewValue : (double)d.GetValue(ProgressBarValueProperty);
            double max = e.Property == MaximumProperty ? (double)e.NewValue : (double)d.GetValue(MaximumProperty);
            // For example, with Maximum 10, setting ProgressBarValue to 9 keeps the window open,
            // while 10 or 12 closes it.
            if (val >= max)
            {
                w.Close();
            }
        }
    }
}
