/*
 * Shows the device's system registers in a debugger pad as two side-by-side grids, and writes the
 * values the user types back to the device. RefreshPad reads the register group from DeviceService
 * and splits it between the two grids. It paints a value red when it differs from the snapshot
 * taken at the previous refresh. The pad follows the current debugger's step and stop events and
 * runs refreshes on the UI thread. An edited cell is mapped back to its register index, parsed as
 * hex and written to the device.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Miviria.Core.WinForms;
using Miviria.ValneBex.Debugging;
using Miviria.ValneBex.Device;

namespace Miviria.ValneBex.Gui.Pads
{
	class SystemRegisterPad:DebuggerPad
	{
		private Panel _systemRegisterPanel;
		private DataGridView _upperHalfRegList;
		private DataGridView _lowerHalfRegList;
		/// <summary>
		/// Assigned only in the constructor, so Instance can return the pad that the workbench
		/// builds.
		/// </summary>
		static SystemRegisterPad _instance;
		/// <summary>
		/// Static, so RefreshPad calls from every instance are serialized on one lock.
		/// </summary>
		readonly static object LockObject = new object();
		/// <summary>
		/// Snapshot of the register values from the last refresh, held as separate objects so that
		/// later comparisons can show which values changed.
		/// </summary>
		IceRegister[] _prevRegisters;

		const string NameColumnHeader = "Name";
		const string ValueColumnHeader = "Value";

		public DataGridView UppreHalfRegList {
			get { return _upperHalfRegList; }
		}

		public DataGridView LowerHalfRegList {
			get { return _lowerHalfRegList; }
		}

		public override Control Control {
			get { return _systemRegisterPanel; }
		}

		/// <summary>
		/// Clears both grids when the debugger is not working. If the memory or register read
		/// fails, it returns and leaves the grids as they were. The memory data is only checked for
		/// null.
		/// </summary>
		public override void RefreshPad ()
		{
			if (!DebuggerService.IsDebuggerWorking) {
				_upperHalfRegList.Rows.Clear();
				_lowerHalfRegList.Rows.Clear();
				return;
			}
			lock (LockObject) {
				int[] memoryData;
				if (! DeviceService.GetDeviceMemoryData (MemoryTypes.SYSTEM, out memoryData))
					return;

				if (memoryData == null)
					return;

				IceRegister[] iceRegisters;
				if (! DeviceService.GetDeviceRegisterGroup (IceRegisterType.SystemRegisters, out iceRegisters))
					return;

				// On the first refresh, or when the register count changes, the snapshot is made
				// equal to the current values, so nothing is shown red that time.
				if (_prevRegisters == null) {
					_prevRegisters = new IceRegister[iceRegisters.Length];
					CopyIceRegisterArray (iceRegisters, _prevRegisters);
				} 
				if (_prevRegisters.Length != iceRegisters.Length) {
					_prevRegisters = new IceRegister[iceRegisters.Length];
					CopyIceRegisterArray (iceRegisters, _prevRegisters);
				}

				// The upper grid takes the extra register when the count is odd. For example, 7
				// registers give 3 + 1 = 4 upper and 3 lower, and 6 registers give 3 and 3.
				int splitNum = iceRegisters.Length / 2 + iceRegisters.Length % 2;
				_upperHalfRegList.Rows.Clear();
				for (int i = 0; i < splitNum; i++) {
					IceRegister register = iceRegisters [i];
					IceRegister prevReg = _prevRegisters [i];
					_upperHalfRegList.Rows.Add ();
					_upperHalfRegList.Rows [i].Cells [0].Value = register.Name;
					// Shown as uppercase hex with a 0x prefix, so 255 becomes "0xFF". CellEdit can
					// parse that text back because base-16 Convert.ToInt32 accepts the prefix.
					_upperHalfRegList.Rows [i].Cells [1].Value = "0x" + register.Value.ToString ("X");
					_upperHalfRegList.Rows [i].Cells [1].Style.ForeColor = register.Value == prevReg.Value ? Color.Black : Color.Red;
				}
				_lowerHalfRegList.Rows.Clear();
				int j = 0;
				// i indexes the full register array and j counts rows in the lower grid. With 7
				// registers, i = 4 lands on row j = 0.
				for (int i = splitNum; i < iceRegisters.Length; i++, j++) {
					IceRegister register = iceRegisters [i];
					IceRegister prevReg = _prevRegisters [i];
					_lowerHalfRegList.Rows.Add ();
					_lowerHalfRegList.Rows [j].Cells [0].Value = register.Name;
					_lowerHalfRegList.Rows [j].Cells [1].Value = "0x" + register.Value.ToString ("X");
					_lowerHalfRegList.Rows [j].Cells [1].Style.ForeColor = register.Value == prevReg.Value ? Color.Black : Color.Red;
				}

				//record latest system registers
				CopyIceRegisterArray (iceRegisters, _prevRegisters);
			}
		}

		/// <summary>
		/// Both branches rely on the constructor to set _instance. If the workbench has a
		/// descriptor, its CreatePad is called; otherwise a pad is constructed directly.
		/// </summary>
		public static SystemRegisterPad Instance {
			get {
				if (_instance == null) {
					PadDescriptor padDescriptor = WorkbenchSingleton.Workbench.GetPad (typeof(SystemRegisterPad));
					if (padDescriptor != null) {
						padDescriptor.CreatePad ();
					} else {
						//unable to get a pad instance, create a instance by yourself
						_instance = new SystemRegisterPad ();
					}
				}
				return _instance;
			}
		}

		public SystemRegisterPad ()
		{
			// This assignment is what Instance returns after CreatePad.
			_instance = this;
			InitializeComponents ();
		}

		/// <summary>
		/// Both grids dock left, and the order they are added decides which one sits at the panel's
		/// left edge.
		/// </summary>
		protected override void InitializeComponents ()
		{
			_systemRegisterPanel = new Panel () {
				Name = "SystemRegisterPad",
				BackColor = Color.White,
			};
			// Keeps each grid at half the panel width whenever the panel is resized.
			_systemRegisterPanel.SizeChanged += OnSizeChanged;
			InitializeDataGridView ();
			_systemRegisterPanel.Controls.Add (_lowerHalfRegList);
			_systemRegisterPanel.Controls.Add (_upperHalfRegList);

			_upperHalfRegList.ContextMenuStrip = MenuService.CreateContextMenu (this, "/SharpDevelop/Pads/SystemRegisterPad/ContextMenu");
			_upperHalfRegList.SelectionChanged += UpperHalfRegListSelectionChanged;
			_upperHalfRegList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

			_lowerHalfRegList.ContextMenuStrip = MenuService.CreateContextMenu (this, "/SharpDevelop/Pads/SystemRegisterPad/ContextMenu");
			_lowerHalfRegList.SelectionChanged += LowerHalfRegListSelectionChanged;
			_lowerHalfRegList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

			// Lets the step and stop handlers move to whichever debugger becomes current.
			DebuggerService.DebuggerChanged += DebuggerChangedEventHandler;
		}

		/// <summary>
		/// Each grid gets its own column objects because a DataGridViewColumn can belong to only
		/// one DataGridView.
		/// </summary>
		void InitializeDataGridView ()
		{
			DataGridViewCellStyle alternatingRowsDefaultCellStyle = new DataGridViewCellStyle (){
				 NullValue =null 
			};
			DataGridViewCellStyle styleOfRowHeader = new DataGridViewCellStyle () {
				Alignment = DataGridViewContentAlignment.MiddleLeft,
				BackColor = SystemColors.Control,
				ForeColor = SystemColors.WindowText,
				NullValue = null,
				SelectionBackColor = SystemColors.Highlight,
				SelectionForeColor = SystemColors.HighlightText,
				WrapMode = DataGridViewTriState.True
			};
			DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle (){ 
				NullValue = null,
				Alignment = DataGridViewContentAlignment.MiddleLeft
			};
			DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle () {
				NullValue = null,
				Alignment = DataGridViewContentAlignment.MiddleLeft,
			};
			DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn () {
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				DefaultCellStyle = columnHeaderStyle,
				HeaderText = NameColumnHeader,
				Name = "ColumnName",
				ReadOnly = true,
				SortMode = DataGridViewColumnSortMode.NotSortable,
				Frozen = true,
			};
			// Unlike the name column, this column is not read-only, so the user can edit it and
			// CellEndEdit is raised.
			DataGridViewTextBoxColumn valueColumn = new DataGridViewTextBoxColumn () {
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				HeaderText = ValueColumnHeader,
				Name = "ColumnValue",
				SortMode = DataGridViewColumnSortMode.NotSortable
			};
			DataGridViewTextBoxColumn nameColumn1 = new DataGridViewTextBoxColumn () {
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				DefaultCellStyle = columnHeaderStyle,
				HeaderText = NameColumnHeader,
				Name = "ColumnName",
				ReadOnly = true,
				SortMode = DataGridViewColumnSortMode.NotSortable,
				Frozen = true,
			};
			DataGridViewTextBoxColumn valueColumn1 = new DataGridViewTextBoxColumn () {
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				HeaderText = ValueColumnHeader,
				Name = "ColumnValue",
				SortMode = DataGridViewColumnSortMode.NotSortable
			};

			_upperHalfRegList = new DataGridView () {
				Dock = DockStyle.Left,
				MultiSelect = false,
				Name = "UpperHalfRegisterList",
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				AllowUserToOrderColumns = false,
				AllowUserToResizeRows = false,
				AlternatingRowsDefaultCellStyle = alternatingRowsDefaultCellStyle,
				BorderStyle = BorderStyle.None,
				CellBorderStyle = DataGridViewCellBorderStyle.None,
				ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize,
				RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken,
				RowHeadersDefaultCellStyle = styleOfRowHeader,
				RowHeadersVisible = false,
				RowsDefaultCellStyle = defaultCellStyle,
				ColumnHeadersDefaultCellStyle = defaultCellStyle,
			};
			_upperHalfRegList.CellEndEdit += UpperRegDataGridCellEndEdit;
			_upperHalfRegList.Columns.Add (nameColumn);
			_upperHalfRegList.Columns.Add (valueColumn);

			_lowerHalfRegList = new DataGridView () {
				Dock = DockStyle.Left,
				MultiSelect = false,
				Name = "LowerHalfRegisterList",
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				AllowUserToOrderColumns = false,
				AllowUserToResizeRows = false,
				AlternatingRowsDefaultCellStyle = alternatingRowsDefaultCellStyle,
				BorderStyle = BorderStyle.None,
				CellBorderStyle = DataGridViewCellBorderStyle.None,
				ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize,
				RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken,
				RowHeadersDefaultCellStyle = styleOfRowHeader,
				RowHeadersVisible = false,
				RowsDefaultCellStyle = defaultCellStyle,
				ColumnHeadersDefaultCellStyle = defaultCellStyle,
			};
			_lowerHalfRegList.CellEndEdit += LowerRegDataGridCellEndEdit;
			_lowerHalfRegList.Columns.Add (nameColumn1);
			_lowerHalfRegList.Columns.Add (valueColumn1);
		}

		/// <summary>
		/// Splits the width in half per grid, keeps 5 pixels spare, and divides the rest 3:2. For
		/// example, a 410-pixel panel gives 205-pixel grids, 200 usable, so the columns are 120 and
		/// 80.
		/// </summary>
		void OnSizeChanged (object sender, EventArgs eventArgs)
		{
			_upperHalfRegList.Width = _systemRegisterPanel.Width / 2;
			int pureWidth = _upperHalfRegList.Width - 5;
			_upperHalfRegList.Columns [0].Width = pureWidth * 3 / 5;
			_upperHalfRegList.Columns [1].Width = pureWidth * 2 / 5;

			_lowerHalfRegList.Width = _systemRegisterPanel.Width / 2;
			pureWidth = _lowerHalfRegList.Width - 5;
			_lowerHalfRegList.Columns [0].Width = pureWidth * 3 / 5;
			_lowerHalfRegList.Columns [1].Width = pureWidth * 2 / 5;
		}

		void DebuggerChangedEventHandler (object sender, EventArgs e)
		{
			// debugger is a field from the base class.
			debugger = DebuggerService.CurrentDebugger;
			if (debugger != null) {
				// Removing the handlers before adding them keeps a single subscription when
				// DebuggerChanged fires again for the same debugger.
				debugger.DebuggerStep -= UpdateRegisterPadEventHandler;
				debugger.DebugStopped -= UpdateRegisterPadEventHandler;
				debugger.DebuggerStep += UpdateRegisterPadEventHandler;
				debugger.DebugStopped += UpdateRegisterPadEventHandler;
			}
		}

		void UpdateRegisterPadEventHandler (object sender, EventArgs e)
		{
			// Step and stop events may arrive off the UI thread, so the refresh is posted
			// asynchronously instead of touching the grids directly.
			if(WorkbenchSingleton.InvokeRequired){
				WorkbenchSingleton.SafeThreadAsyncCall(RefreshPad);
				return ;
			}
			RefreshPad ();
		}

		void UpperRegDataGridCellEndEdit (object sender, DataGridViewCellEventArgs e)
		{
			CellEdit (e, false);
		}

		void LowerRegDataGridCellEndEdit (object sender, DataGridViewCellEventArgs e)
		{
			CellEdit (e, true);
		}

		/// <summary>
		/// Re-reads the register group, so a register count that changed since the last refresh
		/// shifts the index mapping. The row maps to regIndex by adding splitNum for the lower
		/// grid; with 7 registers, lower row 1 is register 5. Text such as "1F" or "0x1F" parses to
		/// 31. An unchanged value writes nothing. Any exception, from bad hex, a null cell,
		/// overflow or the write itself, triggers RefreshPad, which puts the device's value back in
		/// the grid.
		/// </summary>
		void CellEdit (DataGridViewCellEventArgs e, bool isLower)
		{
			int[] memoryData;
			if (! DeviceService.GetDeviceMemoryData (MemoryTypes.SYSTEM, out memoryData))
				return;

			if (memoryData == null)
				return;

			IceRegister[] iceRegisters;
			if (! DeviceService.GetDeviceRegisterGroup (IceRegisterType.SystemRegisters, out iceRegisters))
				return;


			int splitNum = iceRegisters.Length / 2 + iceRegisters.Length % 2;
			int regIndex = e.RowIndex + (isLower ? splitNum : 0);
			DataGridView dataViewOfList = isLower ? _lowerHalfRegList : _upperHalfRegList;
			try {
				int value = Convert.ToInt32 (dataViewOfList.Rows [e.RowIndex].Cells[e.ColumnIndex].Value.ToString (), 16);
				if (value == iceRegisters [regIndex].Value)
					return;
				DeviceService.WriteRegister (iceRegisters [regIndex].AddressValue, value);
				// Flags the register data as stale before RefreshAllPads so that the other pads
				// show the written value.
				DeviceService.SetNeedUpdateRegisterData (true);
				RefreshAllPads ();
			} catch {
				RefreshPad ();
			}
		}

		/// <summary>
		/// Keeps only one row selected across both grids. Clearing the other grid raises its
		/// SelectionChanged with no cells selected, which returns early, so the two handlers do not
		/// loop.
		/// </summary>
		void LowerHalfRegListSelectionChanged (object sender, EventArgs eventArgs)
		{
			DataGridView regDataGrid = sender as DataGridView;
			if (regDataGrid == null) {
				return;
			}
			if (regDataGrid.SelectedCells.Count == 0) {
				return;
			}
			_upperHalfRegList.ClearSelection ();
		}

		void UpperHalfRegListSelectionChanged (object sender, EventArgs eventArgs)
		{
			DataGridView regDataGrid = sender as DataGridView;
			if (regDataGrid == null) {
				return;
			}
			if (regDataGrid.SelectedCells.Count == 0) {
				return;
			}
			_lowerHalfRegList.ClearSelection ();
		}

		/// <summary>
		/// Builds new IceRegister objects so the snapshot keeps its values when the source array
		/// changes. The destination must be at least as long as the source, and Value is copied
		/// after construction.
		/// </summary>
		void CopyIceRegisterArray (IceRegister[] source, IceRegister[] destination)
		{
			for (int i = 0; i < source.Length; i++) {
				destination [i] = new IceRegister (source [i].Name, source [i].AddressValue, source [i].WriteNum, source [i].WriteBitNum, source [i].DumpAddress.ToString ("X"), source [i].Status, source [i].Type, source [i].BitLocation, source [i].SubRegister);
				destination [i].Value = source [i].Value;
			}
		}
	}
}
