using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Quaneno.QSpeech.Command;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// The window that opens when Q-Speech starts without a project: the user picks a chip series
    /// (the last one picked is preselected), and OK opens an editor window for it on its own thread
    /// (DefaultFormOkCommand). The form keeps the open editor windows and their view models, and
    /// the language they share.
    /// </summary>
    public class DefaultForm : Window
    {
        public static readonly DependencyProperty ButtonIsEnabledProperty =
            DependencyProperty.Register(nameof(ButtonIsEnabled), typeof(bool), typeof(DefaultForm), new PropertyMetadata(true));

        private int _formCount;

        public DefaultForm()
        {
            CultureInfo = Thread.CurrentThread.CurrentCulture;
            Title = "Q-Speech";
            Icon = Settings.Logo;
            FontFamily = Settings.FontFamily;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var series = ChipSeriesWords.GetChipSeries;
            var last = GuiFactory.GetLastSeries(series);
            var list = new ListBox { Margin = new Thickness(12), MinWidth = 200 };
            foreach (var chipSeries in series)
            {
                list.Items.Add(new ListBoxItem { Content = chipSeries.GetChipSeriesTitle(), Tag = chipSeries });
            }
            list.SelectedIndex = last != ChipSeries.Unknow ? Array.IndexOf(series, last) : 0;

            var ok = new Button { Content = "OK", Margin = new Thickness(12, 0, 12, 12), MinWidth = 80, IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right };
            ok.SetBinding(IsEnabledProperty, new Binding(nameof(ButtonIsEnabled)) { Source = this });
            var okCommand = new DefaultFormOkCommand();
            ok.Click += (sender, args) =>
            {
                if (list.SelectedItem is ListBoxItem item && okCommand.CanExecute(null))
                {
                    okCommand.Execute(new object[] { this, item.Tag });
                }
            };

            var panel = new StackPanel();
            panel.Children.Add(list);
            panel.Children.Add(ok);
            Content = panel;
        }

        /// <summary>
        /// Off while an editor window is being opened.
        /// </summary>
        public bool ButtonIsEnabled
        {
            get { return (bool)GetValue(ButtonIsEnabledProperty); }
            set { SetValue(ButtonIsEnabledProperty, value); }
        }

        /// <summary>
        /// The language of the editor windows; a new window starts in it.
        /// </summary>
        public CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// The open editor windows, each with its view model.
        /// </summary>
        public Dictionary<Window, ViewModel> OpenWindows { get; } = new Dictionary<Window, ViewModel>();

        /// <summary>
        /// The number of editor windows shown; once the form is closed, the application ends with
        /// the last of them.
        /// </summary>
        public int FormCount
        {
            get { return _formCount; }
            set
            {
                _formCount = value;
                if (_formCount <= 0 && !IsVisible)
                {
                    Application.Current?.Shutdown();
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (FormCount <= 0)
            {
                Application.Current?.Shutdown();
            }
        }
    }
}
