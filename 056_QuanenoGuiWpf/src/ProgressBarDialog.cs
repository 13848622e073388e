/*
 * A progress window built entirely in code that shows a status text, a numeric percentage, a
 * progress bar and a Cancel button. Worker code reports through ProgressValueChanged, which moves
 * each update onto the dispatcher and sets ProgressBarValue and ProgressingText; the controls pick
 * these up through bindings that find the dialog as their ancestor Window. While CanClose is true,
 * a normal close request only cancels the token source and keeps the window open. EnforceClose is
 * the way to really close it then. Changing CanClose also edits the native window styles, and
 * OnSourceInitialized replays its value once the window handle exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Threading;
using Quaneno.Gui.Properties;

namespace Quaneno.Gui.Wpf
{
    public class ProgressBarDialog : Window
    {
        const int GWL_EXSTYLE = -20;
        const int WS_EX_DLGMODALFRAME = 0x0001;
        const int SWP_NOSIZE = 0x0001;
        const int SWP_NOMOVE = 0x0002;
        const int SWP_NOZORDER = 0x0004;
        const int SWP_FRAMECHANGED = 0x0020;
        const uint WM_SETICON = 0x0080;
        const int SC_SIZE = 0xF000;
        const int SC_MAXIMIZE = 0xF030;
        const int SC_MINIMIZE = 0xF020;
        const int SC_RESTORE = 0xF120;
        const int MF_GRAYED = 0x0001;
        const int MF_DISABLED = 0x0002;
        const int GWL_STYLE = -16;
        const int WS_SYSMENU = 0x80000;

        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool EnableMenuItem(IntPtr hMenu, uint uIdEnableItem, int uEnable);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetSystemMenu([In]IntPtr hWnd, [In]bool bRevert);

        public bool IsEnforceClose { get; private set; }

        private bool _dispose { get; set; }

        private CancellationTokenSource CancellationTokenSource { get; }


        public ProgressBarDialog(CancellationTokenSource cancellationTokenSource = null)
        {
            // The dialog disposes the token source only when it created it; a source passed in by
            // the caller is left for the caller to dispose.
            _dispose = cancellationTokenSource == null;
            CancellationTokenSource = cancellationTokenSource ?? new CancellationTokenSource();

            InitializeComponent();
        }

        private class CancelCommand : ICommand
        {
            private Window Window { get; }

            internal CancelCommand(Window window)
            {
                Window = window;
            }

            public void Execute(object parameter)
            {
                // Closing goes through OnClosing, so while CanClose is true this turns into a
                // cancellation request rather than a real close.
                Window.Close();
            }

            public bool CanExecute(object parameter)
            {
                // True whenever a window was supplied; the command manager's RequerySuggested
                // event drives re-evaluation.
                return Window != null;
            }

            public event EventHandler CanExecuteChanged
            {
                add
                {
                    CommandManager.RequerySuggested += value;
                }
                remove
                {
                    CommandManager.RequerySuggested -= value;
                }
            }
        }

        /// <summary>
        /// Picks the XAML resource dictionary text by the current culture name, falling back to
        /// en-US for unlisted cultures (for example "fr-FR"), and parses it. The header row then
        /// reads as "Progressing... ( 0 % )" with the defaults. The bar's Minimum and Maximum bind
        /// by name to this dialog's Minimum and Maximum properties. The button caption is looked up
        /// under the "Cancel" key, and its row is shown only while CanClose is true.
        /// </summary>
        private void InitializeComponent()
        {
            var uiLanguage = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            var UiLanguageDictionary = new Dictionary<string, string>()
            {
                ["en-US"] = Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Language_en_US,
                ["zh-CN"] = Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Language_zh_CN,
                ["zh-TW"] = Quaneno.Gui.Properties.Resources.Quaneno_Gui_Ui_Language_zh_TW,
            };
            if (!UiLanguageDictionary.ContainsKey(uiLanguage))
            {
                uiLanguage = "en-US";
            }
            var resourceDictionary = XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(
                UiLanguageDictionary[uiLanguage]
                ))) as ResourceDictionary;

            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.Height;
            Width = 250;

            StackPanel stackPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical,
                Margin = new Thickness(12)
            };


            Grid grid = new Grid()
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

            TextBlock progressingText = new TextBlock();
            progressingText.SetBinding(TextBlock.TextProperty, new Binding()
            {
                RelativeSource = new RelativeSource()
                {
                    AncestorType = typeof(Window),
                },
                Path = new PropertyPath(nameof(ProgressingText)),
                Mode = BindingMode.TwoWay,
            });
            grid.Children.Add(progressingText);
            Grid.SetColumn(progressingText, 0);

            TextBlock progressBarLeft = new TextBlock
            {
                Text = "... ("
            };
            grid.Children.Add(progressBarLeft);
            Grid.SetColumn(progressBarLeft, 1);

            TextBlock progressValue = new TextBlock();
            progressValue.SetBinding(TextBlock.TextProperty, new Binding()
            {
                RelativeSource = new RelativeSource()
                {
                    AncestorType = typeof(Window),
                },
                Path = new PropertyPath(nameof(ProgressBarValue)),
                Mode = BindingMode.TwoWay,
            });
            grid.Children.Add(progressValue);
            Grid.SetColumn(progressValue, 2);

            TextBlock progressBarRight = new TextBlock
            {
                Text = " % )"
            };
            grid.Children.Add(progressBarRight);
            Grid.SetColumn(progressBarRight, 3);

            DockPanel dockPanel1 = new DockPanel
            {
                Height = 18
            };
            dockPanel1.Children.Add(grid);

            stackPanel.Children.Add(dockPanel1);


            System.Windows.Controls.ProgressBar progressBar = new System.Windows.Controls.ProgressBar()
            {
                Height = 12,
            };
            progressBar.SetBinding(System.Windows.Controls.ProgressBar.ValueProperty, new Binding()
            {
                RelativeSource = new RelativeSource()
                {
                    AncestorType = typeof(Window),
                },
                Path = new PropertyPath(nameof(ProgressBarValue)),
                Mode = BindingMode.TwoWay,
            });
            progressBar.SetBinding(System.Windows.Controls.ProgressBar.MaximumProperty, new Binding()
            {
                RelativeSource = new RelativeSource()
                {
                    AncestorType = typeof(Window),
                },
                Path = new PropertyPath(nameof(System.Windows.Controls.ProgressBar.Maximum)),
                Mode = BindingMode.TwoWay,
            });
            progressBar.SetBinding(System.Windows.Controls.ProgressBar.MinimumProperty, new Binding()
            {
                RelativeSource = new RelativeSource()
                {
                    AncestorType = typeof(Window),
                },
                Path = new PropertyPath(nameof(System.Windows.Controls.ProgressBar.Minimum)),
                Mode = BindingMode.TwoWay,
            });
            DockPanel dockPanel = new DockPanel
            {
                Margin = new Thickness(8, 8, 8, 0)
            };
            dockPanel.Children.Add(progressBar);
            stackPanel.Children.Add(dockPanel);


            Button button = new Button
            {
                Width = 80,
                Height = 25,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Command = new CancelCommand(this),
            };
            button.SetBinding(Button.ContentProperty, new Binding()
            {
                Source = resourceDictionary,
                ConverterParameter = "Cancel",
                Converter = new ResourceDictionaryToStringConverter()
            });

            DockPanel dockPanel2 = new DockPanel()
            {
                Margin = new Thickness(0, 12, 0, 0)
            };
            dockPanel2.SetBinding(DockPanel.VisibilityProperty, new Binding()
            {
                RelativeSource = new RelativeSource()
                {
                    AncestorType = typeof(Window),
                },
                Path = new PropertyPath(nameof(CanClose)),
                Converter = new BooleanToVisibilityConverter(),
                Mode = BindingMode.TwoWay,
            });
            dockPanel2.Children.Add(button);
            stackPanel.Children.Add(dockPanel2);

            Content = stackPanel;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // A close request that does not come from EnforceClose, made while CanClose is true,
            // only signals cancellation. Setting e.Cancel keeps the window open until the worker
            // reacts and calls EnforceClose.
            if (!IsEnforceClose && CanClose)
            {
                CancellationTokenSource.Cancel();
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_dispose)
            {
                // Cleared before disposing, so a later OnClosed call will not dispose the token
                // source a second time.
                _dispose = false;
                CancellationTokenSource.Dispose();
            }
            base.OnClosed(e);
        }

        public void EnforceClose()
        {
            // Set before calling Close, so that OnClosing lets this close go through.
            IsEnforceClose = true;
            Close();
        }

        public string ProgressingText
        {
            get => (string)GetValue(ProgressingTextProperty);
            set => SetValue(ProgressingTextProperty, value);
        }
        /// <summary>
        /// Defaults to "Progressing"; the "... (" suffix comes from a separate text block.
        /// </summary>
        public static DependencyProperty ProgressingTextProperty = DependencyProperty.Register(
            nameof(ProgressingText), typeof(string), typeof(ProgressBarDialog), new PropertyMetadata("Progressing"));



        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // CanCloseChange needs a real window handle, which only exists from this point. Any
            // value set earlier is applied to the native window here.
            CanCloseChange(this, new DependencyPropertyChangedEventArgs(
                property: CanCloseProperty,
                oldValue: GetValue(CanCloseProperty),
                newValue: GetValue(CanCloseProperty)));
        }

        public void ProgressValueChanged(object sender, ProgressChangedEventArgs e)
        {
            // BeginInvoke returns at once, so any thread can call this. Send is the highest
            // dispatcher priority. If UserState is not a non-empty string, the previous text
            // stays, and the integer percentage is stored as a double.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                ProgressBarValue = e.ProgressPercentage;
                var text = e.UserState as string;
                if (!string.IsNullOrEmpty(text))
                {
                    ProgressingText = text;
                }
            }), DispatcherPriority.Send);
        }

        private static void AnyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public bool CanClose
        {
            get => (bool)GetValue(CanCloseProperty);
            set
            {
                var oldValue = (bool)GetValue(CanCloseProperty);
                var newValue = value;
                SetValue(CanCloseProperty, newValue);
                // When the value actually changes, the metadata callback has already run inside
                // SetValue. This explicit call runs the style update again, and also runs it when
                // the value is unchanged.
                CanCloseChange(this, new DependencyPropertyChangedEventArgs(CanCloseProperty, oldValue, newValue));
            }
        }
        public static DependencyProperty CanCloseProperty = DependencyProperty.Register(
            nameof(CanClose), typeof(bool), typeof(ProgressBarDialog), new PropertyMetadata(false, CanCloseChange));

        private static void CanCloseChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Before the source is initialized this handle is IntPtr.Zero.
            IntPtr hwnd = new WindowInteropHelper((Window)d).Handle;
            if (e.Property != CanCloseProperty)
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                // When true, the dialog gets the modal-frame extended style. SWP_FRAMECHANGED
                // redraws the frame without moving, resizing or reordering the window. Sending
                // WM_SETICON with a null icon for the large (1) and small (0) slots removes the
                // icons. Size, maximize, minimize and restore are then greyed out in the system
                // menu.
                var style = GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_DLGMODALFRAME;
                SetWindowLong(hwnd, GWL_EXSTYLE, style);
                SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
                SendMessage(hwnd, WM_SETICON, new IntPtr(1), IntPtr.Zero);
                SendMessage(hwnd, WM_SETICON, IntPtr.Zero, IntPtr.Zero);

                IntPtr h = GetSystemMenu(hwnd, false);
                EnableMenuItem(h, SC_SIZE, MF_DISABLED | MF_GRAYED);
                EnableMenuItem(h, SC_MAXIMIZE, MF_DISABLED | MF_GRAYED);
                EnableMenuItem(h, SC_MINIMIZE, MF_DISABLED | MF_GRAYED);
                EnableMenuItem(h, SC_RESTORE, MF_DISABLED | MF_GRAYED);
            }
            else
            {
                // When false, the WS_SYSMENU bit (0x80000) is cleared from the window style, which
                // removes the caption's system menu and its close button.
                SetWindowLong(hwnd,
                    GWL_STYLE,
                    GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
            }
        }

        public double ProgressBarValue
        {
            get => (double)GetValue(ProgressBarValueProperty);
            set
            {
                var oldValue = (double)GetValue(ProgressBarValueProperty);
                var newValue = value;
                SetValue(ProgressBarValueProperty, newValue);
                AnyChange(this, new DependencyPropertyChangedEventArgs(ProgressBarValueProperty, oldValue, newValue));
            }
        }
        /// <summary>
        /// Starts at 0. The percentage text shows this raw value, so it reads as a percent only
        /// while the range stays at its 0 to 100 default.
        /// </summary>
        public static DependencyProperty ProgressBarValueProperty = DependencyProperty.Register(
            nameof(ProgressBarValue), typeof(double), typeof(ProgressBarDialog), new PropertyMetadata(0d, AnyChange));

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set
            {
                var oldValue = (double)GetValue(MaximumProperty);
                var newValue = value;
                SetValue(MaximumProperty, newValue);
                AnyChange(this, new DependencyPropertyChangedEventArgs(MaximumProperty, oldValue, newValue));
            }
        }
        /// <summary>
        /// Starts at 100, so a value of 50 fills half the bar.
        /// </summary>
        public static DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(ProgressBarDialog), new PropertyMetadata(100d, AnyChange));

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set
            {
                var oldValue = (double)GetValue(MinimumProperty);
                var newValue = value;
                SetValue(MinimumProperty, newValue);
                AnyChange(this, new DependencyPropertyChangedEventArgs(MinimumProperty, oldValue, newValue));
            }
        }
        /// <summary>
        /// Starts at 0 and forms the lower end of the bar's range.
        /// </summary>
        public static DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double), typeof(ProgressBarDialog), new PropertyMetadata(0d, AnyChange));
    }
}
