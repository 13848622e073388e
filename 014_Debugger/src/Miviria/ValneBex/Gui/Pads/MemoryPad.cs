/*
 * Shows target device memory from the current debugger as a virtual-mode grid of bytes, with combo
 * boxes that choose the memory type, page, radix and column count, and writes edited cells back to
 * the device. InitializeComponents builds the controls and waits for a debugger. Once one exists,
 * its step, start and stop events drive RefreshPad, RedrawContent and a reset of the grid.
 * RefreshPad passes the layout from GetMemoryGuiInfo to UpdateMemoryData, which keeps the previous
 * read, fetches a new array from DeviceService and sizes the rows; the grid then asks
 * OnCellValueNeeded for each cell's text. The combo handlers store their indices in fields that
 * the cell, edit and layout code read, so those fields must be set before a refresh. An edit that
 * differs from the value saved at begin-edit is written to the device, and RefreshAllPads is then
 * called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Miviria.Core.WinForms;
using Miviria.ValneBex.Debugging;
using Miviria.ValneBex.Device;
using Miviria.ValneBex.Project;

using Quaneno.Core;

namespace Miviria.ValneBex.Gui.Pads
{
    /// <summary>
    /// A debugger pad. Instance refers to the most recently constructed one, and UpdateMemoryData
    /// serializes its work across all instances through the static LockObject.
    /// </summary>
    internal class MemoryPad : DebuggerPad
    {
        /// <summary>The list of columns in memory listview</summary>
        private readonly List<DataGridViewTextBoxColumn> _columns = new List<DataGridViewTextBoxColumn>();

        /// <summary>The main panel</summary>
        private Panel _mainPanel;

        /// <summary>The sub panel of select controls</summary>
        private Panel _subPanel;

        #region Controls

        /// <summary>
        /// The grid runs in virtual mode, so OnCellValueNeeded supplies each cell's text on demand
        /// instead of the rows storing it.
        /// </summary>
        private DataGridView _memoryData;
        private ComboBox _typeComboBox;
        private ComboBox _pageComboBox;
        private ComboBox _radixComboBox;
        private ComboBox _columnNumberComboBox;
        private Label _typeLabel;
        private Label _pageLabel;
        private Label _radixLabel;
        private Label _columnNumberLabel;

        #endregion

        /// <summary>
        /// Page label text keyed by chip prefix. RedrawContent looks it up with the first three
        /// characters of the upper-cased ChipId when the type index is not 0.
        /// </summary>
        private readonly Dictionary<string, string> _romPageLabelMapping = new Dictionary<string, string>() { { "NY4", "Page" }, { "NY5", "Page" }, { "VALRATRA", "Page" }, { "NY8", "Bank" } };

        /// <summary>
        /// Same lookup as the ROM map, used when the type index is 0.
        /// </summary>
        private readonly Dictionary<string, string> _ramPageLabelMapping = new Dictionary<string, string>() { { "NY4", "Page" }, { "NY5", "Page" }, { "VALRATRA", "Page" }, { "NY8", "Bank" } };

        /// <summary>
        /// Parallel to _radixComboText and indexed by _radixComboSelectedIndex; this is the base
        /// passed to Convert for both display and parsing.
        /// </summary>
        private readonly int[] _radixBase = new[] { 16, 10, 2 };

        /// <summary>
        /// Number of digits each byte is left-padded to in that radix, so 10 shows as 0A, 010 or
        /// 00001010; each width fits 255.
        /// </summary>
        private readonly int[] _radixPadCount = new[] { 2, 3, 8 };

        /// <summary>
        /// Bytes per grid row, indexed by _columnNumberComboSelectedIndex in step with
        /// _columnComboText.
        /// </summary>
        private readonly int[] _columnNumberMapping = new[] { 8, 16 };

        /// <summary>
        /// Type combo entries. The chosen index is cast to MemoryTypes, and index 1 is treated as
        /// ROM: the grid becomes read-only and changes are not highlighted.
        /// </summary>
        private readonly string[] _typeComboText = new[] { "SRAM", "ROM" };

        /// <summary>
        /// Used instead of _typeComboText when DeviceService reports an Ice1 device, so ROM cannot
        /// be chosen.
        /// </summary>
        private readonly string[] _typeComboTextIce1 = { "SRAM" };

        private readonly string[] _radixComboText = new[] { "Hex", "Dec", "Bin" };

        private readonly string[] _columnComboText = new[] { "8", "16" };

        /// <summary>
        /// Pixel sizes used by PanelResize to place the selector controls and to size grid columns
        /// and rows.
        /// </summary>
        private const int SubPanelEmptySpaceSize = 8;
        private const int TopLeftCornerXValue = 2;
        private const int TopLeftCornerYValue = 4;
        private const int SpaceBetweenControls = 2;
        private const int SpaceBetweenControlGroup = 6;
        private const int LabelWidth = 45;
        private const int ComboBoxWidth = 60;
        private const int MinRowHeight = 20;
        private const int MaxRowHeight = 40;
        private const int MinBinColumnWidth = 55;
        private const int MinColumnWidth = 20;
        private const int MinAddressWidth = 30;

        /// <summary>
        /// Remembered combo selections, all starting at 0. They outlive the item lists being
        /// cleared and are reapplied by RedrawContent.
        /// </summary>
        private int _typeComboSelectedIndex;
        private int _pageComboSelectedIndex;
        private int _radixComboSelectedIndex;
        private int _columnNumberComboSelectedIndex;

        /// <summary>
        /// Memory layout for the current type as returned by the debugger, with
        /// MemoryPadColumnNumber overwritten by the chosen column count.
        /// </summary>
        private MemoryPadInfo _memoryPadInfo;

        private DataGridViewCellStyle _alternatingRowsDefaultCellStyle;
        private DataGridViewCellStyle _rowsDefaultCellStyle;
        private DataGridViewCellStyle _rowHeadersDefaultCellStyle;
        private DataGridViewCellStyle _addressColumnCellStyle;
        private DataGridViewTextBoxColumn _addressColumn;
        /// <summary>
        /// Digit used for left-padding together with _radixPadCount.
        /// </summary>
        private const char PadCharacter = '0';

        /// <summary>The row index of the cell being edited</summary>
        private int _selectedRowIndex;

        /// <summary>The column index of the cell being edited</summary>
        private int _selectedColumnIndex;

        /// <summary>The memory address of the cell being edited</summary>
        private int _selectedAddress;

        /// <summary>The value of the cell before editing</summary>
        private int _selectedPrevValue;

        /// <summary>The memory data of the previous read</summary>
        private int[] _prevMemoryData;

        /// <summary>The memory data of the current read</summary>
        private int[] _currentMemoryData;

        /// <summary>Whether the rom data has already been read</summary>
        private bool _isRomDataRead;

        /// <summary>Method to initialize the components</summary>
        protected override void InitializeComponents()
        {
            // Initialize all controls
            _mainPanel = new Panel { Name = "MemoryPadPanel" };

            // Docked at the bottom. PanelResize positions the labels and combo boxes inside it and
            // recomputes its height.
            _subPanel = new Panel { Dock = DockStyle.Bottom, Name = "SubPanel" };

            _typeLabel = new Label
            {
                Text = "Type",
                TextAlign = ContentAlignment.MiddleLeft,
                Width = LabelWidth,
                Name = "TypeLabel"
            };

            // Selection-only list whose items are added later by RedrawContent and
            // TypeSelectChanged.
            _typeComboBox = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Sorted = false,
                Width = ComboBoxWidth,
                Name = "TypeComboBox"
            };
            // Set event handler
            _typeComboBox.SelectedIndexChanged += TypeSelectChanged;

            _pageLabel = new Label
            {
                Text = "Page",
                TextAlign = ContentAlignment.MiddleLeft,
                Width = LabelWidth,
                Name = "PageLabel"
            };

            _pageComboBox = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Sorted = false,
                Width = ComboBoxWidth,
                Name = "PageComboBox"
            };
            // Set event handler
            _pageComboBox.SelectedIndexChanged += PageSelectChanged;

            _radixLabel = new Label
            {
                Text = "Radix",
                TextAlign = ContentAlignment.MiddleLeft,
                Width = LabelWidth,
                Name = "RadixLabel"
            };

            _radixComboBox = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Sorted = false,
                Width = ComboBoxWidth,
                Name = "RadixComboBox"
            };
            // Set event handler
            _radixComboBox.SelectedIndexChanged += RadixSelectChanged;

            _columnNumberLabel = new Label
            {
                Text = "Column",
                TextAlign = ContentAlignment.MiddleLeft,
                Width = LabelWidth,
                Name = "ColumnNumberLabel"
            };

            _columnNumberComboBox = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Sorted = false,
                Width = ComboBoxWidth,
                Name = "ColumnNumberComboBox"
            };
            // Handlers are attached before RedrawContent fills the lists, so the SelectedIndex
            // assignments there already run them.
            _columnNumberComboBox.SelectedIndexChanged += ColumnNumberComboBoxOnSelectedIndexChanged;

            // Add controls to the panel
            _subPanel.Controls.Add(_columnNumberComboBox);
            _subPanel.Controls.Add(_columnNumberLabel);
            _subPanel.Controls.Add(_radixComboBox);
            _subPanel.Controls.Add(_radixLabel);
            _subPanel.Controls.Add(_pageComboBox);
            _subPanel.Controls.Add(_pageLabel);
            _subPanel.Controls.Add(_typeComboBox);
            _subPanel.Controls.Add(_typeLabel);

            // Starting height of one combo row plus spacing; PanelResize replaces it once the
            // panel width is known.
            _subPanel.Height = _typeComboBox.Height + SubPanelEmptySpaceSize;

            _memoryData = new DataGridView
            {
                Dock = DockStyle.Fill,
                Name = "MemoryDataGrid"
            };
            // Sets up styles, the address column and the virtual-mode handlers before the grid is
            // placed in the panel.
            MemoryDataGridInit();

            // The Fill grid is added before the bottom-docked panel, so WinForms docking lets the
            // panel take its strip first and the grid fills the remaining area.
            _mainPanel.Controls.Add(_memoryData);
            _mainPanel.Controls.Add(_subPanel);
            _mainPanel.Resize += PanelResize;

            // Fill content of all controls
            RedrawContent();

            // Set eventhandler
            DebuggerService.DebuggerChanged += DebuggerChangedEventHandler;

            // If a debugger is already known, its events are hooked now; otherwise the code polls
            // for one.
            if (debugger != null)
            {
                DebuggerChangedEventHandler(null, EventArgs.Empty);
            }
            else
            {
                // Waiting for debugger
                var debuggerCheckTimer = new Timer();

                // A WinForms timer ticks on the UI thread. A tick that finds debugger null copies
                // DebuggerService.CurrentDebugger, and a later tick that sees it set stops the
                // timer and hooks the events, so hooking can lag the debugger's arrival by up to
                // two 500 ms intervals.
                debuggerCheckTimer.Tick += delegate
                {
                    if (debugger != null)
                    {
                        debuggerCheckTimer.Stop();
                        DebuggerChangedEventHandler(null, EventArgs.Empty);
                    }
                    else
                    {
                        debugger = DebuggerService.CurrentDebugger;
                    }
                };

                debuggerCheckTimer.Interval = 500;
                debuggerCheckTimer.Start();
            }
        }

        /// <summary>The only instance of MemoryPad class</summary>
        private static MemoryPad _instance;

        /// <summary>Initializes a new instance of the <see cref="MemoryPad"/> class.</summary>
        public MemoryPad()
        {
            // Each construction replaces the static reference, so Instance returns the most
            // recently created pad.
            _instance = this;
        }

        /// <summary>The only instance of MemoryPad class</summary>
        public static MemoryPad Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>The panel of memory pad</summary>
        public override Control Control
        {
            get
            {
                // The main panel holds both the grid and the selector panel and is what the host
                // displays.
                return _mainPanel;
            }
        }

        /// <summary>The currently selected page index</summary>
        public int SelectedPageIndex
        {
            get
            {
                // The page index last stored by PageSelectChanged.
                return _pageComboSelectedIndex;
            }
        }

        /// <summary>Method to refresh memory pad</summary>
        public override void RedrawContent()
        {
            // Radix and column lists are rebuilt even without a debugger. Assigning the stored
            // index to a just-emptied list fires the change handlers.
            _radixComboBox.Items.Clear();
            _radixComboBox.Items.AddRange(_radixComboText.ToArray());
            _radixComboBox.SelectedIndex = _radixComboSelectedIndex;

            _columnNumberComboBox.Items.Clear();
            _columnNumberComboBox.Items.AddRange(_columnComboText.ToArray());
            _columnNumberComboBox.SelectedIndex = _columnNumberComboSelectedIndex;

            // The rest needs a debugger and a solution whose startup project is a
            // NyBuildBasedProject; otherwise the type and page lists stay as they are.
            if (debugger != null && ProjectService.OpenSolution != null)
            {
                var target = ProjectService.OpenSolution.StartupProject as NyBuildBasedProject;
                if (target == null)
                {
                    return;
                }

                // Refresh all controls of mempad
                GetMemoryGuiInfo((MemoryTypes)_typeComboSelectedIndex, out _memoryPadInfo);

                // Data grid initialize
                if (_memoryData.Columns.Count - 1 != _memoryPadInfo.MemoryPadColumnNumber)
                {
                    // Columns are rebuilt only when the grid's data column count (grid columns
                    // minus the address column) differs from the layout; for example, 9 grid
                    // columns match 8 data columns.
                    InitializeColumns();
                }

                // Combo box initialize
                var chipId = target.GetEvaluatedProperty("ChipId").ToUpper();

                _typeComboBox.Items.Clear();
                // Ice1 devices are offered SRAM only.
                if (DeviceService.IsDeviceIce1)
                {
                    _typeComboBox.Items.AddRange(_typeComboTextIce1.ToArray());
                }
                else
                {
                    _typeComboBox.Items.AddRange(_typeComboText.ToArray());
                }

                // A stored index beyond the new list, such as 1 against the single Ice1 entry, is
                // not applied, and the box is left without a selection.
                if (_typeComboSelectedIndex < _typeComboBox.Items.Count)
                {
                    _typeComboBox.SelectedIndex = _typeComboSelectedIndex;
                }

                // Page label
                var ny = chipId.Substring(0, 3);
                // Index 0 looks the prefix up in the RAM map and any other index in the ROM map.
                var pageLabel = string.Empty;

                if (_typeComboSelectedIndex == 0)
                {
                    _ramPageLabelMapping.TryGetValue(ny, out pageLabel);
                }
                else
                {
                    _romPageLabelMapping.TryGetValue(ny, out pageLabel);
                }

                // TryGetValue yields null on a miss, so the label keeps its previous text unless a
                // mapping was found.
                if (!string.IsNullOrEmpty(pageLabel))
                {
                    _pageLabel.Text = pageLabel;
                }

                // Page combo box
                _pageComboBox.Items.Clear();
                // One entry per page, labelled 0 to MemoryPageNumber - 1; a page count of zero or
                // less leaves the box empty.
                for (var i = 0; i < _memoryPadInfo.MemoryPageNumber; i++)
                {
                    var page = string.Format("{0}", i);
                    _pageComboBox.Items.Add(page);
                }

                // Reapplying the index to the refilled list fires PageSelectChanged, which also
                // clears the ROM-read flag and calls RefreshPad.
                if (_pageComboSelectedIndex < _pageComboBox.Items.Count)
                {
                    _pageComboBox.SelectedIndex = _pageComboSelectedIndex;
                }

                RefreshPad();
            }
        }

        /// <summary>The event handler for redrawing the content</summary>
        protected void RedrawContentEventHandler(object sender, EventArgs e)
        {
            RedrawContent();
        }

        /// <summary>Initializes the dataGrid at the very beginning</summary>
        protected void MemoryDataGridInit()
        {
            _alternatingRowsDefaultCellStyle = new DataGridViewCellStyle();
            _rowHeadersDefaultCellStyle = new DataGridViewCellStyle();
            _rowsDefaultCellStyle = new DataGridViewCellStyle();
            _addressColumnCellStyle = new DataGridViewCellStyle();
            // One address column instance is kept across rebuilds; InitializeColumns re-adds this
            // same object as column 0.
            _addressColumn = new DataGridViewTextBoxColumn { AutoSizeMode = DataGridViewAutoSizeColumnMode.None };

            _addressColumnCellStyle.Format = "00";
            _addressColumnCellStyle.NullValue = "00";
            _addressColumnCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            _addressColumn.DefaultCellStyle = _addressColumnCellStyle;
            // The cells show text such as 0x18 produced by OnCellValueNeeded, and
            // MemoryDataGridCellBeginEdit parses it back as the row's base address.
            _addressColumn.HeaderText = "Address";
            _addressColumn.MaxInputLength = 4;
            _addressColumn.Name = "ColumnAddress";
            _addressColumn.ReadOnly = true;
            _addressColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            _addressColumn.Frozen = true;  // Frozen address, do not scroll with others

            // Initialize the columns
            InitializeColumns();

            // The row count is controlled by UpdateMemoryData, not by the user.
            _memoryData.AllowUserToAddRows = false;
            _memoryData.AllowUserToDeleteRows = false;
            _memoryData.AllowUserToOrderColumns = true;
            _memoryData.AllowUserToResizeRows = false;

            _alternatingRowsDefaultCellStyle.NullValue = null;
            _memoryData.AlternatingRowsDefaultCellStyle = _alternatingRowsDefaultCellStyle;
            _memoryData.BackgroundColor = SystemColors.ButtonHighlight;
            _memoryData.BorderStyle = BorderStyle.None;
            _memoryData.CellBorderStyle = DataGridViewCellBorderStyle.None;
            _memoryData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;

            // Set the memory data grid to VirtualMode
            _memoryData.VirtualMode = true;
            // In virtual mode the grid raises CellValueNeeded for each cell it paints and
            // CellValuePushed with the committed edit text.
            _memoryData.CellValueNeeded += OnCellValueNeeded;
            _memoryData.CellValuePushed += OnCellValuePushed;

            _memoryData.Dock = DockStyle.Fill;
            _memoryData.Location = new Point(0, 0);
            _memoryData.Margin = new Padding(3, 4, 3, 4);
            _memoryData.MultiSelect = false;
            _memoryData.Name = "memoryData";
            _memoryData.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;

            _rowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            _rowHeadersDefaultCellStyle.BackColor = SystemColors.Control;
            _rowHeadersDefaultCellStyle.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            _rowHeadersDefaultCellStyle.ForeColor = SystemColors.WindowText;
            _rowHeadersDefaultCellStyle.NullValue = null;
            _rowHeadersDefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            _rowHeadersDefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            _rowHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            _memoryData.RowHeadersDefaultCellStyle = _rowHeadersDefaultCellStyle;
            _memoryData.RowHeadersVisible = false;

            _rowsDefaultCellStyle.NullValue = null;
            _rowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            _memoryData.RowsDefaultCellStyle = _rowsDefaultCellStyle;
            _memoryData.ColumnHeadersDefaultCellStyle = _rowsDefaultCellStyle;
            // 21 px, one above MinRowHeight; PanelResize later sets the real row heights.
            _memoryData.RowTemplate.Height = MinRowHeight + 1;

            // Begin-edit records the cell, its old value and its device address; end-edit and
            // CellValuePushed use these to write back.
            _memoryData.CellBeginEdit += MemoryDataGridCellBeginEdit;
            _memoryData.CellEndEdit += MemoryDataGridCellEndEdit;

            // Add context menu
            _memoryData.ContextMenuStrip = MenuService.CreateContextMenu(this, "/SharpDevelop/Pads/MemoryPad/ContextMenu");
        }

        /// <summary>Method to initialize column control</summary>
        protected void InitializeColumns()
        {
            // Common column
            if (debugger == null || -1 == _typeComboSelectedIndex)
            {
                // Without a debugger or a type selection, the grid keeps whatever columns it
                // already has.
                return;
            }

            // Refreshes the layout, which also sets MemoryPadColumnNumber from the column combo
            // box.
            GetMemoryGuiInfo((MemoryTypes)_typeComboSelectedIndex, out _memoryPadInfo);

            // Remove old columns
            _columns.Clear();

            // Create some columns
            for (var i = 0; i < _memoryPadInfo.MemoryPadColumnNumber; i++)
            {
                // Each header is the byte offset within the row as two hex digits whatever radix
                // is shown, so column 10 is headed 0A.
                var column = new DataGridViewTextBoxColumn();
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

                // Hard-code 2 bytes prefix for hex format only
                column.HeaderText = i.ToString("X2");
                // Eight characters fit a byte typed in binary.
                column.MaxInputLength = 8;
                column.Name = "Column" + i;
                column.SortMode = DataGridViewColumnSortMode.NotSortable;

                _columns.Add(column);
            }

            // Columns.Clear removes the address column too, so it is added back first and stays at
            // index 0, which the cell code treats as the address.
            _memoryData.Columns.Clear();

            // First column is fixed and is address column
            _memoryData.Columns.Add(_addressColumn);
            _memoryData.Columns.AddRange(_columns.ToArray());
        }

        /// <summary>Eventhandler for adjusting control size when panel resizes</summary>
        protected void PanelResize(object sender, EventArgs e)
        {
            // Sizes the grid to the panel, then spreads the width over the data columns plus the
            // address column.
            _memoryData.Size = _mainPanel.Size;

            // Auto-adjust column width
            var minColumnWidth = MinColumnWidth;
            if (2 == _radixComboSelectedIndex)
            {
                // Bin is too long
                minColumnWidth = MinBinColumnWidth;
            }

            // Leaves about 2% of the width unused and splits the rest evenly: width 500 with 8
            // columns gives (500 - 10) / 9 = 54 px each. The address column is held to at least 30
            // px and data columns to at least 20, or 55 in binary.
            var i = (_mainPanel.Width - _mainPanel.Width / 50) / (_columns.Count + 1);
            var addressWidth = i;

            if (addressWidth < MinAddressWidth)
            {
                addressWidth = MinAddressWidth;
            }

            if (i < minColumnWidth)
            {
                i = minColumnWidth;
            }

            _addressColumn.Width = addressWidth;

            foreach (DataGridViewTextBoxColumn column in _columns)
            {
                column.Width = i;
            }

            // Update controls
            _typeLabel.Location = new Point(TopLeftCornerXValue, TopLeftCornerYValue);

            // Combo box location
            var x = TopLeftCornerXValue + _typeLabel.Width + SpaceBetweenControls;
            var y = TopLeftCornerYValue;

            _typeComboBox.Location = new Point(x, y);
            // Widths needed to fit the selectors in one, two or three rows. With 45 px labels and
            // 60 px boxes these come to 448, 335 and 222 px, and a narrower panel stacks them in
            // four rows.
            var widthOneRow = TopLeftCornerXValue + _typeLabel.Width + _typeComboBox.Width + _pageLabel.Width + _pageComboBox.Width
                + _radixLabel.Width + _radixComboBox.Width + _columnNumberLabel.Width + _columnNumberComboBox.Width + SubPanelEmptySpaceSize + SpaceBetweenControlGroup * 3;
            var widthTwoRows = TopLeftCornerXValue + _typeLabel.Width + _typeComboBox.Width + _pageLabel.Width + _pageComboBox.Width + _radixLabel.Width
                + _radixComboBox.Width + SpaceBetweenControlGroup + SpaceBetweenControlGroup * 2;
            var widthThreeRows = TopLeftCornerXValue + _typeLabel.Width + _typeComboBox.Width + _pageLabel.Width + _pageComboBox.Width + SpaceBetweenControls * 2 + SpaceBetweenControlGroup;

            if (widthOneRow <= _mainPanel.Width)
            {
                // Put all in a single line
                x = x + _typeComboBox.Width + SpaceBetweenControlGroup;

                _pageLabel.Location = new Point(x, y);
                x = x + _pageLabel.Width + SpaceBetweenControls;

                _pageComboBox.Location = new Point(x, y);
                x = x + _pageComboBox.Width + SpaceBetweenControlGroup;

                _radixLabel.Location = new Point(x, y);
                x = x + _radixLabel.Width + SpaceBetweenControls;

                _radixComboBox.Location = new Point(x, y);
                x = x + _radixComboBox.Width + SpaceBetweenControlGroup;

                _columnNumberLabel.Location = new Point(x, y);
                x = x + _columnNumberLabel.Width + SpaceBetweenControls;

                _columnNumberComboBox.Location = new Point(x, y);
            }
            else if (widthTwoRows <= _mainPanel.Width)
            {
                // Display in 2 rows
                x = x + _typeComboBox.Width + SpaceBetweenControlGroup;

                _pageLabel.Location = new Point(x, y);
                x = x + _pageLabel.Width + SpaceBetweenControls;

                _pageComboBox.Location = new Point(x, y);
                x = x + _pageComboBox.Width + SpaceBetweenControlGroup;

                _radixLabel.Location = new Point(x, y);
                x = x + _radixLabel.Width + SpaceBetweenControls;

                _radixComboBox.Location = new Point(x, y);
                // The column-count pair wraps to a second line at the left edge.
                x = TopLeftCornerXValue;

                y = TopLeftCornerYValue + _typeLabel.Height + SpaceBetweenControls;

                _columnNumberLabel.Location = new Point(x, y);
                x = x + _columnNumberLabel.Width + SpaceBetweenControls;

                _columnNumberComboBox.Location = new Point(x, y);
            }
            else if (widthThreeRows <= _mainPanel.Width)
            {
                // Put all in 3 rows
                x = x + _typeComboBox.Width + SpaceBetweenControlGroup;

                _pageLabel.Location = new Point(x, y);
                x = x + _pageLabel.Width + SpaceBetweenControls;

                _pageComboBox.Location = new Point(x, y);
                x = TopLeftCornerXValue;

                y = TopLeftCornerYValue + _typeLabel.Height + SpaceBetweenControls;

                _radixLabel.Location = new Point(x, y);
                x = x + _radixLabel.Width + SpaceBetweenControls;

                _radixComboBox.Location = new Point(x, y);
                x = x + _radixComboBox.Width + SpaceBetweenControlGroup;

                _columnNumberLabel.Location = new Point(x, y);
                x = x + _columnNumberLabel.Width + SpaceBetweenControls;

                _columnNumberComboBox.Location = new Point(x, y);
            }
            else
            {
                // Put all in 4 rows
                x = TopLeftCornerXValue;

                // The type pair stays on the top line and each other pair gets its own line below
                // it.
                y = TopLeftCornerYValue + _typeLabel.Height + SpaceBetweenControls;

                _pageLabel.Location = new Point(x, y);
                x = x + _pageLabel.Width + SpaceBetweenControls;

                _pageComboBox.Location = new Point(x, y);
                x = TopLeftCornerXValue;

                y = y + _pageLabel.Height + SpaceBetweenControls;

                _radixLabel.Location = new Point(x, y);
                x = x + _radixLabel.Width + SpaceBetweenControls;

                _radixComboBox.Location = new Point(x, y);
                x = TopLeftCornerXValue;

                y = y + _radixLabel.Height + SpaceBetweenControls;

                _columnNumberLabel.Location = new Point(x, y);
                x = x + _columnNumberLabel.Width + SpaceBetweenControls;

                _columnNumberComboBox.Location = new Point(x, y);
            }

            // The sub panel grows to the last selector line plus the top margin, and the grid
            // fills what remains.
            _subPanel.Height = y + _radixLabel.Height + TopLeftCornerYValue;

            if (_memoryData.RowCount != 0)
            {
                // Shares the space below the selectors among the rows plus one for the header. For
                // example, 400 px and 16 rows gives 400 / 17 = 23 with 9 left over, so the first 9
                // rows get 24 px and the rest 23.
                var avaiableHeight = _mainPanel.Height - _subPanel.Height;
                var rowHeight = avaiableHeight / (_memoryData.RowCount + 1);
                var rest = avaiableHeight % (_memoryData.RowCount + 1);

                // If rows would fall below 20 px, the current heights are left as they are.
                if (rowHeight < MinRowHeight)
                {
                    _memoryData.Refresh();
                    return;
                }

                // Rows are capped at 40 px, and spare space is left unused.
                if (rowHeight > MaxRowHeight)
                {
                    rowHeight = MaxRowHeight;
                }

                for (var loop = 0; loop < _memoryData.RowCount; loop++)
                {
                    if (rest > 0)
                    {
                        _memoryData.Rows[loop].Height = rowHeight + 1;
                        rest--;
                    }
                    else
                    {
                        _memoryData.Rows[loop].Height = rowHeight;
                    }
                }
            }

            // Repainting makes the virtual grid request cell values again, which is how freshly
            // read data reaches the screen after UpdateMemoryData.
            _memoryData.Refresh();
        }

        /// <summary>Eventhandler for updating memory messages</summary>
        protected void UpdateMemoryPadEventHandler(object sender, EventArgs e)
        {
            // The refresh touches controls, so when called off the UI thread it is marshalled
            // through WorkbenchSingleton.
            if (WorkbenchSingleton.InvokeRequired)
            {
                WorkbenchSingleton.SafeThreadAsyncCall(new Action(RefreshPad));
            }
            else
            {
                RefreshPad();
            }
        }

        /// <summary>The event handler for selecting type chrage</summary>
        protected void TypeSelectChanged(object sender, EventArgs e)
        {
            // The index is stored first because GetMemoryGuiInfo and the cell code read the field,
            // not the combo box.
            _typeComboSelectedIndex = _typeComboBox.SelectedIndex;
            if (debugger != null)
            {
                GetMemoryGuiInfo((MemoryTypes)_typeComboSelectedIndex, out _memoryPadInfo);
                _pageComboBox.Items.Clear();
                for (var i = 0; i < _memoryPadInfo.MemoryPageNumber; i++)
                {
                    var page = string.Format("{0}", i);
                    _pageComboBox.Items.Add(page);
                }

                // Keeps the current page if the new type has that many pages, otherwise falls back
                // to page 0. A changed index fires PageSelectChanged.
                _pageComboBox.SelectedIndex = _pageComboSelectedIndex < _pageComboBox.Items.Count ? _pageComboSelectedIndex : 0;

                // Force re-read rom data
                _isRomDataRead = false;
                // The cleared flag makes UpdateMemoryData fetch again even for ROM.
                RefreshPad();
                // Index 1, ROM, is shown read-only; other types can be edited in place.
                _memoryData.ReadOnly = _typeComboSelectedIndex == 1 ? true : false;
            }
        }

        /// <summary>The event handler for selecting page changed</summary>
        protected void PageSelectChanged(object sender, EventArgs e)
        {
            // Clearing the flag stops UpdateMemoryData from skipping ROM, so the grid is reread
            // and repainted for the new page.
            _pageComboSelectedIndex = _pageComboBox.SelectedIndex;

            // Force re-read rom data
            _isRomDataRead = false;
            RefreshPad();
        }

        /// <summary>The event handler for selecting radix changed</summary>
        protected void RadixSelectChanged(object sender, EventArgs e)
        {
            // Radix only changes formatting, but the repaint happens through UpdateMemoryData's
            // PanelResize call, so the ROM skip is disabled here as well.
            _radixComboSelectedIndex = _radixComboBox.SelectedIndex;

            // Force re-read rom data
            _isRomDataRead = false;
            RefreshPad();
        }

        /// <summary>The event handler for selecting column changed</summary>
        private void ColumnNumberComboBoxOnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // The mapped count (8 or 16) goes into the layout before the columns are rebuilt.
            // RefreshPad then re-derives the rows: 128 bytes per page gives 16 or 8 rows.
            _columnNumberComboSelectedIndex = _columnNumberComboBox.SelectedIndex;

            _memoryPadInfo.MemoryPadColumnNumber = _columnNumberMapping[_columnNumberComboSelectedIndex];
            InitializeColumns();
            RefreshPad();
        }

        /// <summary>The event handler for beginning edit of cell in memory data grid</summary>
        protected void MemoryDataGridCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The edit position comes from the single selected cell, since MultiSelect is off.
            _selectedRowIndex = _memoryData.SelectedCells[0].RowIndex;
            _selectedColumnIndex = _memoryData.SelectedCells[0].ColumnIndex;

            // The old value is parsed in the current radix; end-edit compares against it to skip
            // unchanged writes.
            _selectedPrevValue = GetSelectedValue();

            // The row's base address is the address column text parsed as hex.
            var baseAddress = StringUtils.ParseHexNumber(_memoryData.Rows[_selectedRowIndex].Cells[0].Value.ToString());

            // Calculate offset by page selected
            var memoryPageOffset = DebuggerService.GetMemoryPageOffset();

            // Device address = row base + data column offset (grid column minus the address
            // column) + page offset × page index. For example, base 0x18 with grid column 3 on
            // page 0 gives 24 + 2 = 26.
            _selectedAddress = baseAddress + (_selectedColumnIndex - 1) + memoryPageOffset * _pageComboSelectedIndex;
        }

        /// <summary>The event handler for ending edit of cell in memory data grid</summary>
        protected void MemoryDataGridCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Parsing the new text can throw on invalid input, and the catch then restores the
                // old value formatted in the current radix.
                var selectedValueCurrent = GetSelectedValue();
                if (selectedValueCurrent == _selectedPrevValue)
                {
                    return;
                }

                // If the device rejects the write, the cell is reset to the old value as two hex
                // digits.
                if (!DeviceService.SetDeviceMemoryData(_selectedAddress, selectedValueCurrent))
                {
                    _memoryData.Rows[_selectedRowIndex].Cells[_selectedColumnIndex].Value = _selectedPrevValue.ToString("X2");
                    return;
                }

                // We need update the register pad.
                DeviceService.SetNeedUpdateRegisterData(true);
                // After a successful write, register data is flagged for update and RefreshAllPads
                // is called.
                RefreshAllPads();
            }
            catch
            {
                var converted = Convert.ToString(_selectedPrevValue, _radixBase[_radixComboSelectedIndex]);
                _memoryData.Rows[_selectedRowIndex].Cells[_selectedColumnIndex].Value = converted.PadLeft(_radixPadCount[_radixComboSelectedIndex], PadCharacter).ToUpper();
            }
        }

        /// <summary>The event handle for listening the debugger changes</summary>
        protected void DebuggerChangedEventHandler(object sender, EventArgs e)
        {
            // Takes the service's current debugger, which may be null.
            debugger = DebuggerService.CurrentDebugger;

            if (debugger != null)
            {
                // Removing before adding keeps one subscription per event when this runs more than
                // once for the same debugger.
                debugger.DebuggerStep -= UpdateMemoryPadEventHandler;
                debugger.DebugStarting -= RedrawContentEventHandler;
                debugger.DebugStopped -= DebuggerStopped;

                debugger.DebuggerStep += UpdateMemoryPadEventHandler;
                debugger.DebugStarting += RedrawContentEventHandler;
                debugger.DebugStopped += DebuggerStopped;

                InitializeColumns();
                // Columns and layout are rebuilt for the new debugger; PanelResize ignores its
                // arguments, so null is passed.
                PanelResize(this, null);
            }
        }

        /// <summary>The event handle for debugger stop</summary>
        private void DebuggerStopped(object sender, EventArgs e)
        {
            // Clears the rows and selector lists so no memory from the ended session is shown.
            // RedrawContent on the next DebugStarting refills them, and the reset flag makes the
            // next session reread ROM.
            _memoryData.Rows.Clear();
            _pageComboBox.Items.Clear();
            _typeComboBox.Items.Clear();
            _radixComboBox.Items.Clear();
            _isRomDataRead = false;
        }

        /// <summary>The event handler for requesting cell value</summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the cell event</param>
        private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Cells are blank when no debug session is working or no data has been read.
            if (!DebuggerService.IsDebuggerWorking)
            {
                e.Value = string.Empty;
                return;
            }

            // Data area
            if (_currentMemoryData == null || _currentMemoryData.Length == 0)
            {
                e.Value = string.Empty;
                return;
            }

            // Index of the row's first byte within the page: row 2 with 8 columns starts at byte
            // 16.
            var row = e.RowIndex * _columnNumberMapping[_columnNumberComboSelectedIndex];
            if (e.ColumnIndex == 0)
            {
                // The SFR number
                var sfrId = _memoryPadInfo.SfrNumber + row;
                // The address column shows SfrNumber plus that byte index in hex; SfrNumber 16 and
                // byte 16 give 0x20.
                e.Value = "0x" + sfrId.ToString("X2");
            }
            else
            {
                // The array index is offset + grid column, which equals page × (BytesPerPage +
                // SfrNumber) + SfrNumber + byte index + column - 1, so each page spans
                // BytesPerPage + SfrNumber entries. Page 1 with 128 bytes, SfrNumber 16, byte
                // index 8 and column 1 gives 167 + 1 = 168.
                var offset = _pageComboSelectedIndex * _memoryPadInfo.BytesPerPage + (_pageComboSelectedIndex + 1) * _memoryPadInfo.SfrNumber + row - 1;

                // Memory value
                var cmdArgs = Convert.ToString(
                    offset + e.ColumnIndex >= _currentMemoryData.Length ? 255 : _currentMemoryData[offset + e.ColumnIndex],
                    _radixBase[_radixComboSelectedIndex]);

                // Indices beyond the array display as 255. The text is padded and upper-cased, so
                // 10 in hex becomes 0A.
                cmdArgs = cmdArgs.PadLeft(_radixPadCount[_radixComboSelectedIndex], PadCharacter).ToUpper();

                // The last row may be short. With 100 bytes and 16 columns, row 6 starts at 96, so
                // columns 1 to 4 reach byte 100 and column 5 onward stays blank.
                if (row + e.ColumnIndex > _memoryPadInfo.BytesPerPage)
                {
                    // If rest data not enough, leave the cell empty
                    e.Value = string.Empty;
                    return;
                }

                e.Value = cmdArgs;

                // Highlighting compares with the previous read only for non-ROM types and only
                // when both reads have the same length. Changed bytes turn red with white text and
                // others white with black, and the style stays on the cell until a later request
                // reassigns it.
                if (_prevMemoryData != null && _typeComboSelectedIndex != 1 && _prevMemoryData.Length == _currentMemoryData.Length)
                {
                    // Differece RAM = red; RAM no-change = black
                    if (_prevMemoryData[offset + e.ColumnIndex] != _currentMemoryData[offset + e.ColumnIndex])
                    {
                        _memoryData.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.Red;
                        _memoryData.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = Color.White;
                    }
                    else
                    {
                        _memoryData.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.White;
                        _memoryData.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = Color.Black;
                    }
                }
            }
        }

        /// <summary>Eventhandler to emit when cell value updated</summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the cell event</param>
        private void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                // The committed text is parsed in the current radix; invalid text throws and the
                // catch ignores it.
                var selectedValueCurrent = Convert.ToInt32(e.Value.ToString(), _radixBase[_radixComboSelectedIndex]);

                // Unchanged values and values above 255 are not written, so 1FF in hex is dropped.
                if (selectedValueCurrent == _selectedPrevValue)
                {
                    return;
                }

                if (selectedValueCurrent > byte.MaxValue)
                {
                    return;
                }

                // Writes to the address captured at begin-edit; a failed write is left without
                // further action here.
                if (!DeviceService.SetDeviceMemoryData(_selectedAddress, selectedValueCurrent))
                {
                    return;
                }

                // We need update the register pad.
                DeviceService.SetNeedUpdateRegisterData(true);
                // As in end-edit, flags register data for update and calls RefreshAllPads.
                RefreshAllPads();
            }
            catch
            {
                // Number invalid, do nothing.
            }
        }

        /// <summary>Obtains the memory gui info</summary>
        /// <param name="type">the type of memory</param>
        /// <param name="memoryPadInfo">the info obtained of the tarData memory</param>
        protected void GetMemoryGuiInfo(MemoryTypes type, out MemoryPadInfo memoryPadInfo)
        {
            // No solution or startup project yields a default layout, and a project of another
            // type yields -1 fields. UpdateMemoryData rejects both because the byte or column
            // counts are not positive.
            if (ProjectService.OpenSolution == null || ProjectService.OpenSolution.StartupProject == null)
            {
                memoryPadInfo = default(MemoryPadInfo);
                return;
            }

            if (!(ProjectService.OpenSolution.StartupProject is NyBuildBasedProject))
            {
                memoryPadInfo = new MemoryPadInfo(-1, -1, -1, -1);
                return;
            }

            var target = (NyBuildBasedProject)ProjectService.OpenSolution.StartupProject;
            var chipId = target.GetEvaluatedProperty("ChipId");

            // The debugger fills the layout for the ChipId as read from the project, without the
            // upper-casing RedrawContent applies.
            debugger.GetMemoryInformation(chipId, type, out memoryPadInfo);
            // Callers pass _memoryPadInfo itself as the out argument, so this replaces the
            // debugger's column count with the one chosen in the column combo box.
            _memoryPadInfo.MemoryPadColumnNumber = _columnNumberMapping[_columnNumberComboSelectedIndex];
        }

        /// <summary>Refreshes the pad drawing</summary>
        public override void RefreshPad()
        {
            // Nothing is read while the pad is hidden or no debug session is working.
            if (WorkbenchSingleton.Workbench.WorkbenchLayout == null || !WorkbenchSingleton.Workbench.WorkbenchLayout.IsVisible(PadDescriptor))
            {
                return;
            }

            if (DebuggerService.CurrentDebugger == null || !DebuggerService.IsDebuggerWorking)
            {
                return;
            }

            // Uses the stored layout. If GetMemoryGuiInfo has not filled it for the current type,
            // the checks in UpdateMemoryData stop the update.
            UpdateMemoryData(_memoryPadInfo);
        }

        /// <summary>The memory data grid</summary>
        public DataGridView MemoryDataGrid
        {
            get
            {
                return _memoryData;
            }
        }

        /// <summary>Updates memory data</summary>
        /// <param name="memoryPadInfo">the structure which represents all memory information of corresponding memory type</param>
        protected void UpdateMemoryData(MemoryPadInfo memoryPadInfo)
        {
            // The static lock serializes reads and row rebuilding across all MemoryPad instances.
            lock (LockObject)
            {
                // There is no data in rom to be updated, so do not use this function to re-draw the memory pad
                var memoryType = (MemoryTypes)_typeComboSelectedIndex;
                // ROM is read once per type, page or radix choice: once rows exist and the flag is
                // set, the call returns without rereading or repainting.
                if (memoryType == MemoryTypes.Rom && _isRomDataRead && _memoryData.RowCount != 0)
                {
                    return;
                }

                // A layout from a missing or foreign project has non-positive fields and stops
                // here.
                if (memoryPadInfo.MemoryPadColumnNumber <= 0
                    || memoryPadInfo.BytesPerPage <= 0
                    || memoryPadInfo.MemoryPageNumber <= 0
                    || memoryPadInfo.SfrNumber < 0)
                {
                    return;
                }

                // The rows need to be displayed
                var rows = memoryPadInfo.BytesPerPage / memoryPadInfo.MemoryPadColumnNumber;

                // Rows round up: 100 bytes in 16 columns is 6 full rows plus one partial row, 7 in
                // all.
                if (memoryPadInfo.BytesPerPage % memoryPadInfo.MemoryPadColumnNumber != 0)
                {
                    rows++;
                }

                // If the session ended between checks, the grid and the type and page lists are
                // emptied.
                if (!DebuggerService.IsDebuggerWorking)
                {
                    _memoryData.Rows.Clear();
                    _typeComboBox.Items.Clear();
                    _pageComboBox.Items.Clear();
                    return;
                }

                // The current read is copied to _prevMemoryData before being replaced, so
                // OnCellValueNeeded can highlight bytes changed by the last step.
                if (_currentMemoryData != null && _currentMemoryData.Length != 0)
                {
                    _prevMemoryData = new int[_currentMemoryData.Length];
                    Array.Copy(_currentMemoryData, _prevMemoryData, _currentMemoryData.Length);
                }

                // Retrieve data
                if (!DeviceService.GetDeviceMemoryData(memoryType, out _currentMemoryData))
                {
                    return;
                }

                // Whether the read fails or comes back empty, the method returns before rows are
                // rebuilt or repainted.
                if (_currentMemoryData == null || _currentMemoryData.Length == 0)
                {
                    return;
                }

                // Rows are rebuilt only when the count changes. In virtual mode they hold no
                // values, so copies of the first row are enough: 16 rows means one Add and 15
                // copies.
                if (_memoryData.Rows.Count != rows)
                {
                    // Rows number change
                    _memoryData.Rows.Clear();

                    // Add first column
                    _memoryData.Rows.Add();
                    _memoryData.Rows[0].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

                    // Add rest rows
                    _memoryData.Rows.AddCopies(0, rows - 1);
                }

                // Resize the panel
                PanelResize(this, EventArgs.Empty);

                // The resize above sets row heights and repaints, which pulls the new values; ROM
                // is then marked read so later steps skip it.
                if (memoryType == MemoryTypes.Rom)
                {
                    _isRomDataRead = true;
                }
            }
        }
        /// <summary>
        /// Static, so one lock is shared by every pad instance.
        /// </summary>
        private static readonly object LockObject = new object();

        /// <summary>Gets the value of selected cell</summary>
        /// <returns>the value of the selectd cell</returns>
        protected int GetSelectedValue()
        {
            // Reads the edited cell's Value, which in virtual mode comes from OnCellValueNeeded or
            // the edit, and parses it in the current radix; 00001010 in binary gives 10. Invalid
            // text throws, and end-edit catches this.
            var converted = Convert.ToInt32(
                _memoryData.Rows[_selectedRowIndex].Cells[_selectedColumnIndex].Value.ToString(),
                _radixBase[_radixComboSelectedIndex]);

            return converted;
        }
    }
}
