/*
 * Shows one channel as a WinForms panel with a narrow info panel on the left and a graphic panel
 * filling the rest. Both child panels are built over the same ActChannelProperty, which holds the
 * selection, cursor, scales, mode and name that most properties here read and write. Events from
 * the two children and from that property object are raised again with this control as the sender,
 * so owners subscribe only here. The public editing methods act only in Normal mode with a
 * complete selection: they pass ChannelData.Nodes and a copy of the range to GuiHandler, then
 * redraw. The older internal methods edit ChannelData.Nodes directly by comparing node times, so
 * ChannelData must be loaded before any of them run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui;
using Quaneno.Action.Core;
using Quaneno.Tools;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
	/// <summary>
	/// Selection, cursor, scales, mode, paste method and name are not stored in this class: the
	/// properties below read and write the ActChannelProperty that both child panels were also
	/// built with.
	/// </summary>
	public class ActionChannelControl : Panel
	{
		#region Delegate
		/// <summary>
		/// FocusChanged is raised with just the channel name. CheckDuplicateChannelName returns a
		/// bool, and that bool is passed back to the info panel.
		/// </summary>
		public event ActionChannelFocusChangedEventHandler FocusChanged;
		public event ActionChannelCheckDuplicateChannelNameEventHandler CheckDuplicateChannelName;
		#endregion

		#region Event
		//當選取區改變的時候
		public event EventHandler<ActionChannelEventArgs> SelectedRangeChanged;
		//當光標位置改變的時候
		public event EventHandler<ActionChannelEventArgs> CursorLineOffsetChanged;
		//當滑鼠位置改變的時候
		public event EventHandler<ActionChannelEventArgs> CurrentLocationChanged;
		//全選
		public event EventHandler SelectAllRange;
		//當預覽圖發生改變時
		public event EventHandler PreviewGraphicChanged;
		//當頻道容器內容改變的時候
		public event EventHandler<ActionChannelContentChangedEventArgs> ContentChanged;
		//當可用Hotkey編輯發生的時候
		public event EventHandler<ActionChannelEventArgs> HotkeyEdit;
		//當滑鼠操作時
		public event EventHandler<ActionChannelEventArgs> MouseOperation;
		//當被選取發生改變時
		public event EventHandler<ActionChannelEventArgs> IsSelectedChanged;
		//當編輯失去焦點時
		public event EventHandler LostFocused;
		//當頻道高度發生改變時
		public event EventHandler<MouseEventArgs> HeightChanged;
		#endregion
		#region Perperty
		/// <summary>
		/// The setter writes the name directly. The duplicate-name check runs only when the info
		/// panel asks for it through CheckDuplicateChannelName.
		/// </summary>
		public string ChannelName
		{
			get { return channelProperty.ChannelName; }
			set { channelProperty.ChannelName = value; }
		}
		/// <summary>
		/// A Start or End of -1 means there is no selection. The handlers below and
		/// HasSelectedRange test for that value.
		/// </summary>
		public Range SelectedRange
		{
			get { return channelProperty.SelectedRange; }
			set { channelProperty.SelectedRange = value; }
		}
		public Coordinates CurrentLocation
		{
			get { return channelProperty.CurrentLocation; }
			set { channelProperty.CurrentLocation = value; }
		}
		public ChannelMode Mode
		{
			get { return channelProperty.Mode; }
			set 
			{
				// Edit mode is accepted only when the graphic panel reports that it can be edited.
				// Otherwise the request is dropped without an error and the previous mode stays.
				// Every other mode is stored as given.
				if (value == ChannelMode.Edit)
				{
					if (graphicPanel.CanEdited)
					{
						channelProperty.Mode = value;
					}
				}
				else
				{
					channelProperty.Mode = value;
				}
			}
		}
		public bool OptimizeView
		{
			get { return graphicPanel.OptimizeView; }
			set { graphicPanel.OptimizeView = value; }
		}
		public bool CanEdited
		{
			get { return graphicPanel.CanEdited; }
		}
		public bool CanZoomIn
		{
			get 
			{
				// Zooming is offered only in Normal mode. When there is no property object, or the
				// mode is anything else, the answer is false whatever the graphic panel reports.
				if(channelProperty != null)
				{
					if (channelProperty.Mode == ChannelMode.Normal)
					{
						return graphicPanel.CanZoomIn;
					}
				}
				return false; 
			}
		}
		public bool CanZoomOut
		{
			get
			{
				if (channelProperty != null)
				{
					if (channelProperty.Mode == ChannelMode.Normal)
					{
						return graphicPanel.CanZoomOut;
					}
				}
				return false; 
			}
		}
		public bool IsSelected
		{
			get { return channelProperty.IsSelected; }
			set { channelProperty.IsSelected = value; }
		}
		public List<Quaneno.Action.Core.INode> SelectedNodes
		{
			get;
			set;
		} = new List<Quaneno.Action.Core.INode>();
		public int SelectedNodeIndex
		{
			get { return graphicPanel.SelectedNodeIndex; }
		}
		public double CursorLineOffset
		{
			get { return channelProperty.CursorLineOffset; }
			set { channelProperty.CursorLineOffset = value; }
		}
		/// <summary>
		/// Null until the second constructor or LoadData runs. Enable checks for null, but the
		/// editing methods further down use it directly, so they need data loaded first.
		/// </summary>
		public Quaneno.Action.Core.IChannel ChannelData { get; private set; }
		public HorizontalScale HScale
		{
			get { return channelProperty.HScale; }
			set { channelProperty.HScale = value; }
		}
		public VerticalScale VScale
		{
			get { return channelProperty.VScale; }
			set { channelProperty.VScale = value; }
		}
		public PasteType PasteMethod
		{
			get { return channelProperty.PasteMethod; }
			set { channelProperty.PasteMethod = value; }
		}
		public NodeType NodeType
		{
			get { return channelProperty.NodeType; }
			set { channelProperty.NodeType = value; }
		}
		public bool Enable
		{
			get
			{
				// Without channel data, Enable reads false and writes to it are ignored.
				if(ChannelData != null)
				{
					return ChannelData.Enable;
				}
				return false;
			}
			set
			{
				if (ChannelData != null)
				{
					ChannelData.Enable = value;
				}
			}
		}
		public bool IsFocused
		{
			get
			{
				// True when either child panel currently has keyboard focus. The result is also
				// left in the rev field.
				this.rev = false;
				if (infoPanel.Focused)
				{
					rev = true;
				}
				else if (graphicPanel.Focused)
				{
					rev = true;
				}
				return rev;
			}
		}
		public Size ChannelSize
		{
			get { return channelProperty.ChannelSize; }
			set { channelProperty.ChannelSize = value; }
		}
		public SizeF NameSize
		{
			get { return infoPanel.NameSize; }
		}
		#endregion

		#region Field

		/// <summary>
		/// Used by OnPaint for the background fill and the one-pixel border.
		/// </summary>
		private Brush backgroundColor;
		private Pen marginColor;
		private ActionInfoPanel infoPanel;
		private ActionGraphicPanel graphicPanel;
		private ActChannelProperty channelProperty;
		/// <summary>
		/// Each property-change handler puts a fresh instance here before raising its event, so a
		/// subscriber that keeps the args never sees them changed by a later event.
		/// </summary>
		private ActionChannelEventArgs actionChannelEventArgs;
		private bool rev;
		#endregion

		#region Constructor
		public ActionChannelControl(ActChannelProperty ChannelProperty)
		{
			this.InitializeComponent(ChannelProperty);
		}
		public ActionChannelControl(ActChannelProperty ChannelProperty, Quaneno.Action.Core.IChannel ChannelData)
			: this(ChannelProperty)
		{
			// ChannelData is assigned before the graphic panel loads it. LoadData below does the
			// same steps but also returns the load result, which this constructor discards.
			this.ChannelData = ChannelData;
			this.graphicPanel.LoadData(ChannelData);
		}
		#endregion
		#region Function
		/// <summary>
		/// The children are first sized from the default height. Setting this.Size to 800x150
		/// afterwards goes through OnResize and Positioner, which fit them to the new size. User
		/// painting with double buffering and AllPaintingInWmPaint lets OnPaint draw the whole
		/// surface without a separate background erase.
		/// </summary>
		private void InitializeComponent(ActChannelProperty ChannelProperty)
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			backgroundColor = new SolidBrush(SystemColors.Control);
			marginColor = new Pen(SystemColors.ControlDark);

			this.infoPanel = new ActionInfoPanel(ChannelProperty);
			this.infoPanel.CheckDuplicateChannelName += new ActionInfoPanelCheckDuplicateChannelNameEventHandler(infoPanel_CheckDuplicateChannelName);
			this.infoPanel.IsSelected += new EventHandler(infoPanel_IsSelected);
			this.graphicPanel = new ActionGraphicPanel(ChannelProperty);
			this.graphicPanel.SelectAllRange += new EventHandler(graphicPanel_SelectAllRange);
			this.graphicPanel.PreviewGraphicChanged += new EventHandler(graphicPanel_PreviewGraphicChanged);
			this.graphicPanel.ChannelContentChanged += new EventHandler<ActionChannelContentChangedEventArgs>(graphicPanel_ChannelContentChanged);
			this.graphicPanel.HotKeyEdit += new EventHandler<ActionChannelEventArgs>(graphicPanel_HotKeyEdit);
			this.graphicPanel.LostFocused += new EventHandler(graphicPanel_LostFocused);
			this.graphicPanel.MouseOperation += new EventHandler<ActionChannelEventArgs>(graphicPanel_MouseOperation);
			this.graphicPanel.IsSelected += new EventHandler(graphicPanel_IsSelected);
			this.graphicPanel.HeightChanged += new EventHandler<MouseEventArgs>(graphicPanel_HeightChanged);

			this.Controls.Add(infoPanel);
			this.Controls.Add(graphicPanel);
			this.infoPanel.Location = new Point(1, 1);
			this.infoPanel.Size = new Size(38, this.Height - 1);
			this.graphicPanel.Size = new Size(this.Width - this.infoPanel.Width, this.Height - 1);
			this.graphicPanel.Location = new Point(this.infoPanel.Width + 1, 1);

			this.Size = new Size(800, 150);

			this.channelProperty = ChannelProperty;
			this.channelProperty.ModeChanged += new ActChannelModeChangedEventHandler(channelProperty_ModeChanged);
			this.channelProperty.FocusChanged += new ActChannelFocusChangedEventHandler(channelProperty_FocusChanged);
			this.channelProperty.CursorLineOffsetChanged += new ActChannelCursorLineOffsetChangedEventHandler(channelProperty_CursorLineOffsetChanged);
			this.channelProperty.SelectedRangeChanged += new ActChannelSelectedRangeChangedEventHandler(channelProperty_SelectedRangeChanged);
			this.channelProperty.CurrentLocationChanged += new ActChannelCurrentLocationChangedEventHandler(channelProperty_CurrentLocationChanged);
			this.channelProperty.IsSelectedChanged += new EventHandler(channelProperty_IsSelectedChanged);
		}
		/// <summary>
		/// The graphicPanel_ handlers raise the child's event again with this control as the
		/// sender, so owners never see the inner panel; the args pass through unchanged.
		/// </summary>
		private void graphicPanel_HeightChanged(object sender, MouseEventArgs e)
		{
			if (HeightChanged != null)
			{
				HeightChanged.Invoke(this, e);
			}
		}
		/// <summary>
		/// Each raise builds its own args and marks the edit area as the source.
		/// infoPanel_IsSelected marks Information instead, and channelProperty_IsSelectedChanged
		/// passes null, so IsSelectedChanged subscribers must handle a null e.
		/// </summary>
		private void graphicPanel_IsSelected(object sender, EventArgs e)
		{
			if (IsSelectedChanged != null)
			{
				ActionChannelEventArgs actionChannelEventArgs = new ActionChannelEventArgs();
				actionChannelEventArgs.ActivedSection = Section.EditArea;
				IsSelectedChanged.Invoke(this, actionChannelEventArgs);
			}
		}
		private void graphicPanel_MouseOperation(object sender, ActionChannelEventArgs e)
		{
			if (MouseOperation != null)
			{
				MouseOperation.Invoke(this, e);
			}
		}
		private void graphicPanel_LostFocused(object sender, EventArgs e)
		{
			// LostFocused, PreviewGraphicChanged and SelectAllRange are raised with null rather
			// than EventArgs.Empty, so their subscribers must not read e.
			if (LostFocused != null)
			{
				LostFocused.Invoke(this, null);
			}
		}
		private void graphicPanel_HotKeyEdit(object sender, ActionChannelEventArgs e)
		{
			if (HotkeyEdit != null)
			{
				HotkeyEdit.Invoke(this, e);
			}
		}
		private void graphicPanel_ChannelContentChanged(object sender, ActionChannelContentChangedEventArgs e)
		{
			if (ContentChanged != null)
			{
				ContentChanged.Invoke(this, e);
			}
		}
		private void graphicPanel_PreviewGraphicChanged(object sender, EventArgs e)
		{
			if (PreviewGraphicChanged != null)
			{
				PreviewGraphicChanged.Invoke(this, null);
			}
		}
		private void graphicPanel_SelectAllRange(object sender, EventArgs e)
		{
			if (SelectAllRange != null)
			{
				SelectAllRange.Invoke(this, null);
			}
		}
		//當資訊列提出檢驗重複名稱要求時
		private bool infoPanel_CheckDuplicateChannelName(object Sender, string CheckName)
		{
			// The outer handler's answer is returned as is, and with no subscriber the result is
			// false. If several handlers are attached, C# delegate invocation returns only the
			// last one's result.
			if (CheckDuplicateChannelName != null)
			{
				if (!CheckDuplicateChannelName(this, CheckName))
				{
					return false;
				}
				return true;
			}
			return false;
		}
		private void infoPanel_IsSelected(object sender,EventArgs e)
		{
			if (IsSelectedChanged != null)
			{
				ActionChannelEventArgs actionChannelEventArgs = new ActionChannelEventArgs();
				actionChannelEventArgs.ActivedSection = Section.Information;
				IsSelectedChanged.Invoke(this, actionChannelEventArgs);
			}
		}
		private void channelProperty_IsSelectedChanged(object sender,EventArgs e)
		{
			//表示在此頻道內選到了另一個編輯
			if (IsSelectedChanged != null)
			{
				IsSelectedChanged.Invoke(this, null);
			}
		}
		//當滑鼠在編輯區域的位置改變時
		private void channelProperty_CurrentLocationChanged(Quaneno.Action.Gui.ActionComponent.Coordinates MousePosition)
		{
			// Location changes are always forwarded, unlike range and cursor changes, which are
			// filtered by the -1 marker.
			actionChannelEventArgs = new ActionChannelEventArgs();
			actionChannelEventArgs.CurrentLocation = MousePosition;
			if (CurrentLocationChanged != null)
			{
				CurrentLocationChanged.Invoke(this, actionChannelEventArgs);
			}
		}
		//當頻道選取區域改變時
		private void channelProperty_SelectedRangeChanged(Quaneno.Action.Gui.ActionComponent.Range SelectedRange)
		{
			// Only complete ranges are forwarded. For Start 5 and End -1 nothing is raised here,
			// and the cursor handler below also stays silent because it needs both ends to be -1.
			if (SelectedRange.Start != -1 && SelectedRange.End != -1)
			{
				actionChannelEventArgs = new ActionChannelEventArgs();
				actionChannelEventArgs.SelectedRange = SelectedRange;
				if (SelectedRangeChanged != null)
				{
					SelectedRangeChanged.Invoke(this, actionChannelEventArgs);
				}
			}
			else
			{
				return;
			}
		}
		//當頻道的游標改變時
		private void channelProperty_CursorLineOffsetChanged(Double Value)
		{
			// The cursor position is reported only while there is no selection at all, so cursor
			// moves raise nothing while a range is active.
			if (SelectedRange.Start == -1 && SelectedRange.End == -1)
			{
				actionChannelEventArgs = new ActionChannelEventArgs();
				actionChannelEventArgs.CursorLineOffset = Value;
				if (CursorLineOffsetChanged != null)
				{
					CursorLineOffsetChanged.Invoke(this, actionChannelEventArgs);
				}
			}
			else
			{
				return;
			}
		}
		//當頻道焦點改變
		private void channelProperty_FocusChanged(bool IsSelected)
		{
			// The info panel is redrawn whether focus is gained or lost; the rest runs only on
			// gain. On gain, the cursor offset is reported when either end of the range is -1,
			// which is a looser test than channelProperty_CursorLineOffsetChanged uses.
			this.infoPanel.ReDraw();
			if (IsSelected)
			{
				infoPanel.SetFocused();
				graphicPanel.SetFocus();
				if (FocusChanged != null)
				{
					FocusChanged.Invoke(this.channelProperty.ChannelName);
				}
				if (this.channelProperty.SelectedRange.Start == -1 || this.channelProperty.SelectedRange.End == -1)
				{
					actionChannelEventArgs = new ActionChannelEventArgs();
					actionChannelEventArgs.CursorLineOffset = this.channelProperty.CursorLineOffset;
					if (CursorLineOffsetChanged != null)
					{
						CursorLineOffsetChanged.Invoke(this, actionChannelEventArgs);
					}
				}
			}
		}
		//當頻道模式改變
		private void channelProperty_ModeChanged(ChannelMode Mode)
		{
			// The new mode value is not read; the graphic panel is simply redrawn.
			this.graphicPanel.RedrawData();
		}
		/// <summary>
		/// Left empty because OnPaint fills the whole client area; erasing the background first
		/// would paint it twice.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);
			// Width-1 and Height-1 keep the one-pixel pen inside the client area. A rectangle of
			// full width would put its right and bottom edges one pixel outside.
			e.Graphics.DrawRectangle(marginColor, 0, 0, this.Width - 1, this.Height - 1);
		}
		protected override void OnResize(EventArgs eventargs)
		{
			// The children are resized before the graphic redraw, so it draws at its new size.
			Positioner();
			this.graphicPanel.RedrawData();
		}
		private void Positioner()
		{
			// Locations stay as set in InitializeComponent; only sizes change. With 800x150 and an
			// info width of 38, the info panel becomes 38x148 at (1,1) and the graphic panel
			// 760x148 at (39,1). The graphic panel then covers up to x 798 and y 148, leaving the
			// border at x 799 and y 149 visible.
			this.infoPanel.Size = new Size(this.infoPanel.Width, this.Height - 2);
			this.graphicPanel.Size = new Size(this.Width - this.infoPanel.Width - 2, this.Height - 2);
		}
		private static Quaneno.Action.Core.INode duplicateNode;
		private static bool DuplicateNode(Quaneno.Action.Core.INode Node)
		{
			// Predicate for list searches: true when Node matches the static duplicateNode in both
			// Time and Level. Because that field is static, it is shared by every channel control
			// and must be assigned before the predicate runs.
			if (ActionChannelControl.duplicateNode.Time == Node.Time && ActionChannelControl.duplicateNode.Level == Node.Level)
			{
				return true;
			}
			return false;
		}
		internal void HotkeySetSelectedRange(double Start, double End, double CursorLineOffset)
		{
			graphicPanel.HotkeySetSelectedRange(Start, End, CursorLineOffset);
		}
		#region New Function
		public void SetContextMenuStrip(ContextMenuStrip PopMenu)
		{
			graphicPanel.SetContextMenuStrip(PopMenu);
		}
		/// <summary>
		/// Unlike SetFocused, this marks the channel selected in the shared property, focuses both
		/// children, redraws, and raises FocusChanged itself.
		/// </summary>
		public void SetFocus()
		{
			this.IsSelected = true;
			this.graphicPanel.SetFocus();
			this.infoPanel.SetFocused();
			this.graphicPanel.RedrawData();
			if (FocusChanged != null)
			{
				FocusChanged.Invoke(this.channelProperty.ChannelName);
			}
		}
		public void SetEditAreaFocus()
		{
			// Only the graphic panel receives focus; no event is raised and IsSelected is left
			// alone.
			this.graphicPanel.SetFocus();
		}
		public void RedrawData()
		{
			this.infoPanel.ReDraw();
			this.graphicPanel.RedrawData();
		}
		public bool LoadData(Quaneno.Action.Core.IChannel ChannelData)
		{
			// ChannelData is replaced before loading, so it refers to the new channel even when
			// the graphic panel reports failure.
			this.ChannelData = ChannelData;
			return graphicPanel.LoadData(ChannelData);
		}
		public bool AddNode(Quaneno.Action.Core.INode NewNode)
		{
			return this.graphicPanel.AddNode(NewNode);
		}
		public bool RemoveNode(Quaneno.Action.Core.INode RemoveNode)
		{
			return this.graphicPanel.RemoveNode(RemoveNode);
		}
		public bool DragNode(Quaneno.Action.Core.INode SrcNode, Quaneno.Action.Core.INode DecNode)
		{
			return this.graphicPanel.DragNode(SrcNode, DecNode);
		}
		public bool ReplaceRange(Quaneno.Action.Gui.ActionComponent.Range SelectedRange, List<Quaneno.Action.Core.INode> ReplaceNodes)
		{
			// The channel is marked selected before the replacement is passed on to the graphic
			// panel.
			this.channelProperty.IsSelected = true;
			return graphicPanel.ReplaceRange(SelectedRange, ReplaceNodes);
		}
		public bool Clear()
		{
			return this.graphicPanel.Clear();
		}
		public bool SetCursorLineOffset(Double Offset)
		{
			return this.graphicPanel.SetCursorLineOffset(Offset);
		}
		public bool SetSelectedRange(Double Start, Double End)
		{
			return this.graphicPanel.SetSelectedRange(Start,End);
		}
		private bool HasSelectedRange()
		{
			// True only when the property object and its range exist and neither end is -1. The
			// public Draw*2, Copy2 and Cut2 methods need this to be true to do anything; Paste2
			// uses it to choose between pasting into the range and pasting at the cursor.
			bool rev = false;

			if (channelProperty != null)
			{
				if (channelProperty.SelectedRange != null)
				{
					if (channelProperty.SelectedRange.Start != -1 && channelProperty.SelectedRange.End != -1)
					{
						rev = true;
					}
				}
			}
			return rev;
		}
		#endregion
		public NodeData DrawLevelLow2(out NodeData oldNodeData)
		{
			// Fixed-level shortcuts: Low draws from 0 to 0 and High from 100 to 100.
			return DrawLevelControl2(0, 0, out oldNodeData);
		}

		public NodeData DrawLevelHigh2(out NodeData oldNodeData)
		{
			return DrawLevelControl2(100, 100, out oldNodeData);
		}

		public NodeData DrawLevelControl2(double level, out NodeData oldNodeData)
		{
			return DrawLevelControl2(level, level, out oldNodeData);
		}

		/// <summary>
		/// Ascend and Descend have the same body; the direction comes only from the order of the
		/// two levels the caller passes.
		/// </summary>
		public NodeData DrawAscend2(double startLevel, double endLevel, out NodeData oldNodeData)
		{
			return DrawLevelControl2(startLevel, endLevel, out oldNodeData);
		}

		public NodeData DrawDescend2(double startLevel, double endLevel, out NodeData oldNodeData)
		{
			return DrawLevelControl2(startLevel, endLevel, out oldNodeData);
		}

		public NodeData DrawLevelControl2(double startLevel, double endLevel, out NodeData oldNodeData)
		{
			NodeData nodeData = null;
			oldNodeData = null;

			// Nothing happens outside Normal mode or without a complete selection, and then both
			// the return value and oldNodeData are null. The range is copied into a new Range, so
			// GuiHandler gets its own object rather than the property's. oldNodeData receives
			// whatever GuiHandler hands back through its out parameter, and the channel is redrawn
			// after each edit.
			if (this.channelProperty.Mode == ChannelMode.Normal)
			{
				if (this.HasSelectedRange())
				{
					Range tempRange = new Range(
						this.channelProperty.SelectedRange.Start,
						this.channelProperty.SelectedRange.End);

					nodeData = GuiHandler.DrawLevelControl2(this.ChannelData.Nodes,
						tempRange, startLevel, endLevel, out oldNodeData);
					RedrawData();
				}
			}

			return nodeData;
		}

		public NodeData DrawFlashing2(
					double startLevel,
					double endLevel,
					double dutyCycle,
					double frequency,
					bool isInvert,
					out NodeData oldNodeData)
		{
			NodeData nodeData = null;
			oldNodeData = null;

			if (this.channelProperty.Mode == ChannelMode.Normal)
			{
				if (this.HasSelectedRange())
				{
					Range tempRange = new Range(
						this.channelProperty.SelectedRange.Start,
						this.channelProperty.SelectedRange.End);

					// Flashing also needs the horizontal scale's time base, which is passed along
					// with the duty cycle, frequency and invert flag.
					nodeData = GuiHandler.DrawFlashing2(this.ChannelData.Nodes,
						tempRange, startLevel, endLevel, dutyCycle, frequency, isInvert, this.channelProperty.HScale.TimeBase, out oldNodeData);
					RedrawData();
				}
			}

			return nodeData;
		}

		public NodeData DrawInvert2(out NodeData oldNodeData)
		{
			NodeData nodeData = null;
			oldNodeData = null;

			if (this.channelProperty.Mode == ChannelMode.Normal)
			{
				if (this.HasSelectedRange())
				{
					Range tempRange = new Range(
						this.channelProperty.SelectedRange.Start,
						this.channelProperty.SelectedRange.End);

					// Invert, reverse, offset and shift follow the same steps as
					// DrawLevelControl2: mode and selection gate, range copy, GuiHandler edit,
					// then redraw.
					nodeData = GuiHandler.DrawInvert2(this.ChannelData.Nodes, tempRange, out oldNodeData);
					RedrawData();
				}
			}
			return nodeData;
		}

		public NodeData DrawReverse2(out NodeData oldNodeData)
		{
			NodeData nodeData = null;
			oldNodeData = null;

			if (this.channelProperty.Mode == ChannelMode.Normal)
			{
				if (this.HasSelectedRange())
				{
					Range tempRange = new Range(
						this.channelProperty.SelectedRange.Start,
						this.channelProperty.SelectedRange.End);

					nodeData = GuiHandler.DrawReverse2(this.ChannelData.Nodes, tempRange, out oldNodeData);
					RedrawData();
				}
			}
			return nodeData;
		}

		public NodeData DrawOffset2(double offset, out NodeData oldNodeData)
		{
			NodeData nodeData = null;
			oldNodeData = null;

			if (this.channelProperty.Mode == ChannelMode.Normal)
			{
				if (this.HasSelectedRange())
				{
					Range tempRange = new Range(
						this.channelProperty.SelectedRange.Start,
						this.channelProperty.SelectedRange.End);

					nodeData = GuiHandler.DrawOffset2(this.ChannelData.Nodes, tempRange, offset, out oldNodeData);
					RedrawData();
				}
			}
			return nodeData;
		}

		public NodeData DrawShift2(double offset, out NodeData oldNodeData)
		{
			NodeData nodeData = null;
			oldNodeData = null;

			if (this.channelProperty.Mode == ChannelMode.Normal)
			{
				if (this.HasSelectedRange())
				{
					Quaneno.Action.Gui.ActionComponent.Range tempRange = new Quaneno.Action.Gui.ActionComponent.Range(
					this.channelProperty.SelectedRange.Start,
					this.channelProperty.SelectedRange.End);

					oldNodeData = null;

					nodeData = GuiHandler.DrawShift2(this.ChannelData.Nodes, tempRange, offset, out oldNodeData);
					RedrawData();
				}
			}
			return nodeData;
		}

		public List<INode> Copy2()
		{
			List<INode> nodes = null;
			// Copy only reads the nodes, so no redraw follows. A null result means the mode or
			// selection check failed.
			if (this.channelProperty.Mode == ChannelMode.Normal)
			{
				if (this.HasSelectedRange())
				{
					Range tempRange = new Range(
							this.channelProperty.SelectedRange.Start,
							this.channelProperty.SelectedRange.End);

					nodes = GuiHandler.Copy(this.ChannelData.Nodes, tempRange);
				}
			}
			return nodes;
		}

		public NodeData Cut2(out NodeData oldNodeData, out List<INode> cutNodes)
		{
			NodeData rev = null;
			oldNodeData = null;
			cutNodes = null;

			if (this.channelProperty.Mode == ChannelMode.Normal)
			{
				if (this.HasSelectedRange())
				{
					Range tempRange = new Range(
							this.channelProperty.SelectedRange.Start,
							this.channelProperty.SelectedRange.End);

					// PasteMethod picks the EditSectionType for the cut. For any value other than
					// Replace or Insert, nothing is cut and null is returned, but the redraw still
					// runs.
					if (this.channelProperty.PasteMethod == PasteType.Replace)
					{
						rev = GuiHandler.Cut2(this.ChannelData.Nodes, tempRange, EditSectionType.Replace, out oldNodeData, out cutNodes);
					}
					else if (this.channelProperty.PasteMethod == PasteType.Insert)
					{
						rev = GuiHandler.Cut2(this.ChannelData.Nodes, tempRange, EditSectionType.Insert, out oldNodeData, out cutNodes);
					}

					RedrawData();
				}
			}
			return rev;
		}

		public NodeData Paste2(List<INode> pasteNodes, out NodeData oldNodeData)
		{
			NodeData rev = null;
			oldNodeData = null;

			if (this.channelProperty.Mode == ChannelMode.Normal)
			{
				// With a selection, the nodes go into that range according to PasteMethod; without
				// one, they are inserted at the cursor offset. The redraw runs whenever the mode
				// is Normal, even if nothing was pasted.
				if (this.HasSelectedRange())
				{
					Range tempRange = new Range(
						this.channelProperty.SelectedRange.Start,
						this.channelProperty.SelectedRange.End);

					if (this.channelProperty.PasteMethod == PasteType.Replace)
					{
						rev = GuiHandler.Paste2(this.ChannelData.Nodes, tempRange, EditSectionType.Replace, pasteNodes, out oldNodeData);
					}
					else if (this.channelProperty.PasteMethod == PasteType.Insert)
					{
						rev = GuiHandler.Paste2(this.ChannelData.Nodes, tempRange, EditSectionType.Insert, pasteNodes, out oldNodeData);
					}
				}
				else
				{
					rev = GuiHandler.Paste2(this.ChannelData.Nodes, this.channelProperty.CursorLineOffset, pasteNodes, out oldNodeData);
				}
				RedrawData();
			}
			return rev;
		}

		//以下這個是以給一個參數對ChannelData進行操作

		internal NodeData Cut2(Quaneno.Action.Gui.ActionComponent.Range selectedRange, Quaneno.Action.Gui.ActionComponent.EditSectionType type, out NodeData oldNodeData, out List<INode> cutNodes)
		{
			// Unlike the public Cut2, this one skips the mode and selection checks; the caller
			// supplies the range and the edit type.
			oldNodeData = null;
			cutNodes = null;

			NodeData rev = GuiHandler.Cut2(this.ChannelData.Nodes, selectedRange, type, out oldNodeData, out cutNodes);

			RedrawData();

			return rev;
		}

		internal NodeData Insert2(double offset, List<INode> pasteNodes, out NodeData oldNodeData)
		{
			oldNodeData = null;

			// Pastes at the given offset with no mode or selection check.
			NodeData rev = GuiHandler.Paste2(this.ChannelData.Nodes, offset, pasteNodes, out oldNodeData);

			RedrawData();

			return rev;
		}

		#region Old Function
		public List<Quaneno.Action.Core.INode> GetSelectedRangeNodes(double Start, double End)
		{
			List<Quaneno.Action.Core.INode> SelectedNodes = new List<Quaneno.Action.Core.INode>();
			// Start greater than End returns null, not an empty list. Both ends are inclusive:
			// with nodes at 0, 5 and 10, Start 5 and End 10 copy the nodes at 5 and 10.
			if (Start > End)
			{
				return null;
			}
			foreach (Quaneno.Action.Core.INode Node in ChannelData.Nodes)
			{
				if (Start <= Node.Time && Node.Time <= End)
				{
					// The copies keep only Time and Level. Nodes of any other INode type are left
					// out.
					if (Node is Quaneno.Action.Core.GeneralNode)
					{
						SelectedNodes.Add(new Quaneno.Action.Core.GeneralNode(Node.Time, Node.Level));
					}
					else if (Node is Quaneno.Action.Core.BezierNode)
					{
						SelectedNodes.Add(new Quaneno.Action.Core.BezierNode(Node.Time, Node.Level));
					}
				}
			}
			return SelectedNodes;
		}
		//剪下選取區域->頻道控制項的立即數
		internal void CutSelectedRange(double Start, double End)
		{
			// No node is removed here; the method inserts interpolated nodes where Start or End
			// has none. An index stays -1 when no node has that exact time, and when several nodes
			// share a time the last one found wins.
			int StartNodeIndex = -1;
			int EndNodeIndex = -1;
			//檢查開頭結尾節點
			for (int i = 0; i < ChannelData.Nodes.Count; i++)
			{
				if (ChannelData.Nodes[i].Time == Start)
				{
					StartNodeIndex = i;
					if (Start == End)
					{
						EndNodeIndex = i;
					}
				}
				else if (ChannelData.Nodes[i].Time == End)
				{
					EndNodeIndex = i;
				}
			}
			//要插入的兩個節點
			double StartLevel = -1;
			double EndLevel = -1;
			//如果結尾沒有節點時，插入一個
			if (EndNodeIndex == -1)
			{
				for (int i = ChannelData.Nodes.Count - 1; i >= 0; i--)
				{
					if (ChannelData.Nodes[i].Time < End)
					{
						// The level at End is interpolated between the last node before End and
						// the node after it. Example: nodes (0,0) and (10,100) with End 4 give 0 +
						// 4 * 100 / 10 = 40, and (4,40) goes in at index 1. Past the last node,
						// for example End 12, the last level 100 is reused. If no node lies before
						// End, nothing is inserted.
						EndLevel = i + 1 < ChannelData.Nodes.Count ? ChannelData.Nodes[i].Level + (End - ChannelData.Nodes[i].Time) * (ChannelData.Nodes[i + 1].Level - ChannelData.Nodes[i].Level) / (ChannelData.Nodes[i + 1].Time - ChannelData.Nodes[i].Time) : ChannelData.Nodes[i].Level;
						ChannelData.Nodes.Insert(i + 1, new Quaneno.Action.Core.GeneralNode(End, EndLevel));
						break;
					}
				}
			}
			//如果開頭沒有節點時，插入一個
			if (StartNodeIndex == -1)
			{
				for (int i = 0; i < ChannelData.Nodes.Count; i++)
				{
					// If no node lies after Start, no start node is inserted.
					if (ChannelData.Nodes[i].Time > Start)
					{
						// Start is placed by interpolating between the node before it and the
						// first node after it. Example: nodes (2,20) and (6,60) with Start 3 give
						// 20 + 1 * 40 / 4 = 30. When i is 0 there is no node before Start and
						// the first node's level is used.
						StartLevel = i > 0 ? ChannelData.Nodes[i - 1].Level + (Start - ChannelData.Nodes[i - 1].Time) * (ChannelData.Nodes[i].Level - ChannelData.Nodes[i - 1].Level) / (ChannelData.Nodes[i].Time - ChannelData.Nodes[i - 1].Time) : ChannelData.Nodes[i].Level;
						ChannelData.Nodes.Insert(i, new Quaneno.Action.Core.GeneralNode(Start, StartLevel));
						break;
					}
				}
			}
			//檢驗特殊情形
			//如果開頭和結尾節點都相同時，必須插入一個節點否則結果會是0
			if (StartNodeIndex == EndNodeIndex)
			{
				// The indices were found before the insertions above. When Start equals End and
				// that time belongs to the first or last node, that node is duplicated at the same
				// end of the list, so the point appears twice.
				if (StartNodeIndex == 0)
				{
					ChannelData.Nodes.Insert(0, new Quaneno.Action.Core.GeneralNode(ChannelData.Nodes[0].Time, ChannelData.Nodes[0].Level));
				}
				else if (StartNodeIndex == ChannelData.Nodes.Count - 1)
				{
					ChannelData.Nodes.Add(new Quaneno.Action.Core.GeneralNode(ChannelData.Nodes[ChannelData.Nodes.Count - 1].Time, ChannelData.Nodes[ChannelData.Nodes.Count - 1].Level));
				}
			}
			RedrawData();
		}
		private static Quaneno.Action.Gui.ActionComponent.Range assignRange;
		//私有函式要進行比較所刪除時所必須用到的函式
		private static bool RemoveCompareNode(Quaneno.Action.Core.INode Node)
		{
			// Inclusive at both ends. Reads the static assignRange that RemoveAssignRange sets.
			if (Node.Time >= assignRange.Start
				&& Node.Time <= assignRange.End)
			{
				return true;
			}
			return false;
		}
		//刪除指定範圍內的節點
		internal void RemoveAssignRange(double Start, double End)
		{
			// The static range must be set before RemoveAll runs its predicate. Start 2 and End 5
			// remove the nodes at 2 and 5 as well as those between. Because the field is static,
			// every instance shares it.
			assignRange = new Quaneno.Action.Gui.ActionComponent.Range(Start, End);
			ChannelData.Nodes.RemoveAll(RemoveCompareNode);
		}
		//用於剪下、貼上、Hotkey時的移除專用
		//將會尋找像是重複節點、伸長節點、刪除節點的動作
		internal void RemoveAssignRangeNodes(double Start, double End)
		{
			//找到要修改或者刪除的節點
			for (int c = 0; c < ChannelData.Nodes.Count - 1; c++)
			{
				//判斷開頭
				if (ChannelData.Nodes[c].Time == Start && ChannelData.Nodes[c].Time == ChannelData.Nodes[c + 1].Time)
				{
					//如果最後為非零值
					if (ChannelData.Nodes[c + 1].Level != 0)
					{
						// A pair of nodes at Start with the same time is reduced by removing the
						// second one: always when its level is non-zero, and when it is zero only
						// if it is the last node or the node after it has a different level.
						ChannelData.Nodes.Remove(ChannelData.Nodes[c + 1]);
						// A removal shifts the later indices, so the scan is restarted by
						// resetting c.
						c = 0;
					}
					else
					{
						if (c + 2 >= ChannelData.Nodes.Count || ChannelData.Nodes[c + 1].Level != ChannelData.Nodes[c + 2].Level)
						{
							ChannelData.Nodes.Remove(ChannelData.Nodes[c + 1]);
							c = 0;
						}
					}
				}
				//判斷結尾
				else if (ChannelData.Nodes[c].Time == End && ChannelData.Nodes[c].Time == ChannelData.Nodes[c + 1].Time)
				{
					// At End, a same-time pair loses its first node, and nodes strictly between
					// Start and End are removed. Example: (2,10),(2,30),(4,30),(6,0),(6,50) with
					// Start 2 and End 6 become (2,10),(6,50).
					ChannelData.Nodes.Remove(ChannelData.Nodes[c]);
					c = 0;
				}
				//判斷其他
				else if (Start < ChannelData.Nodes[c].Time && ChannelData.Nodes[c].Time < End)
				{
					ChannelData.Nodes.Remove(ChannelData.Nodes[c]);
					c = 0;
				}
			}
			this.RedrawData();
		}
		internal void AddAssignNodes(List<Quaneno.Action.Core.INode> AddNodes)
		{
			// AddNodes is expected in time order, since only its first and last times decide where
			// the whole block goes. Every node is added as a new GeneralNode carrying Time, Level
			// and Type. An empty list changes nothing.
			if (AddNodes.Count > 0)
			{
				int TargetIndex = -1;
				//如果整個的插入合併在最尾端
				if (ChannelData.Nodes.Count > 0)
				{
					// Append path: the block starts at or after the last existing node. This path
					// and the prepend path both return before RedrawData.
					if (AddNodes[0].Time >= ChannelData.Nodes[ChannelData.Nodes.Count - 1].Time)
					{
						foreach (Quaneno.Action.Core.INode Node in AddNodes)
						{
							ChannelData.Nodes.Add(new Quaneno.Action.Core.GeneralNode(Node.Time, Node.Level, Node.Type));
						}
						return;
					}
				}
				//如果整個插入合併在最起始端
				if (ChannelData.Nodes.Count > 0)
				{
					if (AddNodes[AddNodes.Count - 1].Time <= ChannelData.Nodes[0].Time)
					{
						// Inserting from the last node down to the first, each at index 0, keeps
						// the block's order.
						for (int i = AddNodes.Count - 1; i >= 0; i--)
						{
							ChannelData.Nodes.Insert(0, new Quaneno.Action.Core.GeneralNode(AddNodes[i].Time, AddNodes[i].Level, AddNodes[i].Type));
						}
						return;
					}
				}
				//找到應該插入的位置
				for (int i = 0; i < ChannelData.Nodes.Count; i++)
				{
					// Otherwise the block goes after the first node with the same start time, or
					// before the first node later than it. Example: existing times 0, 5 and 10
					// with a block starting at 5 give TargetIndex 2.
					if (ChannelData.Nodes[i].Time == AddNodes[0].Time)
					{
						TargetIndex = i + 1;
						break;
					}
					else if (ChannelData.Nodes[i].Time > AddNodes[0].Time)
					{
						TargetIndex = i;
						break;
					}
				}
				//其他情形
				if (TargetIndex != -1)
				{
					for (int i = AddNodes.Count - 1; i >= 0; i--)
					{
						// Inserting in reverse at the same index leaves the block in its original
						// order.
						ChannelData.Nodes.Insert(TargetIndex, new Quaneno.Action.Core.GeneralNode(AddNodes[i].Time, AddNodes[i].Level, AddNodes[i].Type));
					}
				}
				//特殊情形
				else
				{
					// TargetIndex stays -1 only when no existing node has a time at or after the
					// block's start. An empty channel simply receives the whole block.
					if (ChannelData.Nodes.Count == 0)
					{
						foreach (Quaneno.Action.Core.INode Node in AddNodes)
						{
							ChannelData.Nodes.Add(new Quaneno.Action.Core.GeneralNode(Node.Time, Node.Level, Node.Type));
						}
					}
					else if (ChannelData.Nodes.Count == 1)
					{
						if (AddNodes[0].Time >= ChannelData.Nodes[0].Time)
						{
							foreach (Quaneno.Action.Core.INode Node in AddNodes)
							{
								ChannelData.Nodes.Add(new Quaneno.Action.Core.GeneralNode(Node.Time, Node.Level, Node.Type));
							}
						}
						else
						{
							AddNodes.Reverse();
							foreach (Quaneno.Action.Core.INode Node in AddNodes)
							{
								ChannelData.Nodes.Insert(0, new Quaneno.Action.Core.GeneralNode(Node.Time, Node.Level, Node.Type));
							}
						}
					}
				}
			}
			this.RedrawData();
		}
		//在頻道裡的節點移動
		internal void ShiftNodes(double Start, double Offset)
		{
			// Nodes after Start move by Offset. A node at Start moves only when the node before it
			// also sits at Start and its new time would not fall below that node's time. Example:
			// (3,a),(3,b),(5,c) with Start 3 and Offset 2 end up at times 3, 5 and 7. With Offset
			// -1, (3,b) stays and (5,c) goes to 4.
			for (int i = 0; i < ChannelData.Nodes.Count; i++)
			{
				if (ChannelData.Nodes[i].Time == Start)
				{
					if (i - 1 >= 0 && ChannelData.Nodes[i - 1].Time == Start)
					{
						if (ChannelData.Nodes[i].Time + Offset >= ChannelData.Nodes[i - 1].Time)
						{
							ChannelData.Nodes[i].Time = ChannelData.Nodes[i].Time + Offset;
						}
					}
				}
				else if (ChannelData.Nodes[i].Time > Start)
				{
					ChannelData.Nodes[i].Time = ChannelData.Nodes[i].Time + Offset;
				}
			}
			this.RedrawData();
		}
		private double GetCorrectValue(double Value)
		{
			string rev = "";
			// Works on the text of the numbers, so it relies on the current culture printing '.'
			// as the decimal separator. When Value's text has no '.', Value is returned unchanged.
			int IntIndex = Value.ToString().IndexOf(".");
			int TimeBaseIndex = 0;
			int Len = 0;
			int TimeLen = 0;
			//判斷時異度
			if (this.channelProperty.HScale.TimeBase < 1)
			{
				// Len is the number of decimal digits in the time base; 0.01 gives 2.
				TimeBaseIndex = this.channelProperty.HScale.TimeBase.ToString().IndexOf(".");
				if (TimeBaseIndex != -1)
				{
					Len = this.channelProperty.HScale.TimeBase.ToString().Length - (TimeBaseIndex + 1);
				}
			}
			else
			{
				Len = this.channelProperty.HScale.TimeBase.ToString().Length - (IntIndex + 1);
			}
			//判斷傳入值
			if (IntIndex != -1)
			{
				//大於Len
				if (Value.ToString().Length - (IntIndex + 1) > Len)
				{
					// Longer fractions are cut, not rounded, to two decimal places: 1.2345 becomes
					// 1.23.
					rev = Value.ToString().Substring(0, IntIndex + 3);
					Value = double.Parse(rev);
				}
				//小於Len
				else
				{
					// Shorter fractions are padded with zeros to Len digits before being parsed
					// back; for example, 1.5 with Len 2 becomes "1.50".
					TimeLen = Len - (Value.ToString().Length - (IntIndex + 1));
					rev = Value.ToString();
					for (int i = 0; i < TimeLen; i++)
					{
						rev += "0";
					}
					Value = double.Parse(rev);
				}
			}
			return Value;
		}
		/// <summary>
		/// Only the info panel's focused look changes. Unlike SetFocus, no selection, graphic focus
		/// or event is involved.
		/// </summary>
		public void SetLostFocused()
		{
			infoPanel.SetLostFocused();
		}
		public void SetFocused()
		{
			infoPanel.SetFocused();
		}
		public void SetVertivalScaleTimeBase(double Value)
		{
			this.graphicPanel.SetVertivalScaleTimeBase(Value);
		}
		#endregion

		/// <summary>
		/// Collects the consecutive neighbours that match Node in both Time and Level, first to the
		/// left and then to the right, leaving out the node at Index itself. Example: nodes
		/// (1,5),(2,7),(2,7),(2,7),(3,0) with Index 2 give the nodes at 1 and 3. The list holds the
		/// channel's own node objects, not copies.
		/// </summary>
		private List<Quaneno.Action.Core.INode> GetDuplicateNodes(Quaneno.Action.Core.INode Node, int Index)
		{
			List<Quaneno.Action.Core.INode> rev = new List<Quaneno.Action.Core.INode>();
			//往左尋找
			for (int i = Index - 1; i >= 0; i--)
			{
				if (ChannelData.Nodes[i].Time != Node.Time || ChannelData.Nodes[i].Level != Node.Level)
				{
					break;
				}
				else
				{
					rev.Add(ChannelData.Nodes[i]);
				}
			}
			//找到是反向，所以反著Reverse
			if (rev.Count > 0)
			{
				// The left side is gathered walking backwards, so reversing it restores list order
				// before the right side is appended.
				rev.Reverse();
			}
			//往右尋找
			for (int i = Index + 1; i < ChannelData.Nodes.Count; i++)
			{
				if (ChannelData.Nodes[i].Time != Node.Time || ChannelData.Nodes[i].Level != Node.Level)
				{
					break;
				}
				else
				{
					rev.Add(ChannelData.Nodes[i]);
				}
			}
			return rev;
		}
		#endregion

		internal void OptimizeNodes()
		{
			// Optimization runs in the graphic panel and is followed by a redraw of both panels.
			this.graphicPanel.OptimizeNodes();
			this.RedrawData();
		}
		
		public void ReplaceDragNodes(Quaneno.Action.Gui.ActionComponent.Range SelectedRange, List<Quaneno.Action.Core.INode> ReplaceNodes)
		{
			// Set Node Level In Graphic Panel
			this.graphicPanel.ReplaceDragNodes(SelectedRange, ReplaceNodes);

			// ReplaceDragNodes, RemoveNodeAt and InsertNodeAt each finish with OptimizeNodes and a
			// full redraw.
			this.OptimizeNodes();
		}

		public void RemoveNodeAt(int Index)
		{
			this.graphicPanel.RemoveNodeAt(Index);

			this.OptimizeNodes();
		}

		public void InsertNodeAt(int Index, INode Node)
		{
			this.graphicPanel.InsertNodeAt(Index, Node);
			
			this.OptimizeNodes();
		}

		public void SetSelectedNode(int Index)
		{
			// Selects by index without any optimization or redraw here.
			this.graphicPanel.SetSelectedNode(Index);
		}
	}
}
