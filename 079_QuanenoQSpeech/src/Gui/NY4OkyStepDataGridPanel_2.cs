/*
 * Builds a WPF data grid whose columns are generated at run time from the view model's column
 * settings for PinType.Sentence, rather than declared in markup. Construction loads a style
 * resource dictionary and sets grid behaviour, then every change of DataContext to a ViewModel
 * clears the columns and rebuilds one for each visible setting. Each column generator pairs a
 * TextBlock display cell with, for the editable kinds, a QuanenoMouseWheelComboBox editing cell.
 * Those editors share one set of handlers for initialization, selection, drop-down closing,
 * visibility, keys and mouse-over. The resources loaded at construction must exist before any
 * column is generated, because the generators look up their styles in them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;
using GridLength = System.Windows.GridLength;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// A data grid for sentence steps; its columns come from the bound ViewModel, and key handling
    /// is forwarded with PinType.Sentence as the pin.
    /// </summary>
    internal class NY4OkyStepDataGridPanel_2 : NY3DataGrid
    {
        public NY4OkyStepDataGridPanel_2()
        {
            Initialization();
            // Subscribed only after Initialization has replaced Resources, so a later DataContext
            // change builds columns against a dictionary that already holds the styles they look
            // up.
            DataContextChanged += OnDataContextChanged;
        }

        #region : Events :

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // A null DataContext or one of another type leaves the current columns as they are;
            // only a ViewModel triggers a rebuild.
            var viewModel = DataContext as ViewModel;
            if (viewModel == null) return;
            GenerateColumns(viewModel);
        }

        #endregion

        #region : Methods :

        /// <summary>
        /// 초기화
        /// </summary>
        private void Initialization()
        {
            // Replaces the grid's whole resource dictionary; every Resources[...] lookup below and
            // in the column generators reads from this one file.
            Resources = new ResourceDictionary() { Source = new Uri("/Quaneno.QSpeech;component/Gui/Style/DataGridStyle.xaml", UriKind.Relative) };
            // Lets the grid show a placeholder row for adding new items.
            SetValue(CanUserAddRowsProperty, true);
            SetValue(BackgroundProperty, Brushes.White);
            // Column and row virtualization keep only the visible cells realized, so the per-cell
            // combo boxes are created on demand.
            SetValue(EnableColumnVirtualizationProperty, true);
            SetValue(EnableRowVirtualizationProperty, true);
            SetValue(VirtualizingStackPanel.IsVirtualizingProperty, true);
            // Applied after Resources is set, since the style is read from that dictionary.
            SetValue(StyleProperty, Resources["DataGridStyle"]);
            // Handlers attached on the grid itself receive ScrollChanged and cell Selected events
            // that bubble up from its inner scroll viewer and cells.
            AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(DataGridScrollChanged));
            AddHandler(DataGridCell.SelectedEvent, new RoutedEventHandler(DataGridGotFocus));
        }

        /// <summary>
        /// 컬럼 출력
        /// </summary>
        private void GenerateColumns(ViewModel viewModel)
        {
            // Dropping all existing columns first means repeated DataContext changes never stack
            // duplicate columns.
            Columns.Clear();
            // Only entries whose Visibility is Visible get a column, and columns are added in the
            // order the collection enumerates them. For example, Step, Sentence and PA0 visible
            // with Section hidden yields three columns in that order.
            foreach (var column in viewModel.SentenceColumn[PinType.Sentence].Where(column => column.Value.Visibility == Visibility.Visible))
            {
                // A key not listed in this switch produces no column, even when it is visible.
                switch (column.Key)
                {
                    case ColumnType.Step: Columns.Add(StepColumnGenerate(viewModel)); break;
                    case ColumnType.Sentence: Columns.Add(SentenceColumnGenerate(viewModel)); break;
                    case ColumnType.Order: Columns.Add(OrderColumnGenerate(viewModel)); break;
                    case ColumnType.Section: Columns.Add(SectionColumnGenerate(viewModel)); break;
                    case ColumnType.PlaySpeed: Columns.Add(PlaySpeedColumnGenerate(viewModel)); break;
                    // All output-signal kinds share one generator; the ColumnType selects which
                    // pin's settings and signal the column shows.
                    case ColumnType.PA0:
                    case ColumnType.PA1:
                    case ColumnType.PA2:
                    case ColumnType.PA3:
                    case ColumnType.PB0:
                    case ColumnType.PB1:
                    case ColumnType.PB2:
                    case ColumnType.PB3:
                    case ColumnType.PC2:
                        Columns.Add(OutputSignalColumnGenerate(viewModel, column.Key));
                        break;
                }
            }
        }


        #region : Controls Event :
        /// <summary>
        /// Adapts the routed form of the visibility-change event to the
        /// DependencyPropertyChangedEventArgs overload of the same name.
        /// </summary>
        private void ComboBoxOnIsVisibleChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Events whose arguments are not QuanenoRoutedPropertyChangedEventArgs are ignored,
            // because only that type carries the Property needed to build the other argument type.
            var ev = e as QuanenoRoutedPropertyChangedEventArgs<object>;
            if (ev != null) ComboBoxOnIsVisibleChanged(sender, new DependencyPropertyChangedEventArgs(ev.Property, ev.OldValue, ev.NewValue));
        }
        /// <summary>
        /// Same adaptation as the visibility handler, for the mouse-over change event of the combo
        /// boxes.
        /// </summary>
        private void ComboBoxOnIsMouseDirectlyOverChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var ev = e as QuanenoRoutedPropertyChangedEventArgs<object>;
            if (ev != null) ComboBoxOnIsMouseDirectlyOverChanged(sender, new DependencyPropertyChangedEventArgs(ev.Property, e.OldValue, e.NewValue));
        }
        /// <summary>
        /// PreviewKeyChange
        /// </summary>
        protected override void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e)
        {
            // Forwards to the overload that takes a pin type, fixing it to PinType.Sentence for
            // this grid.
            OnPreviewKeyChange(up_down, sender, e, PinType.Sentence);
        }
        #endregion
        #region : Column Generate :

        /// <summary>
        /// 순서 컬럼
        /// </summary>
        private DataGridColumn StepColumnGenerate(ViewModel viewModel)
        {
            // A read-only text column 35 units wide whose cells show the row's StepIndex through
            // IntegerToStepIndexConverter.
            var column = new DataGridTextColumn();
            column.SetValue(DataGridColumn.HeaderStyleProperty, new LeftHeaderCellStyle());
            column.SetValue(DataGridColumn.CellStyleProperty, new LeftCellStyle());
            column.SetValue(DataGridBoundColumn.ElementStyleProperty, Resources["TextBlockCenterAligned"]);
            column.SetValue(DataGridColumn.IsReadOnlyProperty, true);
            column.SetValue(DataGridColumn.WidthProperty, new DataGridLength(35d));
            // The Header content is the ColumnType value, not display text; the HeaderTemplate
            // below supplies the visible title, so Header can identify which kind of column this
            // is.
            column.SetValue(DataGridColumn.HeaderProperty, ColumnType.Step);
            var header = new FrameworkElementFactory(typeof (TextBlock));
            // The title is read once, while the column is built; it changes only when the columns
            // are generated again.
            header.SetValue(TextBlock.TextProperty, viewModel.SentenceColumn[PinType.Sentence][ColumnType.Step].Title);
            var template = new DataTemplate { VisualTree = header };
            column.SetValue(DataGridColumn.HeaderTemplateProperty, template);
            // OneWay binding, so the cell never writes back to StepIndex.
            column.Binding = new Binding("StepIndex") { Mode = BindingMode.OneWay, Converter = new IntegerToStepIndexConverter() };
            return column;
        }
        /// <summary>
        /// 문장 번호 컬럼
        /// </summary>
        private DataGridColumn SentenceColumnGenerate(ViewModel viewModel)
        {
            // A template column: a TextBlock shows the sentence number, and a combo box replaces
            // it while the cell is in edit mode.
            var column = new DataGridTemplateColumn();
            column.SetValue(DataGridColumn.CellStyleProperty, new GeneralCellStyle());
            column.SetValue(DataGridColumn.WidthProperty, new DataGridLength(80d));
            column.SetValue(DataGridColumn.HeaderProperty, ColumnType.Sentence);
            var header = new FrameworkElementFactory(typeof (TextBlock));
            header.SetValue(TextBlock.TextProperty, viewModel.SentenceColumn[PinType.Sentence][ColumnType.Sentence].Title);
            column.SetValue(DataGridColumn.HeaderTemplateProperty, new DataTemplate { VisualTree = header });
            var cell = new FrameworkElementFactory(typeof (TextBlock));
            cell.SetValue(StyleProperty, Resources["TextBlockStyle"]);
            // Display text is SentenceNO passed through SentenceOrderIncConverter; the same
            // converter is applied to the editor's SelectedValue below so display and selection
            // agree.
            cell.SetBinding(TextBlock.TextProperty, new Binding("SentenceNO") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new SentenceOrderIncConverter() });
            column.SetValue(DataGridTemplateColumn.CellTemplateProperty, new DataTemplate { VisualTree = cell });
            // The factory is a template: every edited cell gets its own combo box instance with
            // these values, handlers and bindings.
            var editing = new FrameworkElementFactory(typeof (QuanenoMouseWheelComboBox));
            // SelectedValuePathProperty, StyleProperty, TagProperty and ItemsSourceProperty
            // reached through this grid are the same dependency properties a ComboBox owns, so
            // they apply to the combo box.
            editing.SetValue(NameProperty, "Sentence");
            // Items are read as pairs: the Key is shown and the Value is the selected value.
            editing.SetValue(SelectedValuePathProperty, "Value");
            editing.SetValue(DisplayMemberPathProperty, "Key");
            editing.SetValue(StyleProperty, Resources["ComboBoxStyle"]);
            editing.AddHandler(QuanenoMouseWheelComboBox.InitializedEvent, new EventHandler(OnInitialized));
            editing.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(SelectorOnSelectionChanged));
            editing.AddHandler(QuanenoMouseWheelComboBox.DropDownClosedEvent, new EventHandler(ComboBoxOnDropDownClosed));
            editing.AddHandler(QuanenoMouseWheelComboBox.IsVisibleChangedEvent, new RoutedPropertyChangedEventHandler<object>(ComboBoxOnIsVisibleChanged));
            editing.AddHandler(PreviewKeyDownEvent, new System.Windows.Input.KeyEventHandler(ComboBoxOnPreviewKeyDown));
            editing.AddHandler(QuanenoMouseWheelComboBox.IsMouseDirectlyOverChangedEvent, new RoutedPropertyChangedEventHandler<object>(ComboBoxOnIsMouseDirectlyOverChanged));

            // Tag of the editor combines the row item, this grid's Tag and this grid's ItemsSource
            // through MultiObjectConverter, giving the selection handler access to the row and its
            // grid context.
            var binding = new MultiBinding { Converter = new MultiObjectConverter() };
            // A Binding with no path binds to the row's data item itself.
            binding.Bindings.Add(new Binding());
            binding.Bindings.Add(new Binding("Tag") { Mode = BindingMode.OneWay, Source = this });
            binding.Bindings.Add(new Binding("ItemsSource") { Mode = BindingMode.OneWay, Source = this });
            editing.SetBinding(TagProperty, binding);

            // The choices are computed by SentencesEditToListConverter from the row item and the
            // whole ItemsSource of the grid, so they can depend on the other rows.
            binding = new MultiBinding { Converter = new SentencesEditToListConverter() };
            binding.Bindings.Add(new Binding());
            binding.Bindings.Add(new Binding("ItemsSource") { Mode = BindingMode.OneWay, Source = this });
            editing.SetBinding(ItemsSourceProperty, binding);
            // OneWay: picking an entry does not write SentenceNO back through this binding, so any
            // change has to come from SelectorOnSelectionChanged.
            editing.SetBinding(SelectedValueProperty, new Binding("SentenceNO") { Mode = BindingMode.OneWay, Converter = new SentenceOrderIncConverter() });
            column.SetValue(DataGridTemplateColumn.CellEditingTemplateProperty, new DataTemplate { VisualTree = editing });
            return column;
        }
        /// <summary>
        /// 음 번호 컬럼
        /// </summary>
        private DataGridColumn OrderColumnGenerate(ViewModel viewModel)
        {
            // A read-only text column 45 units wide showing SentenceIndex through
            // SentenceOrderIncConverter.
            var column = new DataGridTextColumn();
            column.SetValue(DataGridColumn.CellStyleProperty, new GeneralCellStyle());
            column.SetValue(DataGridBoundColumn.ElementStyleProperty, Resources["GeneralElementStyle"]);
            column.SetValue(DataGridColumn.IsReadOnlyProperty, true);
            column.SetValue(DataGridColumn.WidthProperty, new DataGridLength(45d));
            column.SetValue(DataGridColumn.HeaderProperty, ColumnType.Order);
            var header = new FrameworkElementFactory(typeof (TextBlock));
            header.SetValue(TextBlock.TextProperty, viewModel.SentenceColumn[PinType.Sentence][ColumnType.Order].Title);
            var template = new DataTemplate { VisualTree = header };
            column.SetValue(DataGridColumn.HeaderTemplateProperty, template);
            column.Binding = new Binding("SentenceIndex") { Mode = BindingMode.OneWay, Converter = new SentenceOrderIncConverter() };
            return column;
        }
        /// <summary>
        /// 섹션 컬럼
        /// </summary>
        private DataGridColumn SectionColumnGenerate(ViewModel viewModel)
        {
            // Template column for the row's section; the display and the editor both go through
            // Section.Value.
            var column = new DataGridTemplateColumn();
            column.SetValue(DataGridColumn.CellStyleProperty, new GeneralCellStyle());
            column.SetValue(DataGridColumn.WidthProperty, new DataGridLength(80d));
            column.SetValue(DataGridColumn.HeaderProperty, ColumnType.Section);
            var header = new FrameworkElementFactory(typeof(TextBlock));
            header.SetValue(TextBlock.TextProperty, viewModel.SentenceColumn[PinType.Sentence][ColumnType.Section].Title);
            column.SetValue(DataGridColumn.HeaderTemplateProperty, new DataTemplate { VisualTree = header });
            var cell = new FrameworkElementFactory(typeof(TextBlock));
            cell.SetValue(StyleProperty, Resources["TextBlockStyle"]);
            // Shows the Label of the selected section; the text is empty when Section or its Value
            // is null.
            cell.SetBinding(TextBlock.TextProperty, new Binding("Section.Value.Label") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            column.SetValue(DataGridTemplateColumn.CellTemplateProperty, new DataTemplate { VisualTree = cell });
            var editing = new FrameworkElementFactory(typeof(QuanenoMouseWheelComboBox));
            editing.SetValue(SelectedValuePathProperty, "Value");
            editing.SetValue(DisplayMemberPathProperty, "Key");
            editing.SetValue(StyleProperty, Resources["ComboBoxStyle"]);
            editing.AddHandler(QuanenoMouseWheelComboBox.InitializedEvent, new EventHandler(OnInitialized));
            editing.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(ComboBoxChanged));
            editing.AddHandler(QuanenoMouseWheelComboBox.DropDownClosedEvent, new EventHandler(ComboBoxOnDropDownClosed));
            editing.AddHandler(QuanenoMouseWheelComboBox.IsVisibleChangedEvent, new RoutedPropertyChangedEventHandler<object>(ComboBoxOnIsVisibleChanged));
            editing.AddHandler(PreviewKeyDownEvent, new System.Windows.Input.KeyEventHandler(ComboBoxOnPreviewKeyDown));
            editing.AddHandler(QuanenoMouseWheelComboBox.IsMouseDirectlyOverChangedEvent, new RoutedPropertyChangedEventHandler<object>(ComboBoxOnIsMouseDirectlyOverChanged));
            // Unlike the sentence editor, this binding is TwoWay, so a selection is written
            // straight into Section.Value as soon as it changes.
            editing.SetBinding(SelectedValueProperty, new Binding("Section.Value") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            // The choices merge the grid Tag's VoiceSection.Items and MuteSection.Items; this only
            // works when the grid's Tag exposes both properties.
            var binding = new MultiBinding { Converter = new SectionsEditToListConverter() };
            binding.Bindings.Add(new Binding("Tag.VoiceSection.Items") { Mode = BindingMode.OneWay, Source = this });
            binding.Bindings.Add(new Binding("Tag.MuteSection.Items") { Mode = BindingMode.OneWay, Source = this });
            editing.SetBinding(ItemsSourceProperty, binding);
            column.SetValue(DataGridTemplateColumn.CellEditingTemplateProperty, new DataTemplate { VisualTree = editing });
            return column;
        }
        /// <summary>
        /// 속도 컬럼
        /// </summary>
        private DataGridColumn PlaySpeedColumnGenerate(ViewModel viewModel)
        {
            // Template column for the row's play speed, 80 units wide.
            var column = new DataGridTemplateColumn();
            column.SetValue(DataGridColumn.CellStyleProperty, new GeneralCellStyle());
            column.SetValue(DataGridColumn.WidthProperty, new DataGridLength(80d));
            column.SetValue(DataGridColumn.HeaderProperty, ColumnType.PlaySpeed);
            var header = new FrameworkElementFactory(typeof (TextBlock));
            header.SetValue(TextBlock.TextProperty, viewModel.SentenceColumn[PinType.Sentence][ColumnType.PlaySpeed].Title);
            column.SetValue(DataGridColumn.HeaderTemplateProperty, new DataTemplate { VisualTree = header });
            var cell = new FrameworkElementFactory(typeof (TextBlock));
            cell.SetValue(StyleProperty, Resources["TextBlockStyle"]);
            // The display text comes from EnumTypeToTextStringConverter given the current
            // PlaySpeed.Value together with its PlaySpeed.List.
            var binding = new MultiBinding { Converter = new EnumTypeToTextStringConverter() };
            binding.Bindings.Add(new Binding("PlaySpeed.Value") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            binding.Bindings.Add(new Binding("PlaySpeed.List") { Mode = BindingMode.OneWay });
            cell.SetBinding(TextBlock.TextProperty, binding);
            column.SetValue(DataGridTemplateColumn.CellTemplateProperty, new DataTemplate { VisualTree = cell });
            // Here the items are pairs whose Key is the stored value and whose Value.Text is the
            // label, the reverse of the sentence and section editors.
            var editing = new FrameworkElementFactory(typeof (QuanenoMouseWheelComboBox));
            editing.SetValue(SelectedValuePathProperty, "Key");
            editing.SetValue(DisplayMemberPathProperty, "Value.Text");
            editing.SetValue(StyleProperty, Resources["ComboBoxStyle"]);
            editing.AddHandler(QuanenoMouseWheelComboBox.InitializedEvent, new EventHandler(OnInitialized));
            editing.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(ComboBoxChanged));
            editing.AddHandler(QuanenoMouseWheelComboBox.DropDownClosedEvent, new EventHandler(ComboBoxOnDropDownClosed));
            editing.AddHandler(QuanenoMouseWheelComboBox.IsVisibleChangedEvent, new RoutedPropertyChangedEventHandler<object>(ComboBoxOnIsVisibleChanged));
            editing.AddHandler(PreviewKeyDownEvent, new System.Windows.Input.KeyEventHandler(ComboBoxOnPreviewKeyDown));
            editing.AddHandler(QuanenoMouseWheelComboBox.IsMouseDirectlyOverChangedEvent, new RoutedPropertyChangedEventHandler<object>(ComboBoxOnIsMouseDirectlyOverChanged));
            // Rebinding DataContext to the row's PlaySpeed makes the Enabled, Value and List paths
            // below resolve against that object instead of the row.
            editing.SetBinding(DataContextProperty, new Binding("PlaySpeed") { Mode = BindingMode.OneWay });
            // When PlaySpeed.Enabled is false, BooleanToVisibilityConverter collapses the editor,
            // so no combo box shows in edit mode.
            editing.SetBinding(VisibilityProperty, new Binding("Enabled") { Mode = BindingMode.OneWay, Converter = new BooleanToVisibilityConverter(), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            // OneWay, so the new speed must be applied by the ComboBoxChanged handler rather than
            // by this binding.
            editing.SetBinding(SelectedValueProperty, new Binding("Value") { Mode = BindingMode.OneWay });
            editing.SetBinding(ItemsSourceProperty, new Binding("List") { Mode = BindingMode.OneWay });
            column.SetValue(DataGridTemplateColumn.CellEditingTemplateProperty, new DataTemplate { VisualTree = editing });
            return column;
        }
        /// <summary>
        /// 출력 신호 컬럼
        /// </summary>
        private DataGridColumn OutputSignalColumnGenerate(ViewModel viewModel, ColumnType columnType)
        {
            // Display-only column for one output pin; it has no editing template.
            var column = new DataGridTemplateColumn();
            // The pin type comes from this column's settings; without one, an empty column with no
            // header, width or cell template is returned and still added to the grid.
            var pinType = viewModel.SentenceColumn[PinType.Sentence][columnType].PinType;
            if (pinType == null) return column;
            column.SetValue(DataGridColumn.CellStyleProperty, new GeneralCellStyle());
            column.SetValue(DataGridColumn.WidthProperty, new DataGridLength(70d));
            column.SetValue(DataGridColumn.HeaderProperty, columnType);
            var header = new FrameworkElementFactory(typeof(TextBlock));
            header.SetValue(TextBlock.TextProperty, viewModel.SentenceColumn[PinType.Sentence][columnType].Title);
            header.SetValue(StyleProperty, Resources["TextBlockStyle"]);
            // Requires Pins to be a Dictionary<PinType, IPin> holding this pin; otherwise the cast
            // or the lookup throws while the columns are built.
            header.SetValue(DataContextProperty, ((Dictionary<PinType, IPin>)viewModel.QSpeechProject.Pins)[pinType.Value]);
            // The header is greyed out whenever the project pin's OutputSignalEnabled is false.
            header.SetBinding(IsEnabledProperty, new Binding("OutputSignalEnabled") { Mode = BindingMode.OneWay, Source = ((Dictionary<PinType, IPin>)viewModel.QSpeechProject.Pins)[pinType.Value]});
            column.SetValue(DataGridColumn.HeaderTemplateProperty, new DataTemplate { VisualTree = header });
            // The variable is reused to build the cell element, not a second header.
            header = new FrameworkElementFactory (typeof (TextBlock));
            header.SetValue(StyleProperty, Resources["TextBlockStyle"]);
            // The row's OutputSignal collection is narrowed to this pin's entry by
            // OutputSignalsToOutputSignalConverter, with the pin type as the key; Value, List and
            // Enabled below are then read from that entry.
            header.SetBinding(DataContextProperty, new Binding("OutputSignal") { Mode = BindingMode.OneWay, Converter = new OutputSignalsToOutputSignalConverter(), ConverterParameter = pinType.Value });
            // Each cell is enabled or disabled by its own pin entry's Enabled, independently of
            // the header.
            header.SetBinding(IsEnabledProperty, new Binding("Enabled") { Mode = BindingMode.OneWay });
            // Text comes from EnumTypeToTextStringConverter given the entry's Value and List, the
            // same way the play-speed cell gets its text.
            var binding = new MultiBinding { Converter = new EnumTypeToTextStringConverter() };
            binding.Bindings.Add(new Binding("Value") { Mode = BindingMode.OneWay });
            binding.Bindings.Add(new Binding("List") { Mode = BindingMode.OneWay});
            header.SetBinding(TextBlock.TextProperty, binding);
            column.SetValue(DataGridTemplateColumn.CellTemplateProperty, new DataTemplate { VisualTree = header });
            return column;
        }
        #endregion

        #region : Converters, Comparers :
        /// <summary>
        /// Picks one pin's signal setting out of a row's per-pin collection of output signals.
        /// </summary>
        private class OutputSignalsToOutputSignalConverter : IValueConverters
        {
            /// <summary>
            /// Passes null to the base constructor.
            /// </summary>
            public OutputSignalsToOutputSignalConverter() : base(null)
            {
            }

            /// <summary>
            /// Returns the entry keyed by the parameter as a
            /// ListRuleOption&lt;StepOutputSignalType&gt;, or null when there is none.
            /// </summary>
            public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Checked first, so a value rejected by VerifyValue yields DefaultValue rather
                // than null.
                if (!VerifyValue(value)) return DefaultValue;
                // A missing value or missing pin type gives null, which leaves the cell with a
                // null DataContext and its Value, List and Enabled bindings with no source.
                if (value == null || parameter == null) return null;
                try
                {
                    // Read through the non-generic IDictionary, so any dictionary type works as
                    // long as it accepts the pin type as key.
                    var dictionary = (System.Collections.IDictionary)value;
                    // For example, with entries for PA0 and PB1 and parameter PC2, the lookup
                    // fails here and the cell gets null.
                    if (!dictionary.Contains(parameter)) return null;
                    // Any failure, such as a value that is not an IDictionary or an entry of
                    // another type, is caught below and also gives null.
                    return (ListRuleOption<StepOutputSignalType>)dictionary[parameter];
                }
                catch { return null; }
            }
        }
        #endregion

        #endregion
    }
}
