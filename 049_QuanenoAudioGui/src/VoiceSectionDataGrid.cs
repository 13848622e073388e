/*
 * Extends the WPF DataGrid for a table of sections. Several style and width dependency properties
 * pass their values to fixed groups of named columns through SetColumnProperty, which maps a
 * ColumnType to its column. During a drag, cell-level handlers compute InsertIndex and move a
 * horizontal insert Line, found under the grid's parent, scrolling when the pointer is near a row
 * edge. Editing is driven by the mouse: hovering an editable cell puts it into edit mode, and a
 * left press either toggles a boolean option or begins an edit. Combo-box handlers share a static
 * _editComboBox to open, commit and close drop-downs, and most of this mouse editing is switched
 * off while the view model reports MultiChange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;
using ColumnWidth = Quaneno.Audio.Gui.Core.ColumnWidth;
using VirtualMouse = Quaneno.SpiEncoder.Gui.VirtualMouse;

namespace Quaneno.Audio.Gui
{
    /// <summary>
    /// VoiceSectionDataGrid.xaml 的交互逻辑
    /// </summary>
    public partial class VoiceSectionDataGrid : DataGrid
    {
        #region Modify Event

        /// <summary>
        /// Defaults to null and has no change callback; it only holds a command for callers to bind
        /// to.
        /// </summary>
        public static readonly DependencyProperty FilePathModifyCommandProperty =
            DependencyProperty.Register(nameof(FilePathModifyCommand), typeof(ICommand), typeof(VoiceSectionDataGrid),
                new PropertyMetadata(null));

        public ICommand FilePathModifyCommand
        {
            get => (ICommand)GetValue(FilePathModifyCommandProperty);

            set => SetValue(FilePathModifyCommandProperty, value);
        }

        #endregion

        #region Style

        /// <summary>
        /// Each style callback below writes its new value onto a fixed list of columns through
        /// SetColumnProperty. No column gets CellStyle from two of these properties, so the order
        /// in which they are set does not change the result.
        /// </summary>
        public static readonly DependencyProperty AutoCellStyleProperty = DependencyProperty.Register(
            nameof(AutoCellStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null,
                (o, args) =>
                {
                    if (!(o is VoiceSectionDataGrid dataGrid)) return;

                    foreach (var x in new[]
                    {
                        ColumnType.FrameSize,
                        ColumnType.QioSignal,
                        ColumnType.NoiseFilter,
                        ColumnType.Optimizer,
                        ColumnType.Loop,
                        ColumnType.Split,
                        ColumnType.Mark,
                        ColumnType.PCT,
                        ColumnType.AD5
                    })
                    {
                        // A cleared style (null) is passed on too, so each listed column's
                        // CellStyle is reset to null rather than left alone.
                        dataGrid.SetColumnProperty(x, DataGridColumn.CellStyleProperty, args.NewValue);
                    }
                }));

        public Style AutoCellStyle
        {
            get => (Style)GetValue(AutoCellStyleProperty);
            set => SetValue(AutoCellStyleProperty, value);
        }

        public static readonly DependencyProperty FileNameCellStyleProperty = DependencyProperty.Register(
            nameof(FileNameCellStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null, (o, args) =>
            {
                if (!(o is VoiceSectionDataGrid dataGrid)) return;
                // Only the FileName column is touched here; FileNameTextBlockStyle below is a
                // separate property.
                dataGrid.SetColumnProperty(ColumnType.FileName, DataGridColumn.CellStyleProperty, args.NewValue);
            }));

        public Style FileNameCellStyle
        {
            get => (Style)GetValue(FileNameCellStyleProperty);
            set => SetValue(FileNameCellStyleProperty, value);
        }

        /// <summary>
        /// This sets ElementStyle, the style of the display element inside a cell, not CellStyle,
        /// so Sec and No can take both this and FirstCellStyle without one overwriting the other.
        /// </summary>
        public static readonly DependencyProperty ElementStyleProperty = DependencyProperty.Register(
            nameof(ElementStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null,
                (o, args) =>
                {
                    if (!(o is VoiceSectionDataGrid dataGrid)) return;
                    foreach (var x in new[]
                    {
                        ColumnType.Label,
                        ColumnType.Sec,
                        ColumnType.No,
                        ColumnType.SR,
                        ColumnType.SPIEncoder_SR,
                        ColumnType.RomSize,
                        ColumnType.MemorySize,
                        ColumnType.Status,
                    })
                    {
                        dataGrid.SetColumnProperty(x, DataGridBoundColumn.ElementStyleProperty, args.NewValue);
                    }
                }));

        public Style ElementStyle
        {
            get => (Style)GetValue(ElementStyleProperty);
            set => SetValue(ElementStyleProperty, value);
        }

        public static readonly DependencyProperty FirstCellStyleProperty = DependencyProperty.Register(
            nameof(FirstCellStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null, (o, args) =>
            {
                if (!(o is VoiceSectionDataGrid dataGrid)) return;
                foreach (var x in new[]
                {
                    ColumnType.Sec,
                    ColumnType.No,
                })
                {
                    dataGrid.SetColumnProperty(x, DataGridColumn.CellStyleProperty, args.NewValue);
                }
            }));

        public Style FirstCellStyle
        {
            get => (Style)GetValue(FirstCellStyleProperty);
            set => SetValue(FirstCellStyleProperty, value);
        }

        /// <summary>
        /// There is no change callback, so setting this pushes nothing onto any column; it only
        /// stores the style on the grid.
        /// </summary>
        public static readonly DependencyProperty FileNameTextBlockStyleProperty = DependencyProperty.Register(
            nameof(FileNameTextBlockStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null));

        public Style FileNameTextBlockStyle
        {
            get => (Style)GetValue(FileNameTextBlockStyleProperty);
            set => SetValue(FileNameTextBlockStyleProperty, value);
        }

        /// <summary>
        /// RomSizeBytes and RomSizeWords get their element style here rather than from
        /// ElementStyle, which covers only the plain RomSize column.
        /// </summary>
        public static readonly DependencyProperty RomSizeTextBlockStyleProperty = DependencyProperty.Register(
            nameof(RomSizeTextBlockStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null,
                (o, args) =>
                {
                    if (!(o is VoiceSectionDataGrid dataGrid)) return;
                    foreach (var x in new[]
                    {
                        ColumnType.RomSizeBytes,
                        ColumnType.RomSizeWords,
                    })
                    {
                        dataGrid.SetColumnProperty(x, DataGridBoundColumn.ElementStyleProperty, args.NewValue);
                    }
                }));

        public Style RomSizeTextBlockStyle
        {
            get => (Style)GetValue(RomSizeTextBlockStyleProperty);
            set => SetValue(RomSizeTextBlockStyleProperty, value);
        }

        /// <summary>
        /// Covers the algorithm and factor columns; Bandwidth and BitRate have their own properties
        /// just below, so each can be styled separately.
        /// </summary>
        public static readonly DependencyProperty ForegroundAutoCellStyleProperty = DependencyProperty.Register(
            nameof(ForegroundAutoCellStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null,
                (o, args) =>
                {
                    if (!(o is VoiceSectionDataGrid dataGrid)) return;
                    foreach (var x in new[]
                    {
                        ColumnType.Algorithm,
                        ColumnType.Factor,
                        ColumnType.NX1Factor,
                        ColumnType.NY6Factor,
                        ColumnType.NY7Factor
                    })
                    {
                        dataGrid.SetColumnProperty(x, DataGridColumn.CellStyleProperty, args.NewValue);
                    }
                }));

        public Style ForegroundAutoCellStyle
        {
            get => (Style)GetValue(ForegroundAutoCellStyleProperty);
            set => SetValue(ForegroundAutoCellStyleProperty, value);
        }

        public static readonly DependencyProperty BandwidthForegroundAutoCellStyleProperty = DependencyProperty.Register(
            nameof(BandwidthForegroundAutoCellStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null,
                (o, args) =>
                {
                    if (!(o is VoiceSectionDataGrid dataGrid)) return;
                    foreach (var x in new[]
                    {
                        ColumnType.Bandwidth,
                    })
                    {
                        dataGrid.SetColumnProperty(x, DataGridColumn.CellStyleProperty, args.NewValue);
                    }
                }));

        public Style BandwidthForegroundAutoCellStyle
        {
            get => (Style)GetValue(BandwidthForegroundAutoCellStyleProperty);
            set => SetValue(BandwidthForegroundAutoCellStyleProperty, value);
        }

        public static readonly DependencyProperty BitRateForegroundAutoCellStyleProperty = DependencyProperty.Register(
            nameof(BitRateForegroundAutoCellStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null,
                (o, args) =>
                {
                    if (!(o is VoiceSectionDataGrid dataGrid)) return;
                    foreach (var x in new[]
                    {
                        ColumnType.BitRate,
                    })
                    {
                        dataGrid.SetColumnProperty(x, DataGridColumn.CellStyleProperty, args.NewValue);
                    }
                }));

        public Style BitRateForegroundAutoCellStyle
        {
            get => (Style)GetValue(BitRateForegroundAutoCellStyleProperty);
            set => SetValue(BitRateForegroundAutoCellStyleProperty, value);
        }

        /// <summary>
        /// Sets HeaderStyle, not CellStyle, on the same six columns that GridColumnFastEdit toggles
        /// with a single click.
        /// </summary>
        public static readonly DependencyProperty DataGridCheckBoxColumnHeaderStyleProperty = DependencyProperty.Register(
            nameof(DataGridCheckBoxColumnHeaderStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null,
                (o, args) =>
                {
                    if (!(o is VoiceSectionDataGrid dataGrid)) return;
                    foreach (var x in new[]
                    {
                        ColumnType.NoiseFilter,
                        ColumnType.Loop,
                        ColumnType.Split,
                        ColumnType.PCT,
                        ColumnType.AD5,
                        ColumnType.Mark,
                    })
                    {
                        dataGrid.SetColumnProperty(x, DataGridColumn.HeaderStyleProperty, args.NewValue);
                    }
                }));

        public Style DataGridCheckBoxColumnHeaderStyle
        {
            get => (Style)GetValue(DataGridCheckBoxColumnHeaderStyleProperty);
            set => SetValue(DataGridCheckBoxColumnHeaderStyleProperty, value);
        }

        public static readonly DependencyProperty RomSizeTextBlockColumnHeaderStyleProperty = DependencyProperty.Register(
            nameof(RomSizeTextBlockColumnHeaderStyle), typeof(Style),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null,
                (o, args) =>
                {
                    if (!(o is VoiceSectionDataGrid dataGrid)) return;
                    foreach (var x in new[]
                    {
                        ColumnType.RomSizeBytes,
                        ColumnType.RomSizeWords,
                    })
                    {
                        dataGrid.SetColumnProperty(x, DataGridColumn.HeaderStyleProperty, args.NewValue);
                    }
                }));

        public Style RomSizeTextBlockColumnHeaderStyle
        {
            get => (Style)GetValue(RomSizeTextBlockColumnHeaderStyleProperty);
            set => SetValue(RomSizeTextBlockColumnHeaderStyleProperty, value);
        }

        /// <summary>
        /// Expects an ArrayList of DictionaryEntry items, each with a ColumnType Key and a
        /// ColumnWidth Value; Min and Max become that column's MinWidth and MaxWidth.
        /// </summary>
        public static readonly DependencyProperty ColumnWidthsProperty = DependencyProperty.Register(
            nameof(ColumnWidths), typeof(ArrayList),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(null,
                (o, args) =>
                {
                    if (!(o is VoiceSectionDataGrid dataGrid)) return;
                    // Any value that is not an ArrayList, including null, leaves the current
                    // widths unchanged.
                    if (!(args.NewValue is ArrayList source)) return;

                    var temp = new Dictionary<ColumnType, ColumnWidth>();
                    foreach (var item in source)
                    {
                        // An item that is not a DictionaryEntry becomes a default entry with a
                        // null Key and a null Value, so the Value test below skips it.
                        var dictionaryEntry = item as DictionaryEntry? ?? default;
                        // A key that is not a ColumnType falls back to ColumnType.No, so such an
                        // entry with a ColumnWidth value ends up sizing the No column.
                        var type = dictionaryEntry.Key as ColumnType? ?? ColumnType.No;
                        if ((dictionaryEntry.Value is ColumnWidth option))
                        {
                            // Dictionary.Add throws on a repeated key, so two entries that resolve
                            // to the same ColumnType (including two that fall back to No) raise an
                            // exception before any width is applied.
                            temp.Add(type, option);
                        }
                    }

                    // Widths are applied only after the whole list has been read.
                    foreach (var keyValue in temp)
                    {
                        dataGrid.SetColumnProperty(keyValue.Key, DataGridColumn.MinWidthProperty, keyValue.Value.Min);
                        dataGrid.SetColumnProperty(keyValue.Key, DataGridColumn.MaxWidthProperty, keyValue.Value.Max);
                    }
                }));

        public ArrayList ColumnWidths
        {
            get => (ArrayList)GetValue(ColumnWidthsProperty);
            set => SetValue(ColumnWidthsProperty, value);
        }

        /// <summary>
        /// Resolves a ColumnType to the grid's named column field and sets one dependency property
        /// on it. The map is rebuilt on every call, so it always reads the current column fields.
        /// </summary>
        private void SetColumnProperty(ColumnType type, DependencyProperty property, object value)
        {
            var typeDataGridColumnList = new Dictionary<ColumnType, DataGridColumn>
            {
                {ColumnType.Sec, COLUMN_SEC_NAME},
                {ColumnType.No, COLUMN_NO_NAME},
                {ColumnType.Label, COLUMN_LABEL_NAME},
                {ColumnType.FileName, COLUMN_FILE_NAME},
                {ColumnType.SR, COLUMN_SR_NAME},
                {ColumnType.SPIEncoder_SR, COLUMN_SPI_ENCODER_SR_NAME},
                {ColumnType.Algorithm, COLUMN_ALGORITHM},
                {ColumnType.Bandwidth, COLUMN_BANDWIDTH},
                {ColumnType.Factor, COLUMN_FACTOR},
                {ColumnType.NX1Factor, COLUMN_NX1_FACTOR},
                {ColumnType.NY6Factor, COLUMN_NY6_FACTOR},
                {ColumnType.NY7Factor, COLUMN_VALRATRA_FACTOR},
                {ColumnType.FrameSize, COLUMN_FRAME_SIZE_NAME},
                {ColumnType.BitRate, COLUMN_BIT_RATE_NAME},
                {ColumnType.Mark, COLUMN_MARK_NAME},
                {ColumnType.QioSignal, COLUMN_QIO_SIGNAL_NAME},
                {ColumnType.NoiseFilter, COLUMN_NOISE_FILTER_NAME},
                {ColumnType.Optimizer, COLUMN_OPTIMIZER_NAME},
                {ColumnType.Loop, COLUMN_LOOP_NAME},
                {ColumnType.RomSize, COLUMN_ROM_SIZE_NAME},
                {ColumnType.MemorySize, COLUMN_MEMORY_SIZE_NAME},
                {ColumnType.Split, COLUMN_SPLIT_NAME},
                {ColumnType.PCT, COLUMN_PCT_NAME},
                {ColumnType.AD5, COLUMN_AD5_NAME},
                {ColumnType.Status, COLUMN_STATUS_NAME},
                {ColumnType.RomSizeBytes, COLUMN_ROM_SIZE_ESTIMATED_BYTES_NAME},
                {ColumnType.RomSizeWords, COLUMN_ROM_SIZE_ESTIMATED_WORDS_NAME},
            };

            // Types with no entry in the map are ignored without any error.
            if (typeDataGridColumnList.ContainsKey(type))
            {
                typeDataGridColumnList[type].SetValue(property, value);
            }
        }

        #endregion

        #region Drag

        /// <summary>
        /// These are found lazily in the SizeChanged handler and stay null until then.
        /// </summary>
        protected Line InsertLine { get; private set; }
        protected ScrollBar VerticalScrollBar { get; private set; }
        protected ScrollBar HorizontalScrollBar { get; private set; }
        protected DataGridColumnHeadersPresenter HeaderElement { get; private set; }

        public VoiceSectionDataGrid()
        {
            InitializeComponent();
            // DataGridColumn objects are not in the visual tree and do not inherit DataContext, so
            // each column is given the new value directly whenever the grid's DataContext changes.
            this.DataContextChanged += (sender, args) =>
            {
                foreach (var item in this.Columns)
                {
                    item.SetValue(DataContextProperty, args.NewValue);
                }
            };
            // On resize, each element (insert line, header presenter, scroll bars) is looked up
            // under the parent only while it is still null, so the search stops repeating once it
            // succeeds.
            this.SizeChanged += (sender, e) =>
            {
                if (this.InsertLine == null)
                {
                    this.InsertLine = DependencyFactory.GetFirstChildOfTypes<Line>(this.Parent);
                }

                if (HeaderElement == null)
                {
                    HeaderElement =
                        DependencyFactory.GetFirstChildOfTypes<DataGridColumnHeadersPresenter>(this.Parent);
                }

                if ((VerticalScrollBar == null) || (HorizontalScrollBar == null))
                {
                    var scrollBars = DependencyFactory.GetChildOfTypes<ScrollBar>(this.Parent);
                    foreach (var scrollBar in scrollBars)
                    {
                        // These are the standard DataGrid template part names for its two scroll
                        // bars.
                        if (scrollBar.Name == "PART_VerticalScrollBar")
                        {
                            this.VerticalScrollBar = scrollBar;
                        }

                        if (scrollBar.Name == "PART_HorizontalScrollBar")
                        {
                            this.HorizontalScrollBar = scrollBar;
                        }
                    }
                }

                // Keeps the insert line ending at the vertical scroll bar. For example,
                // ActualWidth 800, X1 10 and a bar 17 wide give X2 = 773.
                if ((InsertLine != null) && (VerticalScrollBar != null))
                {
                    InsertLine.X2 = this.ActualWidth - InsertLine.X1 - this.VerticalScrollBar.ActualWidth;
                }
            };
        }

        // always -1 when AllowDrop false
        public static readonly DependencyProperty InsertIndexProperty = DependencyProperty.Register(
            nameof(InsertIndex), typeof(int),
            typeof(VoiceSectionDataGrid),
            new PropertyMetadata(-1));

        public int InsertIndex
        {
            get => (int)GetValue(InsertIndexProperty);
            set => SetValue(InsertIndexProperty, value);
        }

        /// <summary>
        /// Works out where a dragged item would land relative to the row under the pointer, moves
        /// InsertLine there and stores the target row in InsertIndex. When shift is true, it also
        /// scrolls when the pointer is near a row edge.
        /// </summary>
        private void ChangeInsertIndex(object sender, DragEventArgs args, bool shift)
        {
            if (!AllowDrop) return;

            // This is the visible height above the horizontal scroll bar; it is used to hide the
            // line once the line would fall below the viewport.
            var actualHeight = this.ActualHeight - this.HorizontalScrollBar.ActualHeight;

            var element = sender as FrameworkElement;
            // sender is the element raising the drag event, and its containing row supplies the
            // row index.
            var index = DataGridRow.GetRowContainingElement(element).GetIndex();
            double localPositionY = args.GetPosition(element).Y;
            double point = args.GetPosition(this).Y;
            // The pointer's Y in grid space minus its Y inside the element gives the element's top
            // edge in grid space.
            var restYChange = point - localPositionY;
            if (shift)
            {
                //Depend on DataGridRow ActualHeight.
                var mod = (point - HeaderElement.ActualHeight) % element.ActualHeight;
                // mod is the pointer's offset within a row band, counted from the bottom of the
                // header; the outer 30% at either end picks a neighbour row to scroll to. Example:
                // header 25, row height 20 and pointer at 83 give 58 % 20 = 18, which is above 14,
                // so the next row is scrolled into view; a pointer at 70 gives 5, below 6, so the
                // previous row is.
                var sign = mod == 0 ? 0 :
                    mod > element.ActualHeight * 0.7 ? 1 :
                    mod < element.ActualHeight * 0.3 ? -1 : 0;

                var target = index + sign;
                // The bounds check stops the first and last rows from scrolling to a neighbour
                // that does not exist.
                if (target >= 0 && target < this.Items.Count)
                {
                    this.ScrollIntoView(this.Items[target]);
                }
            }

            // In the lower half of the row, the reference edge becomes the row's bottom, so the
            // visibility test below checks that edge.
            if (localPositionY > element.ActualHeight / 2)
            {
                restYChange += element.ActualHeight;
            }

            // Example: a top edge at 380, a row 20 high and the pointer in the lower half give
            // 400; against a visible height of 390, the line collapses.
            InsertLine.Visibility = restYChange <= actualHeight ? Visibility.Visible : Visibility.Collapsed;

            InsertLine.X2 = this.ActualWidth - InsertLine.X1 - this.VerticalScrollBar.ActualWidth;
            // label equals point, so the Y values set below match restYChange.
            var label = args.GetPosition(this).Y;
            if (localPositionY > element.ActualHeight / 2)
            {
                // Lower half: the line sits on the row's bottom edge and the item is inserted
                // after this row. For example, row 3 with the pointer at local 15 of 20 gives
                // InsertIndex 4.
                InsertLine.Y1 = InsertLine.Y2 = label - localPositionY + element.ActualHeight;
                InsertIndex = index + 1;
            }
            else
            {
                // Upper half: the line sits on the row's top edge and the item is inserted before
                // this row.
                InsertLine.Y1 = InsertLine.Y2 = label - localPositionY;
                InsertIndex = index;
            }
        }

        internal void DataGridCellDragEnter(object sender, DragEventArgs args)
        {
            // Entering a cell only places the line; scrolling is left to DragOver, which fires
            // again and again while the pointer moves.
            ChangeInsertIndex(sender, args, false);
        }

        internal void DataGridCellDragLeave(object sender, DragEventArgs args)
        {
            // Leaving a cell clears both the line and the target index; entering the next cell
            // sets them again.
            InsertLine.Visibility = Visibility.Collapsed;
            InsertIndex = -1;
        }

        internal void DataGridCellDrop(object sender, DragEventArgs args)
        {
            // Only the line is hidden; InsertIndex keeps its last value, so it can still be read
            // after the drop.
            InsertLine.Visibility = Visibility.Collapsed;
        }

        internal void DataGridCellDragOver(object sender, DragEventArgs args)
        {
            ChangeInsertIndex(sender, args, true);
        }

        #endregion

        /// <summary>
        /// This field is static, so every instance of this grid shares one combo box reference. It
        /// holds the editor created by the current cell edit and is cleared whenever any edit ends.
        /// </summary>
        private static ComboBox _editComboBox;

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            _editComboBox = null;
        }

        /// <summary>
        /// True when closing the drop-down should count as choosing a value; when false, closing
        /// the list is followed by a simulated left click.
        /// </summary>
        private bool _changValue;

        private void ComboBoxOnInitialized(object sender, EventArgs e)
        {
            // The reference is recorded even in MultiChange mode; only the flag is skipped there.
            _editComboBox = sender as ComboBox;
            if (MultiChange) return;
            if (_editComboBox != null)
            {
                // A new combo box starts in the value-chosen state until the pointer moves over
                // it.
                _changValue = true;
            }
        }

        private void ComboBoxOnDropDownClosed(object sender, EventArgs e)
        {
            if (MultiChange) return;
            // The cell edit is committed as soon as the list closes, without the user having to
            // leave the cell.
            this.CommitEdit(DataGridEditingUnit.Cell, true);
            if (!_changValue)
            {
                VirtualMouse.LeftClick();
            }
        }

        private void ComboBoxOnIsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (MultiChange) return;
            // True only when the pointer has just left the combo box while its list is open, that
            // is, when it moved onto the open list; moving back onto the box, or leaving while the
            // list is shut, sets it false.
            _changValue = !(bool)e.NewValue && ((ComboBox)sender).IsDropDownOpen;
        }

        private void ComboBoxOnLoaded(object sender, RoutedEventArgs e)
        {
            if (MultiChange) return;
            // Opens the list as soon as the editor loads, so one press on a cell both begins the
            // edit and shows the choices.
            if (_editComboBox != null && _editComboBox.Visibility == Visibility.Visible)
            {
                _editComboBox.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// Any missing link in the chain from the view model down to the value reads as false.
        /// </summary>
        private bool MultiChange => (this.DataContext as VoiceSectionViewModel)?.Project?.Info?.MultiChange?.Value ?? false;

        internal void DataGridCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            // In MultiChange mode, a press is left to the grid's normal handling with no fast
            // edit.
            if (MultiChange) return;
            var cell = sender as DataGridCell;

            GridColumnFastEdit(cell, args);
        }

        internal void DataGridCellMouseEnter(object sender, MouseEventArgs args)
        {
            var cell = sender as DataGridCell;
            // Hovering an editable cell puts it into edit mode, and leaving it takes the cell out
            // again if it is still editable, so editors appear under the pointer without a click.
            if (!this.IsCellEditable(cell)) return;

            if (!cell.IsEditing)
            {
                cell.IsEditing = true;
            }
        }

        internal void DataGridCellMouseLeave(object sender, MouseEventArgs args)
        {
            var cell = sender as DataGridCell;

            if (!this.IsCellEditable(cell)) return;

            if (cell?.IsEditing == true)
            {
                cell.IsEditing = false;
            }
        }

        /// <summary>
        /// A cell is editable only if it is writable, no drop-down is open, its row is a Section,
        /// its column's option is enabled, and the section is Editable. The casts assume the NX1
        /// and NY4 option entries exist and have those types.
        /// </summary>
        private bool IsCellEditable(DataGridCell cell)
        {
            if (cell.IsReadOnly || (_editComboBox?.IsDropDownOpen ?? false)) return false;
            if (!(cell.DataContext is Section section)) return false;

            // This is null when the section has no NY5 option, which makes the PCT and AD5 entries
            // below null.
            var ny5Family = GlobalRule.GetOption<NY5Option>(section, ChipFamily.NY5);

            // Columns missing from this map, such as Label or FileName, skip the option check and
            // depend on section.Editable alone.
            var allOptions = new Dictionary<DataGridColumn, IOptionBase>
            {
                {COLUMN_ALGORITHM, ((NX1Option)section.Options[ChipFamily.NX1]).Algorithm},
                {COLUMN_BANDWIDTH, ((NX1Option)section.Options[ChipFamily.NX1]).SubbandBandwidth},
                {COLUMN_FACTOR, section.Factor},
                {COLUMN_NX1_FACTOR, section.NX1Factor},
                {COLUMN_NY6_FACTOR, section.NY6Factor},
                {COLUMN_VALRATRA_FACTOR, section.NY7Factor},
                {COLUMN_FRAME_SIZE_NAME, ((NY4Option)section.Options[ChipFamily.NY4]).FrameSize},
                {COLUMN_BIT_RATE_NAME, section.NX1Factor},
                {COLUMN_MARK_NAME, section.Mark},
                {COLUMN_QIO_SIGNAL_NAME, section.QioSignal},
                {COLUMN_NOISE_FILTER_NAME, section.NoiseFilter},
                {COLUMN_OPTIMIZER_NAME, section.Optimizer},
                {COLUMN_LOOP_NAME, section.Loop},
                {COLUMN_SPLIT_NAME, section.Split},
                {COLUMN_PCT_NAME, ny5Family?.PCT},
                {COLUMN_AD5_NAME, ny5Family?.AD5},
            };

            foreach (var option in allOptions)
            {
                // An option that is null, or whose Enabled is false or null, blocks editing of its
                // column.
                if (cell.Column == option.Key && option.Value?.Enabled != true)
                {
                    return false;
                }
            }

            // Example: an Algorithm cell whose option is enabled still returns false when the
            // section is not Editable.
            return section.Editable;
        }

        private void GridColumnFastEdit(DataGridCell cell, RoutedEventArgs e)
        {
            if (MultiChange) return;
            // Read-only cells, and clicks made while a drop-down is open, are ignored.
            if ((cell == null) || (cell.IsReadOnly) || ((_editComboBox != null) && _editComboBox.IsDropDownOpen)) return;

            if (!cell.IsFocused)
            {
                cell.Focus();
            }

            // Clicking replaces the whole selection with just this cell's row.
            this.SelectedItems.Clear();

            var dataGridRow = DependencyFactory.TryFindParent<DataGridRow>(cell);
            if (dataGridRow != null && !dataGridRow.IsSelected)
            {
                dataGridRow.IsSelected = !dataGridRow.IsSelected;
            }

            if (!(cell.Content is ContentPresenter presenter)) return;
            if (cell.Column == null) return;

            var section = presenter.Content as Section;
            // The column header must carry the ColumnType as an option's Value; columns with any
            // other kind of header are not fast-edited.
            if (!(cell.Column.Header is BaseOption<ColumnType> option)) return;

            if (section == null) return;

            var ny5Family = GlobalRule.GetOption<NY5Option>(section, ChipFamily.NY5);

            // For these boolean columns, one click toggles the value in place instead of opening
            // an editor.
            var allOption = new Dictionary<ColumnType, RuleOption_Section<bool>>
            {
                {ColumnType.Mark, section.Mark},
                {ColumnType.Loop, section.Loop},
                {ColumnType.NoiseFilter, section.NoiseFilter},
                {ColumnType.Split, section.Split},
                {ColumnType.AD5, ny5Family?.AD5},
                {ColumnType.PCT, ny5Family?.PCT},
            };

            if (allOption.ContainsKey(option.Value))
            {
                // A null option (no NY5 option for PCT or AD5) or a disabled one leaves both the
                // value and the cell unchanged, and the else branch is not taken for these
                // columns.
                if (allOption[option.Value]?.Enabled == true)
                {
                    allOption[option.Value].Value = !allOption[option.Value].Value;
                }
            }
            else
            {
                if (!cell.IsEditing)
                {
                    // Starts the edit, then focuses _editComboBox if a combo box has been recorded
                    // by that point.
                    this.BeginEdit(e);
                    _editComboBox?.Focus();
                }
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // Every drag that enters the grid starts with no target index until a cell handler
            // computes one.
            this.InsertIndex = -1;
            base.OnDragEnter(e);
        }
    }
}
