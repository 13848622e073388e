/*
 * Hosts the main window and forwards its timer, drop and key events to commands taken from its
 * view model. When the DataContext is set, Window_DataContextChanged turns each view-model command
 * that has an input gesture into a key binding and binds the three command properties to the
 * matching ContextMenuItem commands. It then starts a one-second LoadTimer. Timer ticks, file
 * drops and preview key presses each run their command, if set, with a KeyValuePair holding this
 * window and the event data. The timer's IsActive flag is shared with OnActivated, which restarts
 * the timer when the flag has been cleared.
 */
using System;
using System.Collections.Generic;
using Quaneno.Gui.Wpf;
using Quaneno.VoiceEncoder.Core;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Quaneno.VoiceEncoder.Gui
{
    /// <summary>
    /// Interaction logic for DefaultForm.xaml
    /// </summary>
    public sealed partial class DefaultForm : MainWindowBase
    {
        #region Background Timer
        /// <summary>
        /// Holds the command run on each LoadTimer tick; it stays null until
        /// Window_DataContextChanged binds it, and while null a tick does nothing.
        /// </summary>
        public static readonly DependencyProperty BackgroundTimerCommandProperty = 
            DependencyProperty.Register
            (
                "BackgroundTimerCommand", 
                typeof(ICommand),
                typeof(DefaultForm),
                new PropertyMetadata((ICommand)null)
            );

        public ICommand BackgroundTimerCommand
        {
            get
            {
                return (ICommand)GetValue(BackgroundTimerCommandProperty);
            }
            set
            {
                SetValue(BackgroundTimerCommandProperty, value);
            }
        }
        #endregion
        
        #region On Drop
        /// <summary>
        /// Holds the command run when at least one file is dropped on the window.
        /// </summary>
        public static readonly DependencyProperty OnDropCommandProperty = 
            DependencyProperty.Register
            (
                "OnDropCommand", 
                typeof(ICommand),
                typeof(DefaultForm),
                new PropertyMetadata((ICommand)null)
            );

        public ICommand OnDropCommand
        {
            get
            {
                return (ICommand)GetValue(OnDropCommandProperty);
            }
            set
            {
                SetValue(OnDropCommandProperty, value);
            }
        }
        #endregion

        #region On Preview Key Down
        public static readonly DependencyProperty OnPreviewKeyDownCommandProperty = 
            DependencyProperty.Register
            (
                "OnPreviewKeyDownCommand", 
                typeof(ICommand),
                typeof(DefaultForm),
                new PropertyMetadata((ICommand)null)
            );

       public ICommand OnPreviewKeyDownCommand
        {
            get
            {
                return (ICommand)GetValue(OnPreviewKeyDownCommandProperty);
            }
            set
            {
                SetValue(OnPreviewKeyDownCommandProperty, value);
            }
        }
        #endregion

        #region Load Timer
        /// <summary>
        /// DispatcherTimer ticking once a second, with a public IsActive flag that OnActivated
        /// checks to decide whether to restart it.
        /// </summary>
        public class LoadTimer : DispatcherTimer
        {
            public bool IsActive;
            public LoadTimer()
            {
                // Starts true, so OnActivated does not restart the timer until something sets the
                // flag to false.
                IsActive = true;
                Interval = TimeSpan.FromSeconds(1);
            }
        }
        private readonly LoadTimer _reLoadTimer = new LoadTimer() { Interval = TimeSpan.FromSeconds(1) };

        private void ReLoadTimer_Tick(object sender, EventArgs e)
        {
            BackgroundTimerCommand?.Execute(new KeyValuePair<DefaultForm, EventArgs>(this, e));
        }
        public void LoadTimerStop()
        {
            _reLoadTimer.Stop();
        }
        public void LoadTimerStart()
        {
            _reLoadTimer.Start();
        }
        /// <summary>
        /// Copies the window's own IsActive state into the timer flag; if the window is inactive at
        /// that moment, the next activation restarts the timer.
        /// </summary>
        public void SetLoadTimerIsActive()
        {
            _reLoadTimer.IsActive = IsActive;
        }
        #endregion
        
        public DefaultForm()
        {
            InitializeComponent();

            Initialize();
        }

        private void Initialize()
        {
            FontFamily = Settings.FontFamily;
            FontSize = 12;
            MinHeight = 400;
            MinWidth = 800;
            AllowDrop = true;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = Settings.BackgroundBrush;
            ShowErrorMessages = false;
            UnlockEnable = true;

            WindowState = WindowState.Maximized;

            // Command wiring waits for this event because the commands come from the view model.
            DataContextChanged += Window_DataContextChanged;
            _reLoadTimer.Tick += ReLoadTimer_Tick;
        }
        
        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Cleared first so that a replaced view model leaves no key bindings from the previous
            // one.
            InputBindings.Clear();
            // Expects the new DataContext to be a ViewModel; each resulting key binding passes
            // this window as its command parameter.
            foreach (var Command in
                ((ViewModel)e.NewValue).Commands
                .Where(
                    (System.Collections.Generic.KeyValuePair<MenuItemType, ContextMenuItem> Command) => 
                    { 
                        return Command.Value.InputGesture != null;
                    })
                )
            {
                InputBindings.Add
                (
                    new KeyBinding(
                        Command.Value.Command,
                        (KeyGesture)Command.Value.InputGesture
                    )
                    {
                        CommandParameter = this
                    }
                );
            }
            
            // Bound to the item's Command property rather than copied, so the form follows that
            // property on the ContextMenuItem.
            SetBinding
            (
                BackgroundTimerCommandProperty,
                new System.Windows.Data.Binding()
                {
                    Source = ((ViewModel)e.NewValue).Commands[MenuItemType.BackgroundTimer],
                    Path = new PropertyPath(nameof(ContextMenuItem.Command))
                }
            );
            SetBinding
            (
                OnDropCommandProperty,
                new System.Windows.Data.Binding()
	            {
		            Source = ((ViewModel)e.NewValue).Commands[MenuItemType.OnDrop],
		            Path = new PropertyPath(nameof(ContextMenuItem.Command))
	            }
            );
            SetBinding
            (
	            OnPreviewKeyDownCommandProperty,
	            new System.Windows.Data.Binding()
	            {
		            Source = ((ViewModel)e.NewValue).Commands[MenuItemType.PreviewKeyDown],
		            Path = new PropertyPath(nameof(ContextMenuItem.Command))
	            }
            );
            
            // Started only after the bindings exist, so the first tick already finds
            // BackgroundTimerCommand.
            LoadTimerStart();
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            
            // Shows a copy cursor only when the drag carries a file list; any other data gets
            // None.
            drgevent.Effects = drgevent.Data.GetDataPresent(DataFormats.FileDrop)
                ? DragDropEffects.Copy
                : DragDropEffects.None;
        }
        protected override void OnDrop(DragEventArgs drgevent)
        {
            base.OnDrop(drgevent);
            
            // Reads the file list without format conversion; anything but a string array holding
            // at least one path is ignored and no command runs.
            if (!(drgevent.Data.GetData(DataFormats.FileDrop, false) is string[] result) || result.Length < 1) 
                return;
            
            OnDropCommand?.Execute(new KeyValuePair<DefaultForm, string[]>(this, result));
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // The command receives the original KeyEventArgs, so it sees the pressed key and the
            // event's Handled state.
            OnPreviewKeyDownCommand?.Execute(new KeyValuePair<DefaultForm, KeyEventArgs>(this, e));
        }
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // Example: if SetLoadTimerIsActive ran while the window was inactive, the flag is
            // false, so this activation starts the timer and sets the flag back to true.
            if (_reLoadTimer.IsActive == false)
            {
                LoadTimerStart();
                _reLoadTimer.IsActive = true;
            }
        }
    }
}
