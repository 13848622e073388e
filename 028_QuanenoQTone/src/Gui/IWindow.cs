/*
 * Base window that turns window events into calls on bindable ICommand properties, each given a
 * Tuple of the window and the event data. Data context changes, closing, drag-enter, drop and the
 * ticks of a private reload timer all go to their own command, and an unbound command makes the
 * event a no-op. The reload timer starts on the window's first activation, and LoadTimerStart and
 * LoadTimerStop let callers control it afterwards. The title comes from a product attribute on the
 * entry assembly, formatted with the title of the current chip series. On unlock, the window
 * requires a ViewModel as its DataContext and shows that view model's internal unlock area.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Quaneno.QTone.Core;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.QTone.Factory;
using ChipSeries = Quaneno.QTone.Core.ChipSeries;

namespace Quaneno.QTone.Gui
{
    public class IWindow : MainWindowBase
    {
        /// <summary>
        /// Each command property defaults to null, and every call site uses ?.Execute, so an
        /// unbound command is skipped.
        /// </summary>
        public static readonly DependencyProperty ReLoadTimerCommandProperty = DependencyProperty.Register(nameof(ReLoadTimerCommand), typeof(ICommand), typeof(IWindow), new PropertyMetadata(default(ICommand)));
        public static readonly DependencyProperty DataContextChangedCommandProperty = DependencyProperty.Register(nameof(DataContextChangedCommand), typeof(ICommand), typeof(IWindow), new PropertyMetadata(default(ICommand)));
        public static readonly DependencyProperty ClosedCommandProperty = DependencyProperty.Register(nameof(ClosedCommand), typeof(ICommand), typeof(IWindow), new PropertyMetadata(default(ICommand)));
        /// <summary>
        /// Defaults to NY2A. Every change also turns off UseFullVersionTitle through AnyChange.
        /// </summary>
        public static DependencyProperty ChipSeriesProperty = DependencyProperty.Register(nameof(ChipSeries),
          typeof(ChipSeries), typeof(IWindow), new PropertyMetadata(ChipSeries.NY2A, AnyChange));
        public static readonly DependencyProperty DragEnterCommandProperty = DependencyProperty.Register(nameof(DragEnterCommand), typeof(ICommand), typeof(IWindow), new PropertyMetadata(default(ICommand)));
        public static readonly DependencyProperty DropCommandProperty = DependencyProperty.Register(nameof(DropCommand), typeof(ICommand), typeof(IWindow), new PropertyMetadata(default(ICommand)));
        /// <summary>
        /// Shared by the Tick handler, OnActivated and the public start and stop methods; its
        /// IsActive flag records that the first activation already started it.
        /// </summary>
        private readonly LoadTimer _reLoadTimer = new LoadTimer();

        public IWindow()
        {
            // Unlocking is on, but only the internal keys from Settings are accepted, not the
            // Quaneno unlock key.
            ShowErrorMessages = false;
            AllowDrop = true;
            UnlockEnable = true;

            IsSupportQuanenoUnlockKey = false;
            UnlockEnableKeys = Settings.InternalUnlockEnableKeys;
            DataContextChanged += Window_DataContextChanged;
            // The parameter is Tuple<IWindow, LoadTimer>, so the command receives both the window
            // and the timer that ticked.
            _reLoadTimer.Tick += (sender, args) => ReLoadTimerCommand?.Execute(new Tuple<IWindow, LoadTimer>(this, _reLoadTimer));
            Loaded += IWindow_Loaded;
        }

        /// <summary>
        /// Moves a window that opens off the top or left edge back to 0; for example, Top of -20
        /// becomes 0. Subclasses can override this to skip the clamp.
        /// </summary>
        protected virtual void IWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.Top < 0)
                this.Top = 0;
            if (this.Left < 0)
                this.Left = 0;
        }

        public ICommand ReLoadTimerCommand
        {
            get => (ICommand)GetValue(ReLoadTimerCommandProperty);
            set => SetValue(ReLoadTimerCommandProperty, value);
        }

        public ICommand DataContextChangedCommand
        {
            get => (ICommand)GetValue(DataContextChangedCommandProperty);
            set => SetValue(DataContextChangedCommandProperty, value);
        }

        void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This tuple and the ones for closing, drag-enter and drop are typed Tuple<Window,
            // ...>, not Tuple<IWindow, ...>, so command handlers must cast to these exact types.
            DataContextChangedCommand?.Execute(new Tuple<Window, DependencyPropertyChangedEventArgs>(this, e));
        }

        public void LoadTimerStop()
        {
            _reLoadTimer.Stop();
        }

        public void LoadTimerStart()
        {
            _reLoadTimer.Start();
        }

        public ICommand ClosedCommand
        {
            get => (ICommand)GetValue(ClosedCommandProperty);
            set => SetValue(ClosedCommandProperty, value);
        }
        protected override void OnClosed(EventArgs e)
        {
            // The command runs before base.OnClosed, so it finishes before the window's Closed
            // event is raised.
            ClosedCommand?.Execute(new Tuple<Window, EventArgs>(this, e));
            base.OnClosed(e);
        }

        protected override string GetTitle
        {
            get
            {
                // Throws when the entry assembly has no QuanenoProductNameAttribute. Returns an
                // empty title when the first attribute found is not that type.
                var custom = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
                if (custom == null || custom.Length == 0)
                {
                    throw new ArgumentException($"{typeof(IWindow).FullName}: QuanenoProductNameAttribute not set!");
                }
                if (!(custom[0] is QuanenoProductNameAttribute quanenoProductNameAttribute))
                {
                    return String.Empty;
                }

                // ProductShortName is the format string and the chip series title fills {0}; for
                // example, "{0} Tool" with a title "X" gives "X Tool".
                return String.Format(quanenoProductNameAttribute.ProductShortName, GuiFactory.GetChipSeriesTitle(this.ChipSeries));
            }
        }

        /// <summary>
        /// Callback for ChipSeriesProperty that ignores objects that are not an IWindow. Assigning
        /// the value the property already holds raises no further change, so the callback does not
        /// run again.
        /// </summary>
        private static void AnyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is IWindow window))
                return;
            window.ChipSeries = (ChipSeries)e.NewValue;
            window.UseFullVersionTitle = false;
        }

        public ChipSeries ChipSeries
        {
            get { return (ChipSeries)GetValue(ChipSeriesProperty); }
            set { SetValue(ChipSeriesProperty, value); }
        }

        public ICommand DragEnterCommand
        {
            get => (ICommand)GetValue(DragEnterCommandProperty);
            set => SetValue(DragEnterCommandProperty, value);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // The base handler runs first, then the command gets the same event args.
            base.OnDragEnter(drgevent);
            DragEnterCommand?.Execute(new Tuple<Window, DragEventArgs>(this, drgevent));
        }

        public ICommand DropCommand
        {
            get => (ICommand)GetValue(DropCommandProperty);
            set => SetValue(DropCommandProperty, value);
        }

        protected override void OnDrop(DragEventArgs drgevent)
        {
            base.OnDrop(drgevent);
            DropCommand?.Execute(new Tuple<Window, DragEventArgs>(this, drgevent));
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // IsActive is set right after the first start, so later activations leave the timer as
            // it is.
            if (!_reLoadTimer.IsActive)
            {
                LoadTimerStart();
                _reLoadTimer.IsActive = true;
            }
        }

        protected override void OnApplicationUnlock()
        {
            // An unlock with any other kind of DataContext throws, and nothing is made visible.
            if (!(DataContext is ViewModel viewModel)) throw new Exception("InternalUnlockEnableKeys Check Error");
            viewModel.InternalUnlock = Visibility.Visible;
        }
    }
}
