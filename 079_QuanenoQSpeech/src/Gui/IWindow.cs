using System;
using System.Windows;
using System.Windows.Input;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.QSpeech.Factory;
using ChipSeries = Quaneno.QSpeech.Core.ChipSeries;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Shared main window of the chip series: the title names the product and the series of the
    /// window's project, and a load timer (stopped while a build runs) hands its ticks to the bound
    /// ReLoadTimerCommand.
    /// </summary>
    public class IWindow : MainWindowBase
    {
        public static readonly DependencyProperty ReLoadTimerCommandProperty = DependencyProperty.Register(nameof(ReLoadTimerCommand), typeof(ICommand), typeof(IWindow), new PropertyMetadata(default(ICommand)));

        /// <summary>
        /// Every change rewrites the title, which names the series.
        /// </summary>
        public static readonly DependencyProperty ChipSeriesProperty = DependencyProperty.Register(nameof(ChipSeries),
            typeof(ChipSeries), typeof(IWindow), new PropertyMetadata(ChipSeries.Unknow, AnyChange));

        private readonly LoadTimer _reLoadTimer = new LoadTimer();

        public IWindow()
        {
            // The view model reports its own errors (MessageBoxFactory).
            ShowErrorMessages = false;
            AllowDrop = true;
            // The window takes the series of the project it shows.
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is ViewModel viewModel && viewModel.QSpeechProject != null)
                    ChipSeries = viewModel.QSpeechProject.Chip.ICSeries;
            };
            _reLoadTimer.Tick += (sender, args) => ReLoadTimerCommand?.Execute(new Tuple<IWindow, LoadTimer>(this, _reLoadTimer));
        }

        public ICommand ReLoadTimerCommand
        {
            get => (ICommand)GetValue(ReLoadTimerCommandProperty);
            set => SetValue(ReLoadTimerCommandProperty, value);
        }

        public ChipSeries ChipSeries
        {
            get { return (ChipSeries)GetValue(ChipSeriesProperty); }
            set { SetValue(ChipSeriesProperty, value); }
        }

        public void LoadTimerStop()
        {
            _reLoadTimer.Stop();
        }

        public void LoadTimerStart()
        {
            _reLoadTimer.Start();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // The timer starts on the first activation only.
            if (!_reLoadTimer.IsActive)
            {
                LoadTimerStart();
                _reLoadTimer.IsActive = true;
            }
        }

        /// <summary>
        /// The short product name of the entry assembly is a format whose {0} takes the title of
        /// the window's series, e.g. "Q-Speech {0} 4.00". Throws when the entry assembly has no
        /// QuanenoProductNameAttribute.
        /// </summary>
        protected override string GetTitle
        {
            get
            {
                var custom = System.Reflection.Assembly.GetEntryAssembly()?.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
                if (custom == null || custom.Length == 0)
                {
                    throw new ArgumentException($"{typeof(IWindow).FullName}: QuanenoProductNameAttribute not set!");
                }
                if (!(custom[0] is QuanenoProductNameAttribute quanenoProductNameAttribute))
                {
                    return String.Empty;
                }
                return String.Format(quanenoProductNameAttribute.ProductShortName, GuiFactory.GetChipSeriesTitle(ChipSeries));
            }
        }

        private static void AnyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is IWindow window))
                return;
            // Setting the flag rewrites the title with the new series.
            window.UseFullVersionTitle = false;
        }
    }
}
