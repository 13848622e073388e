/*
 * Draws one channel's nodes as a level-over-time graph in a WinForms panel and turns input into
 * selection changes in Normal mode or node edits in Edit mode. PaintActionPanel draws each frame
 * off-screen in a fixed layer order, then Refresh lets OnPaint copy it to the screen.
 * channelData.Nodes is the time-ordered model; RefreshCircularNodeList rebuilds draw nodes from
 * it, and the HScale/VScale methods convert between time, level and pixels. Edits change the
 * model, tidy it, rebuild, repaint and raise ChannelContentChanged with before and after nodes,
 * while cursor, range and zoom requests go out as HotKeyEdit or MouseOperation events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.NorriTec.Gui.ActionWindow {
	/// <summary>
	/// The view of one channel: ChannelProperty supplies scales, mode, selection and cursor, and
	/// channelData supplies the nodes. Most members dereference both without a null check, so a
	/// host has to assign ChannelProperty and call LoadData before the panel is resized, painted or
	/// given input.
	/// </summary>
	internal class ActionPanel : Panel {
		#region 成员变量
		/// <summary>
		/// Brushes and pens are made once in InitializeComponent and reused for every frame;
		/// uselessRegionColor is the translucent shade PaintUselessRegion lays over time beyond
		/// MaximunValue.
		/// </summary>
		private Brush backgroundColor;
		private Pen marginColor;
		private Brush uselessRegionColor;
		/// <summary>
		/// Context and frame for off-screen drawing. Bg_ActionPanel stays null until the first
		/// PaintActionPanel, and until then OnPaint draws only a white background and a border.
		/// </summary>
		private BufferedGraphicsContext Context_ActionPanel;
		private BufferedGraphics Bg_ActionPanel;
		/// <summary>
		/// Supplies the cross-line pen and MarginWidth that PaintBackGround uses for the axis
		/// lines.
		/// </summary>
		private ActionGraphicProperty graphicproperty;
		/// <summary>
		/// Draw nodes for the part of the channel near the visible window, in time order: Circular
		/// for General nodes and Rhombus for CubicSpline nodes. Positions in this list do not match
		/// positions in channelData.Nodes, so code maps between the two through each draw node's
		/// Tag.
		/// </summary>
		private List<IDrawNode> circularNodeList;
		/// <summary>
		/// Shared loop counters: PaintBeeLine, PaintNodes, PaintBezierCurve, AnalyzeDataNodeList
		/// and the range shift and offset methods use fields from this set as their loop indices
		/// instead of locals.
		/// </summary>
		private int i, j, k, m, n, p, q, r, ct;
		/// <summary>
		/// Two-pixel pen used for both straight segments and sampled spline curves.
		/// </summary>
		private Pen drawLinePen;
		/// <summary>
		/// Draw node currently selected in Edit mode, or null. Its Tag is the INode inside
		/// channelData.Nodes, so code that casts the Tag and sets Time or Level writes straight
		/// into the model.
		/// </summary>
		private IDrawNode selectedCircularNode;
		/// <summary>
		/// Pointer position of the last press. OnMouseUp inserts a node only when the button is
		/// released on exactly this pixel, so a press that moves even one pixel adds nothing.
		/// </summary>
		private Point mouseDownLocation;
		/// <summary>
		/// The channel being shown and edited, set by LoadData. Its Nodes list is the model that
		/// every edit path changes and that RefreshCircularNodeList reads.
		/// </summary>
		private IChannel channelData;

		#region define static variable for built-in functions
		/// <summary>
		/// Holds the wheel notch count computed in OnMouseWheel.
		/// </summary>
		private int tempInt;
		/// <summary>
		/// Scratch results of the coordinate methods: tempFloat1 for PixelToHScaleValue, tempFloat2
		/// for HScaleValueToPixel and both vertical conversions, and tempFloat5 and tempFloat6 for
		/// the cursor and centre checks. The conversions overwrite the same field, so callers use
		/// the returned value rather than reading the field.
		/// </summary>
		private double tempFloat1, tempFloat2, tempFloat5, tempFloat6;
		#endregion

		#region Selected Region
		/// <summary>
		/// Anchor and moving end of a mouse drag selection, in time units. -1 means no anchor, and
		/// OnMouseMove extends a selection only while selectedRegionStart is set.
		/// </summary>
		private double selectedRegionStart = -1, selectedRegionEnd = -1;
		/// <summary>
		/// Translucent fill for the selected range. The pale green variant is used while
		/// ChannelProperty.IsSelected marks this channel as the focused one.
		/// </summary>
		private readonly Brush selectedRegionColor = new SolidBrush(Color.FromArgb(80, Color.Black));
		private readonly Brush focusedSelectedRegionColor = new SolidBrush(Color.FromArgb(80, Color.PaleGreen));
		#endregion

		#region run control
		/// <summary>
		/// tempFloat is scratch space written both by the right auto-scroll step (the visible time
		/// span) and by AlignToHScaleTimeBase. drawLength is the pixel distance between major
		/// vertical grid lines, set by AdjustHScale.
		/// </summary>
		private double tempFloat, drawLength;
		#endregion

		#region Select and Insert/Remove Drawing section
		/// <summary>
		/// Static so that the static predicate SelectedRangeContains can read it during
		/// List.RemoveAll. It is shared by every panel, so it has to be assigned immediately before
		/// that call.
		/// </summary>
		private static Range assignSelectedRange;
		#endregion

		#region Ctrl + Key '←'/'→'
		/// <summary>
		/// Repeat state for held arrow keys. OnKeyUp and the arrow handlers reset it to zero
		/// repeats and one TimeBase whenever a move reaches a neighbour or a channel end.
		/// </summary>
		private int repeatTimes = 0;
		private double repeatOffset = 1;
		#endregion

		#region property of background
		/// <summary>
		/// Cached result of GuiHandler.GetHorizontalDrawScale. AdjustHScale refreshes it only when
		/// the zoom, the scale spacing or the panel size has changed.
		/// </summary>
		private DrawScaleProperties drawScaleProperties;
		#endregion

		#region MsOperate Property
		/// <summary>
		/// Edit-mode left-button state. OnMouseDown sets SelectNode when a node is hit, or AddNode
		/// on empty space; OnMouseMove turns SelectNode into DragNode; OnMouseUp commits the drag
		/// or insert and returns to None.
		/// </summary>
		private MsOperateCondition msOperateCondition;
		/// <summary>
		/// Pixel X bounds for dragging the selected node. They are computed at mouse down from its
		/// neighbours so that an inner node cannot pass them.
		/// </summary>
		private double limitStart = -1, limitEnd = -1;
		#endregion

		#region temporary variables
		/// <summary>
		/// Reused point. PointF is a struct, so assigning it to a node's Location stores a copy,
		/// and later changes to tempPointF do not move earlier nodes.
		/// </summary>
		private PointF tempPointF;
		private List<INode> dataNodeList = new List<INode>();
		#endregion

		#region Section
		/// <summary>
		/// Points handed to Graphics.DrawBeziers by PaintBezierCurve.
		/// </summary>
		private PointF[] section;
		#endregion

		#region Assign Range Property
		/// <summary>
		/// Shared index: OnMouseDown stores a circularNodeList position here, while the drag and
		/// key-up paths store a channelData.Nodes position.
		/// </summary>
		private int idx;
		#endregion

		#region hotkeyEditCondition
		/// <summary>
		/// Set to ShiftKeyPressed by the Shift key-down case and by CheckShiftKeyPressed; cleared
		/// on key up and when focus is lost.
		/// </summary>
		private HotkeyEditCondition hotkeyEditCondition;
		#endregion

		#region tag beatify
		/// <summary>
		/// Result flag of InsertNode, reset at the start of each call.
		/// </summary>
		private bool hasInsert;
		#endregion

		#region The numbers of a Node
		/// <summary>
		/// Index in channelData.Nodes of the selected node, or -1 when none is selected. It is
		/// refreshed with IndexOf after the list changes, because inserts and removals shift
		/// positions.
		/// </summary>
		public int SelectedNodeIndex { get; private set; } = -1;
		#endregion

		#region extend Scrolling Timer
		/// <summary>
		/// Each Point marks a run of BezierNode entries found by AnalyzeDataNodeList, with X as the
		/// first index and Y as the last; PaintBezierCurve reads them.
		/// </summary>
		private readonly List<Point> templist = new List<Point>();
		/// <summary>
		/// Fires every 100 ms while a drag selection is held past the left or right margin.
		/// extendScrollingStatus picks the direction, and scrollInterval holds the time moved per
		/// tick.
		/// </summary>
		private Timer extendScrollingTimer;
		private ScrollAction extendScrollingStatus;
		private double scrollInterval;
		#endregion

		#region mouse-drag behavior
		/// <summary>
		/// Default values per signal, filled by InitialSignalDialogVlaues and read through
		/// GetSignalDialogValues.
		/// </summary>
		private readonly Dictionary<Signals, Dictionary<DialogProperties, object>> signalDialogValues = new Dictionary<Signals, Dictionary<DialogProperties, object>>();
		#endregion

		#region background grid
		/// <summary>
		/// Size of measured label text. AdjustVScale and AdjustHScale use it to thin out grid lines
		/// when labels would crowd.
		/// </summary>
		private SizeF StringSize;
		/// <summary>
		/// Pixel gap between horizontal grid lines, chosen by AdjustVScale; zero turns those lines
		/// off.
		/// </summary>
		private double drawPixelPerScale;
		/// <summary>
		/// drawStartValue and drawStartPosition are the time and pixel of the first major vertical
		/// grid line; drawScaleValue is the time between major lines.
		/// </summary>
		private double drawStartValue, drawStartPosition, drawScaleValue;
		/// <summary>
		/// Graphics from CreateGraphics, used only as the target for allocating the off-screen
		/// frame and disposed at the end of PaintActionPanel.
		/// </summary>
		private Graphics tempGraphic;
		/// <summary>
		/// Geometry snapshot (size, scale limits, margins and vertical limits) filled by
		/// RefreshDrawingActionProperties before spline painting.
		/// </summary>
		private Quaneno.Action.Gui.DrawingActionProperties drawingActionProperties;
		/// <summary>
		/// prevInterval, prevZoomratio and resized form the key that AdjustHScale compares to
		/// decide whether the horizontal grid needs recomputing.
		/// </summary>
		private double prevInterval;
		private double prevZoomratio = 1;
		private bool resized;
		#endregion

		#region force link dot
		/// <summary>
		/// Copy of the selected node as it was before the first arrow key press of a move. OnKeyUp
		/// reports it as the old state and then clears it.
		/// </summary>
		private INode moveNode;
		/// <summary>
		/// Pixel distance scrolled per auto-scroll tick. The tick doubles it until it covers at
		/// least one TimeBase, and because it is a field the doubled value stays for later ticks.
		/// </summary>
		private double scrollOffset = 60;
		#endregion

		#region gridline
		private readonly Pen gridLineColor = new Pen(Color.LightGray);
		#endregion

		#region paint nodes
		/// <summary>
		/// startIndex and endIndex mark the circularNodeList bounds of a spline run while
		/// PaintBeeLine walks the list. The range shift and offset methods reuse them for
		/// channelData.Nodes positions.
		/// </summary>
		private int startIndex = -1, endIndex = -1;
		/// <summary>
		/// Inclusive circularNodeList index pairs, one per spline run, built by PaintBeeLine and
		/// consumed by PaintCubicSpline in the same frame.
		/// </summary>
		private readonly List<IndexPair> indexPairs = new List<IndexPair>();
		private Brush editableNodeColor = new SolidBrush(Color.Orange);
		private Brush readOnlyNodeColor = new SolidBrush(SystemColors.ControlDark);
		#endregion

		#region CurrentEditTarget
		/// <summary>
		/// Scales, mode, selection, cursor and channel name shared with the host; most members read
		/// it without a null check.
		/// </summary>
		public ActChannelProperty ChannelProperty { get; set; }
		#endregion

		#region zoom-in & optimize view
		/// <summary>
		/// Snap target drawn by PaintOptimizeView. optimizeScale is the time step the guide snaps
		/// to, measured from the left neighbour's time.
		/// </summary>
		private PointF optimizePoint;
		private readonly double optimizeScale = 62.5;
		/// <summary>
		/// canEdited is recomputed by RefreshCanEdited; optimizeView switches the snap guide on.
		/// </summary>
		private bool canEdited;
		private bool optimizeView;
		#endregion

		#region Scanning the Pixel Of Selected Range
		/// <summary>
		/// Last pixel positions of the selection edges. CheckSelectedRangeChanged uses them so that
		/// a drag repaints and notifies only when an edge's pixel value differs.
		/// </summary>
		private Range previousSelectedRangeOffset = new Range();
		private Range nextSelectedRangeOffset = new Range();
		#endregion

		#endregion

		/// <summary>
		/// Reads and writes ChannelProperty directly; a change shows on the next repaint.
		/// </summary>
		public bool EnableGridLine {
			get { return ChannelProperty.EnableGridLine; }
			set { ChannelProperty.EnableGridLine = value; }
		}

		/// <summary>
		/// Edit mode is allowed when one TimeBase spans more than 6 pixels or when the channel has
		/// no more than two nodes per pixel of width; otherwise the mode is forced back to Normal.
		/// Example: TimeBase 10, ValuePerScale 100, PixelPerScale 50 and ratio 1 give 10 / 100 × 50
		/// = 5 pixels, so on a 400-pixel panel editing needs 800 nodes or fewer.
		/// </summary>
		internal void RefreshCanEdited() {
			this.canEdited = false;
			if (HScaleValueToPixel(ChannelProperty.HScale.StartValue + ChannelProperty.HScale.TimeBase) - HScaleValueToPixel(ChannelProperty.HScale.StartValue) > 6
				|| channelData.Nodes.Count <= this.Width * 2) {
				canEdited = true;
			}
			// Leaving Edit mode here also happens as a side effect of painting, since PaintLines
			// calls this method before drawing.
			if (!canEdited && ChannelProperty.Mode == ChannelMode.Edit) {
				ChannelProperty.Mode = ChannelMode.Normal;
			}
		}

		/// <summary>
		/// Reading this property recomputes the flag and may switch the mode to Normal.
		/// </summary>
		public bool CanEdited {
			get {
				RefreshCanEdited();
				return this.canEdited;
			}
		}


		/// <summary>
		/// Setting the flag repaints at once, so the guide appears or disappears immediately.
		/// </summary>
		public bool OptimizeView {
			get { return optimizeView; }
			set {
				optimizeView = value;
				PaintActionPanel();
			}
		}

		/// <summary>
		/// Zooming is refused outside Normal mode; otherwise GuiHandler decides from the usable
		/// width between the margins and the current scale.
		/// </summary>
		public bool CanZoomIn {
			get {
				if (ChannelProperty == null ||
					ChannelProperty.Mode != ChannelMode.Normal) {
					return false;
				}

				return Quaneno.NorriTec.Gui.GuiHandler.CanHorizontalZoomIn(this.Width - ChannelProperty.HScale.StartOffset - ChannelProperty.HScale.EndOffset, ChannelProperty.HScale.PixelPerScale,
					ChannelProperty.HScale.ValuePerScale, ChannelProperty.HScale.CurrentRatio, ChannelProperty.HScale.TimeBase);
			}
		}

		/// <summary>
		/// Zoom out stops at ratio 1, the unzoomed view.
		/// </summary>
		public bool CanZoomOut {
			get {
				if (ChannelProperty == null ||
					ChannelProperty.Mode != ChannelMode.Normal) {
					return false;
				}
				if (ChannelProperty.HScale.CurrentRatio <= 1) {
					return false;
				}

				return true;
			}
		}

		#region event
		public event EventHandler SelectAllRange;
		public event EventHandler PreviewGraphicChanged;
		/// <summary>
		/// ChannelContentChanged carries the before and after node lists of an edit, while
		/// HotKeyEdit and MouseOperation ask the host to apply cursor, range, zoom or scroll
		/// changes.
		/// </summary>
		public event EventHandler<ActionChannelContentChangedEventArgs> ChannelContentChanged;
		public event EventHandler<ActionChannelEventArgs> HotKeyEdit;
		public event EventHandler<ActionChannelEventArgs> MouseOperation;
		/// <summary>
		/// Raised with null arguments when the panel is left-clicked inside its bounds.
		/// </summary>
		public event EventHandler IsSelected;
		#endregion

		#region 内存映像
		/// <summary>
		/// Win32 call that reads the physical state of a key. The high bit (0x8000) is set while
		/// the key is down, which is why callers mask the result with 0x8000.
		/// </summary>
		[DllImport("User32.dll", EntryPoint = "GetAsyncKeyState")]
		private static extern short GetAsyncKeyState(Keys vKey);

		[DllImport("User32.dll", EntryPoint = "GetAsyncKeyState")]
		private static extern short GetAsyncKeyState(int vKey);
		#endregion

		#region 使用Gdi实现非闪烁绘图
		/// <summary>
		/// Leaves ChannelProperty null; LoadData has to wait until it is assigned, because node
		/// positions depend on its scales.
		/// </summary>
		public ActionPanel() {
			// 初始化内部元件
			this.InitializeComponent();
		}

		public ActionPanel(ActChannelProperty ChannelProperty) {
			// 初始化内部元件
			this.InitializeComponent();
			this.ChannelProperty = ChannelProperty;
		}

		/// <summary>
		/// ChannelProperty is assigned before LoadData because LoadData converts every node to
		/// pixels through it.
		/// </summary>
		public ActionPanel(ActChannelProperty ChannelProperty, IChannel ChannelData) {
			// 初始化内部元件
			this.InitializeComponent();
			this.ChannelProperty = ChannelProperty;
			// 初始化声光模拟设置列表
			LoadData(ChannelData);
		}

		// 初始化内部元件
		private void InitializeComponent() { // 设置双缓冲控制风格
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			backgroundColor = new SolidBrush(Color.White);
			uselessRegionColor = new SolidBrush(Color.FromArgb(125, SystemColors.ControlDark));
			marginColor = new Pen(SystemColors.ControlDark);
			drawLinePen = new Pen(Color.Blue, 2);
			graphicproperty = new ActionGraphicProperty();
			circularNodeList = new List<IDrawNode>();
			extendScrollingTimer = new Timer();
			extendScrollingTimer.Tick += new EventHandler(extendScrollingTimer_Tick);
			extendScrollingTimer.Interval = 100;
			// initial signaldialog

			InitialSignalDialogVlaues();
			// initial drawing action properties

			drawingActionProperties = new Quaneno.Action.Gui.DrawingActionProperties();
			this.LostFocus += new EventHandler(ActionPanel_LostFocus);
		
		}

		/// <summary>
		/// Drops any Shift state, so a Shift press that ended while another control had focus is
		/// not remembered.
		/// </summary>
		void ActionPanel_LostFocus(object sender, EventArgs e) {
			hotkeyEditCondition = HotkeyEditCondition.None;
		}
		#endregion

		#region Override OnPaint
		/// <summary>
		/// Left empty because OnPaint covers the whole client area from the off-screen frame;
		/// letting the base class erase first would flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
			// do nothing for flipping
		}

		/// <summary>
		/// Copies the prepared frame to the screen; the off-screen drawing itself happens in
		/// PaintActionPanel. Measuring "000" on each paint keeps StringSize non-zero for
		/// AdjustVScale.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) { // 显示离屏缓冲内容
			StringSize = e.Graphics.MeasureString("000", this.Font);
			if (this.Bg_ActionPanel != null) {
				this.Bg_ActionPanel.Render(e.Graphics);
			} else {
				e.Graphics.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);
				e.Graphics.DrawRectangle(marginColor, 0, 0, this.Width - 1, this.Height - 1);
			}

			base.OnPaint(e);
		}

		/// <summary>
		/// AdjustVScale runs first because the vertical pixel scale depends on Height, and
		/// RedrawData then rebuilds and repaints. resized is set afterwards, so the horizontal grid
		/// is recalculated on the paint after this one.
		/// </summary>
		protected override void OnResize(EventArgs eventargs) {
			base.OnResize(eventargs);
			AdjustVScale();
			RedrawData();
			resized = true;
		}
		#endregion

		#region Key Control
		/// <summary>
		/// Auto-scroll step while a drag selection is held past a margin. scrollOffset pixels are
		/// converted to time, doubled until they reach at least one TimeBase, then cut down to a
		/// whole number of TimeBases. Example: scrollOffset 60, PixelPerScale 50, ratio 1 and
		/// ValuePerScale 100 give 120; with TimeBase 50 that becomes 2 × 50 = 100 per tick.
		/// </summary>
		private void extendScrollingTimer_Tick(object sender, EventArgs e) {
			scrollInterval = scrollOffset / (ChannelProperty.HScale.PixelPerScale * ChannelProperty.HScale.CurrentRatio) * ChannelProperty.HScale.ValuePerScale;
			if (scrollInterval < ChannelProperty.HScale.TimeBase) {
				while (scrollInterval < ChannelProperty.HScale.TimeBase) {
					scrollOffset *= 2;
					scrollInterval *= 2;
				}
			}
			scrollInterval = (int)(scrollInterval / ChannelProperty.HScale.TimeBase) * ChannelProperty.HScale.TimeBase;
			switch (extendScrollingStatus) {
				case ScrollAction.Left:
					// Scrolling left stops at time 0. The range start then follows the new left
					// edge, snapped to TimeBase, while the far end stays put, and the cursor sits
					// on the moved start.
					if (ChannelProperty.HScale.StartValue - scrollInterval > 0) {
						ChannelProperty.HScale.StartValue = ChannelProperty.HScale.StartValue - scrollInterval;
					} else {
						ChannelProperty.HScale.StartValue = 0;
					}
					// Adjust Selected Range
					ChannelProperty.SelectedRange = new Range(AlignToHScaleTimeBase(ChannelProperty.HScale.StartValue),
						ChannelProperty.SelectedRange.End);
					ChannelProperty.CursorLineOffset = ChannelProperty.SelectedRange.Start;
					// The new range is sent to the host through MouseOperation.
					if (MouseOperation != null) {
						ActionChannelEventArgs e1 = new ActionChannelEventArgs();
						e1.EditAction = EditType.SetSelectedRange;
						e1.SelectedRange = ChannelProperty.SelectedRange;
						MouseOperation.Invoke(this, e1);
					}
					break;
				case ScrollAction.Right:
					// Visible time span between the margins. Example: width 600 with margins of 20
					// and 20 gives 560 pixels, and with PixelPerScale 50, ratio 1 and
					// ValuePerScale 100 that is 1120 time units.
					tempFloat = (this.Width - ChannelProperty.HScale.StartOffset - ChannelProperty.HScale.EndOffset) / (ChannelProperty.HScale.PixelPerScale * ChannelProperty.HScale.CurrentRatio) * ChannelProperty.HScale.ValuePerScale;
					// StartValue may not pass MaximunValue minus the visible span, so the right
					// edge never shows time beyond the maximum.
					if (ChannelProperty.HScale.StartValue + scrollInterval <= ChannelProperty.HScale.MaximunValue - tempFloat) {
						ChannelProperty.HScale.StartValue = ChannelProperty.HScale.StartValue + scrollInterval;
					} else {
						ChannelProperty.HScale.StartValue = ChannelProperty.HScale.MaximunValue - tempFloat;
					}
					// Adjust Selected Range
					ChannelProperty.SelectedRange = new Range(ChannelProperty.SelectedRange.Start,
						ChannelProperty.HScale.StartValue + AlignToHScaleTimeBase(tempFloat));
					// The range end follows the right edge and is capped at MaximunValue; the
					// cursor moves to that end.
					if (ChannelProperty.SelectedRange.End > ChannelProperty.HScale.MaximunValue) {
						ChannelProperty.SelectedRange = new Range(ChannelProperty.SelectedRange.Start,
							ChannelProperty.HScale.MaximunValue);
					}
					ChannelProperty.CursorLineOffset = ChannelProperty.SelectedRange.End;
					if (MouseOperation != null) {
						ActionChannelEventArgs e1 = new ActionChannelEventArgs();
						e1.EditAction = EditType.SetSelectedRange;
						e1.SelectedRange = ChannelProperty.SelectedRange;
						MouseOperation.Invoke(this, e1);
					}
					break;
				// In the Stop state the tick turns the timer off itself.
				case ScrollAction.Stop:
					extendScrollingStatus = ScrollAction.Stop;
					extendScrollingTimer.Stop();
					extendScrollingTimer.Enabled = false;
					break;
			}
		}

		/// <summary>
		/// Layer order matters because later layers draw over earlier ones: the translucent
		/// selection covers lines and nodes, and the cursor and snap guide stay on top.
		/// </summary>
		private void DrawActionPanelToBuffer(Graphics g) {
			PaintBackGround(g);
			PaintGridLine(g);
			PaintLines(g);
			PaintSelectedRange(g);
			PaintCursorLine(g);
			PaintOptimizeView(g);
		}

		/// <summary>
		/// Snap guide for Edit mode. When an inner node is selected, it marks the nearest time that
		/// is a whole number of optimizeScale steps after the left neighbour, with a vertical line
		/// and a triangle at the top. Example: left neighbour at 100 and selected node at 260: (260
		/// - 100) / 62.5 truncates to 2, so the candidates are 225 and 287.5; the distances 35 and
		/// 27.5 pick 287.5. Ties go to the left candidate.
		/// </summary>
		private void PaintOptimizeView(Graphics g) {
			// The first and last nodes are excluded because the guide needs both neighbours.
			if (ChannelProperty.Mode == ChannelMode.Edit && optimizeView && selectedCircularNode != null && this.SelectedNodeIndex > 0 && this.SelectedNodeIndex < channelData.Nodes.Count - 1) {
				double selectedTime = this.PixelToHScaleValue(selectedCircularNode.Location.X);
				if (0 <= this.SelectedNodeIndex && this.SelectedNodeIndex < channelData.Nodes.Count) {
					INode lNode = channelData.Nodes[this.SelectedNodeIndex - 1];
					double lNodeOptimizeTime = ((int)((selectedTime - lNode.Time) / optimizeScale)) * optimizeScale + lNode.Time;
					double rNodeOptimizeTime = lNodeOptimizeTime + optimizeScale;
					if ((selectedTime - lNodeOptimizeTime) <= (rNodeOptimizeTime - selectedTime)) {
						this.optimizePoint = new PointF((float)this.HScaleValueToPixel(lNodeOptimizeTime), this.selectedCircularNode.Location.Y);
					} else {
						this.optimizePoint = new PointF((float)this.HScaleValueToPixel(rNodeOptimizeTime), this.selectedCircularNode.Location.Y);
					}
					PointF lNodeLocation = new PointF((float)this.HScaleValueToPixel(lNode.Time), (float)this.VScaleValueToPixel(lNode.Level));
					INode rNode = channelData.Nodes[this.SelectedNodeIndex + 1];
					PointF rNodeLocation = new PointF((float)this.HScaleValueToPixel(rNode.Time), (float)this.VScaleValueToPixel(rNode.Level));
					double selectedLevel = this.PixelToVScaleValue(this.selectedCircularNode.Location.Y);

					// A GuideNode is drawn at the snap point, marked editable and selected so that
					// it paints in that style.
					IDrawNode tempNode = new GuideNode();
					tempNode.IsEditable = true;
					tempNode.IsSelected = true;
					tempNode.Location = this.optimizePoint;
					tempNode.Paint(g);
					// Vertical guide from one pixel below the top edge down to the bottom margin.
					g.DrawLine(new Pen(Color.SpringGreen, 2), tempNode.Location.X, 1, tempNode.Location.X, (float)(this.Height - this.ChannelProperty.VScale.EndOffset));
					// Triangle at the top of the guide, 12 pixels wide and 8 tall, with its point
					// at the top.
					PointF[] refer = new PointF[3];
					refer[0] = new PointF(tempNode.Location.X, 1);
					refer[1] = new PointF(tempNode.Location.X - 6, 9);
					refer[2] = new PointF(tempNode.Location.X + 6, 9);
					g.FillPolygon(new SolidBrush(Color.SpringGreen), refer);
				}
			}
		}

		/// <summary>
		/// Paints the base layer: white fill, one-pixel border, a vertical axis at MarginWidth, and
		/// two horizontal rules, one nine pixels from the top and one eleven pixels from the
		/// bottom.
		/// </summary>
		private void PaintBackGround(Graphics g) { // 填充背景颜色
			g.FillRectangle(backgroundColor, 0, 0, this.Width, this.Height);
			// 绘制边框
			g.DrawRectangle(marginColor, 0, 0, this.Width - 1, this.Height - 1);
			// 绘制纵轴
			g.DrawLine(graphicproperty.CrossLineColor, graphicproperty.MarginWidth, 0, graphicproperty.MarginWidth, this.Height); // 绘制横轴
			// The rules are skipped when Height is 20 or less, because the bottom rule would then
			// sit at or above the top one.
			if (this.Height - 11 > 9) {
				g.DrawLine(graphicproperty.CrossLineColor, 0, 9, this.Width, 9);
				g.DrawLine(graphicproperty.CrossLineColor, 0, this.Height - 11, this.Width, this.Height - 11);
			}
		}

		#region PaintGridLine
		/// <summary>
		/// Measures the maximum time's label so that AdjustHScale can space major lines for
		/// readable labels. Major vertical lines start at the last multiple of drawScaleValue at or
		/// before StartValue, which may lie left of the margin. Example: StartValue 250 and
		/// drawScaleValue 100 give 200, so the first line falls half a drawLength left of
		/// StartOffset.
		/// </summary>
		private void PaintGridLine(Graphics g) {
			StringSize = g.MeasureString(ChannelProperty.HScale.MaximunValue.ToString(), this.Font);
			AdjustHScale();
			if (ChannelProperty != null && ChannelProperty.EnableGridLine) {
				drawStartValue = (int)(ChannelProperty.HScale.StartValue / drawScaleValue) * drawScaleValue;
				drawStartPosition = ChannelProperty.HScale.StartOffset + (drawStartValue -
					ChannelProperty.HScale.StartValue) / drawScaleValue * drawLength;
				if (this.Width>0) {
					int c = 1;
					// Minor lines split each major interval evenly; GuiHandler decides how many
					// from the interval's time value.
					int intervalCount = Quaneno.NorriTec.Gui.GuiHandler.GetIntervalCount(drawScaleValue);
					// Lines continue to the right edge of the panel, margins included.
					while (drawStartPosition <= this.Width) {
						g.DrawLine(gridLineColor, (float)drawStartPosition, 0, (float)drawStartPosition,
							this.Height);
						for (c = 1; c <= intervalCount; c++) {
							g.DrawLine(gridLineColor, (float)(drawStartPosition + c *
								(drawLength / intervalCount)), 0, (float)(drawStartPosition + c *
								(drawLength / intervalCount)), this.Height);
						}
						drawStartPosition += drawLength;
					}
				}
				// Horizontal lines start at the top margin and step by drawPixelPerScale. The > 0
				// test also keeps the loop from running forever when AdjustVScale has turned these
				// lines off.
				drawStartPosition = ChannelProperty.VScale.StartOffset;
				if (this.Height > 0 && this.drawPixelPerScale > 0) {
					while (drawStartPosition <= this.Height -
						ChannelProperty.VScale.EndOffset) {
						// Each line is drawn one pixel above its step.
						g.DrawLine(gridLineColor, 0, (float)(drawStartPosition - 1),
							this.Width, (float)(drawStartPosition - 1));
						drawStartPosition += drawPixelPerScale;
					}
				}
			}
		}

		/// <summary>
		/// Recomputes the major grid spacing only when the zoom ratio, the pixels per scale or the
		/// panel size has changed since the last call; otherwise the cached drawLength and
		/// drawScaleValue remain.
		/// </summary>
		private void AdjustHScale() {
			if (ChannelProperty == null) {
				return;
			}
			if (prevZoomratio == ChannelProperty.HScale.CurrentRatio &&
				!resized && ChannelProperty.HScale.PixelPerScale == prevInterval) {
				return;
			}
			prevZoomratio = ChannelProperty.HScale.CurrentRatio;
			prevInterval = ChannelProperty.HScale.PixelPerScale;
			resized = false;
			// GuiHandler receives StartValue, the usable width, the scale settings, TimeBase and
			// the label size, and its result supplies the major interval in pixels and in time.
			drawScaleProperties = Quaneno.NorriTec.Gui.GuiHandler.GetHorizontalDrawScale(ChannelProperty.HScale.StartValue, this.Width - ChannelProperty.HScale.StartOffset - ChannelProperty.HScale.EndOffset, ChannelProperty.HScale.PixelPerScale, ChannelProperty.HScale.ValuePerScale,
				ChannelProperty.HScale.CurrentRatio, ChannelProperty.HScale.ZoomRatio, ChannelProperty.HScale.TimeBase, StringSize);
			drawLength = drawScaleProperties.IntervalLength;
			drawScaleValue = drawScaleProperties.IntervalValue;
		}

		/// <summary>
		/// Fits the vertical scale to the panel: pixels per scale is the height less two top
		/// margins, divided by the number of scales. Example: Height 220, StartOffset 10,
		/// MaximunValue 100 and ValuePerScale 10 give 200 / 10 = 20. A grid step is then chosen so
		/// that labels of StringSize.Height do not crowd.
		/// </summary>
		internal void AdjustVScale() {
			if (ChannelProperty == null) {
				return;
			}

			// StringSize may not be measured yet before the first paint, so it is measured here
			// with a temporary Graphics that is disposed at once.
			if (StringSize.Height == 0) {
				Graphics g = this.CreateGraphics();
				StringSize = g.MeasureString("000", this.Font);
				g.Dispose();
			}

			ChannelProperty.VScale.PixelPerScale = (this.Height - 2 * ChannelProperty.VScale.StartOffset) / (ChannelProperty.VScale.MaximunValue / ChannelProperty.VScale.ValuePerScale);
			// The thresholds compare label height times scale count with Height; the more room the
			// labels need, the wider the step. Example: label height 13 and 10 scales give 130;
			// 130 × 0.3 and 130 × 0.8 are under 220, but 130 × 2 is over, so lines fall every 2
			// scales, 40 pixels apart. If even 0.3 of that total exceeds Height, the lines are
			// dropped entirely. The last two branches both use a tenth of a scale.
			if (StringSize.Height == 0) {
				this.drawPixelPerScale = ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio * 2;
			} else if (StringSize.Height * (ChannelProperty.VScale.MaximunValue / ChannelProperty.VScale.ValuePerScale) * 0.3 > this.Height) {
				this.drawPixelPerScale = 0;
			} else if (StringSize.Height * (ChannelProperty.VScale.MaximunValue / ChannelProperty.VScale.ValuePerScale) * 0.8 > this.Height) {
				this.drawPixelPerScale = ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio * 5;
			} else if (StringSize.Height * (ChannelProperty.VScale.MaximunValue / ChannelProperty.VScale.ValuePerScale) * 2 > this.Height) {
				this.drawPixelPerScale = ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio * 2;
			} else if (StringSize.Height * (ChannelProperty.VScale.MaximunValue / ChannelProperty.VScale.ValuePerScale) * 2.8 > this.Height) {
				this.drawPixelPerScale = ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio / 1;
			} else if (StringSize.Height * (ChannelProperty.VScale.MaximunValue / ChannelProperty.VScale.ValuePerScale) * 4.3 > this.Height) {
				this.drawPixelPerScale = ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio / 2;
			} else if (StringSize.Height * (ChannelProperty.VScale.MaximunValue / ChannelProperty.VScale.ValuePerScale) * 8 > this.Height) {
				this.drawPixelPerScale = ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio / 5;
			} else if (StringSize.Height * (ChannelProperty.VScale.MaximunValue / ChannelProperty.VScale.ValuePerScale) * 10 > this.Height) {
				this.drawPixelPerScale = ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio / 10;
			} else {
				this.drawPixelPerScale = ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio / 10;
			}
		}
		#endregion

		#region Selected-Area
		/// <summary>
		/// Compares the selection edges' current pixel positions with the cached ones, updates the
		/// cache, and reports whether either edge moved.
		/// </summary>
		private bool CheckSelectedRangeChanged() {
			bool rangeChanged = false;
			nextSelectedRangeOffset.Start = HScaleValueToPixel(ChannelProperty.SelectedRange.Start);
			nextSelectedRangeOffset.End = HScaleValueToPixel(ChannelProperty.SelectedRange.End);
			if (nextSelectedRangeOffset.Start != previousSelectedRangeOffset.Start ||
				nextSelectedRangeOffset.End != previousSelectedRangeOffset.End) {
				previousSelectedRangeOffset.Start = nextSelectedRangeOffset.Start;
				previousSelectedRangeOffset.End = nextSelectedRangeOffset.End;
				rangeChanged = true;
			} else {
				rangeChanged = false;
			}
			return rangeChanged;
		}
		#endregion

		#region Check Hotkey state
		/// <summary>
		/// Checks the physical state of both Shift keys instead of the event modifiers, and as a
		/// side effect sets hotkeyEditCondition to match.
		/// </summary>
		private bool CheckShiftKeyPressed() {
			bool isPressed = false;
			if ((GetAsyncKeyState(Keys.LShiftKey) & 0x8000) != 0) {
				isPressed = true;
			}
			if ((GetAsyncKeyState(Keys.RShiftKey) & 0x8000) != 0) {
				isPressed = true;
			}
			if (!isPressed) {
				hotkeyEditCondition = HotkeyEditCondition.None;
			} else {
				hotkeyEditCondition = HotkeyEditCondition.ShiftKeyPressed;
			}
			return isPressed;
		}
		#endregion

		#region PaintLines
		/// <summary>
		/// RefreshCanEdited runs first and may switch to Normal mode, which changes how nodes are
		/// painted. PaintBeeLine has to run before PaintCubicSpline because it fills indexPairs;
		/// nodes are painted last so they sit over the lines.
		/// </summary>
		private void PaintLines(Graphics g) {
			RefreshCanEdited();
			#region 绘制对象线
			PaintBeeLine(g);
			#endregion

			#region 绘制三次样条曲线
			PaintCubicSpline(g);
			#endregion

			#region 绘制结束点
			PaintNodes(g);
			#endregion
		}

		#region PaintBeeLine
		/// <summary>
		/// Draws a straight segment between each pair of adjacent Circular draw nodes and records
		/// spline runs for PaintCubicSpline. A run starts at the Circular node just before a
		/// Rhombus and ends at the first Circular node after the Rhombus nodes; each run becomes an
		/// inclusive index pair. The pair list is cleared first because it is rebuilt every frame.
		/// </summary>
		private void PaintBeeLine(Graphics g) {
			indexPairs.Clear();
			startIndex = -1;
			endIndex = -1;
			bool LineHasBegun = false;
			double x1 = 0, y1 = 0, x2 = 0, y2 = 0;
			for (i = 0; i < circularNodeList.Count; i++) {
				if (circularNodeList[i] is CircularNode) {
					if (i + 1 < circularNodeList.Count && circularNodeList[i + 1] is CircularNode) {
						// A segment whose left node sits at or left of x 0 is cut at the left
						// margin by linear interpolation. Example: nodes at (-40, 100) and (60,
						// 200) with StartOffset 10 give y = 100 + 100 × 50 / 100 = 150. Pairs with
						// equal x values are excluded, so the division is never by zero.
						if (circularNodeList[i].Location.X <= 0 &&
							circularNodeList[i + 1].Location.X != circularNodeList[i].Location.X) {
							x1 = ChannelProperty.HScale.StartOffset;
							y1 = circularNodeList[i].Location.Y + (circularNodeList[i + 1].Location.Y - circularNodeList[i].Location.Y)
								* (ChannelProperty.HScale.StartOffset - circularNodeList[i].Location.X) / (circularNodeList[i + 1].Location.X - circularNodeList[i].Location.X);
						} else {
							x1 = circularNodeList[i].Location.X;
							y1 = circularNodeList[i].Location.Y;
						}
						// The same clipping applies at the right margin when the right node lies
						// at or beyond the panel width.
						if (circularNodeList[i + 1].Location.X >= this.Width && circularNodeList[i + 1].Location.X != circularNodeList[i].Location.X) {
							x2 = this.Width - ChannelProperty.HScale.EndOffset;
							y2 = circularNodeList[i].Location.Y + (circularNodeList[i + 1].Location.Y - circularNodeList[i].Location.Y)
								* (this.Width - ChannelProperty.HScale.EndOffset - circularNodeList[i].Location.X) / (circularNodeList[i + 1].Location.X - circularNodeList[i].Location.X);
						} else {
							x2 = circularNodeList[i + 1].Location.X;
							y2 = circularNodeList[i + 1].Location.Y;
						}
						g.DrawLine(drawLinePen, (float)x1, (float)y1, (float)x2, (float)y2);
					} else if (i + 1 < circularNodeList.Count && circularNodeList[i + 1] is RhombusNode && !LineHasBegun) {
						LineHasBegun = true;
						startIndex = i;
					}
				} else if (circularNodeList[i] is RhombusNode) {
					// Rhombus cases: a Rhombus followed by a Circular closes an open run at the
					// next index; a list that starts with Rhombus then Circular yields the pair
					// (0, 1); an open run at the end of the list closes on the last index; a
					// leading Rhombus not followed by a Circular opens a run at 0.
					if (i + 1 < circularNodeList.Count && circularNodeList[i + 1] is CircularNode) {
						if (LineHasBegun) {
							LineHasBegun = false;
							endIndex = i + 1;
							IndexPair IndexPair = new IndexPair(startIndex, endIndex);
							this.indexPairs.Add(IndexPair);
							startIndex = -1;
							endIndex = -1;
						} else if (i == 0) {
							startIndex = i;
							endIndex = i + 1;
							IndexPair IndexPair = new IndexPair(startIndex, endIndex);
							this.indexPairs.Add(IndexPair);
							startIndex = -1;
							endIndex = -1;
						}
					} else if (LineHasBegun && i == circularNodeList.Count - 1) {
						LineHasBegun = false;
						endIndex = i;
						IndexPair IndexPair = new IndexPair(startIndex, endIndex);
						this.indexPairs.Add(IndexPair);
						startIndex = -1;
						endIndex = -1;
					} else if (i == 0 && !LineHasBegun) {
						LineHasBegun = true;
						startIndex = i;
					}
				}
			}
		}

		/// <summary>
		/// Inclusive slice of circularNodeList; both indices have to be valid.
		/// </summary>
		private List<IDrawNode> GetDrawNodes(int StartIndex, int EndIndex) {
			List<IDrawNode> cNodes = new List<IDrawNode>();
			for (int i = StartIndex; i <= EndIndex; i++) {
				cNodes.Add(this.circularNodeList[i]);
			}
			return cNodes;
		}

		#endregion

		/// <summary>
		/// Copies the panel size, the scale limits, the margins and the allowed vertical pixel band
		/// into drawingActionProperties.
		/// </summary>
		private void RefreshDrawingActionProperties() {
			this.drawingActionProperties.DrawingSize = new Size(this.Width, this.Height);
			this.drawingActionProperties.HScaleStatus.Min = 0;
			this.drawingActionProperties.HScaleStatus.Max = this.ChannelProperty.HScale.MaximunValue;
			this.drawingActionProperties.HScaleStatus.CurrentValue = this.ChannelProperty.HScale.StartValue;
			this.drawingActionProperties.VScaleStatus.Min = 0;
			this.drawingActionProperties.VScaleStatus.Max = this.ChannelProperty.VScale.MaximunValue;
			this.drawingActionProperties.Margin.Left = this.ChannelProperty.HScale.StartOffset;
			this.drawingActionProperties.Margin.Right = this.ChannelProperty.HScale.EndOffset;
			this.drawingActionProperties.Margin.Top = this.ChannelProperty.VScale.StartOffset;
			this.drawingActionProperties.Margin.Bottom = this.ChannelProperty.VScale.EndOffset;
			this.drawingActionProperties.VerticalLimit.Max = this.Height - this.ChannelProperty.VScale.EndOffset;
			this.drawingActionProperties.VerticalLimit.Min = this.ChannelProperty.VScale.StartOffset;
		}

		#region PaintCubicSpline
		/// <summary>
		/// For each spline run with more than two draw nodes, rebuilds time and level from the
		/// nodes' pixel positions, fits a PathCurve through them, and samples it once per pixel
		/// column from the first node to the last. Runs of exactly two nodes get a straight line
		/// instead.
		/// </summary>
		private void PaintCubicSpline(Graphics g) {
			RefreshDrawingActionProperties();
			List<INode> channelInfo = new List<INode>();
			foreach (IndexPair indexPair in this.indexPairs) {
				List<IDrawNode> dNodes = this.GetDrawNodes(indexPair.Index1, indexPair.Index2);
				channelInfo.Clear();
				if (dNodes.Count > 2) {
					foreach (IDrawNode dNode in dNodes) {
						// Only draw nodes whose Tag is a GeneralNode join the curve. Their times
						// come back from pixels through PixelToHScaleValue and are therefore
						// snapped to TimeBase.
						if (dNode.Tag != null && dNode.Tag is GeneralNode) {
							INode node = (GeneralNode)dNode.Tag;
							double time = this.PixelToHScaleValue(dNode.X);
							double level = this.PixelToVScaleValue(dNode.Y);
							INode tempNode = new GeneralNode(time, level, node.Type);
							channelInfo.Add(tempNode);
						}
					}
					#region  定义编辑画面需要的变数
					List<IDot> tempQueue = new List<IDot>();
					foreach (INode node in channelInfo) {
						IDot dot = new Dot(node.Time, node.Level);
						tempQueue.Add(dot);
					}
					PathCurve channelcurve = new PathCurve(tempQueue);
					List<PointF> pList = new List<PointF>();
					double minOff = this.HScaleValueToPixel(channelInfo[0].Time);
					double minOrd = this.VScaleValueToPixel(channelInfo[0].Level);
					PointF minPoint = new PointF((float)minOff, (float)minOrd);
					double maxOff = this.HScaleValueToPixel(channelInfo[channelInfo.Count - 1].Time);
					double maxOrd = this.VScaleValueToPixel(channelInfo[channelInfo.Count - 1].Level);
					PointF maxPoint = new PointF((float)maxOff, (float)maxOrd);
					// Time per pixel. Example: PixelPerScale 50, ratio 2 and ValuePerScale 100
					// give 1 / 100 × 100 = 1 time unit per pixel column.
					double compensation = 1 / (ChannelProperty.HScale.PixelPerScale * ChannelProperty.HScale.CurrentRatio)
						* ChannelProperty.HScale.ValuePerScale;
					// iStart and iEnd only set how many samples are taken; the sampled times
					// themselves start at the first node's time and step by compensation.
					int iStart = Convert.ToInt32(minOff);
					if (minOff % 1 != 0) {
						iStart++;
					}
					int iEnd = Convert.ToInt32(maxOff);
					if (maxOff % 1 == 0) {
						iEnd--;
					}
					// Screen y grows downward, so maxY (the maximum level) is the smaller pixel
					// value and minY (level 0) the larger; samples are clamped into that band.
					float maxY = (float)this.VScaleValueToPixel(this.ChannelProperty.VScale.MaximunValue);
					float minY = (float)this.VScaleValueToPixel(0);
					for (int x = 0; x <= iEnd - iStart; x++) {
						double xAxis = channelInfo[0].Time + x * compensation;
						double yAxis = channelcurve.GetOrdinate(xAxis);
						float xAxisPixel = (float)this.HScaleValueToPixel(xAxis);
						float yAxisPixel = (float)this.VScaleValueToPixel(yAxis);
						if (yAxisPixel < maxY) {
							yAxisPixel = maxY;
						}
						if (yAxisPixel > minY) {
							yAxisPixel = minY;
						}
						pList.Add(new PointF(xAxisPixel, yAxisPixel));
					}
					// The exact first and last points are added around the samples so the curve
					// meets the end markers.
					pList.Insert(0, minPoint);
					pList.Add(maxPoint);
					for (int x = 0; x < pList.Count - 1; x++) {
						g.DrawLine(drawLinePen, pList[x], pList[x + 1]);
					}
					#endregion
					channelInfo.Clear();
					tempQueue.Clear();
					channelcurve = null;
				} else {
					g.DrawLine(drawLinePen, dNodes[0].Location, dNodes[1].Location);
				}
			}
		}
		#endregion

		#region PaintNodes
		/// <summary>
		/// Markers are always shown in Edit mode; in Normal mode they are shown only when one
		/// TimeBase spans at least 10 pixels. Example: TimeBase 10, PixelPerScale 50, ratio 2 and
		/// ValuePerScale 100 give exactly 10, so the markers show.
		/// </summary>
		private bool NodeVisible() {
			bool visible = false;
			switch (ChannelProperty.Mode) {
				case ChannelMode.Normal:
					if (((ChannelProperty.HScale.TimeBase * ChannelProperty.HScale.PixelPerScale
					* ChannelProperty.HScale.CurrentRatio) / ChannelProperty.HScale.ValuePerScale) >= 10) {
						visible = true;
					}
					break;
				case ChannelMode.Edit:
					visible = true;
					break;
			}
			return visible;
		}

		/// <summary>
		/// Paints every draw node, with IsEditable set from the mode. The last node is painted
		/// inside the loop when the index reaches the one before last, so a list with a single draw
		/// node paints no marker.
		/// </summary>
		private void PaintNodes(Graphics g) {
			if (ChannelProperty.Mode == ChannelMode.Normal && !NodeVisible()) {
				return;
			}
			for (i = 0; i < circularNodeList.Count - 1; i++) {
				if (ChannelProperty.Mode == ChannelMode.Edit) {
					circularNodeList[i].IsEditable = true;
				} else if (ChannelProperty.Mode == ChannelMode.Normal) {
					circularNodeList[i].IsEditable = false;
				}
				circularNodeList[i].Paint(g);
				if (i == circularNodeList.Count - 2) {
					if (ChannelProperty.Mode == ChannelMode.Edit) {
						circularNodeList[circularNodeList.Count - 1].IsEditable = true;
					} else if (ChannelProperty.Mode == ChannelMode.Normal) {
						circularNodeList[circularNodeList.Count - 1].IsEditable = false;
					}
					circularNodeList[circularNodeList.Count - 1].Paint(g);
				}
			}
		}
		#endregion

		/// <summary>
		/// Draws each Bezier run listed in templist. A run of exactly 4 points is one cubic
		/// segment; longer runs whose length leaves remainder 3 modulo 4 go to DrawBeziers whole;
		/// for the others, the trailing length-modulo-4 points are joined by straight lines.
		/// Example: run (2, 10) has 9 points and remainder 1, so indices 2 to 9 go to DrawBeziers
		/// and 9 to 10 becomes a straight line.
		/// </summary>
		private void PaintBezierCurve(Graphics g) {
			if (templist.Count == 0) {
				return;
			}
			foreach (Point p in templist) {
				if (p.Y - p.X + 1 == 4) // 直接绘制一段完整的贝塞尔曲线
				{
					section = new PointF[p.Y - p.X + 1];
					for (i = p.X; i <= p.Y; i++) {
						section[i - p.X] = new PointF(circularNodeList[i].Location.X,
							circularNodeList[i].Location.Y);
					}
					g.DrawBeziers(drawLinePen, section);
				} else if (p.Y - p.X + 1 > 4 && (p.Y - p.X + 1) % 4 == 3) // 绘制多段完整的贝塞尔曲线
				{
					section = new PointF[p.Y - p.X + 1];
					for (i = p.X; i <= p.Y; i++) {
						section[i - p.X] = new PointF(circularNodeList[i].Location.X,
							circularNodeList[i].Location.Y);
					}
					g.DrawBeziers(drawLinePen, section);
				} else if (p.Y - p.X + 1 > 4 && (p.Y - p.X + 1) % 4 < 3) {
					section = new PointF[p.Y - ((p.Y - p.X + 1) % 4) - p.X + 1];
					for (i = p.X; i <= p.X + section.Length - 1; i++) {
						section[i - p.X] = new PointF(circularNodeList[i].Location.X,
							circularNodeList[i].Location.Y);
					}
					g.DrawBeziers(drawLinePen, section);
					for (i = p.X + section.Length - 1; i <= p.Y - 1; i++) {
						g.DrawLine(drawLinePen, circularNodeList[i].Location,
							circularNodeList[i + 1].Location);
					}
				}
			}
		}

		/// <summary>
		/// Paints the last draw node in Edit mode when it lies within the panel; when it is
		/// off-screen, nothing is painted.
		/// </summary>
		private void PaintExtendedLine(Graphics g) {
			if (circularNodeList.Count <= 0) {
				return;
			}

			if (circularNodeList[circularNodeList.Count - 1].Location.X < 0 ||
				circularNodeList[circularNodeList.Count - 1].Location.X > this.Width) {
				double startTime = ChannelProperty.HScale.StartValue;
				double endTime = PixelToHScaleValue(circularNodeList[circularNodeList.Count - 1].Location.X);
			} else {
				if (ChannelProperty.Mode == ChannelMode.Edit) {
					circularNodeList[circularNodeList.Count - 1].Paint(g);
				}
			}
		}
		#endregion

		#region PaintSelectedRange
		/// <summary>
		/// Shades the selected range in Normal mode; -1 on either edge means there is no range.
		/// Each edge is clipped to the view: a start before StartValue is drawn from StartOffset,
		/// and an end past the time at pixel Width is drawn to the panel edge. The focused colour
		/// is used while ChannelProperty.IsSelected is set.
		/// </summary>
		private void PaintSelectedRange(Graphics g) {
			if (ChannelProperty == null ||
				ChannelProperty.Mode != ChannelMode.Normal) {
				return;
			}
			if (ChannelProperty.SelectedRange.Start != -1 && ChannelProperty.SelectedRange.End != -1) {
				if (ChannelProperty.SelectedRange.Start >=
					ChannelProperty.HScale.StartValue) {
					if (ChannelProperty.SelectedRange.End <=
						PixelToHScaleValue(this.Width)) {
						if (!ChannelProperty.IsSelected) {
							g.FillRectangle(selectedRegionColor,
								(float)HScaleValueToPixel(ChannelProperty.SelectedRange.Start),
								0,
								(float)(HScaleValueToPixel(ChannelProperty.SelectedRange.End) - HScaleValueToPixel(ChannelProperty.SelectedRange.Start)),
								this.Height);
						} else {
							g.FillRectangle(focusedSelectedRegionColor,
								(float)HScaleValueToPixel(ChannelProperty.SelectedRange.Start),
								0,
								(float)(HScaleValueToPixel(ChannelProperty.SelectedRange.End) - HScaleValueToPixel(ChannelProperty.SelectedRange.Start)),
								this.Height);
						}
					} else {
						if (!ChannelProperty.IsSelected) {
							g.FillRectangle(selectedRegionColor,
								(float)HScaleValueToPixel(ChannelProperty.SelectedRange.Start),
								0,
								(float)(this.Width - HScaleValueToPixel(ChannelProperty.SelectedRange.Start)),
								this.Height);
						} else {
							g.FillRectangle(focusedSelectedRegionColor,
								(float)HScaleValueToPixel(ChannelProperty.SelectedRange.Start),
								0,
								(float)(this.Width - HScaleValueToPixel(ChannelProperty.SelectedRange.Start)),
								this.Height);
						}
					}
				} else {
					if (ChannelProperty.SelectedRange.End <= PixelToHScaleValue(this.Width)) {
						if (!ChannelProperty.IsSelected) {
							g.FillRectangle(selectedRegionColor,
								(float)ChannelProperty.HScale.StartOffset,
								0,
								(float)(HScaleValueToPixel(ChannelProperty.SelectedRange.End) - ChannelProperty.HScale.StartOffset),
								this.Height);
						} else {
							g.FillRectangle(focusedSelectedRegionColor,
								(float)ChannelProperty.HScale.StartOffset,
								0,
								(float)(HScaleValueToPixel(ChannelProperty.SelectedRange.End) - ChannelProperty.HScale.StartOffset),
								this.Height);
						}
					} else {
						if (!ChannelProperty.IsSelected) {
							g.FillRectangle(selectedRegionColor,
								(float)ChannelProperty.HScale.StartOffset,
								0,
								(float)(this.Width - ChannelProperty.HScale.StartOffset),
								this.Height);
						} else {
							g.FillRectangle(focusedSelectedRegionColor,
								(float)ChannelProperty.HScale.StartOffset,
								0,
								(float)(this.Width - ChannelProperty.HScale.StartOffset),
								this.Height);
						}
					}
				}
			}
		}
		#endregion

		#region PaintCursorLine
		private readonly Pen cursorLineColor = new Pen(Color.Red);

		/// <summary>
		/// Normal mode only. With a range, red lines mark both edges; otherwise one line marks
		/// CursorLineOffset. Lines whose pixel falls outside 0 to Width - 1 are skipped.
		/// </summary>
		private void PaintCursorLine(Graphics g) {
			if (ChannelProperty == null ||
				ChannelProperty.Mode != ChannelMode.Normal) {
				return;
			}
			if (ChannelProperty.SelectedRange.Start != -1 &&
				ChannelProperty.SelectedRange.End != -1) {
				float x_1 = (float)this.HScaleValueToPixel(ChannelProperty.SelectedRange.Start);
				float x_2 = (float)this.HScaleValueToPixel(ChannelProperty.SelectedRange.End);
				if (0 <= x_1 && x_1 < this.Width) {
					g.DrawLine(cursorLineColor, x_1, 0, x_1, this.Height);
				}
				if (0 <= x_2 && x_2 < this.Width) {
					g.DrawLine(cursorLineColor, x_2, 0, x_2, this.Height);
				}
			} else {
				float x = (float)HScaleValueToPixel(ChannelProperty.CursorLineOffset);
				if (0 <= x && x < this.Width) {
					g.DrawLine(cursorLineColor, x, 0, x, this.Height);
				}
			}
		}
		#endregion

		#region PaintUselessRegion
		/// <summary>
		/// Shades everything right of MaximunValue's pixel when that pixel is inside the panel.
		/// </summary>
		private void PaintUselessRegion(Graphics g) {
			if (HScaleValueToPixel(ChannelProperty.HScale.MaximunValue) < this.Width) {
				g.FillRectangle(uselessRegionColor,
					(float)HScaleValueToPixel(ChannelProperty.HScale.MaximunValue),
					0,
					(float)(this.Width - HScaleValueToPixel(ChannelProperty.HScale.MaximunValue)),
					this.Height);
			}
		}
		#endregion

		/// <summary>
		/// Renders a full frame off-screen and shows it. Zero-size panels are skipped since there
		/// is nothing to draw. The old frame is disposed before a new one is allocated at the
		/// current size, the layers are drawn into it, and Refresh makes OnPaint copy it to the
		/// screen right away.
		/// </summary>
		private void PaintActionPanel() {
			if (this.Width <= 0 || this.Height <= 0) {
				return;
			}
			#region 初始化双缓冲绘图
			Context_ActionPanel = BufferedGraphicsManager.Current;
			// Lets the shared context hold a buffer one pixel larger than the panel in each
			// direction.
			Context_ActionPanel.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
			tempGraphic = this.CreateGraphics();
			if (Bg_ActionPanel != null) {
				Bg_ActionPanel.Dispose();
			}
			Bg_ActionPanel = Context_ActionPanel.Allocate(tempGraphic,
				new Rectangle(0, 0, this.Width, this.Height));
			#endregion

			#region 调用background重绘事件
			DrawActionPanelToBuffer(Bg_ActionPanel.Graphics);
			#endregion

			#region 重绘控件
			this.Refresh();
			#endregion
			tempGraphic.Dispose();
		}

		/// <summary>
		/// Focus is taken first so that key events reach this panel, and left clicks inside raise
		/// IsSelected. In Normal mode a plain click moves the cursor and anchors a drag selection,
		/// while Shift-click extends the range from its far end. In Edit mode a left click selects
		/// a hit node and computes its drag bounds, or prepares an insert on empty space; a right
		/// click selects a hit node so that mouse up can delete it.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			this.Focus();
			if (e.Button == MouseButtons.Left) {
				if (e.Location.Y >= 0 && e.Location.Y <= this.Height &&
					e.Location.X >= 0 && e.Location.X <= this.Width) {
					if (IsSelected != null) {
						IsSelected(this, null);
					}
				}
			}
			switch (ChannelProperty.Mode) {
				case ChannelMode.Normal:
					if (!CheckShiftKeyPressed()) {
						if (e.Button == MouseButtons.Left) {
							if (MouseOperation != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SetCursorLineOffset;
								// The cursor time goes through PixelToHScaleValue, so it is
								// snapped to TimeBase and never below 0.
								e1.CursorLineOffset = PixelToHScaleValue(e.Location.X);
								MouseOperation(this, e1);
							}
							ChannelProperty.HScale.Pivot = PixelToHScaleValue(e.Location.X);
							selectedRegionStart = PixelToHScaleValue(e.Location.X);
						}
					} else {
						if (e.Button == MouseButtons.Left) {
							// Shift-click keeps the range end opposite the cursor as the anchor.
							// Example: range (100, 300), cursor 100, Shift-click at 500 gives
							// anchor 300 and range (300, 500). With no range the cursor itself is
							// the anchor; when the cursor is on neither edge, the click is
							// ignored.
							if (ChannelProperty.SelectedRange.Start != -1 &&
								ChannelProperty.SelectedRange.End != -1) {
								if (ChannelProperty.SelectedRange.Start ==
									ChannelProperty.CursorLineOffset) {
									selectedRegionStart = ChannelProperty.SelectedRange.End;
								} else if (ChannelProperty.SelectedRange.End ==
									ChannelProperty.CursorLineOffset) {
									selectedRegionStart = ChannelProperty.SelectedRange.Start;
								} else {
									// Leaves the switch without changing the selection; the press
									// position is still recorded below.
									break;
								}
							} else {
								selectedRegionStart = ChannelProperty.CursorLineOffset;
							}
							selectedRegionEnd = PixelToHScaleValue(e.Location.X);
							ChannelProperty.CursorLineOffset = PixelToHScaleValue(e.Location.X);
							ChannelProperty.HScale.Pivot = PixelToHScaleValue(e.Location.X);
							if (MouseOperation != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SetSelectedRange;
								// The range is sent ordered, whichever side the click is on.
								if (selectedRegionStart < selectedRegionEnd) {
									e1.SelectedRange = new Range(selectedRegionStart,
										selectedRegionEnd);
								} else {
									e1.SelectedRange = new Range(selectedRegionEnd,
										selectedRegionStart);
								}
								e1.CursorLineOffset = ChannelProperty.CursorLineOffset;
								MouseOperation(this, e1);
							}
						}
					}
					break;
				case ChannelMode.Edit:
					if (e.Button == MouseButtons.Left) {
						bool isExist = false;
						// The first draw node hit in list order wins, and any previous selection
						// is cleared before the new one is set.
						foreach (IDrawNode node in circularNodeList) {
							if (node.Hit(e.Location)) {
								isExist = true;
								msOperateCondition = MsOperateCondition.SelectNode;
								if (selectedCircularNode != null) {
									selectedCircularNode.IsSelected = false;
									selectedCircularNode = null;
									this.SelectedNodeIndex = -1;
								}
								node.IsSelected = true;
								selectedCircularNode = node;
								INode channelNode = (INode)node.Tag;
								// SelectedNodeIndex is the model position, while idx is the draw
								// list position used to find the neighbours for the drag bounds.
								this.SelectedNodeIndex = channelData.Nodes.IndexOf(channelNode);
								idx = circularNodeList.IndexOf(node);
								// Left bound: the x of a Circular neighbour, so that General nodes
								// may share a time and form a vertical step. When either node is a
								// spline node, one TimeBase in pixels is added, keeping spline
								// nodes a step apart. Example: TimeBase 10, ValuePerScale 100,
								// PixelPerScale 50 and ratio 2 give 10 pixels. The first draw node
								// is bounded by the left margin.
								if ((idx - 1) >= 0) {
									if (node is CircularNode) {
										if (circularNodeList[idx - 1] is CircularNode) {
											limitStart = circularNodeList[idx - 1].Location.X;
										} else if (circularNodeList[idx - 1] is RhombusNode) {
											limitStart = circularNodeList[idx - 1].Location.X + (ChannelProperty.HScale.TimeBase /
												ChannelProperty.HScale.ValuePerScale) *
												(ChannelProperty.HScale.PixelPerScale * ChannelProperty.HScale.CurrentRatio);
										}
									} else if (node is RhombusNode) {
										limitStart = circularNodeList[idx - 1].Location.X + (ChannelProperty.HScale.TimeBase /
											ChannelProperty.HScale.ValuePerScale) *
											(ChannelProperty.HScale.PixelPerScale * ChannelProperty.HScale.CurrentRatio);
									}
								} else {
									limitStart = ChannelProperty.HScale.StartOffset;
								}
								// The right bound mirrors the left one, using the next draw node
								// and the right margin.
								if ((idx + 1) < circularNodeList.Count) {
									if (node is CircularNode) {
										if (circularNodeList[idx + 1] is CircularNode) {
											limitEnd = circularNodeList[idx + 1].Location.X;
										} else if (circularNodeList[idx + 1] is RhombusNode) {
											limitEnd = circularNodeList[idx + 1].Location.X - (ChannelProperty.HScale.TimeBase /
												ChannelProperty.HScale.ValuePerScale) *
												(ChannelProperty.HScale.PixelPerScale * ChannelProperty.HScale.CurrentRatio);
										}
									} else if (node is RhombusNode) {
										limitEnd = circularNodeList[idx + 1].Location.X - (ChannelProperty.HScale.TimeBase /
											ChannelProperty.HScale.ValuePerScale) *
											(ChannelProperty.HScale.PixelPerScale * ChannelProperty.HScale.CurrentRatio);
									}
								} else {
									limitEnd = this.Width - ChannelProperty.HScale.EndOffset;
								}
								break;
							}
						}
						// A press on empty space arms insertion, which OnMouseUp performs only if
						// the pointer has not moved.
						if (!isExist) {
							msOperateCondition = MsOperateCondition.AddNode;
						}
						PaintActionPanel();
					} else if (e.Button == MouseButtons.Right) {
						// A right click only selects; deletion of the selected node happens in
						// OnMouseUp.
						foreach (IDrawNode node in circularNodeList) {
							if (node.Hit(e.Location)) {
								if (selectedCircularNode != null) {
									selectedCircularNode.IsSelected = false;
									selectedCircularNode = null;
								}
								node.IsSelected = true;
								selectedCircularNode = node;
								INode channelNode = (INode)node.Tag;
								this.SelectedNodeIndex = channelData.Nodes.IndexOf(channelNode);
								PaintActionPanel();
								break;
							}
						}
					}
					break;
			}
			mouseDownLocation = e.Location;
		}

		/// <summary>
		/// Selects the draw node at the pixel position of Node's time and level, so a copy with the
		/// same values finds the node just inserted into the model. Positions are compared exactly;
		/// both sides come from the same conversion functions.
		/// </summary>
		private void SetSelectedNode(INode Node) {

			if (circularNodeList.Count > 0) {
				float x_Pos = (float)(HScaleValueToPixel(Node.Time));
				float y_Pos = (float)(VScaleValueToPixel(Node.Level));
				foreach (IDrawNode node in circularNodeList) {
					if (node.Location.X == x_Pos && node.Location.Y == y_Pos) {
						if (selectedCircularNode != null) {
							selectedCircularNode.IsSelected = false;
							selectedCircularNode = null;
						}
						node.IsSelected = true;
						selectedCircularNode = node;
						INode channelNode = (INode)node.Tag;
						this.SelectedNodeIndex = channelData.Nodes.IndexOf(channelNode);
						break;
					}
				}
			}
		}

		/// <summary>
		/// In Normal mode a left-button drag moves the range end, starts or stops auto-scroll when
		/// the pointer crosses a margin, clamps the range to 0..MaximunValue, and repaints and
		/// notifies only if an edge moved by a pixel. In Edit mode a drag moves the selected node
		/// inside its bounds, and the cursor shows a hand over nodes. Every move, with or without a
		/// button, updates ChannelProperty.CurrentLocation.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			if (ChannelProperty == null) {
				return;
			}
			switch (ChannelProperty.Mode) {
				case ChannelMode.Normal:
					if (e.Button == MouseButtons.Left) {
						if (selectedRegionStart != -1) {
							selectedRegionEnd = PixelToHScaleValue(e.Location.X);
							if (e.Location.X > this.Width - ChannelProperty.HScale.EndOffset) {
								// Right auto-scroll starts only if there is still time to the
								// right of the view, measured with the full panel width, and only
								// if it is not already running rightward, so the timer is not
								// restarted.
								if (ChannelProperty.HScale.StartValue <= ChannelProperty.HScale.MaximunValue 
									- (this.Width / (ChannelProperty.HScale.PixelPerScale * ChannelProperty.HScale.CurrentRatio))
									* ChannelProperty.HScale.ValuePerScale && extendScrollingStatus != ScrollAction.Right) {
									extendScrollingStatus = ScrollAction.Right;
									extendScrollingTimer.Enabled = true;
									extendScrollingTimer.Start();
								}
							} else if (e.Location.X < ChannelProperty.HScale.StartOffset) {
								// Left auto-scroll starts only when the view is not already at
								// time 0.
								if (ChannelProperty.HScale.StartValue > 0 && extendScrollingStatus != ScrollAction.Left) {
									extendScrollingStatus = ScrollAction.Left;
									extendScrollingTimer.Enabled = true;
									extendScrollingTimer.Start();
								}
							} else if (extendScrollingStatus != ScrollAction.Stop) {
								// Once the pointer is back between the margins, any running
								// auto-scroll stops.
								extendScrollingStatus = ScrollAction.Stop;
								extendScrollingTimer.Stop();
								extendScrollingTimer.Enabled = false;
							}
							if (selectedRegionStart == selectedRegionEnd) {
								ChannelProperty.SelectedRange = new Range(-1, -1);
								ChannelProperty.CursorLineOffset = selectedRegionEnd;
								ChannelProperty.HScale.Pivot = selectedRegionEnd;
							} else if (selectedRegionEnd >=
								ChannelProperty.HScale.MaximunValue) {
								// The moving end is capped at MaximunValue.
								selectedRegionEnd = ChannelProperty.HScale.MaximunValue;
							}
							// The range is stored ordered; the cursor and the zoom pivot follow
							// the moving end.
							if (selectedRegionStart < selectedRegionEnd) {
								ChannelProperty.SelectedRange = new Range(selectedRegionStart, selectedRegionEnd);
							} else {
								ChannelProperty.SelectedRange = new Range(selectedRegionEnd, selectedRegionStart);
							}
							ChannelProperty.CursorLineOffset = selectedRegionEnd;
							ChannelProperty.HScale.Pivot = selectedRegionEnd;
							// Clamping: a start below 0 gives (0, 0) if the end is also below 0,
							// or (0, MaximunValue) if the end passes the maximum; a start past the
							// maximum with an end past it collapses to (MaximunValue,
							// MaximunValue).
							if (ChannelProperty.SelectedRange.Start < 0) {
								if (ChannelProperty.SelectedRange.End < 0) {
									ChannelProperty.SelectedRange = new Range(0, 0);
								} else if (ChannelProperty.SelectedRange.End > ChannelProperty.HScale.MaximunValue) {
									ChannelProperty.SelectedRange = new Range(0,
										ChannelProperty.HScale.MaximunValue);
								}
							} else if (ChannelProperty.SelectedRange.Start >
								ChannelProperty.HScale.MaximunValue) {
								if (ChannelProperty.SelectedRange.End < 0) {
									ChannelProperty.SelectedRange = new Range(
										ChannelProperty.HScale.MaximunValue, 0);
								} else if (ChannelProperty.SelectedRange.End > ChannelProperty.HScale.MaximunValue) {
									ChannelProperty.SelectedRange = new Range(
										ChannelProperty.HScale.MaximunValue,
										ChannelProperty.HScale.MaximunValue);
								}
							}
							// Repaints and notifies only when the pixel edges of the shaded area
							// differ from the last check.
							if (CheckSelectedRangeChanged()) {
								PaintActionPanel();
								if (MouseOperation != null) {
									ActionChannelEventArgs e1 = new ActionChannelEventArgs();
									e1.EditAction = EditType.SetSelectedRange;
									e1.SelectedRange = ChannelProperty.SelectedRange;
									e1.CursorLineOffset = ChannelProperty.CursorLineOffset;
									MouseOperation(this, e1);
								}
							}
						}
					}
					break;
				case ChannelMode.Edit:
					#region 设置游标样式
					bool isExist = false;
					// Dragging: a press on a node put the state in SelectNode; the first move
					// switches it to DragNode, and later moves keep it there.
					if (e.Button == MouseButtons.Left) {
						if (msOperateCondition == MsOperateCondition.SelectNode ||
							msOperateCondition == MsOperateCondition.DragNode) {
							msOperateCondition = MsOperateCondition.DragNode;
							isExist = true;
							// Draw nodes built for the zoomed-out overview have no Tag, so they
							// cannot be dragged.
							if (selectedCircularNode.Tag != null && selectedCircularNode.Tag is INode) {
								INode indexNode = selectedCircularNode.Tag as INode;
								idx = channelData.Nodes.IndexOf(indexNode);
								double time = HScaleValueToPixel(indexNode.Time);
								// The first and last model nodes move only up and down and keep
								// their times; inner nodes are clamped between limitStart and
								// limitEnd.
								if (idx == 0 || idx == channelData.Nodes.Count - 1) {
									selectedCircularNode.Location = new PointF((float)time,
										e.Location.Y);
								} else if (idx != -1) {
									if (e.Location.X >= limitEnd) {
										selectedCircularNode.Location = new PointF((float)limitEnd,
											e.Location.Y);
									} else if (e.Location.X <= limitStart) {
										selectedCircularNode.Location = new PointF((float)limitStart,
											e.Location.Y);
									} else {
										selectedCircularNode.Location = new PointF(e.Location.X,
											e.Location.Y);
									}
								} else {
									// A node that is no longer in the model ends the handler here.
									return;
								}
								#region 限制暂存变量最小值和最大值
								// The node is kept within the top and bottom margins.
								if (selectedCircularNode.Location.Y <
									ChannelProperty.VScale.StartOffset) {
									selectedCircularNode.Location = new PointF(selectedCircularNode.Location.X,
										(float)ChannelProperty.VScale.StartOffset);
								} else {
									if (selectedCircularNode.Location.Y >
										this.Height - ChannelProperty.VScale.EndOffset) {
										selectedCircularNode.Location = new PointF(selectedCircularNode.Location.X,
											(float)(this.Height - ChannelProperty.VScale.EndOffset));
									}
								}
								#endregion
								PaintActionPanel();
							} else {
								return;
							}
						}
					}
					// Hand cursor over any node, default cursor elsewhere.
					foreach (IDrawNode node in circularNodeList) {
						if (node.Hit(e.Location)) {
							isExist = true;
							break;
						}
					}
					if (isExist) {
						if (this.Cursor != System.Windows.Forms.Cursors.Hand) {
							this.Cursor = System.Windows.Forms.Cursors.Hand;
						}
					} else {
						if (this.Cursor != System.Windows.Forms.Cursors.Default) {
							this.Cursor = System.Windows.Forms.Cursors.Default;
						}
					}
					#endregion
					break;
			}
			// Reports the time and level under the selected node, or under the pointer when no
			// node is selected, clamped to 0..MaximunValue on both axes. The level uses the
			// inverse vertical mapping: for example StartValue 100, StartOffset 10, 20 pixels per
			// 10 units and y 130 give 100 - 120 / 20 × 10 = 40.
			double time1 = 0;
			double level = 0;
			if (selectedCircularNode != null) {
				time1 = PixelToHScaleValue(selectedCircularNode.Location.X);
				level = ChannelProperty.VScale.StartValue - (selectedCircularNode.Location.Y - ChannelProperty.VScale.StartOffset) / (ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio) * ChannelProperty.VScale.ValuePerScale;
			} else {
				time1 = PixelToHScaleValue(e.X);
				level = ChannelProperty.VScale.StartValue - (e.Y - ChannelProperty.VScale.StartOffset) / (ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio) * ChannelProperty.VScale.ValuePerScale;
			}
			if (time1 < 0) {
				time1 = 0;
			} else if (time1 > ChannelProperty.HScale.MaximunValue) {
				time1 = ChannelProperty.HScale.MaximunValue;
			}
			if (level < 0) {
				level = 0;
			} else if (level > ChannelProperty.VScale.MaximunValue) {
				level = ChannelProperty.VScale.MaximunValue;
			}
			ChannelProperty.CurrentLocation = new Coordinates(time1, level);
		}

		/// <summary>
		/// In Normal mode, releasing the left button stops auto-scroll. In Edit mode it commits a
		/// drag, performs an insert on a click that did not move, or, for the right button, deletes
		/// the selected inner node; each edit raises ChannelContentChanged with snapshots, and
		/// PreviewGraphicChanged.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			switch (ChannelProperty.Mode) {
				case ChannelMode.Normal:
					if (e.Button == MouseButtons.Left) {
						if (extendScrollingStatus != ScrollAction.Stop) {
							extendScrollingTimer.Stop();
							extendScrollingTimer.Enabled = false;
							extendScrollingStatus = ScrollAction.Stop;
						}
					}
					break;
				case ChannelMode.Edit:
					if (e.Button == MouseButtons.Left) {
						#region 如果编辑动作时拖拽结点
						// Committing a drag: the node's final pixel position becomes a time and
						// level aligned to their units and clamped to the scale, which are written
						// into the model node; the list is then tidied, redrawn and reported.
						if (msOperateCondition == MsOperateCondition.DragNode) {
							msOperateCondition = MsOperateCondition.None;
							if (selectedCircularNode == null) {
								return;
							}
							double time, level;
							INode currNode;
							INode unMovedNode;
							ActionChannelContentChangedEventArgs e1;
							#region Alignment
							time = PixelToHScaleValue(
								selectedCircularNode.Location.X);
							level = PixelToVScaleValue(
								selectedCircularNode.Location.Y);
							// Time is aligned to HScale.TimeBase and level to VScale.TimeBase
							// through GuiHandler.AlignToUnit.
							time = Quaneno.NorriTec.Gui.GuiHandler.AlignToUnit(time, ChannelProperty.HScale.TimeBase);
							level = Quaneno.NorriTec.Gui.GuiHandler.AlignToUnit(level, ChannelProperty.VScale.TimeBase);
							if (time < 0) {
								time = 0;
							} else if (time > ChannelProperty.HScale.MaximunValue) {
								time = ChannelProperty.HScale.MaximunValue;
							}
							if (level < 0) {
								level = 0;
							} else if (level > ChannelProperty.VScale.MaximunValue) {
								level = ChannelProperty.VScale.MaximunValue;
							}
							#endregion
                            currNode = (INode)selectedCircularNode.Tag;
							idx = channelData.Nodes.IndexOf(currNode);
							unMovedNode = new GeneralNode(time, level);
							if (currNode.Type == NodeType.CubicSpline) {
								unMovedNode.Type = NodeType.CubicSpline;
							}
							// The old nodes are copied as new GeneralNode objects before the model
							// node changes, so the snapshot keeps the pre-drag values.
							e1 = new ActionChannelContentChangedEventArgs();
							e1.EditAction = EditNodeEvent.DragNode;
							e1.OldChannel.Name = ChannelProperty.ChannelName;
							e1.NewChannel.Name = ChannelProperty.ChannelName;
							if (selectedCircularNode != null) {
								INode tempNode = (INode)selectedCircularNode.Tag;
								e1.SelectedNodeIndex = channelData.Nodes.IndexOf(tempNode);
							}
							foreach (INode node in channelData.Nodes) {
								INode tempNode = new
									GeneralNode(node.Time, node.Level, node.Type);
								e1.OldChannel.Nodes.Add(tempNode);
							}
							// Writing through the Tag changes the model object itself.
							currNode.Time = time;
							currNode.Level = level;
                            // After GuiHandler.OptimizeNodes the draw list is rebuilt, and the
                            // selection is restored by the node's new pixel position.
                            Quaneno.NorriTec.Gui.GuiHandler.OptimizeNodes(channelData.Nodes);
							RefreshCircularNodeList();
							SetSelectedNode(currNode);
							PaintActionPanel();
							foreach (INode node in channelData.Nodes) {
								INode tempNode = new
									GeneralNode(node.Time, node.Level, node.Type);
								e1.NewChannel.Nodes.Add(tempNode);
							}
							// Without a listener, the snapshots are cleared and dropped.
							if (ChannelContentChanged != null) {
								ChannelContentChanged(this, e1);
							} else {
								e1.OldChannel.Nodes.Clear();
								e1.NewChannel.Nodes.Clear();
								e1 = null;
							}
							if (PreviewGraphicChanged != null) {
								PreviewGraphicChanged(this, null);
							}
						}
						#endregion
						#region 如果编辑动作时插入结点
						else if (msOperateCondition == MsOperateCondition.AddNode) {
							// Insert: only a click that is released on the pressed pixel and lies
							// inside the margins adds a node.
							msOperateCondition = MsOperateCondition.None;
							if (e.X == mouseDownLocation.X &&
								e.Y == mouseDownLocation.Y) {
								if (e.Location.Y >= ChannelProperty.VScale.StartOffset &&
									e.Location.Y <= this.Height - ChannelProperty.VScale.EndOffset &&
									e.Location.X >= ChannelProperty.HScale.StartOffset &&
									e.Location.X <= this.Width - ChannelProperty.HScale.EndOffset) {
									#region 插入结点之后对数据的处理
									double time, level;
									time = PixelToHScaleValue(e.Location.X);
									level = PixelToVScaleValue(e.Location.Y);
									// Time and level are aligned and clamped the same way as for a
									// drag.
									time = Quaneno.NorriTec.Gui.GuiHandler.AlignToUnit(time, ChannelProperty.HScale.TimeBase);
									level = Quaneno.NorriTec.Gui.GuiHandler.AlignToUnit(level, ChannelProperty.VScale.TimeBase);
									if (time < 0) {
										time = 0;
									} else if (time > ChannelProperty.HScale.MaximunValue) {
										time = ChannelProperty.HScale.MaximunValue;
									}
									if (level < 0) {
										level = 0;
									} else if (level > ChannelProperty.VScale.MaximunValue) {
										level = ChannelProperty.VScale.MaximunValue;
									}
									INode insertedNode = new GeneralNode(time, level);
									// New nodes take the channel's current node type.
									if (ChannelProperty.NodeType == NodeType.CubicSpline) {
										insertedNode.Type = NodeType.CubicSpline;
									}
									ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
									e1.OldChannel.Name = ChannelProperty.ChannelName;
									e1.NewChannel.Name = ChannelProperty.ChannelName;
									e1.EditAction = EditNodeEvent.InsertNode;
									if (selectedCircularNode != null) {
										INode tempNode = (INode)selectedCircularNode.Tag;
										e1.SelectedNodeIndex = channelData.Nodes.IndexOf(tempNode);
									}
									foreach (INode node in channelData.Nodes) {
										INode tempNode = new GeneralNode(node.Time,
											node.Level, node.Type);
										e1.OldChannel.Nodes.Add(tempNode);
									}
									// At time MaximunValue or 0 the end node is overwritten
									// instead of a node being added, so no extra node appears at
									// the channel's ends; the end node is also made General.
									if (time == ChannelProperty.HScale.MaximunValue) {
										channelData.Nodes[channelData.Nodes.Count - 1].Time = insertedNode.Time;
										channelData.Nodes[channelData.Nodes.Count - 1].Level = insertedNode.Level;
										channelData.Nodes[channelData.Nodes.Count - 1].Type = NodeType.General;
									} else if (time == 0) {
										channelData.Nodes[0].Time = insertedNode.Time;
										channelData.Nodes[0].Level = insertedNode.Level;
										channelData.Nodes[0].Type = NodeType.General;
									} else {
										// Finds where the new node goes: at the first node with
										// the same time or, failing that, before the first node
										// with a greater time.
										int indexValue = -1;
										int relativedIndex = -1;
										foreach (INode node in channelData.Nodes) {
											if (node.Time == insertedNode.Time) {
												indexValue = channelData.Nodes.IndexOf(node);
												// Two nodes at this time form a vertical step. A
												// General node goes after the pair when the click is
												// right of the step's pixel, and before it
												// otherwise. A spline node is moved one TimeBase
												// toward the click, but only if the node beyond is
												// more than one TimeBase away; otherwise the insert
												// is dropped. Example: step at 200 (indices 4 and
												// 5), next node at 260, TimeBase 10, click on the
												// right: new time 210 at index 6.
												if (indexValue + 1 < channelData.Nodes.Count &&
													channelData.Nodes[indexValue + 1].Time == node.Time) {
													if (insertedNode.Type == NodeType.General) {
														#region 点击基准线上的水平线
														if ((e.Location.X - HScaleValueToPixel(insertedNode.Time)) >= 0) {
															relativedIndex = indexValue + 2;
														} else {
															relativedIndex = indexValue;
														}
														#endregion
													} else if (insertedNode.Type == NodeType.CubicSpline) {
														#region 点击基准线上平缓曲线
														if ((e.Location.X - HScaleValueToPixel(insertedNode.Time)) >= 0) {
															// 点击向右
															if (indexValue + 2 < channelData.Nodes.Count &&
																channelData.Nodes[indexValue + 2].Time >
																(node.Time + ChannelProperty.HScale.TimeBase)) {
																insertedNode.Time = node.Time +
																	ChannelProperty.HScale.TimeBase;
																relativedIndex = indexValue + 2;
															} else {
																// Returning here raises no event and leaves the
																// model unchanged.
																return;
															}
														} else {
															// 点击向左
															if (indexValue - 1 >= 0 &&
																channelData.Nodes[indexValue - 1].Time <
																(node.Time - ChannelProperty.HScale.TimeBase)) {
																insertedNode.Time = node.Time -
																	ChannelProperty.HScale.TimeBase;
																relativedIndex = indexValue;
															} else {
																return;
															}
														}
														#endregion
													}
												} else {
													// A single node at this time: the same rules apply,
													// using that node's immediate neighbours.
													if (insertedNode.Type == NodeType.General) {
														#region 点击基准线
														if ((e.Location.X - HScaleValueToPixel(insertedNode.Time)) >= 0) {
															relativedIndex = indexValue + 1;
														} else {
															relativedIndex = indexValue;
														}
														#endregion
													} else if (insertedNode.Type == NodeType.CubicSpline) {
														#region 点击基准线平缓曲线
														if ((e.Location.X - HScaleValueToPixel(insertedNode.Time)) >= 0) {
															if (indexValue + 1 < channelData.Nodes.Count &&
																channelData.Nodes[indexValue + 1].Time >
																(node.Time + ChannelProperty.HScale.TimeBase)) {
																insertedNode.Time = node.Time +
																	ChannelProperty.HScale.TimeBase;
																relativedIndex = indexValue + 1;
															} else {
																return;
															}
														} else {
															if (indexValue - 1 >= 0 &&
																channelData.Nodes[indexValue - 1].Time <
																(node.Time - ChannelProperty.HScale.TimeBase)) {
																insertedNode.Time = node.Time -
																	ChannelProperty.HScale.TimeBase;
																relativedIndex = indexValue;
															} else {
																return;
															}
														}
														#endregion
													}
												}
												break;
											} else if (node.Time > insertedNode.Time) {
												// No node at this time: insert before the first
												// later node.
												indexValue = channelData.Nodes.IndexOf(node);
												relativedIndex = indexValue;
												break;
											}
										}
										// A fresh copy goes into the model, so insertedNode is
										// only used afterwards to find the new draw node by
										// position.
										INode newNode = new GeneralNode(insertedNode.Time,
											insertedNode.Level, insertedNode.Type);
										// relativedIndex stays -1 when no node was found, and then
										// nothing is inserted.
										if (0 <= relativedIndex &&
											relativedIndex < channelData.Nodes.Count) {
											channelData.Nodes.Insert(relativedIndex, newNode);
										} else if (relativedIndex >= channelData.Nodes.Count) {
											channelData.Nodes.Add(newNode);
										}
										Quaneno.NorriTec.Gui.GuiHandler.OptimizeNodes(channelData.Nodes);
									}
									RefreshCircularNodeList();
									SetSelectedNode(insertedNode);
									PaintActionPanel();
									foreach (INode node in channelData.Nodes) {
										INode tempNode = new
											GeneralNode(node.Time, node.Level, node.Type);
										e1.NewChannel.Nodes.Add(tempNode);
									}
									if (ChannelContentChanged != null) {
										ChannelContentChanged(this, e1);
									} else {
										e1.OldChannel.Nodes.Clear();
										e1.NewChannel.Nodes.Clear();
										e1 = null;
									}
									if (PreviewGraphicChanged != null) {
										PreviewGraphicChanged(this, null);
									}
									#endregion
								}
							}
						}
						#endregion
					} else {
						// Right button: delete the selected node unless it is the first or last,
						// which hold the channel's ends.
						switch (e.Button) {
							case MouseButtons.Right:
								#region 如果编辑动作时删除结点
								if (selectedCircularNode != null) {
									int tempSelectedIndex = SelectedNodeIndex;
									if (0 < tempSelectedIndex &&
										tempSelectedIndex < channelData.Nodes.Count - 1) {
										ActionChannelContentChangedEventArgs e1 = new
											ActionChannelContentChangedEventArgs();
										e1.EditAction = EditNodeEvent.RemoveNode;
										e1.OldChannel.Name = ChannelProperty.ChannelName;
										e1.NewChannel.Name = ChannelProperty.ChannelName;
										e1.NodeIndex = tempSelectedIndex;
										// The selection is cleared before DeleteNode because
										// RefreshCircularNodeList reselects whatever
										// selectedCircularNode's Tag still points to.
										selectedCircularNode.IsSelected = false;
										selectedCircularNode = null;
										this.SelectedNodeIndex = -1;
										foreach (INode node in channelData.Nodes) {
											INode tempNode = new
												GeneralNode(node.Time, node.Level, node.Type);
											e1.OldChannel.Nodes.Add(tempNode);
										}
										DeleteNode(channelData.Nodes[tempSelectedIndex]);
                                        Quaneno.NorriTec.Gui.GuiHandler.OptimizeNodes(channelData.Nodes);
										RefreshCircularNodeList();
										PaintActionPanel();
										foreach (INode node in channelData.Nodes) {
											INode tempNode = new
												GeneralNode(node.Time, node.Level, node.Type);
											e1.NewChannel.Nodes.Add(tempNode);
										}
										if (PreviewGraphicChanged != null) {
											PreviewGraphicChanged(this, null);
										}
										if (ChannelContentChanged != null) {
											ChannelContentChanged(this, e1);
										} else {
											e1.OldChannel.Nodes.Clear();
											e1.NewChannel.Nodes.Clear();
											e1 = null;
										}
									}
								}
								#endregion
								break;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Wheel notches become HotKeyEdit zoom requests: positive means zoom in, negative zoom
		/// out. Delta / 120 turns partial notches into 0, and those events are ignored. The pivot
		/// is the time under the pointer when it is over the panel, otherwise the cursor if it is
		/// visible, otherwise the view centre.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e) {
			base.OnMouseWheel(e);
			tempInt = e.Delta / 120;
			if (tempInt == 0) {
				return;
			}
			if (HotKeyEdit != null) {
				ActionChannelEventArgs e1 = new ActionChannelEventArgs();
				if (tempInt > 0) {
					e1.EditAction = EditType.ZoomIn;
				} else {
					e1.EditAction = EditType.ZoomOut;
				}
				e1.ZoomDelta = tempInt;
				e1.CursorLineOffset = ChannelProperty.CursorLineOffset;
				if (e.X >= 0 && e.X <= this.Width) {
					// Time under the pointer, computed directly so it is not snapped to TimeBase,
					// then clamped to the visible span and to 0..MaximunValue. Example: StartValue
					// 1000, pointer at 220, StartOffset 20, PixelPerScale 50, ratio 1 and
					// ValuePerScale 100 give 1000 + 200 / 50 × 100 = 1400.
					double startBasedvalue = ChannelProperty.HScale.StartValue +
						(e.X - ChannelProperty.HScale.StartOffset) /
						(ChannelProperty.HScale.PixelPerScale *
						ChannelProperty.HScale.CurrentRatio)
						* ChannelProperty.HScale.ValuePerScale;
					// Time at the right margin, used as the upper clamp.
					double endBasedValue = ChannelProperty.HScale.StartValue +
						(this.Width - ChannelProperty.HScale.StartOffset -
						ChannelProperty.HScale.EndOffset) /
						(ChannelProperty.HScale.PixelPerScale *
						ChannelProperty.HScale.CurrentRatio) *
						ChannelProperty.HScale.ValuePerScale;
					if (startBasedvalue < ChannelProperty.HScale.StartValue) {
						startBasedvalue = ChannelProperty.HScale.StartValue;
					} else if (startBasedvalue > endBasedValue) {
						startBasedvalue = endBasedValue;
					}
					if (startBasedvalue < 0) {
						startBasedvalue = 0;
					} else if (startBasedvalue > ChannelProperty.HScale.MaximunValue) {
						startBasedvalue = ChannelProperty.HScale.MaximunValue;
					}
					e1.ZoomPrivot = startBasedvalue;
				} else if (CursorLineIsVisible()) {
					e1.ZoomPrivot = ChannelProperty.CursorLineOffset;
				} else {
					e1.ZoomPrivot = GetCenterLineOffset();
				}
				HotKeyEdit(this, e1);
			}
		}

		/// <summary>
		/// The cursor is visible when its pixel is not left of 0 and its time is below the snapped
		/// time at the panel's right edge.
		/// </summary>
		private bool CursorLineIsVisible() {
			tempFloat5 = HScaleValueToPixel(ChannelProperty.CursorLineOffset);
			if (tempFloat5 < 0 || ChannelProperty.CursorLineOffset >=
				PixelToHScaleValue(this.Width)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Time whose pixel is StartOffset + Width / 2, used as the fallback zoom pivot. Example:
		/// StartValue 0, Width 600, PixelPerScale 50, ratio 1 and ValuePerScale 100 give 600.
		/// </summary>
		public double GetCenterLineOffset() {
			tempFloat6 = ChannelProperty.HScale.StartValue + this.Width / 2f /
				(ChannelProperty.HScale.PixelPerScale * ChannelProperty.HScale.CurrentRatio) *
				ChannelProperty.HScale.ValuePerScale;
			return tempFloat6;
		}

		/// <summary>
		/// A double click in Normal mode selects the whole channel, puts the cursor at the end and
		/// resets the drag anchor to match.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e) {
			if (e.Button == MouseButtons.Left) {
				if (ChannelProperty != null && ChannelProperty.Mode == ChannelMode.Normal) {
					ChannelProperty.SelectedRange = new Range(0, ChannelProperty.HScale.MaximunValue);
					ChannelProperty.CursorLineOffset = ChannelProperty.HScale.MaximunValue;
					selectedRegionStart = 0;
					selectedRegionEnd = ChannelProperty.HScale.MaximunValue;
					if (MouseOperation != null) {
						ActionChannelEventArgs e1 = new ActionChannelEventArgs();
						e1.EditAction = EditType.SetSelectedRange;
						e1.SelectedRange = ChannelProperty.SelectedRange;
						e1.CursorLineOffset = ChannelProperty.CursorLineOffset;
						MouseOperation(this, e1);
					}
				}
			}
			base.OnMouseDoubleClick(e);
		}

		/// <summary>
		/// The switch is on KeyData, which includes modifier flags, so Keys.H matches H only with
		/// no modifier held, while Shift+H reaches a separate case. The plain letter cases only
		/// raise ChannelContentChanged with an EditAction, and only in Normal mode with a range and
		/// a listener.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			switch (e.KeyData) {
				#region Action Event
				#region History
				#region (01) H key [Alt]
				// Bare H: requests the high-level action over the selected range; the event
				// carries no nodes.
				case Keys.H:
					if (ChannelProperty.Mode == ChannelMode.Normal &&
						ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1 &&
						ChannelContentChanged != null) {
						ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DrawLevleHigh;
						ChannelContentChanged(this, e1);
					}
					break;
				#endregion
				#region (02) L key [Alt]
				case Keys.L:
					if (ChannelProperty.Mode == ChannelMode.Normal &&
ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1 &&
						ChannelContentChanged != null) {
						ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DrawLevelLow;
						ChannelContentChanged(this, e1);
					}
					break;
				#endregion
				#region (03) C key [Alt]
				case Keys.C:
					if (ChannelProperty.Mode == ChannelMode.Normal &&
ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1 &&
						ChannelContentChanged != null) {
						ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DrawLevelControl;
						ChannelContentChanged(this, e1);
					}
					break;
				#endregion
				#region (04) A key [Alt]
				case Keys.A:
					if (ChannelProperty.Mode == ChannelMode.Normal &&
ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1 &&
						ChannelContentChanged != null) {
						ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DrawAscend;
						ChannelContentChanged(this, e1);
					}
					break;
				#endregion
				#region (05) D key [Alt]
				case Keys.D:
					if (ChannelProperty.Mode == ChannelMode.Normal &&
ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1 &&
						ChannelContentChanged != null) {
						ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DrawDescend;
						ChannelContentChanged(this, e1);
					}
					break;
				#endregion
				#region (06) F key [Alt]
				case Keys.F:
					if (ChannelProperty.Mode == ChannelMode.Normal &&
ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1 &&
						ChannelContentChanged != null) {
						ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DrawFlashing;
						ChannelContentChanged(this, e1);
					}
					break;
				#endregion
				#region (07) I key [Alt]
				case Keys.I:
					if (ChannelProperty.Mode == ChannelMode.Normal &&
ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1 &&
						ChannelContentChanged != null) {
						ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DrawInvert;
						ChannelContentChanged(this, e1);
					}
					break;
				#endregion
				#region (08) R key [Alt]
				case Keys.R:
					if (ChannelProperty.Mode == ChannelMode.Normal &&
ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1 &&
						ChannelContentChanged != null) {
						ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DrawReverse;
						ChannelContentChanged(this, e1);
					}
					break;
				#endregion
				#region (09) O key [Alt]
				case Keys.O:
					if (ChannelProperty.Mode == ChannelMode.Normal &&
ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1 &&
						ChannelContentChanged != null) {
						ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DrawOffset;
						ChannelContentChanged(this, e1);
					}
					break;
				#endregion
				#region (10) S key
				case Keys.S:
					if (ChannelProperty.Mode == ChannelMode.Normal &&
ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1 &&
						ChannelContentChanged != null) {
						ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DrawShift;
						ChannelContentChanged(this, e1);
					}
					break;
				#endregion
				#endregion
				#region (11) ↑键
				// Up in Edit mode raises the selected node's level to the next multiple of
				// VScale.TimeBase above its truncated level, capped at MaximunValue. Example:
				// level 47 with TimeBase 5 gives 45 + 5 = 50, and level 50 becomes 55. The model
				// changes at once; the event is raised on key up.
				case Keys.Up:
					switch (ChannelProperty.Mode) {
						case ChannelMode.Edit:
							if (selectedCircularNode != null) {
								INode node = (INode)selectedCircularNode.Tag;
								// Only the first press of a held key records the pre-move copy;
								// auto-repeat keeps that copy.
								if (moveNode == null) {
									moveNode = new GeneralNode(node.Time, node.Level, node.Type);
								}
								double level = (int)(node.Level / ChannelProperty.VScale.TimeBase) *
									ChannelProperty.VScale.TimeBase + ChannelProperty.VScale.TimeBase;
								if (level > ChannelProperty.VScale.MaximunValue) {
									level = ChannelProperty.VScale.MaximunValue;
								}
								node.Level = level;
								float y_Pos = (float)VScaleValueToPixel(level);
								// Keeps the marker no higher than one pixel above the top margin.
								if (y_Pos < ChannelProperty.VScale.StartOffset - 1) {
									y_Pos = (float)(ChannelProperty.VScale.StartOffset - 1);
								}
								selectedCircularNode.Location = new PointF(
									selectedCircularNode.Location.X, y_Pos);
								PaintActionPanel();
								ChannelProperty.CurrentLocation = new Coordinates(node.Time, node.Level);
							}
							break;
					}
					break;
				#endregion
				#region （12）↓键
				// Down mirrors Up: the level is truncated to the step and one step is subtracted,
				// floored at 0. Example: level 47 with TimeBase 5 gives 45 - 5 = 40.
				case Keys.Down:
					switch (ChannelProperty.Mode) {
						case ChannelMode.Edit:
							if (selectedCircularNode != null) {
								INode node = (INode)selectedCircularNode.Tag;
								if (moveNode == null) {
									moveNode = new GeneralNode(node.Time, node.Level, node.Type);
								}
								double level = (int)(node.Level / ChannelProperty.VScale.TimeBase) *
									ChannelProperty.VScale.TimeBase - ChannelProperty.VScale.TimeBase;
								if (level < 0) {
									level = 0;
								}
								node.Level = level;
								float y_Pos = (float)VScaleValueToPixel(level);
								if (y_Pos > this.Height - ChannelProperty.VScale.EndOffset) {
									y_Pos = (float)(this.Height - ChannelProperty.VScale.EndOffset);
								}
								selectedCircularNode.Location = new PointF(
									selectedCircularNode.Location.X, y_Pos);
								PaintActionPanel();
								ChannelProperty.CurrentLocation = new Coordinates(node.Time, node.Level);
							}
							break;
					}
					break;
				#endregion
				#region (13) ←键
				// In Normal mode, with a range the cursor jumps to its start; otherwise it steps
				// one TimeBase left, not below 0. Either way the host applies the change through
				// HotKeyEdit.
				case Keys.Left:
					// 返回左侧Node
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (ChannelProperty.SelectedRange.Start != -1 &&
								ChannelProperty.SelectedRange.End != -1) {
								if (HotKeyEdit != null) {
									ActionChannelEventArgs e1 = new ActionChannelEventArgs();
									e1.EditAction = EditType.SetCursorLineOffset;
									e1.CursorLineOffset = ChannelProperty.SelectedRange.Start;
									HotKeyEdit(this, e1);
								}
							} else {
								if (HotKeyEdit != null) {
									ActionChannelEventArgs e1 = new ActionChannelEventArgs();
									e1.EditAction = EditType.SetCursorLineOffset;
									if (ChannelProperty.CursorLineOffset -
										ChannelProperty.HScale.TimeBase < 0) {
										e1.CursorLineOffset = 0;
									} else {
										e1.CursorLineOffset = ChannelProperty.CursorLineOffset -
											ChannelProperty.HScale.TimeBase;
									}
									HotKeyEdit(this, e1);
								}
							}
							break;
						// In Edit mode, moves an inner node one TimeBase left from its truncated
						// time, but not past the previous node, or past previous + TimeBase when
						// either node is a spline node. Example: previous General node at 200,
						// current at 205, TimeBase 10: 200 - 10 = 190 is capped to 200, forming a
						// vertical step.
						case ChannelMode.Edit:
							if (selectedCircularNode != null) {
								INode currNode = (INode)(selectedCircularNode.Tag);
								int tempIndex = channelData.Nodes.IndexOf(currNode);
								// The first and last nodes keep their times; this return also
								// skips base.OnKeyDown.
								if (tempIndex == 0 ||
									tempIndex == channelData.Nodes.Count - 1) {
									return;
								}
								if (moveNode == null) {
									moveNode = new GeneralNode(currNode.Time,
										currNode.Level, currNode.Type);
								}
								double time = (int)(currNode.Time / ChannelProperty.HScale.TimeBase) *
									ChannelProperty.HScale.TimeBase - ChannelProperty.HScale.TimeBase;
								if (tempIndex - 1 >= 0) {
									if (channelData.Nodes[tempIndex - 1].Type == NodeType.CubicSpline ||
										currNode.Type == NodeType.CubicSpline) {
										if (time < channelData.Nodes[tempIndex - 1].Time +
											ChannelProperty.HScale.TimeBase) {
											time = channelData.Nodes[tempIndex - 1].Time +
												ChannelProperty.HScale.TimeBase;
											repeatOffset = ChannelProperty.HScale.TimeBase;
											repeatTimes = 0;
										}
									} else {
										if (time < channelData.Nodes[tempIndex - 1].Time) {
											time = channelData.Nodes[tempIndex - 1].Time;
											repeatOffset = ChannelProperty.HScale.TimeBase;
											repeatTimes = 0;
										}
									}
								} else {
									time = 0;
								}
								currNode.Time = time;
								float x_Pos = (float)HScaleValueToPixel(time);
								selectedCircularNode.Location = new PointF(
									x_Pos, selectedCircularNode.Location.Y);
								PaintActionPanel();
								// When the node leaves the left margin and the view can scroll,
								// the host is asked to move StartValue back by two TimeBases.
								if (x_Pos < ChannelProperty.HScale.StartOffset &&
									ChannelProperty.HScale.StartValue > 0) {
									if (HotKeyEdit != null) {
										ActionChannelEventArgs e1 = new ActionChannelEventArgs();
										e1.EditAction = EditType.StartValueChanged;
										e1.StartValue = ChannelProperty.HScale.StartValue -
											(2 * ChannelProperty.HScale.TimeBase);
										HotKeyEdit(this, e1);
									}
								}
								ChannelProperty.CurrentLocation = new Coordinates(currNode.Time, currNode.Level);
							}
							// A node that reaches time 0 resets the repeat state.
							if (selectedCircularNode != null &&
								((INode)selectedCircularNode.Tag).Time == 0) {
								repeatOffset = ChannelProperty.HScale.TimeBase;
								repeatTimes = 0;
							}
							break;
					}
					break;
				#endregion
				#region (14) →键
				// Right mirrors Left: in Normal mode the cursor moves to the range end, or one
				// step right capped at MaximunValue.
				case Keys.Right:
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (ChannelProperty.SelectedRange.Start != -1 &&
								ChannelProperty.SelectedRange.End != -1) {
								if (HotKeyEdit != null) {
									ActionChannelEventArgs e1 = new ActionChannelEventArgs();
									e1.EditAction = EditType.SetCursorLineOffset;
									e1.CursorLineOffset = ChannelProperty.SelectedRange.End;
									HotKeyEdit(this, e1);
								}
							} else {
								if (HotKeyEdit != null) {
									ActionChannelEventArgs e1 = new ActionChannelEventArgs();
									e1.EditAction = EditType.SetCursorLineOffset;
									if (ChannelProperty.CursorLineOffset +
										ChannelProperty.HScale.TimeBase >
										ChannelProperty.HScale.MaximunValue) {
										e1.CursorLineOffset = ChannelProperty.HScale.MaximunValue;
									} else {
										e1.CursorLineOffset = ChannelProperty.CursorLineOffset +
											ChannelProperty.HScale.TimeBase;
									}
									HotKeyEdit(this, e1);
								}
							}
							break;
						case ChannelMode.Edit:
							if (selectedCircularNode != null) {
								INode currNode = (INode)(selectedCircularNode.Tag);
								int tempIndex = channelData.Nodes.IndexOf(currNode);
								if (tempIndex == 0 ||
									tempIndex == channelData.Nodes.Count - 1) {
									return;
								}
								if (moveNode == null) {
									moveNode = new GeneralNode(currNode.Time,
										currNode.Level, currNode.Type);
								}
								// In Edit mode the node goes to the next step above its truncated
								// time, but not past the next node (or past next - TimeBase when a
								// spline node is involved).
								double time = (int)(currNode.Time / ChannelProperty.HScale.TimeBase) *
									ChannelProperty.HScale.TimeBase + ChannelProperty.HScale.TimeBase;
								if (tempIndex + 1 <= channelData.Nodes.Count - 1) {
									if (channelData.Nodes[tempIndex + 1].Type == NodeType.CubicSpline ||
										currNode.Type == NodeType.CubicSpline) {
										if (time > channelData.Nodes[tempIndex + 1].Time -
											ChannelProperty.HScale.TimeBase) {
											time = channelData.Nodes[tempIndex + 1].Time -
												ChannelProperty.HScale.TimeBase;
											repeatOffset = ChannelProperty.HScale.TimeBase;
											repeatTimes = 0;
										}
									} else {
										if (time > channelData.Nodes[tempIndex + 1].Time) {
											time = channelData.Nodes[tempIndex + 1].Time;
											repeatOffset = ChannelProperty.HScale.TimeBase;
											repeatTimes = 0;
										}
									}
								} else {
									time = ChannelProperty.HScale.MaximunValue;
								}
								currNode.Time = time;
								float x_Pos = (float)HScaleValueToPixel(time);
								selectedCircularNode.Location = new PointF(
									x_Pos, selectedCircularNode.Location.Y);
								PaintActionPanel();
								// StartValue at which the right margin shows MaximunValue;
								// scrolling right is requested only below it, two TimeBases at a
								// time.
								double maxStartValue = ChannelProperty.HScale.MaximunValue -
									(this.Width - ChannelProperty.HScale.StartOffset -
									ChannelProperty.HScale.EndOffset) /
									(ChannelProperty.HScale.PixelPerScale *
									ChannelProperty.HScale.CurrentRatio) *
									ChannelProperty.HScale.ValuePerScale;
								if (x_Pos > this.Width - ChannelProperty.HScale.EndOffset &&
									ChannelProperty.HScale.StartValue < maxStartValue) {
									if (HotKeyEdit != null) {
										ActionChannelEventArgs e1 = new ActionChannelEventArgs();
										e1.EditAction = EditType.StartValueChanged;
										e1.StartValue = ChannelProperty.HScale.StartValue +
											(2 * ChannelProperty.HScale.TimeBase);
										HotKeyEdit(this, e1);
									}
								}
								ChannelProperty.CurrentLocation = new Coordinates(currNode.Time, currNode.Level);
							}
							if (selectedCircularNode != null &&
								((INode)selectedCircularNode.Tag).Time ==
								ChannelProperty.HScale.MaximunValue) {
								repeatOffset = ChannelProperty.HScale.TimeBase;
								repeatTimes = 0;
							}
							break;
					}
					break;
				#endregion
				#region (15) Shift + ←键
				// Shift+Left in Normal mode: if the cursor is on the range start, that edge grows
				// one TimeBase left unless it would go below 0; if the cursor is on the end, the
				// end shrinks, and a range shrunk to zero width becomes a plain cursor. With no
				// range, a one-step range ending at the cursor is made. Example: cursor 100 with
				// TimeBase 10 gives range (90, 100) and cursor 90.
				case (Keys.Left | Keys.Shift):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (HotKeyEdit != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SetSelectedRange;
								if (ChannelProperty.SelectedRange.Start != -1 &&
									ChannelProperty.SelectedRange.End != -1) {
									if (ChannelProperty.CursorLineOffset ==
										ChannelProperty.SelectedRange.Start) {
										//---------------判断区域左值是否小于0-----------------------
										if (ChannelProperty.SelectedRange.Start -
											ChannelProperty.HScale.TimeBase < 0) {
											// break leaves the inner switch, so no event is
											// raised.
											break;
										}
										e1.SelectedRange = new Range(
											ChannelProperty.SelectedRange.Start -
											ChannelProperty.HScale.TimeBase,
											ChannelProperty.SelectedRange.End);
										e1.CursorLineOffset = e1.SelectedRange.Start;
									} else if (ChannelProperty.CursorLineOffset ==
										ChannelProperty.SelectedRange.End) {
										e1.SelectedRange = new Range(
											ChannelProperty.SelectedRange.Start,
											ChannelProperty.SelectedRange.End -
											ChannelProperty.HScale.TimeBase);
										e1.CursorLineOffset = e1.SelectedRange.End;
										if (e1.SelectedRange.Start == e1.SelectedRange.End) {
											e1.EditAction = EditType.SetCursorLineOffset;
											e1.CursorLineOffset = e1.SelectedRange.Start;
											e1.SelectedRange = new Range(-1, -1);
										}
									} else {
										// Cursor on neither edge: nothing happens, and
										// base.OnKeyDown is skipped.
										return;
									}
								} else {
									e1.SelectedRange = new Range(
										ChannelProperty.CursorLineOffset -
										ChannelProperty.HScale.TimeBase,
										ChannelProperty.CursorLineOffset);
									e1.CursorLineOffset = e1.SelectedRange.Start;
								}
								HotKeyEdit(this, e1);
							}
							break;
					}
					break;
				#endregion
				#region (16) Shift + →键
				// Shift+Right mirrors Shift+Left: the start edge shrinks, or the end grows but not
				// past MaximunValue. Example: no range, cursor 100, TimeBase 10 gives (100, 110)
				// and cursor 110.
				case (Keys.Right | Keys.Shift):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (HotKeyEdit != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SetSelectedRange;
								if (ChannelProperty.SelectedRange.Start != -1 &&
									ChannelProperty.SelectedRange.End != -1) {
									if (ChannelProperty.CursorLineOffset ==
										ChannelProperty.SelectedRange.Start) {
										e1.SelectedRange = new Range(
											ChannelProperty.SelectedRange.Start +
											ChannelProperty.HScale.TimeBase,
											ChannelProperty.SelectedRange.End);
										e1.CursorLineOffset = e1.SelectedRange.Start;
										if (e1.SelectedRange.Start == e1.SelectedRange.End) {
											e1.EditAction = EditType.SetCursorLineOffset;
											e1.CursorLineOffset = e1.SelectedRange.Start;
											e1.SelectedRange = new Range(-1, -1);
										}
									} else if (ChannelProperty.CursorLineOffset ==
										ChannelProperty.SelectedRange.End) {
										//---------------判断区域右值是否大于最大值-----------------------
										if (ChannelProperty.SelectedRange.End +
											ChannelProperty.HScale.TimeBase >
											ChannelProperty.HScale.MaximunValue) {
											break;
										}
										e1.SelectedRange = new Range(
											ChannelProperty.SelectedRange.Start,
											ChannelProperty.SelectedRange.End +
											ChannelProperty.HScale.TimeBase);
										e1.CursorLineOffset = e1.SelectedRange.End;
									} else {
										return;
									}
								} else {
									e1.SelectedRange = new Range(
										ChannelProperty.CursorLineOffset,
										ChannelProperty.CursorLineOffset
										+ ChannelProperty.HScale.TimeBase);
									e1.CursorLineOffset = e1.SelectedRange.End;
								}
								HotKeyEdit(this, e1);
							}
							break;
					}
					break;
				#endregion
				#region (17) Shift
				// Pressing Shift alone arrives as ShiftKey with the Shift flag set.
				case (Keys.ShiftKey | Keys.Shift):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							hotkeyEditCondition = HotkeyEditCondition.ShiftKeyPressed;
							break;
					}
					break;
				#endregion
				#region (18) Ctrl + A
				// Ctrl+A asks the host to select 0..MaximunValue with the cursor at the end.
				case (Keys.A | Keys.Control):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (HotKeyEdit != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SetSelectedRange;
								e1.SelectedRange = new Range(0,
									ChannelProperty.HScale.MaximunValue);
								e1.CursorLineOffset = ChannelProperty.HScale.MaximunValue;
								HotKeyEdit(this, e1);
							}
							break;
					}
					break;
				#endregion
				#region Shift + I
				// Shift with I, O, H, J, K or L only names a range adjustment in the event; the
				// new range is left to the HotKeyEdit handler.
				case (Keys.I | Keys.Shift):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (HotKeyEdit != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SelectedRangeInward;
								HotKeyEdit(this, e1);
							}
							break;
					}
					break;
				#endregion
				#region Shift + O
				case (Keys.O | Keys.Shift):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (HotKeyEdit != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SelectedRangeOutward;
								HotKeyEdit(this, e1);
							}
							break;
					}
					break;
				#endregion
				#region Shift + H
				case (Keys.H | Keys.Shift):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (HotKeyEdit != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SelectedRangeLeftSideToLeft;
								HotKeyEdit(this, e1);
							}
							break;
					}
					break;
				#endregion
				#region Shift + J
				case (Keys.J | Keys.Shift):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (HotKeyEdit != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SelectedRangeLeftSideToRight;
								HotKeyEdit(this, e1);
							}
							break;
					}
					break;
				#endregion
				#region Shift + K
				case (Keys.K | Keys.Shift):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (HotKeyEdit != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SelectedRangeRightSideToLeft;
								HotKeyEdit(this, e1);
							}
							break;
					}
					break;
				#endregion
				#region Shift + L
				case (Keys.L | Keys.Shift):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (HotKeyEdit != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.SelectedRangeRightSideToRight;
								HotKeyEdit(this, e1);
							}
							break;
					}
					break;
				#endregion
				#region 导入点
				// Insert in Edit mode adds a node under the mouse pointer, read from the screen
				// position because the key event carries no location. Only positions inside the
				// margins count, and only when a content listener is attached.
				case (Keys.Insert):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Edit:
							if (ChannelContentChanged != null) {
								Point p = this.PointToClient(Control.MousePosition);
								if (p.Y >= ChannelProperty.VScale.StartOffset &&
									p.Y <= this.Height - ChannelProperty.VScale.EndOffset &&
									p.X >= ChannelProperty.HScale.StartOffset &&
									p.X <= this.Width - ChannelProperty.HScale.EndOffset) {
									ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
									double time = PixelToHScaleValue(p.X);
									if (time < 0) {
										time = 0;
									} else if (time > ChannelProperty.HScale.MaximunValue) {
										time = ChannelProperty.HScale.MaximunValue;
									}
									// The level uses the pointer's y plus one pixel and is clamped
									// but not aligned to VScale.TimeBase; the time was snapped by
									// PixelToHScaleValue.
									double level = ChannelProperty.VScale.StartValue - (p.Y - ChannelProperty.VScale.StartOffset + 1)
										/ (ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio) * ChannelProperty.VScale.ValuePerScale;
									if (level < 0) {
										level = 0;
									} else if (level > ChannelProperty.VScale.MaximunValue) {
										level = ChannelProperty.VScale.MaximunValue;
									}
									INode insertedNode = new GeneralNode(time, level);
									if (ChannelProperty.NodeType == NodeType.CubicSpline) {
										insertedNode.Type = NodeType.CubicSpline;
									}
									// At MaximunValue the end node is replaced, and the change is
									// reported as a DragNode over the last two nodes. The Old and
									// New entries here are the model objects themselves, not
									// copies. Time 0 is handled the same way at the start.
									if (time == ChannelProperty.HScale.MaximunValue) {
										e1.EditAction = EditNodeEvent.DragNode;
										e1.NewChannel.Name = ChannelProperty.ChannelName;
										e1.NewChannel.Nodes.Add(channelData.Nodes[channelData.Nodes.Count - 2]);
										e1.NewChannel.Nodes.Add(insertedNode);
										e1.OldChannel.Name = ChannelProperty.ChannelName;
										e1.OldChannel.Nodes.Add(channelData.Nodes[channelData.Nodes.Count - 2]);
										e1.OldChannel.Nodes.Add(channelData.Nodes[channelData.Nodes.Count - 1]);
										e1.SelectedRange = new Range(channelData.Nodes[channelData.Nodes.Count - 2].Time,
											channelData.Nodes[channelData.Nodes.Count - 1].Time);
										ReplaceNode(channelData.Nodes[channelData.Nodes.Count - 1], insertedNode);
									} else if (time == 0) {
										e1.EditAction = EditNodeEvent.DragNode;
										e1.NewChannel.Name = ChannelProperty.ChannelName;
										e1.NewChannel.Nodes.Add(insertedNode);
										e1.NewChannel.Nodes.Add(channelData.Nodes[1]);
										e1.OldChannel.Name = ChannelProperty.ChannelName;
										e1.OldChannel.Nodes.Add(channelData.Nodes[0]);
										e1.OldChannel.Nodes.Add(channelData.Nodes[1]);
										e1.SelectedRange = new Range(channelData.Nodes[0].Time,
											channelData.Nodes[1].Time);
										ReplaceNode(channelData.Nodes[0], insertedNode);
									} else {
										// Otherwise the position search matches the mouse insert
										// in OnMouseUp, but the event describes only the inserted
										// node and its NodeIndex.
										int indexValue = -1;
										int relativedIndex = -1;
										foreach (INode node in channelData.Nodes) {
											if (node.Time == insertedNode.Time) {
												indexValue = channelData.Nodes.IndexOf(node);
												if (indexValue + 1 < channelData.Nodes.Count &&
													channelData.Nodes[indexValue + 1].Time == node.Time) {
													if (insertedNode.Type == NodeType.General) {
														e1.EditAction = EditNodeEvent.InsertNode;
														#region Version 1.60 Beta
														// General node at a vertical step: placed after the
														// pair when the click is right of it. The event's
														// OldChannel holds a copy of the step node on the
														// clicked side.
														if ((p.X - HScaleValueToPixel(insertedNode.Time)) >= 0) {
															#region Version 1.60 Beta
															relativedIndex = indexValue + 2;
															e1.NodeIndex = indexValue + 1;

															e1.OldChannel.Name = ChannelProperty.ChannelName;
															e1.OldChannel.Nodes.Add(new GeneralNode(channelData.Nodes[indexValue + 1].Time,
																channelData.Nodes[indexValue + 1].Level, channelData.Nodes[indexValue + 1].Type));

															e1.NewChannel.Name = ChannelProperty.ChannelName;
															e1.NewChannel.Nodes.Add(new GeneralNode(insertedNode.Time,
																insertedNode.Level, insertedNode.Type));
															#endregion
														} else {
															#region Version 1.60 Beta
															relativedIndex = indexValue;
															e1.NodeIndex = indexValue;

															e1.OldChannel.Name = ChannelProperty.ChannelName;
															e1.OldChannel.Nodes.Add(new GeneralNode(channelData.Nodes[indexValue].Time,
																channelData.Nodes[indexValue].Level, channelData.Nodes[indexValue].Type));

															e1.NewChannel.Name = ChannelProperty.ChannelName;
															e1.NewChannel.Nodes.Add(new GeneralNode(insertedNode.Time,
																insertedNode.Level, insertedNode.Type));
															#endregion
														}
														#endregion
													} else if (insertedNode.Type == NodeType.CubicSpline) {
														// Spline node at a step: shifted one TimeBase toward
														// the click if there is room; otherwise it is
														// dropped and no event is raised.
														e1.EditAction = EditNodeEvent.InsertNode;/*--------------------点击向右(赋值)--------------------*/
														/********************************************************/
														if ((p.X - HScaleValueToPixel(insertedNode.Time)) >= 0) {
															if (indexValue + 2 < channelData.Nodes.Count &&
																channelData.Nodes[indexValue + 2].Time > (node.Time + ChannelProperty.HScale.TimeBase)) {
																insertedNode.Time = node.Time + ChannelProperty.HScale.TimeBase;
																relativedIndex = indexValue + 2;
																e1.NodeIndex = indexValue + 2;
																e1.NewChannel.Name = ChannelProperty.ChannelName;
																e1.NewChannel.Nodes.Add(new GeneralNode(insertedNode.Time,
																	insertedNode.Level, insertedNode.Type));
															} else {
																return;
															}
														}
														/********************************************************/
														/*--------------------点击向左(赋值)--------------------*/
														/********************************************************/
														else {
															if (indexValue - 1 >= 0 && channelData.Nodes[indexValue - 1].Time < (node.Time - ChannelProperty.HScale.TimeBase)) {
																insertedNode.Time = node.Time - ChannelProperty.HScale.TimeBase;
																relativedIndex = indexValue;
																e1.NodeIndex = indexValue;
																e1.NewChannel.Name = ChannelProperty.ChannelName;
																e1.NewChannel.Nodes.Add(new GeneralNode(insertedNode.Time, insertedNode.Level, insertedNode.Type));
															} else {
																return;
															}
														}
													}
												} else {
													if (insertedNode.Type == NodeType.General) {
														e1.EditAction = EditNodeEvent.InsertNode;
														if ((p.X - HScaleValueToPixel(insertedNode.Time)) >= 0) {
															relativedIndex = indexValue + 1;
															e1.NodeIndex = indexValue + 1;
														} else {
															relativedIndex = indexValue;
															e1.NodeIndex = indexValue;
														}
														e1.NewChannel.Name = ChannelProperty.ChannelName;
														e1.NewChannel.Nodes.Add(new GeneralNode(insertedNode.Time, insertedNode.Level, insertedNode.Type));
													} else if (insertedNode.Type == NodeType.CubicSpline) {
														e1.EditAction = EditNodeEvent.InsertNode;
														if ((p.X - HScaleValueToPixel(insertedNode.Time)) >= 0) {
															if (indexValue + 1 < channelData.Nodes.Count &&
																channelData.Nodes[indexValue + 1].Time >
																(node.Time + ChannelProperty.HScale.TimeBase)) {
																insertedNode.Time = node.Time +
																	ChannelProperty.HScale.TimeBase;
																relativedIndex = indexValue + 1;
																e1.NodeIndex = indexValue + 1;
																e1.NewChannel.Name = ChannelProperty.ChannelName;
																e1.NewChannel.Nodes.Add(new GeneralNode(insertedNode.Time,
																	insertedNode.Level, insertedNode.Type));
															} else {
																return;
															}
														} else {
															if (indexValue - 1 >= 0 &&
																channelData.Nodes[indexValue - 1].Time <
																(node.Time - ChannelProperty.HScale.TimeBase)) {
																insertedNode.Time = node.Time -
																	ChannelProperty.HScale.TimeBase;
																relativedIndex = indexValue;
																e1.NodeIndex = indexValue;
																e1.NewChannel.Name = ChannelProperty.ChannelName;
																e1.NewChannel.Nodes.Add(new GeneralNode(insertedNode.Time,
																	insertedNode.Level, insertedNode.Type));
															} else {
																return;
															}
														}
													}
												}
												break;
											} else if (node.Time > insertedNode.Time) {
												indexValue = channelData.Nodes.IndexOf(node);
												e1.EditAction = EditNodeEvent.InsertNode;
												relativedIndex = indexValue;
												e1.NodeIndex = indexValue;
												e1.NewChannel.Name = ChannelProperty.ChannelName;
												e1.NewChannel.Nodes.Add(new GeneralNode(insertedNode.Time,
													insertedNode.Level, insertedNode.Type));
												break;
											}
										}
										// The model receives another copy, so the node in the
										// event stays a separate object.
										if (0 <= relativedIndex &&
											relativedIndex < channelData.Nodes.Count) {
											channelData.Nodes.Insert(relativedIndex,
												new GeneralNode(insertedNode.Time,
												insertedNode.Level, insertedNode.Type));
										} else if (relativedIndex >= channelData.Nodes.Count) {
											channelData.Nodes.Add(new GeneralNode(insertedNode.Time,
												insertedNode.Level, insertedNode.Type));
										}
										// Duplicates and redundant points are removed before the
										// draw list is rebuilt.
										RemoveContinueNode();
										RefreshCircularNodeList();
									}
									PaintActionPanel();
									if (PreviewGraphicChanged != null) {
										PreviewGraphicChanged(this, null);
									}
									if (ChannelContentChanged != null) {
										ChannelContentChanged(this, e1);
									}
								}
							}
							break;
					}
					break;
				#endregion
				#region 删除键
				// Delete: in Normal mode the host handles it through HotKeyEdit; in Edit mode the
				// selected inner node is removed from the model. OldChannel holds the removed node
				// object itself, and unlike the right-click path, GuiHandler.OptimizeNodes is not
				// called here.
				case (Keys.Delete):
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (HotKeyEdit != null) {
								ActionChannelEventArgs e1 = new ActionChannelEventArgs();
								e1.EditAction = EditType.DeleteKey;
								HotKeyEdit(this, e1);
							}
							break;
						case ChannelMode.Edit:
							if (selectedCircularNode != null) {
								int tempSelectedIndex = SelectedNodeIndex;
								if (0 < tempSelectedIndex &&
									tempSelectedIndex < channelData.Nodes.Count - 1) {
									ActionChannelContentChangedEventArgs e1 = new
										ActionChannelContentChangedEventArgs();
									e1.EditAction = EditNodeEvent.RemoveNode;
									e1.OldChannel.Name = ChannelProperty.ChannelName;
									e1.OldChannel.Nodes.Add(channelData.Nodes[tempSelectedIndex]);
									e1.NewChannel.Name = ChannelProperty.ChannelName;
									e1.NodeIndex = tempSelectedIndex;
									selectedCircularNode.IsSelected = false;
									selectedCircularNode = null;
									this.SelectedNodeIndex = -1;
									DeleteNode(channelData.Nodes[tempSelectedIndex]);
									PaintActionPanel();
									if (PreviewGraphicChanged != null) {
										PreviewGraphicChanged(this, null);
									}
									if (ChannelContentChanged != null) {
										ChannelContentChanged(this, e1);
									}
								}
							}
							break;
					}
					break;
				#endregion
				#region 修正
				// Bare Q asks the host for the DrawQColor action over the selected range.
				case Keys.Q:
					switch (ChannelProperty.Mode) {
						case ChannelMode.Normal:
							if (ChannelProperty.SelectedRange.Start != -1 &&
								ChannelProperty.SelectedRange.End != -1 &&
								ChannelContentChanged != null) {
								ActionChannelContentChangedEventArgs e1 = new ActionChannelContentChangedEventArgs();
								e1.EditAction = EditNodeEvent.DrawQColor;
								ChannelContentChanged(this, e1);
							}
							break;
					}
					break;
				#endregion
				#endregion
			}
			// Reached by every case except the early returns.
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Releasing an arrow key in Edit mode turns the keyboard move into one DragNode event,
		/// unless another arrow key is still held, so combined moves report once on the final
		/// release. The event holds the pre-move copy from moveNode and the current node, each with
		/// its neighbours, plus the range they span. Every release that gets past the early returns
		/// ends by clearing the Shift state and the repeat state.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e) {
			if (ChannelProperty.Mode == ChannelMode.Edit) {
				if (e.KeyData == Keys.Up || e.KeyData == Keys.Down ||
					e.KeyData == Keys.Left || e.KeyData == Keys.Right) {
					if (GetDirectionKeyDown(e.KeyData)) {
						return;
					}
					if (selectedCircularNode != null && ChannelContentChanged != null) {
						INode unMoveNode = (INode)selectedCircularNode.Tag;
						idx = channelData.Nodes.IndexOf(unMoveNode);
						// Left or Right on the first or last node moved nothing, so no event is
						// raised; these returns also skip the reset and base.OnKeyUp.
						if ((e.KeyData == Keys.Left && idx == 0) ||
							(e.KeyData == Keys.Right && idx == 0)) {
							return;
						} else if ((e.KeyData == Keys.Right && idx == channelData.Nodes.Count - 1) ||
							(e.KeyData == Keys.Left && idx == channelData.Nodes.Count - 1)) {
							return;
						}
						// moveNode is cleared so that the next press records a fresh starting
						// copy.
						INode tempNode = null;
						if (moveNode != null) {
							tempNode = new GeneralNode(moveNode.Time, moveNode.Level, moveNode.Type);
							moveNode = null;
						}
						INode currNode = new GeneralNode(unMoveNode.Time,
							unMoveNode.Level, unMoveNode.Type);
						ActionChannelContentChangedEventArgs e1 = new
							ActionChannelContentChangedEventArgs();
						e1.EditAction = EditNodeEvent.DragNode;
						e1.OldChannel.Name = ChannelProperty.ChannelName;
						e1.NewChannel.Name = ChannelProperty.ChannelName;
						e1.SelectedNodeIndex = idx;
						// Inner node: the old and new windows are previous node, moved node, next
						// node.
						if ((idx - 1) >= 0 && (idx + 1) < channelData.Nodes.Count) {
							e1.OldChannel.Nodes.Add(new GeneralNode(
								channelData.Nodes[(idx - 1)].Time,
								channelData.Nodes[(idx - 1)].Level,
								channelData.Nodes[(idx - 1)].Type));
							e1.OldChannel.Nodes.Add(new GeneralNode(
								tempNode.Time, tempNode.Level, tempNode.Type));
							e1.OldChannel.Nodes.Add(new GeneralNode(
								channelData.Nodes[(idx + 1)].Time,
								channelData.Nodes[(idx + 1)].Level,
								channelData.Nodes[(idx + 1)].Type));
							e1.NewChannel.Nodes.Add(new GeneralNode(
								channelData.Nodes[(idx - 1)].Time,
								channelData.Nodes[(idx - 1)].Level,
								channelData.Nodes[(idx - 1)].Type));
							e1.NewChannel.Nodes.Add(currNode);
							e1.NewChannel.Nodes.Add(new GeneralNode(
								channelData.Nodes[(idx + 1)].Time,
								channelData.Nodes[(idx + 1)].Level,
								channelData.Nodes[(idx + 1)].Type));
							e1.SelectedRange = new Range(channelData.Nodes[(idx - 1)].Time,
								channelData.Nodes[(idx + 1)].Time);
							// If the move placed the node at the same time as an end node,
							// NodeIndex names that end node.
							if (idx == 1 &&
								channelData.Nodes[0].Time == currNode.Time) {
								e1.NodeIndex = 0;
							} else if (idx == channelData.Nodes.Count - 2 &&
								channelData.Nodes[channelData.Nodes.Count - 1].Time ==
								currNode.Time) {
								e1.NodeIndex = channelData.Nodes.Count - 1;
							}
						} else if (idx == 0) {
							// Reached for Up or Down on the first node; the windows extend two
							// nodes to the right when they exist.
							if (idx + 1 < channelData.Nodes.Count && idx + 2 < channelData.Nodes.Count) {
								e1.OldChannel.Nodes.Add(new GeneralNode(
									tempNode.Time, tempNode.Level, tempNode.Type));
								e1.OldChannel.Nodes.Add(new GeneralNode(
									channelData.Nodes[(idx + 1)].Time,
									channelData.Nodes[(idx + 1)].Level,
									channelData.Nodes[(idx + 1)].Type));
								e1.OldChannel.Nodes.Add(new GeneralNode(
								channelData.Nodes[(idx + 2)].Time,
									channelData.Nodes[(idx + 2)].Level,
									channelData.Nodes[(idx + 2)].Type));
								e1.NewChannel.Nodes.Add(currNode);
								e1.NewChannel.Nodes.Add(new GeneralNode(
									channelData.Nodes[(idx + 1)].Time,
									channelData.Nodes[(idx + 1)].Level,
									channelData.Nodes[(idx + 1)].Type));
								e1.NewChannel.Nodes.Add(new GeneralNode(
									channelData.Nodes[(idx + 2)].Time,
									channelData.Nodes[(idx + 2)].Level,
									channelData.Nodes[(idx + 2)].Type));
								e1.SelectedRange = new Range(channelData.Nodes[(idx)].Time,
									channelData.Nodes[(idx + 2)].Time);
							} else {
								e1.OldChannel.Nodes.Add(new GeneralNode(
									tempNode.Time, tempNode.Level, tempNode.Type));
								e1.OldChannel.Nodes.Add(new GeneralNode(
									channelData.Nodes[(idx + 1)].Time,
									channelData.Nodes[(idx + 1)].Level,
									channelData.Nodes[(idx + 1)].Type));
								e1.NewChannel.Nodes.Add(currNode);
								e1.NewChannel.Nodes.Add(new GeneralNode(
									channelData.Nodes[(idx + 1)].Time,
									channelData.Nodes[(idx + 1)].Level,
									channelData.Nodes[(idx + 1)].Type));
								e1.SelectedRange = new Range(channelData.Nodes[(idx)].Time,
									channelData.Nodes[(idx + 1)].Time);
							}
						} else if (idx == channelData.Nodes.Count - 1) {
							// The same applies to the last node, with the windows extending to the
							// left.
							if (idx - 1 >= 0 && idx - 2 >= 0) {
								e1.OldChannel.Nodes.Add(new GeneralNode(
								channelData.Nodes[(idx - 2)].Time,
									channelData.Nodes[(idx - 2)].Level,
									channelData.Nodes[(idx - 2)].Type));
								e1.OldChannel.Nodes.Add(new GeneralNode(
									channelData.Nodes[(idx - 1)].Time,
									channelData.Nodes[(idx - 1)].Level,
									channelData.Nodes[(idx - 1)].Type));
								e1.OldChannel.Nodes.Add(new GeneralNode(tempNode.Time,
									tempNode.Level, tempNode.Type));
								e1.NewChannel.Nodes.Add(new GeneralNode(
								channelData.Nodes[(idx - 2)].Time,
									channelData.Nodes[(idx - 2)].Level,
									channelData.Nodes[(idx - 2)].Type));
								e1.NewChannel.Nodes.Add(new GeneralNode(
									channelData.Nodes[(idx - 1)].Time,
									channelData.Nodes[(idx - 1)].Level,
									channelData.Nodes[(idx - 1)].Type));
								e1.NewChannel.Nodes.Add(currNode);
								e1.SelectedRange = new Range(channelData.Nodes[(idx - 2)].Time,
									channelData.Nodes[(idx)].Time);
							} else {
								e1.OldChannel.Nodes.Add(new GeneralNode(
									channelData.Nodes[(idx - 1)].Time,
									channelData.Nodes[(idx - 1)].Level,
									channelData.Nodes[(idx - 1)].Type));
								e1.OldChannel.Nodes.Add(new GeneralNode(tempNode.Time,
									tempNode.Level, tempNode.Type));
								e1.NewChannel.Nodes.Add(new GeneralNode(
									channelData.Nodes[(idx - 1)].Time,
									channelData.Nodes[(idx - 1)].Level,
									channelData.Nodes[(idx - 1)].Type));
								e1.NewChannel.Nodes.Add(currNode);
								e1.SelectedRange = new Range(channelData.Nodes[(idx - 1)].Time,
									channelData.Nodes[(idx)].Time);
							}
						}
						RemoveContinueNode();
						RefreshCircularNodeList();
						PaintActionPanel();
						ChannelContentChanged(this, e1);
						if (PreviewGraphicChanged != null) {
							PreviewGraphicChanged(this, null);
						}
					}
				}
			} else if (ChannelProperty.Mode == ChannelMode.Normal && HotKeyEdit != null) {
				// In Normal mode, any key release sends EditType.None to the host.
				ActionChannelEventArgs e1 = new ActionChannelEventArgs();
				e1.EditAction = EditType.None;
				HotKeyEdit(this, e1);
			}
			// Shift state and repeat state reset on every release that reaches this point.
			hotkeyEditCondition = HotkeyEditCondition.None;
			repeatOffset = ChannelProperty.HScale.TimeBase;
			repeatTimes = 0;
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Arrow keys, alone or with Shift, are claimed as input keys; otherwise WinForms treats
		/// them as focus navigation and OnKeyDown would not see them.
		/// </summary>
		protected override bool IsInputKey(Keys keyData) { // 设定指定Key事件
			switch (keyData) {
				case Keys.Left:
				case Keys.Right:
				case Keys.Left | Keys.Shift:
				case Keys.Right | Keys.Shift:
				case Keys.Up:
				case Keys.Down:
					return true;
			}
			return base.IsInputKey(keyData);
		}
		#endregion

		#region 自定义方法
		/// <summary>
		/// Resets the per-signal defaults (levels, loop count and a power flag), stored as boxed
		/// values keyed by DialogProperties.
		/// </summary>
		private void InitialSignalDialogVlaues() {
			signalDialogValues.Clear();
			signalDialogValues[Signals.LevelHigh] = new Dictionary<DialogProperties, object>();
			signalDialogValues[Signals.LevelHigh].Add(DialogProperties.InitialLevel, 0);
			signalDialogValues[Signals.LevelHigh].Add(DialogProperties.FinalLevel, 100);
			signalDialogValues[Signals.LevelLow] = new Dictionary<DialogProperties, object>();
			signalDialogValues[Signals.LevelLow].Add(DialogProperties.InitialLevel, 100);
			signalDialogValues[Signals.LevelLow].Add(DialogProperties.FinalLevel, 0);
			signalDialogValues[Signals.LevelControl] = new Dictionary<DialogProperties, object>();
			signalDialogValues[Signals.LevelControl].Add(DialogProperties.Level, 0);
			signalDialogValues[Signals.Flashing] = new Dictionary<DialogProperties, object>();
			signalDialogValues[Signals.Flashing].Add(DialogProperties.LoopTimes, 3);
			signalDialogValues[Signals.Flashing].Add(DialogProperties.FlashingLevel, 50);
			signalDialogValues[Signals.Flashing].Add(DialogProperties.PowerControl, false);
		}

		/// <summary>
		/// Returns null for a signal that has no defaults.
		/// </summary>
		private Dictionary<DialogProperties, object> GetSignalDialogValues(Signals signal) {
			if (signalDialogValues.ContainsKey(signal)) {
				return signalDialogValues[signal];
			}
			return null;
		}

		/// <summary>
		/// True when any arrow key other than the one just released is still physically down.
		/// </summary>
		private bool GetDirectionKeyDown(Keys key) {
			bool isKeyDown = false;
			if (key == Keys.Up) {
				if ((GetAsyncKeyState(Keys.Left) & 0x8000) != 0) {
					isKeyDown = true;
				} else if ((GetAsyncKeyState(Keys.Right) & 0x8000) != 0) {
					isKeyDown = true;
				} else if ((GetAsyncKeyState(Keys.Down) & 0x8000) != 0) {
					isKeyDown = true;
				}
			} else if (key == Keys.Down) {
				if ((GetAsyncKeyState(Keys.Left) & 0x8000) != 0) {
					isKeyDown = true;
				} else if ((GetAsyncKeyState(Keys.Up) & 0x8000) != 0) {
					isKeyDown = true;
				} else if ((GetAsyncKeyState(Keys.Right) & 0x8000) != 0) {
					isKeyDown = true;
				}
			} else if (key == Keys.Left) {
				if ((GetAsyncKeyState(Keys.Up) & 0x8000) != 0) {
					isKeyDown = true;
				} else if ((GetAsyncKeyState(Keys.Right) & 0x8000) != 0) {
					isKeyDown = true;
				} else if ((GetAsyncKeyState(Keys.Down) & 0x8000) != 0) {
					isKeyDown = true;
				}
			} else if (key == Keys.Right) {
				if ((GetAsyncKeyState(Keys.Left) & 0x8000) != 0) {
					isKeyDown = true;
				} else if ((GetAsyncKeyState(Keys.Up) & 0x8000) != 0) {
					isKeyDown = true;
				} else if ((GetAsyncKeyState(Keys.Down) & 0x8000) != 0) {
					isKeyDown = true;
				}
			}
			return isKeyDown;
		}

		/// <summary>
		/// Returns the node's index, minus one when the node before it is redundant. That is the
		/// case when its two neighbours are General nodes sharing a time with different levels, or
		/// when all three are General and the middle one lies on the line between the outer two,
		/// compared after truncating to whole levels. Example: (0, 0), (50, 50), (100, 100) give 50
		/// == 50, so the index drops by one.
		/// </summary>
		private int GetNodeIndex(List<INode> TotalNodes, INode currNode) {
			int nodeIndex = TotalNodes.IndexOf(currNode);
			int baseIndex = nodeIndex;
			if (baseIndex - 1 >= 0) {
				baseIndex--;
				if (baseIndex - 1 >= 0 && baseIndex + 1 < TotalNodes.Count) {
					if (TotalNodes[baseIndex - 1].Time == TotalNodes[baseIndex + 1].Time &&
						TotalNodes[baseIndex - 1].Type == NodeType.General &&
						TotalNodes[baseIndex + 1].Type == NodeType.General) {
						if (TotalNodes[baseIndex - 1].Level != TotalNodes[baseIndex + 1].Level) {
							nodeIndex--;
						}
					} else if (TotalNodes[baseIndex].Time != TotalNodes[baseIndex - 1].Time &&
						TotalNodes[baseIndex + 1].Time != TotalNodes[baseIndex].Time &&
						TotalNodes[baseIndex - 1].Type == NodeType.General &&
						TotalNodes[baseIndex].Type == NodeType.General &&
						TotalNodes[baseIndex + 1].Type == NodeType.General) {
						INode leftNode = TotalNodes[baseIndex - 1];
						INode rightNode = TotalNodes[baseIndex + 1];
						INode baseNode = TotalNodes[baseIndex];
						double linearLevel = (int)(((rightNode.Level - leftNode.Level) /
							(rightNode.Time - leftNode.Time)) *
							(baseNode.Time - leftNode.Time) + leftNode.Level);
						double baseLevel = (int)TotalNodes[baseIndex].Level;
						if (linearLevel == baseLevel) {
							nodeIndex--;
						}
					}
				}
			}
			return nodeIndex;
		}

		/// <summary>
		/// Orders by x ascending, then by y descending, so at the same x the node lower on screen
		/// comes first; null sorts before any node.
		/// </summary>
		private static int CompareCircularNode(CircularNode node1, CircularNode node2) {
			if (node1 == null) {
				if (node2 == null) {
					return 0;
				} else {
					return -1;
				}
			} else {
				if (node2 == null) {
					return 1;
				} else {
					if (node1.Location.X > node2.Location.X) {
						return 1;
					} else if (node1.Location.X < node2.Location.X) {
						return -1;
					} else {
						if (node1.Location.Y > node2.Location.Y) {
							return -1;
						} else if (node1.Location.Y < node2.Location.Y) {
							return 1;
						} else {
							return 0;
						}
					}
				}
			}
		}

		/// <summary>
		/// True when one TimeBase spans more than one pixel.
		/// </summary>
		private bool IsFullDisplay() {
			bool isFullDisplay = false;
			if (HScaleValueToPixel(ChannelProperty.HScale.StartValue + ChannelProperty.HScale.TimeBase) - HScaleValueToPixel(ChannelProperty.HScale.StartValue) > 1) {
				isFullDisplay = true;
			}
			return isFullDisplay;
		}

		/// <summary>
		/// Rebuilds the draw nodes from the model. When nodes are resolvable (one TimeBase over a
		/// pixel, or at most two nodes per pixel), it adds every node in the visible span plus the
		/// nodes just outside it, so lines can be clipped at the margins and spline runs crossing
		/// an edge stay whole. Otherwise it resamples the channel by TimeBase through GuiHandler
		/// and keeps what GetPairNodes returns for the pixel width, as untagged circles.
		/// </summary>
		private void RefreshCircularNodeList() {
			circularNodeList.Clear();
			if (ChannelProperty == null || channelData.Nodes.Count == 0) {
				return;
			}
			if (IsFullDisplay() || channelData.Nodes.Count <= this.Width * 2) {
				double start = ChannelProperty.HScale.StartValue;
				// The right end of the span reaches one TimeBase past the right margin, capped at
				// MaximunValue.
				double end = PixelToHScaleValue(this.Width - ChannelProperty.HScale.EndOffset) +
					ChannelProperty.HScale.TimeBase;
				if (end > ChannelProperty.HScale.MaximunValue) {
					end = ChannelProperty.HScale.MaximunValue;
				}
				// The previous selection is found again by its model object, so it survives the
				// rebuild as long as that object stays in the list.
				if (selectedCircularNode != null) {
					INode channelNode = (INode)selectedCircularNode.Tag;
					this.SelectedNodeIndex = channelData.Nodes.IndexOf(channelNode);
				}
				for(int index = 0; index < channelData.Nodes.Count; index++) {
					IDrawNode node = null;
					if (channelData.Nodes[index].Type == NodeType.General) {
						node = new CircularNode();
					} else if (channelData.Nodes[index].Type == NodeType.CubicSpline) {
						node = new RhombusNode();
					}
					node.Tag = channelData.Nodes[index];
					if (this.SelectedNodeIndex != -1 && this.SelectedNodeIndex >= 0 && this.SelectedNodeIndex < channelData.Nodes.Count && index == this.SelectedNodeIndex) {
						node.IsSelected = true;
						selectedCircularNode = node;
					}
					// Nodes inside the span get their pixel positions and join the list.
					if (channelData.Nodes[index].Time >= start && channelData.Nodes[index].Time <= end) {
						node.Location = new PointF((float)HScaleValueToPixel(channelData.Nodes[index].Time),
							(float)VScaleValueToPixel(channelData.Nodes[index].Level));
						circularNodeList.Add(node);
					} else if (index + 1 < channelData.Nodes.Count && channelData.Nodes[index].Time < start && channelData.Nodes[index + 1].Time > start) {
						if (channelData.Nodes[index].Type == NodeType.CubicSpline) {
							int tmpIndex = 0;
							for (tmpIndex = index - 1; tmpIndex >= 0; tmpIndex--) {
								if (channelData.Nodes[tmpIndex].Type == NodeType.CubicSpline) {
									IDrawNode flatnode = new RhombusNode();
									flatnode.Location = new PointF((float)HScaleValueToPixel(channelData.Nodes[tmpIndex].Time),
										(float)VScaleValueToPixel(channelData.Nodes[tmpIndex].Level));
									flatnode.Tag = channelData.Nodes[tmpIndex];
									circularNodeList.Add(flatnode);
								} else {
									break;
								}
							}
							if (0 <= tmpIndex && tmpIndex <= channelData.Nodes.Count - 1) {
								IDrawNode node2 = new CircularNode();
								node2.Location = new PointF((float)HScaleValueToPixel(channelData.Nodes[tmpIndex].Time),
									(float)VScaleValueToPixel(channelData.Nodes[tmpIndex].Level));
								node2.Tag = channelData.Nodes[tmpIndex];
								circularNodeList.Add(node2);
							}
						}
						circularNodeList.Reverse();
						node.Location = new PointF((float)HScaleValueToPixel(channelData.Nodes[index].Time),
							(float)VScaleValueToPixel(channelData.Nodes[index].Level));
						circularNodeList.Add(node);
					} else if (index - 1 >= 0 && channelData.Nodes[index - 1].Time < end && channelData.Nodes[index].Time > end) {
						node.Location = new PointF((float)HScaleValueToPixel(channelData.Nodes[index].Time),
							(float)VScaleValueToPixel(channelData.Nodes[index].Level));
						circularNodeList.Add(node);
						if (channelData.Nodes[index].Type == NodeType.CubicSpline) {
							int tmpIndex = 0;
							for (tmpIndex = index + 1; tmpIndex < channelData.Nodes.Count; tmpIndex++) {
								if (channelData.Nodes[tmpIndex].Type == NodeType.CubicSpline) {
									IDrawNode node2 = new RhombusNode();
									node2.Location = new PointF((float)HScaleValueToPixel(channelData.Nodes[tmpIndex].Time),
										(float)VScaleValueToPixel(channelData.Nodes[tmpIndex].Level));
									node2.Tag = channelData.Nodes[tmpIndex];
									circularNodeList.Add(node2);
								} else {
									break;
								}
							}
							if (0 <= tmpIndex && tmpIndex <= channelData.Nodes.Count - 1) {
								IDrawNode node2 = new CircularNode();
								node2.Location = new PointF((float)HScaleValueToPixel(channelData.Nodes[tmpIndex].Time),
									(float)VScaleValueToPixel(channelData.Nodes[tmpIndex].Level));
								node2.Tag = channelData.Nodes[tmpIndex];
								circularNodeList.Add(node2);
							}
							return;
						}
					} else if (channelData.Nodes[index].Time < start && index + 1 < channelData.Nodes.Count && channelData.Nodes[index + 1].Time > end) {
						node.Location = new PointF((float)HScaleValueToPixel(channelData.Nodes[index].Time),
							(float)VScaleValueToPixel(channelData.Nodes[index].Level));
						circularNodeList.Add(node);
						IDrawNode node2 = new RhombusNode();
						node2.Location = new PointF((float)HScaleValueToPixel(channelData.Nodes[index + 1].Time),
							(float)VScaleValueToPixel(channelData.Nodes[index + 1].Level));
						node2.Tag = channelData.Nodes[index + 1];
						circularNodeList.Add(node2);
					}
				}
			} else {
				// Overview for dense data: the visible span is passed to GetPairNodes together
				// with the usable pixel width.
				double start = ChannelProperty.HScale.StartValue;
				double end = ChannelProperty.HScale.StartValue +
					(this.Width - ChannelProperty.HScale.StartOffset -
					ChannelProperty.HScale.EndOffset) /
					(ChannelProperty.HScale.PixelPerScale *
					ChannelProperty.HScale.CurrentRatio) *
					ChannelProperty.HScale.ValuePerScale;
				List<INode> tempNodes = GuiHandler.GenerateNodesByTimeBase(channelData.Nodes,
					ChannelProperty.HScale.TimeBase);
				foreach (INode node in GuiHandler.GetPairNodes(start, end, tempNodes,
					this.Width - ChannelProperty.HScale.StartOffset -
					ChannelProperty.HScale.EndOffset)) {
					CircularNode circularNode = new CircularNode();
					tempPointF.X = (float)HScaleValueToPixel(node.Time);
					tempPointF.Y = (float)VScaleValueToPixel(node.Level);
					circularNode.Location = tempPointF;
					circularNodeList.Add(circularNode);
				}
			}
		}

		/// <summary>
		/// Attaches a context menu whose opening is cancelled while a node is selected in Edit
		/// mode, which leaves the right button free for node deletion.
		/// </summary>
		public void SetContextMenuStrip(ContextMenuStrip PopMenu) {
			this.ContextMenuStrip = PopMenu;
			this.ContextMenuStrip.Opening += new
				System.ComponentModel.CancelEventHandler(ContextMenuStrip_Opening);
		}

		void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
			if (ChannelProperty.Mode == ChannelMode.Edit &&
				selectedCircularNode != null) {
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Takes the channel, builds a quick untagged circle per node with its vertical position
		/// taken from the distance to VScale.StartValue, scans for Bezier runs, and paints if the
		/// channel is enabled. Always returns true. Example: StartOffset 10, StartValue 100, level
		/// 40, ValuePerScale 10 and 20 pixels per scale give 10 + 6 × 20 - 1 = 129.
		/// </summary>
		public bool LoadData(IChannel ChannelData) {
			channelData = ChannelData;
			circularNodeList.Clear();
			foreach (INode node in channelData.Nodes) {
				CircularNode tempNode = new CircularNode();
				tempPointF.X = (float)HScaleValueToPixel(node.Time);
				tempPointF.Y = (float)(ChannelProperty.VScale.StartOffset + Math.Abs(
					node.Level - ChannelProperty.VScale.StartValue) /
					ChannelProperty.VScale.ValuePerScale *
					(ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio) - 1);
				tempNode.Location = tempPointF;
				circularNodeList.Add(tempNode);
			}
			AnalyzeDataNodeList();
			if (ChannelData.Enable) {
				PaintActionPanel();
			}
			return true;
		}

		/// <summary>
		/// Does nothing before LoadData has run, and skips painting for a disabled channel.
		/// </summary>
		public void RedrawData() {
			if (channelData == null) {
				return;
			}
			this.RefreshCircularNodeList();
			if (channelData.Enable) {
				this.PaintActionPanel();
			}
		}

		/// <summary>
		/// Finds runs of BezierNode bounded by GeneralNodes: start is set at a Bezier node that
		/// follows a General one, end at a Bezier node followed by a General one, and each end
		/// records (start, end). Example: G B B B G gives (1, 3), while G B G records nothing,
		/// because a single Bezier node matches neither test.
		/// </summary>
		private void AnalyzeDataNodeList() {
			int start = 0;
			int end = 0;
			templist.Clear();
			for (i = 0; i < channelData.Nodes.Count; i++) {
				if (i > 0 && i < channelData.Nodes.Count - 1) {
					if (channelData.Nodes[i - 1] is GeneralNode && channelData.Nodes[i + 1] is BezierNode && channelData.Nodes[i] is BezierNode) {
						start = i;
					} else if (channelData.Nodes[i - 1] is BezierNode && channelData.Nodes[i + 1] is GeneralNode && channelData.Nodes[i] is BezierNode) {
						end = i;
						templist.Add(new Point(start, end));
					}
				}
			}
		}

		/// <summary>
		/// Level to y: StartOffset + (StartValue - level) / ValuePerScale × pixels per scale, so
		/// higher levels sit higher on screen. Example: StartOffset 10, StartValue 100,
		/// ValuePerScale 10, 20 pixels per scale and level 40 give 130. Results below the bottom
		/// margin are held one pixel above it.
		/// </summary>
		private double VScaleValueToPixel(double Value) {
			tempFloat2 = ChannelProperty.VScale.StartOffset + (ChannelProperty.VScale.StartValue -
				Value) / ChannelProperty.VScale.ValuePerScale *
				(ChannelProperty.VScale.PixelPerScale * ChannelProperty.VScale.CurrentRatio);
			if (tempFloat2 > this.Height - ChannelProperty.VScale.EndOffset - 1) {
				tempFloat2 = this.Height - ChannelProperty.VScale.EndOffset - 1;
			}
			if (tempFloat2 < ChannelProperty.VScale.StartOffset + 1) {
				tempFloat2 = ChannelProperty.VScale.StartOffset - 1;
			}
			return tempFloat2;
		}

		/// <summary>
		/// Inverse of the vertical mapping, with no clamping or snapping; y 130 with the same scale
		/// gives 40.
		/// </summary>
		private double PixelToVScaleValue(double Offset) {
			tempFloat2 = ChannelProperty.VScale.StartValue - (Offset -
				ChannelProperty.VScale.StartOffset) /
				(ChannelProperty.VScale.PixelPerScale *
				ChannelProperty.VScale.CurrentRatio) *
				ChannelProperty.VScale.ValuePerScale;
			return tempFloat2;
		}

		/// <summary>
		/// False when the model nodes at this draw node's list position and the next position are
		/// both BezierNode.
		/// </summary>
		private bool IsConnect(CircularNode pt) {
			int index = circularNodeList.IndexOf(pt); // 传入的顶点为贝塞尔曲线控制点
			if (index + 1 < circularNodeList.Count && channelData.Nodes[index] is BezierNode && channelData.Nodes[index + 1] is BezierNode) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Inclusive test on both ends against assignSelectedRange, used as the RemoveAll
		/// predicate.
		/// </summary>
		private static bool SelectedRangeContains(INode Node) {
			if (Node.Time >= assignSelectedRange.Start && Node.Time <= assignSelectedRange.End) {
				return true;
			}
			return false;
		}

		public void SetFocus() {
			this.Focus();
		}

		/// <summary>
		/// Pixel to time, then rounded to the nearest TimeBase multiple with ties going down;
		/// negative times become 0, and there is no upper clamp. Example: StartValue 1000,
		/// StartOffset 20, PixelPerScale 50, ratio 1, ValuePerScale 100 and pixel 133 give 1226,
		/// which rounds to 1230 with TimeBase 10.
		/// </summary>
		public double PixelToHScaleValue(double Offset) {
			tempFloat1 = ChannelProperty.HScale.StartValue + (Offset -
				ChannelProperty.HScale.StartOffset) /
				(ChannelProperty.HScale.PixelPerScale *
				ChannelProperty.HScale.CurrentRatio) *
				ChannelProperty.HScale.ValuePerScale;
			#region Alignment
			if (tempFloat1 < 0) {
				tempFloat1 = 0;
			} else if (tempFloat1 % ChannelProperty.HScale.TimeBase != 0) {
				if ((tempFloat1 - ((int)(tempFloat1 / ChannelProperty.HScale.TimeBase)) *
					ChannelProperty.HScale.TimeBase) <= (((int)(tempFloat1 /
					ChannelProperty.HScale.TimeBase) + 1) *
					ChannelProperty.HScale.TimeBase - tempFloat1)) {
					tempFloat1 = (int)(tempFloat1 / ChannelProperty.HScale.TimeBase) *
						ChannelProperty.HScale.TimeBase;
				} else {
					tempFloat1 = ((int)(tempFloat1 / ChannelProperty.HScale.TimeBase) + 1) *
						ChannelProperty.HScale.TimeBase;
				}
			}
			#endregion
			return tempFloat1;
		}

		/// <summary>
		/// Time to pixel with no snapping or clamping, so off-screen times give negative pixels or
		/// pixels past Width. Example with the scale above: 1230 gives 20 + 230 / 100 × 50 = 135.
		/// </summary>
		public double HScaleValueToPixel(double Value) {
			tempFloat2 = ChannelProperty.HScale.StartOffset + (Value -
				ChannelProperty.HScale.StartValue) /
				ChannelProperty.HScale.ValuePerScale *
				(ChannelProperty.HScale.PixelPerScale *
				ChannelProperty.HScale.CurrentRatio);
			return tempFloat2;
		}

		/// <summary>
		/// Rounds to the nearest TimeBase multiple with ties going up, unlike PixelToHScaleValue,
		/// then clamps to 0..MaximunValue. Example with TimeBase 10: 14 gives 10 and 15 gives 20.
		/// Writes the shared tempFloat.
		/// </summary>
		private double AlignToHScaleTimeBase(double Length) {
			tempFloat = ((int)(Length / ChannelProperty.HScale.TimeBase)) *
				ChannelProperty.HScale.TimeBase;
			if ((Length - tempFloat) < ((tempFloat + ChannelProperty.HScale.TimeBase) - Length)) {
				Length = tempFloat;
			} else {
				Length = tempFloat + ChannelProperty.HScale.TimeBase;
			}
			if (Length < 0) {
				Length = 0;
			} else if (Length > ChannelProperty.HScale.MaximunValue) {
				Length = ChannelProperty.HScale.MaximunValue;
			}
			return Length;
		}

		/// <summary>
		/// Resets the channel to two level-0 nodes, at 0 and at MaximunValue. The old nodes are
		/// collected first for the event's OldChannel; only a draw node for time 0 exists until the
		/// next rebuild.
		/// </summary>
		public void ClearData() {
			ActionChannelContentChangedEventArgs e1 = new
				ActionChannelContentChangedEventArgs();
			e1.OldChannel = GetCurrentChannelContent();
			channelData.Nodes.Clear();
			INode node = new GeneralNode(0, 0);
			channelData.Nodes.Add(node);
			INode node1 = new GeneralNode(ChannelProperty.HScale.MaximunValue, 0);
			channelData.Nodes.Add(node1);
			AnalyzeDataNodeList();
			circularNodeList.Clear();
			CircularNode cirNode = new CircularNode();
			tempPointF.X = (float)(HScaleValueToPixel(0));
			tempPointF.Y = (float)(ChannelProperty.VScale.StartOffset +
				Math.Abs(0 -
				ChannelProperty.VScale.StartValue) /
				ChannelProperty.VScale.ValuePerScale *
				(ChannelProperty.VScale.PixelPerScale *
				ChannelProperty.VScale.CurrentRatio) - 1);
			cirNode.Location = tempPointF;
			circularNodeList.Add(cirNode);
			PaintActionPanel();
			if (ChannelContentChanged != null) {
				ChannelContentChanged(this, e1);
			}
		}

		/// <summary>
		/// Inserts a node that is not already in the list (compared by reference) after the last
		/// node with a smaller time, or at the front when all nodes are later. Example: times 0,
		/// 100, 200 and a new node at 150: it goes in at index 2. A new node whose time equals an
		/// existing one goes before that node. RemoveContinueNode runs whether or not anything was
		/// inserted.
		/// </summary>
		private bool InsertNode(INode addedNode) { // 插入节点肯定会影响界面表现
			hasInsert = false;
			if (!channelData.Nodes.Contains(addedNode)) {
				// 如果该节点没有数据，则返回全局唯一该节点
				if (channelData.Nodes.Count == 0) {
					channelData.Nodes.Add(addedNode);
				} else {
					// 遍历已保存节点数据，并找出正确添加位置
					for (int i = channelData.Nodes.Count - 1; i > -1; i--) { // 如果新加节点的时间值大于当前节点值
						if (addedNode.Time > channelData.Nodes[i].Time) {
							hasInsert = true;
							channelData.Nodes.Insert(i + 1, addedNode);
							break;
						} else if (i == 0 && addedNode.Time < channelData.Nodes[i].Time) {
							hasInsert = true;
							channelData.Nodes.Insert(i, addedNode);
							break;
						}
					}
				}
			}
			RemoveContinueNode();
			return hasInsert;
		}

		/// <summary>
		/// Removes by reference; returns true only when the node was present.
		/// </summary>
		private bool RemoveNode(INode deletedNode) {
			if (channelData.Nodes.Contains(deletedNode)) {
				channelData.Nodes.Remove(deletedNode);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Collects the neighbours of Index that have exactly the same time and level, searching
		/// backward and then forward, and returns them in list order without the node itself.
		/// </summary>
		private List<INode> GetDuplicateNodes(INode Node, int Index) { // 传入的Node与计算出的入口坐标是相同的
			List<INode> DuplicateNodes = new List<INode>();
			// 先进行倒着判断
			for (int i = Index - 1; i >= 0; i--) {
				if (channelData.Nodes[i].Time != Node.Time ||
					channelData.Nodes[i].Level != Node.Level) {
					break;
				}
				DuplicateNodes.Add(channelData.Nodes[i]);
			}
			if (DuplicateNodes.Count > 0) {
				DuplicateNodes.Reverse();
			}
			// 再进行正着判断
			for (int i = Index + 1; i < channelData.Nodes.Count; i++) {
				if (channelData.Nodes[i].Time != Node.Time ||
					channelData.Nodes[i].Level != Node.Level) {
					break;
				}
				DuplicateNodes.Add(channelData.Nodes[i]);
			}
			return DuplicateNodes;
		}

		/// <summary>
		/// Public route to tidy, rebuild and repaint after outside changes.
		/// </summary>
		internal void OptimizeNodes() {
			RemoveContinueNode();
			RefreshCircularNodeList();
			PaintActionPanel();
		}

		/// <summary>
		/// Tidies the model in three passes. First, runs of identical time and level collapse to
		/// one node. Second, leading nodes that share a time with the next node, and trailing nodes
		/// that share a time with the previous one, are dropped. Third, an inner node between two
		/// General neighbours that share a time is removed (the right neighbour too when their
		/// levels also match), as is a General node lying on the line between its General
		/// neighbours after truncation to whole levels.
		/// </summary>
		private void RemoveContinueNode() {
			List<INode> duplicateNodes = null;
			for (int i = 0; i < channelData.Nodes.Count; i++) {
				duplicateNodes = GetDuplicateNodes(channelData.Nodes[i], i);
				if (duplicateNodes.Count > 0) {
					for (int j = duplicateNodes.Count - 1; j >= 0; j--) {
						channelData.Nodes.Remove(duplicateNodes[j]);
						if (selectedCircularNode != null && j == SelectedNodeIndex) {
							selectedCircularNode = null;
							SelectedNodeIndex = -1;
						}
					}
				}
			}
			// Add：两个首位点重复的情况
			if (channelData.Nodes.Count >= 2) {
				while (channelData.Nodes[0].Time == channelData.Nodes[1].Time) {
					channelData.Nodes.RemoveAt(0);
					if (selectedCircularNode != null && SelectedNodeIndex == 0) {
						selectedCircularNode = null;
						SelectedNodeIndex = -1;
					}
					if (channelData.Nodes.Count < 2) {
						break;
					}
				}
				while (channelData.Nodes.Count >= 2 &&
					channelData.Nodes[channelData.Nodes.Count - 1].Time ==
					channelData.Nodes[channelData.Nodes.Count -
					2].Time) {
					channelData.Nodes.RemoveAt(channelData.Nodes.Count - 1);
					if (selectedCircularNode != null && SelectedNodeIndex == 0) {
						selectedCircularNode = null;
						SelectedNodeIndex = -1;
					}
					if (channelData.Nodes.Count < 2) {
						break;
					}
				}
			}
			// After each removal the scan restarts; setting i to 0 and continuing resumes at index
			// 1. Example of the line test: neighbours (0, 0) and (30, 10) with node (10, 3.9): 10
			// / 30 × 10 truncates to 3, as does 3.9, so the node is removed.
			double tmpDouble = 0;
			for (int i = 0; i < channelData.Nodes.Count; i++) {
				// 第3个及之后的首位坐标相同数据需删除
				if (i != 0 && i != channelData.Nodes.Count - 1) {
					if (channelData.Nodes[i - 1].Time == channelData.Nodes[i + 1].Time &&
						(channelData.Nodes[i - 1].Type == NodeType.General &&
						channelData.Nodes[i + 1].Type == NodeType.General)) {
						if (channelData.Nodes[i - 1].Level ==
							channelData.Nodes[i + 1].Level) {
							channelData.Nodes.Remove(channelData.Nodes[i + 1]);
							channelData.Nodes.Remove(channelData.Nodes[i]);
						} else {
							channelData.Nodes.Remove(channelData.Nodes[i]);
						}
						if (selectedCircularNode != null && SelectedNodeIndex == i) {
							selectedCircularNode = null;
							SelectedNodeIndex = -1;
						}
						i = 0;
						continue;
					} else if (channelData.Nodes[i].Time != channelData.Nodes[i - 1].Time &&
						channelData.Nodes[i + 1].Time != channelData.Nodes[i].Time &&
						(channelData.Nodes[i - 1].Type == NodeType.General &&
						channelData.Nodes[i].Type == NodeType.General &&
						channelData.Nodes[i + 1].Type == NodeType.General)) {
						INode leftNode = channelData.Nodes[i - 1];
						INode rightNode = channelData.Nodes[i + 1];
						INode baseNode = channelData.Nodes[i];
						tmpDouble = (int)(((rightNode.Level - leftNode.Level) /
							(rightNode.Time - leftNode.Time)) *
							(baseNode.Time - leftNode.Time) + leftNode.Level);
						if (tmpDouble == (int)channelData.Nodes[i].Level) {
							channelData.Nodes.Remove(channelData.Nodes[i]);
							if (selectedCircularNode != null && SelectedNodeIndex == i) {
								selectedCircularNode = null;
								SelectedNodeIndex = -1;
							}
							i = 0;
						}
						continue;
					}
				} else if (i == 0) {
					// A first node followed by another node at time 0 is removed.
					if (i + 1 < channelData.Nodes.Count && channelData.Nodes[i + 1].Time == 0) {
						channelData.Nodes.Remove(channelData.Nodes[i]);
						if (selectedCircularNode != null && SelectedNodeIndex == i) {
							selectedCircularNode = null;
							SelectedNodeIndex = -1;
						}
						i = 0;
						continue;
					}
				}
			}
		}

		/// <summary>
		/// Replaces every node in [startTime, endTime] with replacedNodes plus interpolated edge
		/// nodes, then tidies, rebuilds and repaints. An empty or reversed span, or a missing
		/// channel, returns at once. replacedNodes is the caller's list and is changed in place.
		/// </summary>
		private void ReplaceRange(double startTime, double endTime,
			List<INode> replacedNodes) { // 替换Range是肯定会影响界面表现
			INode startNode = null, prevStartNode = null, endNode = null,
				prevEndNode = null;
			if (endTime - startTime <= 0 || channelData == null) {
				return;
			}
			// 遍历指定选区
			for (int i = channelData.Nodes.Count - 1; i > -1; i--) {
				INode currNode = channelData.Nodes[i];
				// startNode: searching from the end, the first node before startTime (or the node
				// at 0 when startTime is 0) gives the segment to interpolate on. Example: nodes
				// (0, 0) and (100, 100) with startTime 40: 100 / 100 × 40 = 40, so startNode is
				// (40, 40). When that node is the last one or sits at 0, its level is used
				// unchanged.
				if (prevStartNode == null && (currNode.Time < startTime ||
					currNode.Time == 0 && startTime == 0)) {
					prevStartNode = currNode;
					if ((i == channelData.Nodes.Count - 1 && (channelData.Nodes[channelData.Nodes.Count - 1].Time <= endTime ||
						channelData.Nodes[channelData.Nodes.Count - 1].Time <= startTime)) || (currNode.Time == 0 && startTime == 0)) {
						startNode = new GeneralNode(startTime, prevStartNode.Level);
					} else {
						INode tmpNode = channelData.Nodes[i + 1];
						double lScale = (tmpNode.Level - prevStartNode.Level) /
							(tmpNode.Time - prevStartNode.Time) *
							(startTime - prevStartNode.Time);
						startNode = new GeneralNode(startTime, lScale + prevStartNode.Level);
					}
					break;
				}
			}
			// 遍历指定选区
			for (int i = 0; i < channelData.Nodes.Count; i++) {
				INode currNode = channelData.Nodes[i];
				// endNode: the first node after endTime and its predecessor give the segment.
				// Example with the same nodes and endTime 70: 100 - 1 × 30 = 70, so endNode is
				// (70, 70).
				if (prevEndNode == null && currNode.Time > endTime) { /* *
                     * 如果循环开始第一个时间值要大于区域结束值
                     * 则证明循环第一个值可以作为prevEndNode
                     **/
					INode tNode = channelData.Nodes[i - 1];
					prevEndNode = channelData.Nodes[i];
					double lScale = (prevEndNode.Level - tNode.Level) /
						(prevEndNode.Time - tNode.Time) *
						(prevEndNode.Time - endTime);
					endNode = new GeneralNode(endTime,
						prevEndNode.Level - lScale);
					break;
				}
			} // 删除指定区域的所有节点数据
			for (int i = 0; i < channelData.Nodes.Count; i++) {
				INode currNode = channelData.Nodes[i];
				// The index steps back after each removal so the next node is not skipped.
				if (currNode.Time >= startTime && currNode.Time <= endTime) {
					channelData.Nodes.Remove(currNode);
					i--;
				}
			}
			// startNode is added in front only when there are replacements and the first one does
			// not already match it; endNode is appended.
			if (startNode != null && replacedNodes.Count != 0) {
				if (replacedNodes[0].Time != startNode.Time ||
					replacedNodes[0].Level != startNode.Level) {
					replacedNodes.Insert(0, startNode);
				}
			}
			if (endNode != null && !replacedNodes.Contains(endNode)) {
				replacedNodes.Add(endNode);
			}
			// Each node goes after the last existing node whose time is not greater than its own,
			// so it follows any existing nodes at the same time.
			for (int i = 0; i < replacedNodes.Count; i++) {
				INode node = replacedNodes[i];
				if (!channelData.Nodes.Contains(node)) {
					if (channelData.Nodes.Count == 0) {
						channelData.Nodes.Add(node);
					} else {
						for (int j = channelData.Nodes.Count - 1; j > -1; j--) {
							INode tempNode = channelData.Nodes[j];
							if (node.Time >= tempNode.Time) {
								channelData.Nodes.Insert(j + 1, node);
								break;
							} else if (j == 0 && node.Time < tempNode.Time) {
								channelData.Nodes.Insert(j, node);
								break;
							}
						}
					}
				}
			}
			RemoveContinueNode();
			RefreshCircularNodeList();
			PaintActionPanel();
		}

		/// <summary>
		/// New channel holding the current node objects, used as the event's old state.
		/// </summary>
		private IChannel GetCurrentChannelContent() {
			IChannel channel = new DefaultChannel();
			channel.Name = channelData.Name;
			foreach (INode node in channelData.Nodes) {
				channel.Nodes.Add(node);
			}
			return channel;
		}

		/// <summary>
		/// Nodes whose time lies within the current selection, both ends included.
		/// </summary>
		private IChannel GetSelectedRangeNodes() {
			IChannel channel = new DefaultChannel();
			channel.Name = channelData.Name;
			foreach (INode node in channelData.Nodes) {
				if (node.Time >= ChannelProperty.SelectedRange.Start &&
					node.Time <= ChannelProperty.SelectedRange.End) {
					channel.Nodes.Add(node);
				}
			}
			return channel;
		}

		/// <summary>
		/// Nodes in [Start, End] plus edge nodes interpolated from the surrounding segments, so the
		/// result begins at Start and ends at End. Example: model (0, 0), (100, 100), (200, 0) and
		/// range 50 to 150: only (100, 100) is inside, so (50, 50) and (150, 50) are added around
		/// it.
		/// </summary>
		private List<INode> GetSelectedRangeNodes(double Start, double End) {
			List<INode> nodes = new List<INode>();
			foreach (INode node in channelData.Nodes) {
				if (node.Time >= Start && node.Time <= End) {
					nodes.Add(node);
				}
			}
			if (nodes.Count >= 2) {
				// Start side: an edge node is interpolated when no node sits at Start. Otherwise,
				// at Start 0 with a nonzero first level a level-0 node goes in front, and a
				// vertical step at a nonzero Start keeps only its later node.
				if (nodes[0].Time != Start) {
					for (int i = 0; i < channelData.Nodes.Count; i++) {
						if (channelData.Nodes[i].Time > Start) { /* *
                                 * 插入新入口点之前
                                 * 一定是线性公式求得
                                 **/
							double tmpValue = channelData.Nodes[i - 1].Level +
								(Start - channelData.Nodes[i - 1].Time) *
								(channelData.Nodes[i].Level -
								channelData.Nodes[i - 1].Level) /
								(channelData.Nodes[i].Time -
								channelData.Nodes[i - 1].Time);
							nodes.Insert(0, new GeneralNode(Start, tmpValue));
							break;
						}
					}
				} else {
					/*
                     * 如果起始值为零并且nodes的0值坐标为Start的值
                     * 需要追加一个0值坐标
                     **/
					if (Start == 0 && nodes[0].Time == Start &&
						nodes[0].Level != 0) {
						nodes.Insert(0, new GeneralNode(Start, 0));
					}
					/*
                     * 如果起始值插入一个新的入口，则如果nodes的0值
                     * 坐标为Start的值，会造成重复 需要将nodes的0
                     * 值坐标剔除
                     */
					if (nodes[0].Time == nodes[1].Time && Start != 0) {
						nodes.RemoveAt(0);
					}
				}
				// The end side mirrors the start: interpolate when no node sits at End; otherwise
				// append a level-0 node when End is the channel's last time and the level there is
				// not 0, and keep only the earlier node of a step at any other End.
				if (nodes[nodes.Count - 1].Time != End) {
					/*
                     * 由于是正序
                     * 为了确保存在点
                     **/
					for (int i = channelData.Nodes.Count - 1; i >= 0; i--) {
						if (channelData.Nodes[i].Time < End) { /* *
                                 * 插入新入口点之后
                                 * 一定是线性公式求得
                                 **/
							double tmpValue = channelData.Nodes[i].Level +
								(End - channelData.Nodes[i].Time) *
								(channelData.Nodes[i + 1].Level -
								channelData.Nodes[i].Level) /
								(channelData.Nodes[i + 1].Time -
								channelData.Nodes[i].Time);
							nodes.Add(new GeneralNode(End, tmpValue));
							break;
						}
					}
				} else {
					/*
                     * 如果2个点相邻，则为负数
                     * 如果中间相差1uS，则为23700.0000(0,100)
                     **/
					if (End ==
						channelData.Nodes[channelData.Nodes.Count - 1].Time &&
						nodes[nodes.Count - 1].Time == End &&
						nodes[nodes.Count - 1].Level != 0) {
						nodes.Add(new GeneralNode(End, 0));
					}
					if (nodes[nodes.Count - 1].Time ==
						nodes[nodes.Count - 2].Time &&
						End !=
						channelData.Nodes[channelData.Nodes.Count - 1].Time) {
						nodes.RemoveAt(nodes.Count - 1);
					}
				}
			} else if (nodes.Count == 1) { /*
                 * 这种情况为一个坐标很接近
                 * 需要判断该坐标是左侧还是
                 * 右侧，插入开始与结束坐标
                **/
				if (nodes[0].Time == Start) {
					// One node inside: if it sits on Start only End is interpolated, if it sits on
					// End only Start is, and otherwise both are.
					for (int i = channelData.Nodes.Count - 1; i >= 0; i--) {
						if (channelData.Nodes[i].Time < End) { /* *
                                 * 插入新入口点之后
                                 * 一定是线性公式求得
                                 **/
							double tmpValue = channelData.Nodes[i].Level +
								(End - channelData.Nodes[i].Time) *
								(channelData.Nodes[i + 1].Level -
								channelData.Nodes[i].Level) /
								(channelData.Nodes[i + 1].Time -
								channelData.Nodes[i].Time);
							nodes.Add(new GeneralNode(End, tmpValue));
							break;
						}
					}
				} else if (nodes[0].Time == End) {
					for (int i = 0; i < channelData.Nodes.Count; i++) {
						if (channelData.Nodes[i].Time > Start) { /* *
                                 * 插入新入口点之前
                                 * 一定是线性公式求得
                                 **/
							double tmpValue = channelData.Nodes[i - 1].Level +
								(Start - channelData.Nodes[i - 1].Time) *
								(channelData.Nodes[i].Level -
								channelData.Nodes[i - 1].Level) /
								(channelData.Nodes[i].Time -
								channelData.Nodes[i - 1].Time);
							nodes.Insert(0, new GeneralNode(Start, tmpValue));
							break;
						}
					}
				} else {
					for (int i = 0; i < channelData.Nodes.Count; i++) {
						if (channelData.Nodes[i].Time > Start) { /* *
                                 * 插入新入口点之前
                                 * 一定是线性公式求得
                                 **/
							double tmpValue = channelData.Nodes[i - 1].Level +
								(Start - channelData.Nodes[i - 1].Time) *
								(channelData.Nodes[i].Level -
								channelData.Nodes[i - 1].Level) /
								(channelData.Nodes[i].Time -
								channelData.Nodes[i - 1].Time);
							nodes.Insert(0, new GeneralNode(Start, tmpValue));
							break;
						}
					}
					for (int i = channelData.Nodes.Count - 1; i >= 0; i--) {
						if (channelData.Nodes[i].Time < End) { /* *
                                 * 插入新入口点之后
                                 * 一定是线性公式求得
                                 **/
							double tmpValue = channelData.Nodes[i].Level +
								(End - channelData.Nodes[i].Time) *
								(channelData.Nodes[i + 1].Level
								- channelData.Nodes[i].Level) /
								(channelData.Nodes[i + 1].Time -
								channelData.Nodes[i].Time);
							nodes.Add(new GeneralNode(End, tmpValue));
							break;
						}
					}
				}
			} else if (nodes.Count == 0) { /*
                 * 如果没有任何数据
                 * 则开始与结束均为插入数据
                 **/
				for (int i = 0; i < channelData.Nodes.Count; i++) {
					// No node inside: both edges come from the segment spanning the range.
					// Example: model (0, 0), (100, 100) and range 20 to 60 give (20, 20) and (60,
					// 60).
					if (channelData.Nodes[i].Time > Start) { /* *
                             * 插入新入口点之前
                             * 一定是线性公式求得
                             **/
						double tmpValue = channelData.Nodes[i - 1].Level +
							(Start - channelData.Nodes[i - 1].Time) *
							(channelData.Nodes[i].Level -
							channelData.Nodes[i - 1].Level) /
							(channelData.Nodes[i].Time -
							channelData.Nodes[i - 1].Time);
						nodes.Insert(0, new GeneralNode(Start, tmpValue));
						break;
					}
				}
				for (int i = channelData.Nodes.Count - 1; i >= 0; i--) {
					if (channelData.Nodes[i].Time < End) { /* *
                             * 插入新入口点之后
                             * 一定是线性公式求得
                             **/
						double tmpValue = channelData.Nodes[i].Level +
							(End - channelData.Nodes[i].Time) *
							(channelData.Nodes[i + 1].Level -
							channelData.Nodes[i].Level) /
							(channelData.Nodes[i + 1].Time -
							channelData.Nodes[i].Time);
						nodes.Add(new GeneralNode(End, tmpValue));
						break;
					}
				}
			}
			return nodes;
		}

		/// <summary>
		/// Host callback that applies a range and a cursor. The range ends are snapped to TimeBase,
		/// the cursor is taken as given, and only Normal mode changes anything. Focus moves to this
		/// panel first.
		/// </summary>
		internal void HotkeySetSelectedRange(double Start, double End,
			double CursorLineOffset) {
			this.Focus();
			Start = AlignToHScaleTimeBase(Start);
			End = AlignToHScaleTimeBase(End);
			switch (ChannelProperty.Mode) {
				case ChannelMode.Normal:
					ChannelProperty.CursorLineOffset = CursorLineOffset;
					ChannelProperty.HScale.Pivot = CursorLineOffset;
					ChannelProperty.SelectedRange = new Range(Start, End);
					PaintActionPanel();
					break;
			}
		}

		/// <summary>
		/// Moves the nodes between Start and End along time by ShiftOffset. It finds or creates
		/// model nodes at both edges, copies the nodes between them, shifts the copies, trims the
		/// part pushed past End (or before Start for a negative shift) with an interpolated edge
		/// node, and splices the result back over the original index span. Nothing is tidied or
		/// repainted here.
		/// </summary>
		internal void ShiftAssignedRangeNode(double Start, double End,
			double ShiftOffset) {
			startIndex = -1;
			endIndex = -1;
			if (Start == 0) {
				startIndex = 0;
			} else {
				for (i = 0; i < channelData.Nodes.Count; i++) {
					// Start edge: when only one node sits at Start, or none does, the search below
					// inserts two identical nodes at Start with the interpolated level, forming a
					// zero-width step, and the span begins at the second of them.
					if (channelData.Nodes[i].Time == Start) {
						if (i + 1 < channelData.Nodes.Count) {
							if (channelData.Nodes[i + 1].Time != Start) {
								break;
							} else { // 3 --> 4
								if (i + 2 < channelData.Nodes.Count && channelData.Nodes[i].Time != channelData.Nodes[i + 1].Time &&
									channelData.Nodes[i + 1].Level == channelData.Nodes[i + 2].Level && i + 3 < channelData.Nodes.Count &&
									channelData.Nodes[i + 2].Time == channelData.Nodes[i + 3].Time) { // 垂直相等
									startIndex = i;
									break;
								} else if (channelData.Nodes[i].Time == channelData.Nodes[i + 1].Time) { // 水平相等
									// At a step, a copy of its first node is inserted before it,
									// and the span starts at the original first node.
									channelData.Nodes.Insert(i, new GeneralNode(
									channelData.Nodes[i].Time, channelData.Nodes[i].Level));
									startIndex = i + 1;
									break;
								} else {
									startIndex = i + 1;
									break;
								}
							}
						} else {
							startIndex = i;
							break;
						}
					}
				}
				if (startIndex == -1) {
					for (j = 0; j < channelData.Nodes.Count; j++) {
						if (channelData.Nodes[j].Time > Start) { /* *
                                 * 插入新入口点之前
                                 * 一定是线性公式求得
                                 **/
							double tmpValue = channelData.Nodes[j - 1].Level +
								(Start - channelData.Nodes[j - 1].Time) *
								(channelData.Nodes[j].Level -
								channelData.Nodes[j - 1].Level) /
								(channelData.Nodes[j].Time -
								channelData.Nodes[j - 1].Time);
							// Edge nodes are not inserted between two BezierNodes, but startIndex
							// still moves past the insertion point.
							if (!(channelData.Nodes[j] is BezierNode) || !
								(channelData.Nodes[j - 1] is BezierNode)) {
								channelData.Nodes.Insert(j,
									new GeneralNode(Start, tmpValue));
								channelData.Nodes.Insert(j,
									new GeneralNode(Start, tmpValue));
							}
							startIndex = j + 1;
							break;
						}
					}
				}
			}
			// When End is MaximunValue the span reaches the last node; otherwise End is handled
			// like Start, mirrored.
			if (End == ChannelProperty.HScale.MaximunValue) {
				endIndex = channelData.Nodes.Count - 1;
			} else {
				for (k = channelData.Nodes.Count - 1; k >= 0; k--) {
					if (channelData.Nodes[k].Time == End) {
						if (k - 1 >= 0) {
							if (channelData.Nodes[k - 1].Time != End) {
								break;
							} else {
								if (k - 2 >= 0 && channelData.Nodes[k].Time !=
									channelData.Nodes[k - 1].Time &&
									channelData.Nodes[k - 1].Level ==
									channelData.Nodes[k - 2].Level && k - 3 >= 0
									&& channelData.Nodes[k -
									2].Time == channelData.Nodes[k - 3].Time) {
									endIndex = k;
									break;
								} else if (channelData.Nodes[k].Time ==
									channelData.Nodes[k - 1].Time) {
									channelData.Nodes.Insert(k + 1,
										new GeneralNode(
											channelData.Nodes[k].Time,
											channelData.Nodes[k].Level));
									endIndex = k;
									break;
								} else {
									endIndex = k - 1;
									break;
								}
							}
						} else {
							endIndex = k;
							break;
						}
					}
				}
				if (endIndex == -1) {
					for (m = channelData.Nodes.Count - 1; m >= 0; m--) {
						if (channelData.Nodes[m].Time < End) { /* *
                                 * 插入新入口点之前
                                 * 一定是线性公式求得
                                 **/
							double tmpValue = channelData.Nodes[m].Level +
								(End - channelData.Nodes[m].Time) *
								(channelData.Nodes[m + 1].Level -
								channelData.Nodes[m].Level) /
								(channelData.Nodes[m + 1].Time -
								channelData.Nodes[m].Time);
							if (!(channelData.Nodes[m] is BezierNode) ||
								!(channelData.Nodes[m + 1] is BezierNode)) {
								channelData.Nodes.Insert(m + 1,
									new GeneralNode(End, tmpValue));
								channelData.Nodes.Insert(m + 1,
									new GeneralNode(End, tmpValue));
							}
							endIndex = m + 1;
							break;
						}
					}
				}
			}if (startIndex != -1 && endIndex !=
				-1) {
				// The nodes are copied as new GeneralNode objects, so shifting them leaves the
				// model untouched until the splice.
				List<INode> replaceNodes = new List<INode>();
				if (startIndex < endIndex) {
					for (n = startIndex; n <= endIndex; n++) {
						replaceNodes.Add(new GeneralNode(
							channelData.Nodes[n].Time, channelData.Nodes[n].Level,
							channelData.Nodes[n].Type));
					}
				} else {
					for (n = endIndex; n <= startIndex; n++) {
						replaceNodes.Add(new GeneralNode(
							channelData.Nodes[n].Time, channelData.Nodes[n].Level,
							channelData.Nodes[n].Type));
					}
				}
				foreach (INode node in replaceNodes) {
					node.Time += ShiftOffset;
				}
				// Positive shift: scanning from the back, nodes past End are cut. A node exactly
				// at End is kept (only the earlier one where two sit at End); otherwise End gets
				// an interpolated node. Example: shifted copies (130, 50), (180, 80), (230, 50)
				// with End 200: 80 + 20 × -30 / 50 = 68, giving (130, 50), (180, 80), (200, 68).
				if (ShiftOffset > 0) {
					for (p = replaceNodes.Count - 1; p >= 0; p--) {
						if (replaceNodes[p].Time == End) { /* *
                                 * 如果循环起始坐标就是偏移坐标
                                 **/
							if (p - 1 >= 0 && replaceNodes[p -
								1].Time == End) { // 2-->3
								replaceNodes.RemoveRange(p, replaceNodes.Count - p);
								break;
							} else {
								replaceNodes.RemoveRange(p + 1,
									replaceNodes.Count - p - 1);
								break;
							}
						} else if (replaceNodes[p].Time < End) {
							if (p >= replaceNodes.Count - 1) {
								break;
							}
							double tmpValue = replaceNodes[p].Level +
								(End - replaceNodes[p].Time) *
								(replaceNodes[p + 1].Level -
								replaceNodes[p].Level) /
								(replaceNodes[p + 1].Time -
								replaceNodes[p].Time);
							replaceNodes.RemoveRange(p + 1,
								replaceNodes.Count - p - 1);
							replaceNodes.Add(
								new GeneralNode(End, tmpValue));
							break;
						}
					}
				} else {
					// A negative shift mirrors this at Start. Example: copies (70, 50), (120, 80),
					// (170, 50) with Start 100: 50 + 30 × 30 / 50 = 68, giving (100, 68), (120,
					// 80), (170, 50).
					for (q = 0; q < replaceNodes.Count; q++) {
						if (replaceNodes[q].Time == Start) { /* *
                                 * 如果循环起始坐标就是偏移坐标
                                 **/
							if (q + 1 < replaceNodes.Count &&
								replaceNodes[q + 1].Time == Start) {
								replaceNodes.RemoveRange(0, q + 1);
								break;
							} else {
								replaceNodes.RemoveRange(0, q);
								break;
							}
						} else if (replaceNodes[q].Time > Start) {
							if (q <= 0) {
								break;
							}
							double tmpValue = replaceNodes[q - 1].Level +
								(Start - replaceNodes[q - 1].Time) *
								(replaceNodes[q].Level -
								replaceNodes[q - 1].Level) /
								(replaceNodes[q].Time -
								replaceNodes[q - 1].Time);
							replaceNodes.RemoveRange(0, q);
							replaceNodes.Insert(0,
								new GeneralNode(Start, tmpValue));
							break;
						}
					}
				}
				// The original span is removed only when it covers more than one index; the copies
				// are then inserted at startIndex, last one first, so they keep their order.
				if (startIndex != endIndex) {
					channelData.Nodes.RemoveRange(startIndex,
						endIndex - startIndex + 1);
				}
				for (r = replaceNodes.Count - 1; r >= 0; r--) {
					channelData.Nodes.Insert(startIndex, replaceNodes[r]);
				}
			}
		}

		/// <summary>
		/// Adds Offset to the level of every node between Start and End, using the same edge search
		/// as ShiftAssignedRangeNode, then cuts the result at a fixed ceiling of 100 or a floor of
		/// 0, adding a node wherever a segment crosses. Example: (0, 80), (10, 120) crosses 100 at
		/// 0 + 20 × 10 / 40 = 5, giving (0, 80), (5, 100), (10, 100).
		/// </summary>
		internal void OffsetAssignedRangeNode(double Start, double End,
			double Offset) {
			startIndex = -1;
			endIndex = -1;
			if (Start == 0) {
				startIndex = 0;
			} else {
				for (i = 0; i < channelData.Nodes.Count; i++) {
					if (channelData.Nodes[i].Time == Start) {
						// At a step, unlike the shift, no copy is inserted; the span starts at the
						// step's later node.
						if (i + 1 < channelData.Nodes.Count) {
							if (channelData.Nodes[i + 1].Time != Start) {
								break;
							} else { // 3 --> 4
								if (i + 2 < channelData.Nodes.Count && channelData.Nodes[i].Time != channelData.Nodes[i + 1].Time &&
									channelData.Nodes[i + 1].Level == channelData.Nodes[i + 2].Level && i + 3 < channelData.Nodes.Count &&
									channelData.Nodes[i + 2].Time == channelData.Nodes[i + 3].Time) { // 垂直相等
									startIndex = i;
									break;
								} else {
									startIndex = i + 1;
									break;
								}
							}
						} else {
							startIndex = i;
							break;
						}
					}
				}
				if (startIndex == -1) {
					for (j = 0; j < channelData.Nodes.Count; j++) {
						if (channelData.Nodes[j].Time > Start) { /* *
                                 * 插入新入口点之前
                                 * 一定是线性公式求得
                                 **/
							double tmpValue = channelData.Nodes[j - 1].Level +
								(Start - channelData.Nodes[j - 1].Time) *
								(channelData.Nodes[j].Level -
								channelData.Nodes[j - 1].Level) /
								(channelData.Nodes[j].Time -
								channelData.Nodes[j - 1].Time);
							if (!(channelData.Nodes[j] is BezierNode) || !
								(channelData.Nodes[j - 1] is BezierNode)) {
								channelData.Nodes.Insert(j,
									new GeneralNode(Start, tmpValue));
								channelData.Nodes.Insert(j,
									new GeneralNode(Start, tmpValue));
							}
							startIndex = j + 1;
							break;
						}
					}
				}
			}
			if (End == ChannelProperty.HScale.MaximunValue) {
				endIndex = channelData.Nodes.Count - 1;
			} else {
				for (k = channelData.Nodes.Count - 1; k >= 0; k--) {
					if (channelData.Nodes[k].Time == End) {
						if (k - 1 >= 0) {
							if (channelData.Nodes[k - 1].Time != End) {
								break;
							} else {
								if (k - 2 >= 0 && channelData.Nodes[k].Time !=
									channelData.Nodes[k - 1].Time &&
									channelData.Nodes[k - 1].Level ==
									channelData.Nodes[k - 2].Level && k - 3 >= 0
									&& channelData.Nodes[k -
									2].Time == channelData.Nodes[k - 3].Time) {
									endIndex = k;
									break;
								} else {
									endIndex = k - 1;
									break;
								}
							}
						} else {
							endIndex = k;
							break;
						}
					}
				}
				if (endIndex == -1) {
					for (m = channelData.Nodes.Count - 1; m >= 0; m--) {
						if (channelData.Nodes[m].Time < End) { /* *
                                 * 插入新入口点之前
                                 * 一定是线性公式求得
                                 **/
							double tmpValue = channelData.Nodes[m].Level +
								(End - channelData.Nodes[m].Time) *
								(channelData.Nodes[m + 1].Level -
								channelData.Nodes[m].Level) /
								(channelData.Nodes[m + 1].Time -
								channelData.Nodes[m].Time);
							if (!(channelData.Nodes[m] is BezierNode) ||
								!(channelData.Nodes[m + 1] is BezierNode)) {
								channelData.Nodes.Insert(m + 1,
									new GeneralNode(End, tmpValue));
								channelData.Nodes.Insert(m + 1,
									new GeneralNode(End, tmpValue));
							}
							endIndex = m + 1;
							break;
						}
					}
				}
			}
			if (startIndex != -1 && endIndex !=
				-1) {
				List<INode> replaceNodes = new List<INode>();
				if (startIndex < endIndex) {
					for (n = startIndex; n <= endIndex; n++) {
						replaceNodes.Add(new GeneralNode(
							channelData.Nodes[n].Time, channelData.Nodes[n].Level,
							channelData.Nodes[n].Type));
					}
				} else {
					for (n = endIndex; n <= startIndex; n++) {
						replaceNodes.Add(new GeneralNode(
							channelData.Nodes[n].Time, channelData.Nodes[n].Level,
							channelData.Nodes[n].Type));
					}
				}
				foreach (INode node in replaceNodes) {
					node.Level += Offset;
				}
				double time = 0;
				if (Offset > 0) {
					for (i = 0; i < replaceNodes.Count; i++) {
						if (i + 1 < replaceNodes.Count) {
							if (replaceNodes[i].Level <= 100 && replaceNodes[i + 1].Level > 100) {
								time = replaceNodes[i].Time + (100 - replaceNodes[i].Level) *
									(replaceNodes[i + 1].Time - replaceNodes[i].Time) /
									(replaceNodes[i + 1].Level - replaceNodes[i].Level);
								replaceNodes[i + 1].Level = 100;
								replaceNodes.Insert(i + 1, new GeneralNode(time, 100));
								if (i - 1 >= 0) {
									// Stepping back and continuing rechecks the pair that starts
									// at the same node, which now ends at the inserted node.
									i--;
								} else {
									i = 0;
								}
								continue;
							} else if (replaceNodes[i].Level > 100 && replaceNodes[i + 1].Level <= 100) {
								time = replaceNodes[i].Time + (100 - replaceNodes[i].Level) *
									(replaceNodes[i + 1].Time - replaceNodes[i].Time) /
									(replaceNodes[i + 1].Level - replaceNodes[i].Level);
								replaceNodes[i].Level = 100;
								replaceNodes.Insert(i + 1, new GeneralNode(time, 100));
								if (i - 1 >= 0) {
									i--;
								} else {
									i = 0;
								}
								continue;
							} else if (replaceNodes[i].Level > 100 && replaceNodes[i + 1].Level > 100) {
								// Segments that lie wholly above the ceiling are flattened to 100.
								time = replaceNodes[i].Time;
								time = replaceNodes[i + 1].Time;
								replaceNodes[i].Level = 100;
								replaceNodes[i + 1].Level = 100;
							}
						}
					}
				} else {
					// Negative offsets are clipped at 0 the same way. Example: (0, 20), (10, -20)
					// crosses at 0 + (0 - 20) × 10 / -40 = 5, giving (0, 20), (5, 0), (10, 0).
					for (j = 0; j < replaceNodes.Count; j++) {
						if (j + 1 < replaceNodes.Count) {
							if (replaceNodes[j].Level >= 0 && replaceNodes[j + 1].Level < 0) {
								time = replaceNodes[j].Time + (0 - replaceNodes[j].Level) *
									(replaceNodes[j + 1].Time - replaceNodes[j].Time) /
									(replaceNodes[j + 1].Level - replaceNodes[j].Level);
								replaceNodes[j + 1].Level = 0;
								replaceNodes.Insert(j + 1, new GeneralNode(time, 0));
								if (j - 1 >= 0) {
									j--;
								} else {
									j = 0;
								}
								continue;
							} else if (replaceNodes[j].Level < 0 && replaceNodes[j + 1].Level >= 0) {
								time = replaceNodes[j].Time + (0 - replaceNodes[j].Level) *
									(replaceNodes[j + 1].Time - replaceNodes[j].Time) /
									(replaceNodes[j + 1].Level - replaceNodes[j].Level);
								replaceNodes[j].Level = 0;
								replaceNodes.Insert(j + 1, new GeneralNode(time, 0));
								if (j - 1 >= 0) {
									j--;
								} else {
									j = 0;
								}
								continue;
							} else if (replaceNodes[j].Level < 0 && replaceNodes[j + 1].Level < 0) {
								time = replaceNodes[j].Time;
								time = replaceNodes[j + 1].Time;
								replaceNodes[j].Level = 0;
								replaceNodes[j + 1].Level = 0;
							}
						}
					}
				}
				// The edited copies replace the original span in the model.
				if (startIndex != endIndex) {
					channelData.Nodes.RemoveRange(startIndex,
						endIndex - startIndex + 1);
				}
				for (r = replaceNodes.Count - 1; r >= 0; r--) {
					channelData.Nodes.Insert(startIndex, replaceNodes[r]);
				}
			}
		}

		#region 测试零点对齐控件效果
		/// <summary>
		/// In Normal mode the offset is snapped to TimeBase, the range is dropped, and the cursor
		/// and zoom pivot are placed there; other modes return false.
		/// </summary>
		public bool SetCursorLineOffset(double Offset) {
			switch (ChannelProperty.Mode) {
				case ChannelMode.Normal:
					Offset = AlignToHScaleTimeBase(Offset);
					ChannelProperty.SelectedRange = new Range(-1, -1);
					ChannelProperty.CursorLineOffset = Offset;
					ChannelProperty.HScale.Pivot = Offset;
					PaintActionPanel();
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// In Normal mode both ends are snapped. The cursor and pivot go to the new End when the
		/// old cursor was at least as near the old End as the old Start, otherwise to the new
		/// Start, and to End when there was no range. Example: old range (100, 300) with cursor
		/// 300: distances 200 and 0 put the cursor on the new End.
		/// </summary>
		public bool SetSelectedRange(double Start, double End) {
			switch (ChannelProperty.Mode) {
				case ChannelMode.Normal:
					Start = AlignToHScaleTimeBase(Start);
					End = AlignToHScaleTimeBase(End);
					if (ChannelProperty.SelectedRange.Start != -1 &&
						ChannelProperty.SelectedRange.End != -1) {
						if (Math.Abs(ChannelProperty.CursorLineOffset -
							ChannelProperty.SelectedRange.Start) >=
							Math.Abs(ChannelProperty.CursorLineOffset -
							ChannelProperty.SelectedRange.End)) {
							ChannelProperty.CursorLineOffset = End;
							ChannelProperty.HScale.Pivot = End;
						} else {
							ChannelProperty.CursorLineOffset = Start;
							ChannelProperty.HScale.Pivot = Start;
						}
					} else {
						ChannelProperty.CursorLineOffset = End;
						ChannelProperty.HScale.Pivot = End;
					}
					ChannelProperty.SelectedRange = new Range(Start, End);
					PaintActionPanel();
					break;
				default:
					return false;
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Returns true only when InsertNode placed the node; the list is then tidied again and
		/// rebuilt, but not repainted.
		/// </summary>
		public bool AddNode(INode addedNode) { /*
             * 当成功插入之后，下面更换Nodes数据
             * 然后删除无效数据再刷新即可
             **/
			if (this.InsertNode(addedNode)) {
				RemoveContinueNode();
				RefreshCircularNodeList();
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Removes by reference and rebuilds the draw list; repainting and tidying are left to the
		/// caller.
		/// </summary>
		public bool DeleteNode(INode deletedNode) {
			if (this.RemoveNode(deletedNode)) {
				RefreshCircularNodeList();
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Puts decNode in srcNode's slot, so decNode becomes the model object, then tidies and
		/// rebuilds without repainting.
		/// </summary>
		public bool ReplaceNode(INode srcNode, INode decNode) {
			if (srcNode == null || decNode == null || channelData == null) {
				return false;
			}

			if (channelData.Nodes.Contains(srcNode)) {
				channelData.Nodes[channelData.Nodes.IndexOf(srcNode)] = decNode;
				RemoveContinueNode();
				RefreshCircularNodeList();
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Host-side range replacement: the selection and cursor move to the range first. An empty
		/// list removes every node in the range, ends included; otherwise the private overload
		/// splices the nodes in with interpolated edges. The view is then rebuilt and the preview
		/// is notified.
		/// </summary>
		public bool ReplaceRange(Range SelectedRange, List<INode> ReplaceNodes) {
			ChannelProperty.SelectedRange = SelectedRange;
			ChannelProperty.CursorLineOffset = SelectedRange.End;
			if (ReplaceNodes.Count == 0) {
				// The static field has to hold the range before RemoveAll reads it through
				// SelectedRangeContains.
				assignSelectedRange = new Range(SelectedRange.Start, SelectedRange.End);
				channelData.Nodes.RemoveAll(SelectedRangeContains);
			} else {
				ReplaceRange(SelectedRange.Start, SelectedRange.End, ReplaceNodes);
			}
			this.RedrawData();
			if (PreviewGraphicChanged != null) {
				PreviewGraphicChanged(this, null);
			}
			return true;
		}

		public bool ClearNodes() {
			ClearData();
			if (PreviewGraphicChanged != null) {
				PreviewGraphicChanged(this, null);
			}
			return true;
		}

		/// <summary>
		/// Replaces the nodes between the range ends while keeping the outer node of a step at
		/// either end. Example: times 0, 100, 100, 200, 300, 300, 400 and range 100 to 300: the
		/// first index is 2 (the second node at 100) and the last is 4 (the first node at 300), so
		/// indices 2 to 4 are replaced by copies of ReplaceNodes. Repainting is left to the caller.
		/// </summary>
		public void ReplaceDragNodes(Range SelectedRange, List<INode> ReplaceNodes) {
			int tmpIndex = -1;
			int lastIndex = -1;
			for (int i = 0; i < channelData.Nodes.Count; i++) {
				if (channelData.Nodes[i].Time > SelectedRange.Start) {
					tmpIndex = i;
					break;
				} else if (channelData.Nodes[i].Time == SelectedRange.Start) {
					tmpIndex = i;
					if (i + 1 < channelData.Nodes.Count &&
						channelData.Nodes[i + 1].Time == SelectedRange.Start) {
						tmpIndex = i + 1;
					}
					break;
				}
			}
			for (int i = channelData.Nodes.Count - 1; i >= 0; i--) {
				if (channelData.Nodes[i].Time < SelectedRange.End) {
					lastIndex = i;
					break;
				} else if (channelData.Nodes[i].Time == SelectedRange.End) {
					lastIndex = i;
					if (i - 1 >= 0 && channelData.Nodes[i -
						1].Time == SelectedRange.End) {
						lastIndex = i - 1;
					}
					break;
				}
			}
			// This is the node count before removal. When the start index lies at or past it the
			// copies are appended; otherwise they are inserted from last to first so they keep
			// their order.
			int endIndex = channelData.Nodes.Count;
			if (tmpIndex != -1 && lastIndex != -1) {
				channelData.Nodes.RemoveRange(tmpIndex,
					lastIndex - tmpIndex + 1);
			}
			if (tmpIndex >= endIndex) {
				foreach (INode node in ReplaceNodes) {
					channelData.Nodes.Add(new GeneralNode(node.Time, node.Level, node.Type));
				}
			} else {
				for (int i = ReplaceNodes.Count - 1; i >= 0; i--) {
					channelData.Nodes.Insert(tmpIndex, new GeneralNode(
					ReplaceNodes[i].Time, ReplaceNodes[i].Level, ReplaceNodes[i].Type));
				}
			}
			this.RefreshCircularNodeList();
			if (PreviewGraphicChanged != null) {
				PreviewGraphicChanged(this, null);
			}
		}

		/// <summary>
		/// Removes by index without rebuilding or repainting; out-of-range indices do nothing.
		/// </summary>
		public void RemoveNodeAt(int Index) {
			if (0 <= Index && Index < channelData.Nodes.Count) {
				channelData.Nodes.RemoveAt(Index);
				if (PreviewGraphicChanged != null) {
					PreviewGraphicChanged(this, null);
				}
			}
		}

		/// <summary>
		/// Inserts at Index, appending when Index is past the end; a negative index inserts
		/// nothing, but the preview event still fires.
		/// </summary>
		public void InsertNodeAt(int Index, INode Node) {
			if (0 <= Index && Index < channelData.Nodes.Count) {
				channelData.Nodes.Insert(Index, Node);
			} else if (Index >= channelData.Nodes.Count) {
				channelData.Nodes.Add(Node);
			}
			if (PreviewGraphicChanged != null) {
				PreviewGraphicChanged(this, null);
			}
		}

		/// <summary>
		/// Selects the draw node whose Tag sits at Index in the model, then repaints; -1 clears the
		/// selection. Only nodes currently in the draw list can be found.
		/// </summary>
		public void SetSelectedNode(int Index) {
			if (circularNodeList.Count > 0 &&
				Index != -1) {
				if (selectedCircularNode != null) {
					selectedCircularNode.IsSelected = false;
					selectedCircularNode = null;
				}
				foreach (IDrawNode node in circularNodeList) {
					if (node.Tag != null) {
						INode channelNode = (INode)node.Tag;
						if (channelData.Nodes.IndexOf(channelNode) == Index) {
							node.IsSelected = true;
							selectedCircularNode = node;
							this.SelectedNodeIndex = channelData.Nodes.IndexOf(channelNode);
							break;
						}
					}
				}
				PaintActionPanel();
			} else if (circularNodeList.Count > 0 &&
				Index == -1 && selectedCircularNode != null) {
				selectedCircularNode.IsSelected = false;
				this.selectedCircularNode = null;
				this.SelectedNodeIndex = -1;
				PaintActionPanel();
			}
		}
		#endregion
	}
}
