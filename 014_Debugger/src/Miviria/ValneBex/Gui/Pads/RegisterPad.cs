/*
 * Shows the target device's registers in a two-column tree inside a debugger pad and writes edited
 * values back to the device. RefreshPad rebuilds the tree on each debugger step. It compares every
 * register with a snapshot kept in _prevIceRegisterDictionary, so that changed values are flagged,
 * and then updates the snapshot. The expanded or collapsed state of each node is saved to the
 * startup project's preferences when debugging stops and loaded back when it starts.
 * _initialExpandInfoDictionary holds the loaded state until the rebuilt tree has as many nodes as
 * were saved. RegisterValueChanged parses an edited value in the current radix and merges it into
 * its bit field before writing the register.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Debugger.AddIn.TreeModel;
using Miviria.Core.WinForms;
using Miviria.ValneBex;
using Miviria.ValneBex.Debugging;
using Miviria.ValneBex.Device;
using Miviria.ValneBex.Project;
#pragma warning disable 1591

namespace Miviria.ValneBex.Gui.Pads {
	
	internal class RegisterPad : DebuggerPad {
		/// <summary>
		/// Serializes RefreshPad's snapshot update and tree rebuild across callers.
		/// </summary>
		static readonly object lockObject = new object();
		
		private Panel _registerPanel;
		private TreeViewAdv _registerList;

		/// <summary>
		/// Set by the constructor, so a pad created through the workbench slot's CreatePad also
		/// fills it.
		/// </summary>
		private static RegisterPad _instance;
		public static RegisterPad Instance {
			get {
				if (_instance == null) {
					var slot = WorkbenchSingleton.Workbench.GetPad(typeof(RegisterPad));
					if (slot != null)
					{
						slot.CreatePad();
					}
					else
					{
						_instance = new RegisterPad();
					}
				}
				return _instance;
			}
		}
		
		private readonly List<TreeViewVarNode> _registerNodes = new List<TreeViewVarNode>();
		private const string NameHeaderText = "Register Name";
		private const string ValueHeaderText = "Value";

		private string _bodyName;
		/// <summary>
		/// Snapshot of register values from the previous refresh, keyed by group name or by a
		/// sub-register SearchKey; used to mark changed rows.
		/// </summary>
		private Dictionary<string, IceRegister[]> _prevIceRegisterDictionary;
		
		private readonly TreeColumn _nameColumn = new TreeColumn();
		private readonly TreeColumn _valueColumn = new TreeColumn();

		/// <summary>
		/// Indexed by RadixSelection: 0 is hexadecimal with an "h" suffix, 1 is decimal with no
		/// suffix, 2 is binary with a "b" suffix.
		/// </summary>
		private readonly int[] _radixBaseMap = new[] { 16, 10, 2 };
		private readonly string[] _radixSymbolMap = new[] { "h", "", "b" };
		/// <summary>
		/// Saved expand state keyed as in RefreshPad: group i uses key i, and child j of group i
		/// uses (i + 1) * 100 + j, so group 1, child 4 uses key 204.
		/// </summary>
		private readonly Dictionary<int, bool> _initialExpandInfoDictionary = new Dictionary<int, bool>();

		/// <summary>
		/// Stays true from a debug stop until the rebuilt tree matches the saved node count; see
		/// GetIsUsingInitialDictionary.
		/// </summary>
		private bool _isInitialState = true;

		public RegisterPad() {
			_instance = this;
			InitializeComponents();
		}

		public override System.Windows.Forms.Control Control {
			get { return _registerPanel; }
		}

		public TreeViewAdv TreeViewList {
			get { return _registerList; }
		}

		public int RadixSelection { get; set; }

		protected override void InitializeComponents() {
			_registerPanel = new Panel();
			_registerPanel.Resize += PanelResize;
			_registerPanel.Name = "RegisterPadPanel";
			_registerList = new TreeViewAdv();
			_registerList.Columns.Add(_nameColumn);
			_registerList.Columns.Add(_valueColumn);
			_registerList.UseColumns = true;
			_registerList.SelectionMode = TreeSelectionMode.Single;
			// The value column's ItemText raises LabelChanged after an edit, which leads to the
			// device write in RegisterValueChanged.
			_registerList.LoadOnDemand = true;
			_registerList.Name = "RegisterList";
			
			var itemName = new ItemName();
			itemName.ParentColumn = _nameColumn;
			_registerList.NodeControls.Add(itemName);
			
			var itemText = new ItemText();
			itemText.ParentColumn = _valueColumn;
			itemText.LabelChanged += RegisterValueChanged;
			_registerList.NodeControls.Add(itemText);

			_registerList.AutoRowHeight = true;
			_registerList.ContextMenuStrip = MenuService.CreateContextMenu(this, "/SharpDevelop/Pads/RegisterPad/ContextMenu");
			_registerList.Dock = DockStyle.Fill;
			_registerList.HideSelection = false;
			_registerList.Font = ExtTreeNode.RegularBigFont;
			_registerList.GridLineStyle = GridLineStyle.Horizontal;

			_registerPanel.Controls.AddRange(new Control[] { _registerList });

			DebuggerService.DebuggerChanged += DebuggerChangedEventHandler;
			// Polls every 500 ms. The first tick that finds no debugger picks up CurrentDebugger;
			// a later tick that sees one stops the timer and subscribes once through
			// DebuggerChangedEventHandler.
			var debuggerCheckTimer = new Timer();
			debuggerCheckTimer.Tick += (a, c) => {
				if (debugger != null) {
					debuggerCheckTimer.Stop();
					DebuggerChangedEventHandler(null, EventArgs.Empty);
				} else {
					debugger = DebuggerService.CurrentDebugger;
				}
			};
			debuggerCheckTimer.Interval = 500;
			debuggerCheckTimer.Start();

			InitializeColumnInfo();
		}

		/// <summary>
		/// Reads the name and edited text of the selected row and writes the new field value to the
		/// device. Empty, unparsable or out-of-range input only redraws the pad, which brings back
		/// the value the device holds.
		/// </summary>
		private void RegisterValueChanged(object sender, EventArgs e) {
			if (_registerList.SelectedNode != null) {
				_registerList.BeginUpdate();

				var rootNode = _registerList.SelectedNode;

				var value = string.Empty;
				var name = string.Empty;
				foreach (var nodeControlInfo in _registerList.GetNodeControls(rootNode)) {
					var itemName = nodeControlInfo.Control as ItemName;
					if (itemName != null) {
						name = (string)itemName.GetValue(rootNode);
					}

					var itemText = nodeControlInfo.Control as ItemText;
					if (itemText != null) {
						value = (string)itemText.GetValue(rootNode);
					}
				}
				_registerList.EndUpdate();

				if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(name)) {
					RefreshPad();
					return;
				}

				IceRegister register;
				// Unknown register names are ignored without a refresh.
				if (!DeviceService.GetDeviceRegisterData(name, out register)) {
					return;
				}
				
				int writeNum;
				int writeBitNum;
				// writeNum is the width of the field and writeBitNum is the bit it starts at.
				DeviceService.GetDeviceRegisterBitInformation(register, out writeNum, out writeBitNum);
				
				IceRegister parentRegister;
				DeviceService.GetParentRegister(register, out parentRegister);

				int longValue;
				int address;
				try {
					// Strips the radix suffix added by ValueToStringConverter before parsing, so
					// "0Ah" parses as 10 in hexadecimal.
					if (2 == _radixBaseMap[RadixSelection]) {
						value = value.Replace("b", "");
					} else if (16 == _radixBaseMap[RadixSelection]) {
						value = value.Replace("h", "");
					}
					longValue = Convert.ToInt32(value, _radixBaseMap[RadixSelection]);
					address = register.AddressValue;
				} catch (Exception) {
					RefreshPad();
					return;
				}

				// The value must fit the field: a 3-bit field accepts 0 to 7.
				if (longValue < 0 || longValue > Math.Pow(2, writeNum) - 1) {
					RefreshPad();
					return;
				}

				var readValue = 0;
				// A field inside a parent register is merged into the parent's current value, so
				// the other bits of that byte are kept.
				var coreValue = parentRegister != null ? parentRegister.Value : register.Value;
				for (var i = 0; i < writeNum; i++) {
					readValue |= 1 << (writeBitNum + i);
				}
				// Turns the field mask into a mask that keeps every other bit of an 8-bit byte.
				// With writeNum 3 and writeBitNum 2 the field mask is 0x1C and the keep mask is
				// 0xE3; for a current value of 0xFF and input 5, the written byte is (0xFF & 0xE3)
				// | (5 << 2) = 0xF7.
				readValue = 255 ^ readValue;

				longValue = (coreValue & readValue) | (longValue << writeBitNum);

				DeviceService.WriteRegister(address, longValue);
				// Flags the device data as stale, so that the following refreshes read the
				// register values again.
				DeviceService.SetNeedUpdateRegisterData(true);

				RefreshAllPads();
			}
		}

		protected void DebuggerChangedEventHandler(object sender, EventArgs e) {
			debugger = DebuggerService.CurrentDebugger;
			if (debugger != null) {
				// Removing before adding keeps each handler subscribed only once, even when this
				// runs again for the same debugger.
				debugger.DebugStarted -= OnDebugStarted;
				debugger.DebuggerStep -= UpdateRegisterPadEventHandler;
				debugger.DebugStopped -= OnDebugStopped;
				debugger.DebugStarted += OnDebugStarted;
				debugger.DebuggerStep += UpdateRegisterPadEventHandler;
				debugger.DebugStopped += OnDebugStopped;
			}
		}

		/// <summary>
		/// Saves the expand state of the groups and their direct children, using the same keys as
		/// RefreshPad, into the startup project's "RegisterPadExpandInfo" preference. It then
		/// clears the tree and re-arms the use of the initial state.
		/// </summary>
		private void OnDebugStopped(object sender, EventArgs eventArgs) {
			if (_registerList.Root.Children.Count == 0) {
				return;
			}
			if (ProjectService.OpenSolution == null) {
				return;
			}
			var expandInfoArray = new List<string>();
			for (var i = 0; i < _registerList.Root.Children.Count; i++) {
				var pos = (i + 1) * 100;
				expandInfoArray.Add(string.Format("{0}|{1}", i, _registerList.Root.Children[i].IsExpanded));
				var rootNode = _registerList.Root.Children[i];
				for (var j = 0; j < rootNode.Children.Count; j++) {
					expandInfoArray.Add(string.Format("{0}|{1}", (pos + j), rootNode.Children[j].IsExpanded));
				}
			}
			var nyBuildProject = ProjectService.OpenSolution.StartupProject as NyBuildBasedProject;
			if (nyBuildProject == null) {
				return;
			}
			nyBuildProject.PreferenceProperty.Set<string[]>("RegisterPadExpandInfo", expandInfoArray.ToArray());
			nyBuildProject.Save(true);
			_registerList.Root.Children.Clear();
			_isInitialState = true;
		}

		/// <summary>
		/// Loads the saved expand state into _initialExpandInfoDictionary. Entries that do not
		/// split into exactly two parts on '|' are skipped.
		/// </summary>
		private void OnDebugStarted(object sender, EventArgs eventArgs) {
			if (ProjectService.OpenSolution == null) {
				return;
			}
			var nyBuildBasedProject = ProjectService.OpenSolution.StartupProject as NyBuildBasedProject;
			if (nyBuildBasedProject == null) {
				return;
			}
			_initialExpandInfoDictionary.Clear();
			var valueArray = new string[] { };
			var preferenceProperty = nyBuildBasedProject.PreferenceProperty;
			if (preferenceProperty == null) {
				return;
			}
			valueArray = preferenceProperty.Get<string[]>("RegisterPadExpandInfo", new string[] { });
			if (valueArray != null) {
				foreach (var value in valueArray) {
					var splitValue = value.Split('|');
					if (2 == splitValue.Length) {
						_initialExpandInfoDictionary.Add(Convert.ToInt32(splitValue[0], 10), Convert.ToBoolean(splitValue[1]));
					}
				}
			}
		}

		protected void UpdateRegisterPadEventHandler(object sender, EventArgs e) {
			RefreshPad();
		}

		protected void PanelResize(object sender, EventArgs e) {
			// Splits the tree width 3:2 between the columns; a width of 500 gives 300 and 200.
			var percentage = _registerList.Width / 5;

			_nameColumn.Width = percentage * 3;
			_valueColumn.Width = percentage * 2;
		}

		private void InitializeColumnInfo() {
			_nameColumn.Header = NameHeaderText;
			_nameColumn.Width = _registerList.Width * 3 / 5;

			_valueColumn.Header = ValueHeaderText;
			_valueColumn.Width = _registerList.Width * 2 / 5;

			RefreshPad();
		}

		/// <summary>
		/// When no debug session is running, clears both the tree and the snapshot, so the next
		/// session starts with no change marks.
		/// </summary>
		public override void RefreshPad() {
			if (!DebuggerService.IsDebuggerWorking) {
				_registerList.BeginUpdate();
				_registerList.Root.Children.Clear();
				_registerList.EndUpdate();
				if (_prevIceRegisterDictionary != null) {
					_prevIceRegisterDictionary.Clear();
				}
				return;
			}

			lock (lockObject) {
				// 本体が変更されたら前回のレジスタ情報は削除する
				if (_bodyName != DeviceService.BodyName && _prevIceRegisterDictionary != null) {
					_prevIceRegisterDictionary.Clear();
				}
				_bodyName = DeviceService.BodyName;

				// 無効なレジスタは使用しない
				int[] validRegisterArray;
				if (!DeviceService.GetDeviceMemoryData(MemoryTypes.Register, out validRegisterArray)) {
					return;
				}

				var registerGroupNameArray = DeviceService.GetRegisterGroupNameArray();
				// validRegisterArray is only tested for null here.
				if (validRegisterArray == null || registerGroupNameArray.Length == 0) {
					return;
				}

				// ignoreBeforeData is false on the first pass after the snapshot was empty. On
				// that pass the snapshot is filled with copies of the current values, and group
				// rows get no change marks.
				var ignoreBeforeData = false;
				if (_prevIceRegisterDictionary != null && _prevIceRegisterDictionary.Count != 0) {
					ignoreBeforeData = true;
				} else {
					_prevIceRegisterDictionary = new Dictionary<string, IceRegister[]>();
					for (var i = 0; i < registerGroupNameArray.Length; i++) {
						IceRegister[] registerGroup;
						if (DeviceService.GetDeviceRegisterGroup((IceRegisterType)i, out registerGroup)) {
							var iceRegisters = new IceRegister[registerGroup.Length];
							for (var j = 0; j < registerGroup.Length; j++) {
								// Copies are made so that later in-place changes to the device's
								// register objects do not alter the snapshot.
								iceRegisters[j] = new IceRegister(registerGroup[j].Name, registerGroup[j].AddressValue, registerGroup[j].WriteNum, registerGroup[j].WriteBitNum, registerGroup[j].Status, registerGroup[j].Type, registerGroup[j].BitLocation, registerGroup[j].SubRegister) { Value = registerGroup[j].Value };
								if (registerGroup[j].SubRegister.HasSubRegisters) {
									var subRegister = registerGroup[j].SubRegister;
									var subRegisters = new IceRegister[subRegister.SubIceRegisters.Length];
									for (var k = 0; k < subRegister.SubIceRegisters.Length; k++) {
										var r = subRegister.SubIceRegisters[k];
										subRegisters[k] = new IceRegister(r.Name, r.AddressValue, r.WriteNum, r.WriteBitNum, r.Status, r.Type, r.BitLocation, null) { Value = r.Value };
									}
									_prevIceRegisterDictionary.Add(subRegister.SearchKey, subRegisters);
								}
							}
							_prevIceRegisterDictionary.Add(registerGroupNameArray[i], iceRegisters);
						}
					}
				}

				_registerList.BeginUpdate();

				// ノードの開かれている状態を読んでおく
				var nodeExpandingState = new Dictionary<int, bool>();
				// Takes the expand state from the saved preferences right after a debug start, and
				// from the tree currently shown after that.
				if (GetIsUsingInitialDictionary()) {
					nodeExpandingState = _initialExpandInfoDictionary;
				} else {
					for (var i = 0; i < _registerList.Root.Children.Count; i++) {
						var pos = (i + 1) * 100;
						nodeExpandingState.Add(i, _registerList.Root.Children[i].IsExpanded);
						var rootNode = _registerList.Root.Children[i];
						for (var j = 0; j < rootNode.Children.Count; j++) {
							nodeExpandingState.Add((pos + j), rootNode.Children[j].IsExpanded);
						}
					}
				}
				_registerNodes.Clear();
				for (var i = 0; i < registerGroupNameArray.Length; i++) {
					var rootNodeName = registerGroupNameArray[i];
					var rootNode = new RootNode(rootNodeName);

					IceRegister[] registerGroup;
					// Group index 0 is never built, and a group the device does not supply is left
					// out of the tree.
					if (i != 0 && DeviceService.GetDeviceRegisterGroup((IceRegisterType)i, out registerGroup)) {
						IceRegister[] prevRegisterGroup = null;
						if (ignoreBeforeData && _prevIceRegisterDictionary != null) {
							_prevIceRegisterDictionary.TryGetValue(rootNodeName, out prevRegisterGroup);
						}

						var valueNodeArray = new List<ValueNode>();
						for (var j = 0; j < registerGroup.Length; j++) {
							var register = registerGroup[j];

							// ValidBitMask limits the displayed bits; registers with HideValue
							// show an empty value.
							var curValue = (int)(register.Value & register.SubRegister.ValidBitMask);
							var campareValue = ValueToStringConverter(curValue, register.WriteBitNum);

							if (register.SubRegister.HideValue) {
								campareValue = string.Empty;
							}
							var valueNode = new ValueNode(register.Name, register.Address, campareValue, string.Empty, "--");

							if (register.SubRegister.HasSubRegisters) {
								var subRegisterNodeArray = new List<ValueNode>();
								IceRegister[] prevSubRegister = null;
								if (_prevIceRegisterDictionary != null) {
									_prevIceRegisterDictionary.TryGetValue(register.SubRegister.SearchKey, out prevSubRegister);
								}
								// A register whose sub-register group has no snapshot entry is
								// left out of the tree.
								if (prevSubRegister == null) {
									continue;
								}
								for (var k = 0; k < register.SubRegister.SubIceRegisters.Length; k++) {
									var subRegister = register.SubRegister.SubIceRegisters[k];

									var subCampareValue = ValueToStringConverter(subRegister.Value, subRegister.WriteBitNum);
									var subRegisterNode = new ValueNode(subRegister.Name, subRegister.Address, subCampareValue, string.Empty, "--") {
										TextChanged = !RegisterCompare(prevSubRegister[k], subRegister)
									};
									if (prevSubRegister[k] == null) {
										prevSubRegister[k] = new IceRegister(subRegister.Name, subRegister.AddressValue, subRegister.WriteNum, subRegister.WriteBitNum, subRegister.Status, subRegister.Type, subRegister.BitLocation, null) { Value = subRegister.Value };
									} else {
										prevSubRegister[k].CopyFrom(subRegister);
									}
									subRegisterNodeArray.Add(subRegisterNode);
								}
								if (_prevIceRegisterDictionary != null) {
									// The updated array is stored back under the same key; Remove
									// followed by Add avoids a duplicate-key exception.
									_prevIceRegisterDictionary.Remove(register.SubRegister.SearchKey);
									_prevIceRegisterDictionary.Add(register.SubRegister.SearchKey, prevSubRegister);
								}
								valueNode.ChildNodes = subRegisterNodeArray;
							}
							if (prevRegisterGroup != null) {
								// Compares with the snapshot entry at the same index, so the order
								// of registers must stay stable between steps.
								valueNode.TextChanged = !RegisterCompare(prevRegisterGroup[j], register);
								if (prevRegisterGroup[j] == null) {
									prevRegisterGroup[j] = new IceRegister(register.Name, register.AddressValue, register.WriteNum, register.WriteBitNum, register.Status, register.Type, register.BitLocation, null) { Value = register.Value };
								} else {
									prevRegisterGroup[j].CopyFrom(register);
								}
							}
							valueNodeArray.Add(valueNode);
						}
						if (_prevIceRegisterDictionary != null && prevRegisterGroup != null) {
							_prevIceRegisterDictionary.Remove(rootNodeName);
							_prevIceRegisterDictionary.Add(rootNodeName, prevRegisterGroup);
						}
						rootNode.ChildNodes = valueNodeArray;
						var registerNode = new TreeViewVarNode(null, _registerList, rootNode);
						_registerNodes.Add(registerNode);
					}
				}
				_registerList.Root.Children.Clear();
				foreach (var registerNode in _registerNodes) {
					_registerList.Root.Children.Add(registerNode);
				}
				// Restores each node's expand state by key, and collapses nodes that have no saved
				// entry. With no saved state at all, every group is expanded.
				if (nodeExpandingState.Count != 0) {
					for (var i = 0; i < _registerList.Root.Children.Count; i++) {
						bool isExpanded;
						var pos = (i + 1) * 100;
						if (nodeExpandingState.TryGetValue(i, out isExpanded)) {
							if (isExpanded) {
								_registerList.Root.Children[i].Expand();
							} else {
								_registerList.Root.Children[i].Collapse();
							}
						} else {
							_registerList.Root.Children[i].Collapse();
						}
						var rootNode = _registerList.Root.Children[i];
						for (var j = 0; j < rootNode.Children.Count; j++) {
							if (nodeExpandingState.TryGetValue((pos + j), out isExpanded)) {
								if (isExpanded) {
									rootNode.Children[j].Expand();
								} else {
									rootNode.Children[j].Collapse();
								}
							} else {
								rootNode.Children[j].Collapse();
							}
						}
					}
				} else {
					foreach (var rootNode in _registerList.Root.Children) {
						rootNode.Expand();
					}
				}
				// EndUpdate is routed to the workbench thread when the refresh runs on another
				// thread.
				SafeThreadExecution(_registerList.EndUpdate);
			}
		}

		protected string ValueToStringConverter(int value, int writeBitNum) {
			// Formats in the selected radix in upper case and adds the suffix. Hexadecimal and
			// decimal values are padded to 3 characters: 10 in hexadecimal becomes "0Ah" and 7 in
			// decimal becomes "007". Binary values are padded to writeBitNum + 1 characters,
			// suffix included, so 5 with writeBitNum 4 becomes "0101b".
			var convertValue = Convert.ToString(value, _radixBaseMap[RadixSelection]).ToUpper() + _radixSymbolMap[RadixSelection];

			if (2 == RadixSelection) {
				if (convertValue.Length < writeBitNum + 1) {
					convertValue = convertValue.PadLeft(writeBitNum + 1, '0');
				}
			} else if (convertValue.Length < 3) {
				convertValue = convertValue.PadLeft(3, '0');
			}

			return convertValue;
		}

		protected bool RegisterCompare(IceRegister curRegister, IceRegister prevRegister) {
			// Registers count as equal only when both name and value match.
			if (curRegister.Name == prevRegister.Name && curRegister.Value == prevRegister.Value) {
				return true;
			}
			return false;
		}

		protected void SafeThreadExecution(Action action) {
			if (WorkbenchSingleton.InvokeRequired) {
				WorkbenchSingleton.SafeThreadAsyncCall(action);
			} else {
				action();
			}
		}

		/// <summary>
		/// Uses the saved expand state only while _isInitialState is set and saved entries exist.
		/// When the tree's group and child count equals the number of saved entries, it clears
		/// _isInitialState and returns false, and from then on the tree's own state is used. For
		/// example, with 12 saved entries and an empty tree it returns true.
		/// </summary>
		private bool GetIsUsingInitialDictionary() {
			if (!_isInitialState) {
				return false;
			}
			var nodeCount = _registerList.Root.Children.Count;
			for (var i = 0; i < _registerList.Root.Children.Count; i++) {
				nodeCount += _registerList.Root.Children[i].Children.Count;
			}

			if (_initialExpandInfoDictionary.Count == 0) {
				return false;
			}

			if (nodeCount == _initialExpandInfoDictionary.Count) {
				_isInitialState = false;
				return false;
			}
			return true;
		}
	}
}
