/*
 * Hosts the CSV import dialog. On construction it loads its markup, picks a localized resource
 * dictionary by the current thread culture, and sets a new ImportCsvFileViewModel as its
 * DataContext. The caller passes an ImportCsvFileConfig to Initialize, shows the window, and
 * afterwards reads Timing and CsvSignals, both of which come from the view model. The dependency
 * properties carry styling and layout values. Two of them also push their values directly onto the
 * IndexColumn and SubIndexColumn columns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Gui.Wpf.Dialog
{
    public partial class ImportCsvFileWindow : Window
    {
        /// <summary>
        /// Created in the constructor, so it is set for the whole life of the window.
        /// </summary>
        private ImportCsvFileViewModel _vm;

        #region DependencyProperty
        #region Properties

        public double ControlHeight { get { return (double)GetValue(ControlHeightProperty); } set { SetValue(ControlHeightProperty, value); } }
        public static DependencyProperty ControlHeightProperty = DependencyProperty.Register(nameof(ControlHeight), typeof(double), typeof(ImportCsvFileWindow), new PropertyMetadata(34d));
        public Style DataGridStyle { get { return (Style)GetValue(DataGridStyleProperty); } set { SetValue(DataGridStyleProperty, value); } }
        /// <summary>
        /// The default grid style draws light gray lines and bold, centred column headers.
        /// </summary>
        public static DependencyProperty DataGridStyleProperty = DependencyProperty.Register(nameof(DataGridStyle), typeof(Style), typeof(ImportCsvFileWindow), new PropertyMetadata(new Style(typeof(DataGrid))
            {
                Setters =
                {
                    new Setter(DataGrid.HorizontalGridLinesBrushProperty, System.Windows.Media.Brushes.LightGray),
                    new Setter(DataGrid.VerticalGridLinesBrushProperty, System.Windows.Media.Brushes.LightGray),
                    new Setter(DataGrid.ColumnHeaderStyleProperty, new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader))
                    {
                        Setters =
                        {
                            new Setter(DataGrid.HorizontalContentAlignmentProperty, HorizontalAlignment.Center),
                            new Setter(DataGrid.FontWeightProperty, FontWeights.Bold)
                        }
                    })
                }
            }));
        public Style TextBlockStyle { get { return (Style)GetValue(TextBlockStyleProperty); } set { SetValue(TextBlockStyleProperty, value); } }
        public static DependencyProperty TextBlockStyleProperty = DependencyProperty.Register(nameof(TextBlockStyle), typeof(Style), typeof(ImportCsvFileWindow), new PropertyMetadata(new Style(typeof(TextBlock))
            {
                Setters =
                {
                    new Setter(TextBlock.FontWeightProperty, FontWeights.Bold)
                }
            }));
        public Style ButtonStyle { get { return (Style)GetValue(ButtonStyleProperty); } set { SetValue(ButtonStyleProperty, value); } }
        /// <summary>
        /// Default buttons are 64 by 22 with a 6-pixel gap on their left.
        /// </summary>
        public static DependencyProperty ButtonStyleProperty = DependencyProperty.Register(nameof(ButtonStyle), typeof(Style), typeof(ImportCsvFileWindow), new PropertyMetadata(new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter(WidthProperty, 64d),
                    new Setter(HeightProperty, 22d),
                    new Setter(MarginProperty, new Thickness(6,0,0,0))
                }
            }));
        public Style DockPanelStyle { get { return (Style)GetValue(DockPanelStyleProperty); } set { SetValue(DockPanelStyleProperty, value); } }
        public static DependencyProperty DockPanelStyleProperty = DependencyProperty.Register(nameof(DockPanelStyle), typeof(Style), typeof(ImportCsvFileWindow), new PropertyMetadata(new Style(typeof(DockPanel))));
        public Visibility SelectHeaderVisibility { get { return (Visibility)GetValue(SelectHeaderVisibilityProperty); } set { SetValue(SelectHeaderVisibilityProperty, value); } }
        /// <summary>
        /// The two columns swap: Visible shows IndexColumn and collapses SubIndexColumn, and any
        /// other value does the reverse. The callback does not run for the Collapsed default, so
        /// until a value is set the columns keep whatever visibility the markup gives them.
        /// </summary>
        public static DependencyProperty SelectHeaderVisibilityProperty = DependencyProperty.Register(nameof(SelectHeaderVisibility), typeof(Visibility), typeof(ImportCsvFileWindow), new PropertyMetadata(Visibility.Collapsed, (d, e) =>
        {
            ImportCsvFileWindow control = d as ImportCsvFileWindow;
            Visibility value = (Visibility)e.NewValue;
            if (control != null)
            {
                control.IndexColumn.Visibility = value;
                control.SubIndexColumn.Visibility = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
        }));
        public double SelectHeaderWidth { get { return (double)GetValue(SelectHeaderWidthProperty); } set { SetValue(SelectHeaderWidthProperty, value); } }
        public static DependencyProperty SelectHeaderWidthProperty = DependencyProperty.Register(nameof(SelectHeaderWidth), typeof(double), typeof(ImportCsvFileWindow), new PropertyMetadata(40d));
        public Style LeftCellStyle { get { return (Style)GetValue(LeftCellStyleProperty); } set { SetValue(LeftCellStyleProperty, value); } }
        /// <summary>
        /// Only IndexColumn receives this cell style. As with the callback above, the default is
        /// not applied until a new value is set.
        /// </summary>
        public static DependencyProperty LeftCellStyleProperty = DependencyProperty.Register(nameof(LeftCellStyle), typeof(Style), typeof(ImportCsvFileWindow), new PropertyMetadata(new Style(typeof(DataGridCell)), (d, e) =>
        {
            ImportCsvFileWindow control = d as ImportCsvFileWindow;
            Style value = e.NewValue as Style;
            if (control != null)
            {
                control.IndexColumn.CellStyle = value;
            }
        }));
        public ResourceDictionary ResourceDictionary
        {
            get
            {
                return (ResourceDictionary)GetValue(ResourceDictionaryProperty);
            }
            set
            {
                SetValue(ResourceDictionaryProperty, value);
            }
        }
        /// <summary>
        /// Holds the localized strings parsed in InitializeLanguage. The Title binding uses the
        /// dictionary object present at that moment.
        /// </summary>
        public static readonly DependencyProperty ResourceDictionaryProperty = DependencyProperty.Register(nameof(ResourceDictionary), typeof(ResourceDictionary), typeof(ImportCsvFileWindow), new FrameworkPropertyMetadata(null));
        #endregion
        #endregion

        public ImportCsvFileWindow()
        {
            // The markup loads before the rest, so IndexColumn and SubIndexColumn exist when later
            // property changes reach the callbacks.
            InitializeComponent();
            InitializeLanguage();
            InitializeDataContent();
        }

        private void InitializeLanguage()
        {
            // Only exact culture names match. "zh-TW" picks its own dictionary, while "zh-HK" or
            // "ja-JP" fall back to "en-US".
            string cultureName = Thread.CurrentThread.CurrentCulture.Name;
            Dictionary<string, string> resources = new Dictionary<string, string>()
            {
                { "en-US", global::Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_ImportCsvFileWindow_Ui_Language_en_US},
                { "zh-CN", global::Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_ImportCsvFileWindow_Ui_Language_zh_CN},
                { "zh-TW", global::Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_ImportCsvFileWindow_Ui_Language_zh_TW}
            };
            if (!resources.ContainsKey(cultureName))
            {
                cultureName = "en-US";
            }
            // Each resource is XAML text parsed from UTF-8 bytes. A root other than a
            // ResourceDictionary leaves the property null.
            ResourceDictionary = System.Windows.Markup.XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(resources[cultureName]))) as ResourceDictionary;
            // Title reads the "Title" entry through the converter. The binding keeps the current
            // dictionary object as its source, so assigning another ResourceDictionary later does
            // not change the title.
            SetBinding(TitleProperty, new System.Windows.Data.Binding()
            {
                Source = ResourceDictionary,
                ConverterParameter = "Title",
                Converter = new ResourceDictionaryToStringConverter()
            });
        }

        /// <summary>
        /// Falls back to 25, the same value the view model starts with.
        /// </summary>
        public double Timing
        {
            get
            {
                if (_vm == null)
                {
                    return 25;
                }
                return _vm.SelectedTiming;
            }
        }
        /// <summary>
        /// Holds the selected signals after OK, and is null after Cancel or before either.
        /// </summary>
        public List<CsvSignal> CsvSignals
        {
            get
            {
                if (_vm != null)
                {
                    return _vm.CsvSignals;
                }
                return null;
            }
        }

        /// <summary>
        /// Forwards the configuration to the view model, which fills the signal list and computes
        /// Time.
        /// </summary>
        public void Initialize(ImportCsvFileConfig config)
        {
            if (_vm != null)
            {
                _vm.Initialize(config);
            }
        }

        private void InitializeDataContent()
        {
            _vm = new ImportCsvFileViewModel();
            // Bindings in the markup resolve against this view model once it becomes the
            // DataContext.
            DataContext = _vm;
        }
    }
}
