/*
 * Builds a fixed-size dialog that shows one radio button per entry of the dictionary assigned to
 * Items and keeps the checked button in sync with Value. Setting Items raises AnyChanged, which
 * wraps the new dictionary in a Config through GetConfig and passes it to OnAnyParameterChanged.
 * That method rebuilds the group box content as a grid of radio buttons. Each button's text and
 * enabled state come from its entry's value object, and its checked state converts to and from
 * Value. Closing runs ClosingCommand first, so the command can cancel the close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Quaneno.VoiceEncoder.Core;
using System.Windows.Input;

namespace Quaneno.VoiceEncoder.Gui
{
    /// <summary>
    /// ConfigureDownloadForm.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigureDownloadForm : Window
    {
        /// <summary>
        /// Only changes to Items trigger a rebuild. The default empty dictionary raises no
        /// callback, so no buttons exist until Items is assigned.
        /// </summary>
        public static DependencyProperty ItemsProperty = DependencyProperty.Register(nameof(Items), typeof(object), typeof(ConfigureDownloadForm), new PropertyMetadata(new Dictionary<Enum, object>(), AnyChanged));
        /// <summary>
        /// Holds the current selection. Every radio button binds its IsChecked two-way to this
        /// property.
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(object), typeof(ConfigureDownloadForm), new PropertyMetadata());
        public static readonly DependencyProperty ClosingCommandProperty = DependencyProperty.Register(nameof(ClosingCommand), typeof(ICommand), typeof(ConfigureDownloadForm), new PropertyMetadata());

        public ConfigureDownloadForm()
        {
            InitializeComponent();
            FontFamily = Settings.FontFamily;
            FontSize = 12;
            MinHeight = 184;
            MinWidth = 204;
            // Height becomes 184. Width is copied from it, but MinWidth holds the window at 204
            // wide.
            Height = MinHeight;
            Width = Height;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = Settings.BackgroundBrush;
        }

        public object Items
        {
            get => GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        protected static void AnyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Called from a static callback, so the instance has to be recovered from the sender.
            var t = (ConfigureDownloadForm)d;
            t.OnAnyParameterChanged(t.GetConfig(d, e));
        }

        protected virtual Config GetConfig(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // While Items is changing, the incoming value is taken from the event arguments.
            // Otherwise the current Items value is read back from the object.
            return new Config(dependencyObject)
            {
                Items = e.Property != null && e.Property == ItemsProperty ? (IDictionary)e.NewValue : (IDictionary)dependencyObject.GetValue(ItemsProperty),
            };
        }

        protected virtual void OnAnyParameterChanged(Config config)
        {
            var grid = new Grid();
            grid.SetValue(MarginProperty, new Thickness(0, 5, 0, 0));
            List<RadioButton> radios = new List<RadioButton>();
            // Items must be an IDictionary. Any other type fails at the cast in GetConfig, and a
            // null value fails when enumerated.
            foreach (DictionaryEntry pair in config.Items)
            {
                RadioButton radio = new RadioButton
                {
                    Style = (Style)Resources["RadioButtonStyle"],
                };
                radio.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
                radio.SetBinding(ContentControl.ContentProperty, new Binding
                {
                    Mode = BindingMode.OneWay,
                    Source = pair.Value,
                    Path = new PropertyPath(nameof(IOptionBase.Text))
                });
                radio.SetBinding(IsEnabledProperty, new Binding
                {
                    Mode = BindingMode.OneWay,
                    Source = pair.Value,
                    Path = new PropertyPath(nameof(IOptionBase.Enabled))
                });
                // The whole dictionary entry is passed as the converter parameter, so the
                // converter can decide whether this entry is the one held in Value.
                radio.SetBinding(ToggleButton.IsCheckedProperty, new Binding
                {
                    Mode = BindingMode.TwoWay,
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(ConfigureDownloadForm),
                    },
                    Path = new PropertyPath(nameof(Value)),
                    ConverterParameter = pair,
                    Converter = new IDictionaryToBooleanConverter()
                });
                radios.Add(radio);
                // Each entry adds a star-sized row, so the buttons share the height evenly. For
                // example, three entries get one third each.
                grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });
            }
            for (int i = 0; i < radios.Count; i++)
            {
                var r = radios[i];
                grid.Children.Add(r);
                Grid.SetRow(r, i);
            }
            // Replaces any previous grid, so reassigning Items leaves no stale buttons.
            groupBox.SetValue(ContentControl.ContentProperty, grid);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The window and the event arguments travel together, so the command can set Cancel
            // before the base handler runs.
            ClosingCommand?.Execute(new KeyValuePair<Window, CancelEventArgs>(this, e));
            base.OnClosing(e);
        }
        public ICommand ClosingCommand
        {
            get => (ICommand)GetValue(ClosingCommandProperty);
            set => SetValue(ClosingCommandProperty, value);
        }

        /// <summary>
        /// Carries the changed object and its dictionary to OnAnyParameterChanged. Subclasses can
        /// extend it through GetConfig.
        /// </summary>
        protected class Config
        {
            internal Config(DependencyObject dependencyObject)
            {
                DependencyObject = dependencyObject;
            }

            internal DependencyObject DependencyObject { get; private set; }
            internal IDictionary Items { get; set; }
        }
    }
}
