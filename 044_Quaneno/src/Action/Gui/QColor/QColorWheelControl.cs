/*
 * Hosts an HSB color wheel with a brightness strip on which the user places, selects, drags,
 * inserts and deletes an ordered list of color points joined by a path, and from which color
 * sequences are sampled along that path. Every mouse event goes to the current MouseHandler:
 * DefaultMouseHandler edits and selects points, while PickColorModeMouseHandler only moves the
 * current point. Ctrl and Shift are read from raw button-down messages that WndProc relays.
 * Insertions and removals raise cancellable events and renumber the points. SuppressUpdate is
 * shared state that callers set around multi-step changes so that InvalidateInternal refreshes
 * only once afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.QColor
{
	/// <summary>
	/// Owns the point collection, the wheel geometry (rebuilt on each resize) and the active mouse
	/// handler; painting is done entirely in OnPaint through ColorWheel.
	/// </summary>
	public class QColorWheelControl : UserControl
	{
		/// <summary>
		/// When true the path is closed from the last point back to the first, both when drawing
		/// and when ColorCapture samples colors.
		/// </summary>
		private bool loop;
		private bool showCurrentColorPoint;
		private bool pickColorMode;
		private bool multiSelect;
		private QColorWheelControlColorPoint currentColorPoint;
		/// <summary>
		/// Replaced as a whole when PickColorMode changes, so state kept inside a handler (pending
		/// Ctrl-click, Shift anchor, drag flags) does not carry over to the other mode.
		/// </summary>
		private QColorWheelControl.MouseHandler mouseHandler;

		protected Panel colorWheelPanel;
		protected Panel brightnessPanel;
		private ToolTip mouseMoveTip_old;
		/// <summary>
		/// Raised at the very start of WndProc, before base processing turns the message into
		/// MouseDown, so subscribers see modifier bits before the mouse handlers run.
		/// </summary>
		private event EventHandler<QColorWheelControl.QColorWheelControlWndProcEventArgs> WndProcing;
		protected Panel currentColorPointPanel;

		public event EventHandler<QColorWheelControlColorPointRemovingEventArgs> ColorPointsRemoving;
		public event EventHandler<QColorWheelControlColorPointAddedEventArgs> ColorPointsAdded;
		public event EventHandler<QColorWheelControlColorPointRemovedEventArgs> ColorPointsRemoved;
		public event EventHandler<QColorWheelControlColorPointAddingEventArgs> ColorPointsAdding;
		public event ColorPointStateChangedEventHandler ColorPointStateChanged;
		public event EventHandler Reversed;
		public event EventHandler MultiSelectChanged;
		public event QColorWheelControlColorPointEventHandler ColorPointContextMenuStripChanged;
		public event QColorWheelControlColorPointEventHandler ColorPointColorChanged;
		public event QColorWheelControlColorPointEventHandler ColorPointModeChanged;
		public event QColorWheelControlColorPointMouseEventHandler ColorPointMouseDown;
		public event QColorWheelControlColorPointMouseEventHandler ColorPointMouseMove;
		public event QColorWheelControlColorPointMouseEventHandler ColorPointMouseUp;
		public event QColorWheelControlColorPointEventHandler ColorPointColorBeginChange;
		public event QColorWheelControlColorPointEventHandler ColorPointColorEndChange;
		public event EventHandler CurrentColorPointChanged;
		public event EventHandler LoopChanged;

		/// <summary>
		/// 获取颜色点集合
		/// </summary>
		public QColorWheelControlColorPointCollection ColorPoints { get; }
		/// <summary>
		/// 是否复制首色点到末色点生成颜色路径
		/// </summary>
		public bool Loop
		{
			get => this.loop;
			set
			{
				// LoopChanged and a repaint happen only on a real change; the repaint is needed
				// because the closing segment appears or disappears.
				if (this.loop != value)
				{
					this.loop = value;
					this.OnLoopChanged();
					this.InvalidateInternal();
				}
			}
		}
		/// <summary>
		/// Sampling helper bound to this control, created once in the constructor.
		/// </summary>
		public ColorCapture ColorCaptrue { get; }
		public bool MultiSelect
		{
			get => this.multiSelect;
			set
			{
				if (this.multiSelect != value)
				{
					this.multiSelect = value;
					// On any change, on or off, every point other than CurrentColorPoint is
					// deselected; the current point keeps whatever selection it had.
					foreach (var item in this.ColorPoints)
					{
						if (item != this.CurrentColorPoint)
							item.Selected = false;
					}
					this.OnMultiSelectChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// 是否显示当前颜色点
		/// </summary>
		public bool ShowCurrentColorPoint
		{
			get => this.showCurrentColorPoint;
			set
			{
				if (this.showCurrentColorPoint != value)
				{
					this.showCurrentColorPoint = value;
					// OnResize is rerun because the brightness strip is shortened to make room for
					// the swatch above it, and OnResize also rebuilds ColorWheel with the new
					// rectangles.
					this.OnResize(this, null);
					this.InvalidateInternal();
				}
			}
		}
		/// <summary>
		/// 是否选色器模式
		/// </summary>
		public bool PickColorMode
		{
			get => this.pickColorMode;
			set
			{
				if (this.pickColorMode == value) return;
				this.pickColorMode = value;
				// A new handler instance is created on every switch; pick mode also changes how
				// QHsbColorWheel paints (only the current point, no path).
				this.mouseHandler = this.pickColorMode ? (MouseHandler)new QColorWheelControl.PickColorModeMouseHandler(this) : new QColorWheelControl.DefaultMouseHandler(this);
				this.InvalidateInternal();
			}
		}
		/// <summary>
		/// 获/取设当前颜色点
		/// </summary>
		public QColorWheelControlColorPoint CurrentColorPoint
		{
			get => this.currentColorPoint;
			set
			{
				if (this.currentColorPoint == value)
					return;
				this.currentColorPoint = value;
				// The wheel brightness follows the HSV value of the new current point, on the same
				// scale that GetColor takes as brightness (255 is full); with no current point it
				// drops to 0.
				this.ColorWheel.Brightness = this.currentColorPoint?.Color.Value ?? 0;
				this.OnCurrentColorPointChanged();
			}
		}
		/// <summary>
		/// A new instance is built by each OnResize call, so code reads it through this property
		/// and does not keep its own reference.
		/// </summary>
		internal QHsbColorWheel ColorWheel { get; private set; }
		/// <summary>
		/// 是否显示简易提示
		/// </summary>
		public bool ShowMouseTip { get; set; } = true;

		/// <summary>
		/// Chooses which Draw overload OnPaint uses; the handlers set it to MouseMove while the
		/// brightness strip is dragged and back to HSV on move and release.
		/// </summary>
		private ChangeStyle changeType = ChangeStyle.None;
		private readonly Point mouseMovePoint = Point.Empty;
		private Point mouseDownPoint = Point.Empty;
		private bool mouseDownInBrightness = false;
		private MouseWithVirtualKeyHandler mouseLBtnWithVKHandler = null;

		/// <summary>
		/// Shows RGB or brightness percentages next to the cursor; configured for zero delay in the
		/// constructor.
		/// </summary>
		private readonly ToolTip toolTip = new ToolTip();

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Always samples at full brightness 255, whatever the current brightness of the wheel is.
		/// </summary>
		public Color PointToColor(Point point)
		{
			return ColorWheel.GetColor(point, 255);
		}
		/// <summary>
		/// Rebuilds the list backwards from a snapshot and then renumbers every point with
		/// UpdateContext. Example: A,B,C become C,B,A with indexes 0,1,2. Only Reversed is raised
		/// here, not the adding or removed events that InsertColorPoint and RemoveColorPoint raise.
		/// An empty list returns before anything happens.
		/// </summary>
		public void Reverse()
		{
			if (this.ColorPoints.Count == 0)
				return;
			var snapshoot = new List<QColorWheelControlColorPoint>(this.ColorPoints);
			this.ColorPoints.ClearInternal();
			// Suppressing repaints while points are re-added and renumbered avoids a Refresh per
			// point; the single refresh happens after the flag is cleared.
			this.SuppressUpdate = true;
			for (int x = snapshoot.Count - 1; x >= 0; x--)
			{
				this.ColorPoints.AddInternal(snapshoot[x]);
			}
			for (int x = 0; x < this.ColorPoints.Count; x++)
			{
				this.ColorPoints[x].UpdateContext(this, x, true, false);
			}
			this.SuppressUpdate = false;
			this.OnReversed();
			this.InvalidateInternal();
		}
		/// <summary>
		/// 获取已选择的颜色点
		/// </summary>
		public QColorWheelControlSelectedColorPointCollection SelectedColorPoints
		{
			// Builds a new collection on every get, in ascending index order, from each point's
			// Selected flag.
			get
			{
				var list = new QColorWheelControlSelectedColorPointCollection();
				foreach (var x in this.ColorPoints)
				{
					if (x.Selected)
					{
						list.Add(x);
					}
				}
				return list;
			}
		}
		/// <summary>
		/// While true, InvalidateInternal() skips Refresh. It is a plain flag, not a counter, so
		/// the first caller that clears it ends suppression for everyone, including an outer caller
		/// that set it earlier.
		/// </summary>
		public bool SuppressUpdate { get; set; }
		/// <summary>
		/// Tests the wheel at the last location recorded by the mouse handler's DoMouseMove; after
		/// MouseLeave that location is Point.Empty. The new point is appended at the end with the
		/// full-brightness color found under that location.
		/// </summary>
		public bool AddColorPoint()
		{
			if (!this.ColorWheel.ColorRegion.IsVisible(this.mouseHandler.MouseLocation))
				return false;
			return this.AddColorPoint(new QColorWheelControlColorPoint(new QColorWheelControlColorPointColor(this.PointToColor(this.mouseHandler.MouseLocation))));
		}
		/// <summary>
		/// InitializeComponent must run first because OnResize reads the hidden panels it creates;
		/// the double-buffer, Opaque, UserPaint and AllPaintingInWmPaint styles make OnPaint
		/// responsible for the whole surface, background included.
		/// </summary>
		public QColorWheelControl()
		{
			this.InitializeComponent();
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.Opaque, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			this.ColorPoints = new QColorWheelControlColorPointCollection(this);
			this.ColorCaptrue = new ColorCapture(this);
			this.mouseHandler = new QColorWheelControl.DefaultMouseHandler(this);

			// Called directly because InitializeComponent sets Size before the Resize handler is
			// attached, so without this call ColorWheel would not exist before the first paint or
			// mouse event.
			this.OnResize(null, null);
			// InitialDelay 0 makes the tip appear as soon as SetToolTip calls Show.
			this.toolTip.InitialDelay = 0;
			this.toolTip.Active = true;
			this.toolTip.ShowAlways = true;
		}

		/// <summary>
		/// Hit test: true when location lies within 3 pixels of the line through point1 and point2
		/// and inside the bounding box of the segment. A vertical line uses horizontal distance, a
		/// horizontal one uses vertical distance, and any other line uses the perpendicular
		/// distance |a*x - y + c| / sqrt(a*a + 1). Example: (0,0) to (10,10) with location (5,7)
		/// gives a=1, c=0, distance 2/1.414 = 1.41, inside the box, so true; (12,12) has distance 0
		/// but X is beyond 10, so false.
		/// </summary>
		private bool ContainsPointAtSelectedColorPath(QColorWheelControlColorPoint point1, QColorWheelControlColorPoint point2, Point location)
		{

			double distance;
			// Integer differences are cast to double, so equal X values give an infinite slope, or
			// NaN when both points coincide (0/0), instead of throwing.
			var aFa = (double)(point2.Y - point1.Y) / (double)(point2.X - point1.X);
			if (double.IsInfinity(aFa) || double.IsNaN(aFa))
			{
				distance = Math.Abs(point1.X - location.X);
			}
			else if (aFa == 0)
			{
				distance = Math.Abs(point1.Y - location.Y);
				// In the horizontal case only the X range matters; a distance above 3 falls
				// through to the final check, which then returns false.
				if (distance <= 3)
				{
					if (location.X > Math.Max(point2.X, point1.X)
						|| location.X < Math.Min(point2.X, point1.X))
						return false;
					return true;
				}
			}
			else
			{
				var a = aFa;
				var c = point2.Y - a * point2.X;

				distance = Math.Abs(a * location.X + -1 * location.Y + c) / Math.Sqrt(a * a + 1);
			}
			if (distance <= 3)
			{
				if (location.Y > Math.Max(point2.Y, point1.Y) || location.Y < Math.Min(point2.Y, point1.Y))
					return false;
				else if (location.X > Math.Max(point2.X, point1.X) || location.X < Math.Min(point2.X, point1.X))
					return false;
				else
					return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Scans the segments from the first onward; a hit on the segment between points x-1 and x
		/// returns x, the index at which InsertColorPoint puts a new point between them. Example:
		/// with points 0,1,2 a click on the 1-2 segment yields 2. The closing segment drawn when
		/// Loop is on is not tested here.
		/// </summary>
		private bool TryGetSelectedColorIndexInPathes(Point location, out int index)
		{
			index = -1;
			for (int x = 0; x < this.ColorPoints.Count; x++)
			{
				var pt1 = this.ColorPoints[x];
				var pt2 = (QColorWheelControlColorPoint)null;
				if (x >= 1)
					pt2 = this.ColorPoints[x - 1];
				if (pt2 != null)
				{
					if (this.ContainsPointAtSelectedColorPath(pt2, pt1, location))
					{
						index = x;
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Lays out the hidden panels and builds a fresh wheel from their rectangles. The strip
		/// width w1 is 6% of the width and the wheel is a square of side min(Width-15-w1-20,
		/// Height-30) at (15,15). Example: a 518x533 control gives w1=31, candidate sides 452 and
		/// 503, so a 452 square whose right edge is 467, with the strip at x=487.
		/// </summary>
		private void OnResize(object sender, EventArgs e)
		{
			int w1 = (int)(this.Width * 0.06);
			int w2 = this.Width - 15 - w1 - 20;
			int w3 = this.Height - 15 - 15;
			int w = Math.Min(w2, w3);

			this.colorWheelPanel.Location = new Point(15, 15);
			this.colorWheelPanel.Size = new Size(w, w);
			// With the swatch shown it takes a w1 by w1 square at the top of the column and the
			// strip starts 5 pixels below it; otherwise the strip spans the full wheel height.
			if (this.ShowCurrentColorPoint)
			{
				this.currentColorPointPanel.Location = new Point(this.colorWheelPanel.Right + 20, this.colorWheelPanel.Top);
				this.currentColorPointPanel.Size = new Size(w1, w1);
				this.brightnessPanel.Location = new Point(colorWheelPanel.Right + 20, currentColorPointPanel.Bottom + 5);
				this.brightnessPanel.Size = new Size(w1, colorWheelPanel.Bottom - currentColorPointPanel.Bottom - 5);
			}
			else
			{
				this.brightnessPanel.Location = new Point(colorWheelPanel.Right + 20, colorWheelPanel.Top);
				this.brightnessPanel.Size = new Size(w1, colorWheelPanel.Bottom - colorWheelPanel.Top);
			}
			// The swatch rectangle is passed even when it is hidden; QHsbColorWheel draws into it
			// only when ShowCurrentColorPoint is true.
			this.ColorWheel = new QColorWheelControl.QHsbColorWheel(this,
				new Rectangle(colorWheelPanel.Location.X, colorWheelPanel.Location.Y, colorWheelPanel.Width, colorWheelPanel.Height),
				new Rectangle(this.brightnessPanel.Location.X, this.brightnessPanel.Location.Y, this.brightnessPanel.Width, this.brightnessPanel.Height),
				new Rectangle(this.currentColorPointPanel.Location.X, this.currentColorPointPanel.Location.Y, this.currentColorPointPanel.Width, this.currentColorPointPanel.Height)
			)
			{ AllowDrawBrightness = true };
			// Attached to each newly built wheel so that color changes coming from the wheel flow
			// into the current point.
			ColorWheel.ColorChanged += OnColorWheelColorChanged;
		}
		/// <summary>
		/// Searches points from the highest index down so that the topmost drawn marker wins, and
		/// makes the hit point current and selected. A left press on empty wheel area adds a point
		/// through DoMouseDownToAdd. Other points are then deselected unless MultiSelect is on with
		/// Ctrl held or a right click, and even then they are deselected when the right click
		/// landed on an unselected point. Returns whether a point was hit or added.
		/// </summary>
		private bool DoMouseDownToSelect(Point mouseLocation, MouseButtons button)
		{
			if (button == MouseButtons.Left && button == MouseButtons.Right)
				return false;
			bool foundSelected = false;
			int foundSelectedIndex = -1;
			bool rightButtonDownAtAnyOne = false;
			//查找选中的
			for (int x = ColorPoints.Count - 1; x >= 0; x--)
			{
				var item = ColorPoints[x];
				if (item.Region.IsVisible(mouseLocation.X, mouseLocation.Y))
				{
					changeType = ChangeStyle.HSV;
					foundSelected = true;
					CurrentColorPoint = item;
					if (!CurrentColorPoint.Selected && button == MouseButtons.Right)
						rightButtonDownAtAnyOne = true;
					bool yesNoToSelected = true;
					if (button == MouseButtons.Left)
					{
						yesNoToSelected = !(mouseLBtnWithVKHandler.HasControlKeyDown && CurrentColorPoint.Selected);
					}
					CurrentColorPoint.Selected = yesNoToSelected;
					foundSelectedIndex = x;
					break;
				}
			}
			// A press that hits no marker and lies outside the wheel changes nothing.
			if (!foundSelected && !ColorWheel.ColorRegion.IsVisible(mouseLocation))
			{
				return false;
			}
			bool addDone = false;
			int addIndex = -1;
			//查找可添加的
			if (!foundSelected && ColorWheel.ColorRegion.IsVisible(mouseLocation) && button == MouseButtons.Left)
			{
				//如果要添加点
				addDone = this.DoMouseDownToAdd(mouseLocation, out addIndex);
				if (!addDone)
				{
					return false;
				}
				foundSelected = true;
			}
			for (int x = 0; x < ColorPoints.Count; x++)
			{
				if (x == foundSelectedIndex)
					continue;
				if (addDone && x == addIndex)
					continue;

				var yesToUn = false;
				// && binds tighter than ||, so this reads (MultiSelect and Ctrl) or (MultiSelect
				// and right button).
				if (MultiSelect && this.mouseLBtnWithVKHandler.HasControlKeyDown
					|| (MultiSelect && button == MouseButtons.Right))
					yesToUn = true;
				if (!yesToUn || rightButtonDownAtAnyOne)
				{
					if (ColorPoints[x].Selected)
						ColorPoints[x].Selected = false;
				}
			}
			return foundSelected;
		}
		/// <summary>
		/// Samples the wheel at full brightness, then inserts the point into the segment under the
		/// mouse or appends it if the mouse is only inside the wheel. addedIndex is the new point's
		/// index, or -1 when nothing was added or an adding handler cancelled.
		/// </summary>
		private bool DoMouseDownToAdd(Point mouseLocation, out int addedIndex)
		{
			addedIndex = -1;
			var mousePoint = new Point(mouseLocation.X, mouseLocation.Y);
			// Brightness is forced to 255 so the sample has full value; setting CurrentColorPoint
			// afterwards moves the brightness to the new point's value, which is also 255.
			ColorWheel.Brightness = 255;
			var resultColor = ColorWheel.GetColor(mousePoint);
			var colorPoint = new QColorWheelControlColorPoint(new QColorWheelControlColorPointColor(resultColor));
			changeType = ChangeStyle.HSV;
			if (this.TryGetSelectedColorIndexInPathes(mousePoint, out var index))
			{
				//如果在已有点中修改颜色
				if (InsertColorPoint(index, colorPoint))
				{
					addedIndex = index;
					colorPoint.Selected = true;
					CurrentColorPoint = colorPoint;
					return true;
				}
			}
			else if (ColorWheel.ColorRegion.IsVisible(mousePoint))
			{
				//如果要添加颜色点
				if (AddColorPoint(colorPoint))
				{
					addedIndex = ColorPoints.Count - 1;
					colorPoint.Selected = true;
					CurrentColorPoint = colorPoint;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// All five mouse forwarders hand the event to the current handler, so switching
		/// PickColorMode changes behavior without rewiring any events.
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			mouseHandler.DoMouseDown(e);
		}
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			mouseHandler.DoMouseUp(e);
		}
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			this.mouseHandler.DoMouseMove(e);
		}
		private void OnMouseEnter(object sender, EventArgs e)
		{
			mouseHandler.DoMouseEnter();
		}
		private void OnMouseLeave(object sender, EventArgs e)
		{
			mouseHandler.DoMouseLeave();
		}
		/// <summary>
		/// Clears to BackColor by hand because the control is Opaque. MouseMove passes the drag
		/// location so the wheel reads brightness from the strip; Rgb and None pass the RGB of the
		/// current point (a default RGB when there is none); HSV and any other value pass its HSV
		/// (0,0,0 when there is none).
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(new SolidBrush(this.BackColor), 0, 0, this.Width, this.Height);
			switch (changeType)
			{
				case ChangeStyle.MouseMove:
					ColorWheel.Draw(e.Graphics, this.mouseHandler.MouseDownLocation);
					break;
				case ChangeStyle.Rgb:
				case ChangeStyle.None:
					ColorWheel.Draw(e.Graphics,
						CurrentColorPoint != null ? ColorHandler.HSVtoRGB(CurrentColorPoint.Color.Hsv) : new ColorHandler.RGB());
					break;
				case ChangeStyle.HSV:
				default:
					ColorWheel.Draw(e.Graphics,
						CurrentColorPoint != null ? CurrentColorPoint.Color.Hsv : new ColorHandler.HSV(0, 0, 0));
					break;
			}
		}
		/// <summary>
		/// The protected virtual raisers from here on let a subclass intercept each event before
		/// public subscribers see it.
		/// </summary>
		protected virtual void OnMultiSelectChanged(EventArgs e)
		{
			MultiSelectChanged?.Invoke(this, e);
		}
		protected virtual void OnColorPointContextMenuStripChanged(QColorWheelControlColorPointEventArgs e)
		{
			ColorPointContextMenuStripChanged?.Invoke(this, e);
		}
		protected virtual void OnColorPointColorChanged(QColorWheelControlColorPointEventArgs e)
		{
			ColorPointColorChanged?.Invoke(this, e);
		}
		protected virtual void OnColorPointModeChanged(QColorWheelControlColorPointEventArgs e)
		{
			ColorPointModeChanged?.Invoke(this, e);
		}
		protected virtual void OnCurrentColorPointChanged(EventArgs e)
		{
			CurrentColorPointChanged?.Invoke(this, e);
		}
		protected virtual void OnReversed()
		{
			this.Reversed?.Invoke(this, new EventArgs());
		}
		protected virtual void OnLoopChanged()
		{
			this.LoopChanged?.Invoke(this, EventArgs.Empty);
		}
		protected virtual void OnColorPointMouseDown(QColorWheelControlColorPointMouseEventArgs e)
		{
			this.ColorPointMouseDown?.Invoke(this, e);
		}
		protected virtual void OnColorPointMouseUp(QColorWheelControlColorPointMouseEventArgs e)
		{
			this.ColorPointMouseUp?.Invoke(this, e);
		}
		protected virtual void OnColorPointMouseMove(QColorWheelControlColorPointMouseEventArgs e)
		{
			this.ColorPointMouseMove?.Invoke(this, e);
		}
		protected virtual void OnColorPointColorBeginChange(QColorWheelControlColorPointEventArgs e)
		{
			this.ColorPointColorBeginChange?.Invoke(this, e);
		}
		protected virtual void OnColorPointColorEndChange(QColorWheelControlColorPointEventArgs e)
		{
			this.ColorPointColorEndChange?.Invoke(this, e);
		}
		/// <summary>
		/// Modifier subscribers run first. WM_CONTEXTMENU is handled here and never reaches base:
		/// lParam packs screen X in the low 16 bits and Y in the high 16 bits, converted to client
		/// coordinates. The first point whose Bounds contain the cursor and that has its own menu
		/// shows it; otherwise the control's menu opens. Point menus are looked for only when the
		/// control itself has a ContextMenuStrip.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			this.OnWndProcing(ref m);
			if (m.Msg == Constants.WM_CONTEXTMENU)
			{
				if (this.ContextMenuStrip != null)
				{
					// Casting each half to short sign-extends it, so coordinates left of or above
					// the primary screen stay negative.
					int y = unchecked((short)((int)(long)m.LParam >> 16 & 65535));
					int x = unchecked((short)((int)(long)m.LParam & 65535));
					var point = this.PointToClient(new Point(x, y));
					bool found = false;
					foreach (var colorPoint in this.ColorPoints)
					{
						if (colorPoint.Bounds.Contains(point) && colorPoint.ContextMenuStrip != null)
						{
							colorPoint.ContextMenuStrip.Show(this, point);
							found = true;
							break;
						}
					}
					if (!found)
					{
						this.ContextMenuStrip.Show(this, point);
					}
				}
			}
			else
			{
				base.WndProc(ref m);
			}
			
		}
		/// <summary>
		/// Delete removes only CurrentColorPoint, not every selected point; the result of Remove is
		/// ignored.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				if (CurrentColorPoint != null)
				{
					if (ColorPoints.Remove(CurrentColorPoint))
					{ }
				}
			}
		}

		/// <summary>
		/// Copies the wheel color into the current point. The incoming color is rebuilt with alpha
		/// 255 before comparing, and the point is only assigned when it differs, so an unchanged
		/// color does not raise ColorPointColorChanged. SuppressUpdate around the assignment keeps
		/// that event's InvalidateInternal from refreshing.
		/// </summary>
		private void OnColorWheelColorChanged(object sender, ColorChangedEventArgs e)
		{
			if (CurrentColorPoint != null)
			{
				this.SuppressUpdate = true;
				var origColor = CurrentColorPoint.Color;
				var newColor = Color.FromArgb(e.Color.R, e.Color.G, e.Color.B);
				if (!origColor.Argb.Equals(newColor))
				{
					CurrentColorPoint.Color = e.Color;
				}
				this.SuppressUpdate = false;
			}
		}

		/// <summary>
		/// Message is a struct, so subscribers receive a copy and cannot change the message that
		/// WndProc goes on to process.
		/// </summary>
		private void OnWndProcing(ref Message m)
		{
			this.WndProcing?.Invoke(this, new QColorWheelControl.QColorWheelControlWndProcEventArgs(ref m));
		}

		/// <summary>
		/// Over the strip, or while mouseDownInBrightness is set, shows brightness as an integer
		/// percentage, e.g. 128*100/255 = 50%. Over the wheel it shows the stored color of the
		/// topmost point under the cursor, otherwise the full-brightness wheel color, each channel
		/// as c*100/255 (255 gives 100, 128 gives 50). Anywhere else the tip is hidden. The tip
		/// sits half a cursor size right of and below the pointer.
		/// </summary>
		private void SetToolTip(Point location)
		{
			if (ColorWheel.BrightnessRegion.IsVisible(location) || this.mouseDownInBrightness)
			{
				int b = ColorWheel.GetBrightness(location) * 100 / 255;
				this.toolTip.Show(string.Format("{0}%", b), this, new Point(location.X + this.Cursor.Size.Width / 2, location.Y + this.Cursor.Size.Height / 2));
			}
			else if (ColorWheel.ColorRegion.IsVisible(location))
			{
				bool found = false;
				var colorPoint = (QColorWheelControlColorPoint)null;
				for (int x = ColorPoints.Count - 1; x >= 0; x--)
				{
					var item = ColorPoints[x];
					if (!item.Region.IsVisible(location))
						continue;
					found = true;
					colorPoint = item;
					break;
				}
				Color color = found ? colorPoint.Color.Argb : ColorWheel.GetColor(location, 255);
				var tip = string.Format("R={0}%, G={1}%, B={2}%", color.R * 100 / 255, color.G * 100 / 255, color.B * 100 / 255);

				this.toolTip.Active = true;
				this.toolTip.Show(tip, this, new Point(location.X + this.Cursor.Size.Width / 2, location.Y + this.Cursor.Size.Height / 2));
			}
			else
			{
				this.toolTip.Hide(this);
			}
		}
		private void HideToolTip()
		{
			if (this.toolTip != null)
				this.toolTip.Hide(this);
		}
		/// <summary>
		/// Starts from the default cursor and leaves it there in pick mode. Hand means a marker is
		/// under the cursor; Cross means the cursor is on a segment, where a left press inserts a
		/// point. Here last is the point at x and cur the one before it; the closing segment is
		/// tested only when Loop is on and there are at least three points.
		/// </summary>
		private void SetMouseMoveCursor(Point mouseLocation)
		{
			this.Cursor = this.DefaultCursor;
			if (this.PickColorMode)
				return;
			bool colorRegionVisible = ColorWheel.ColorRegion.IsVisible(mouseLocation);
			for (int x = 0; x < this.ColorPoints.Count; x++)
			{
				var last = this.ColorPoints[x];
				var cur = (QColorWheelControlColorPoint)null;
				if (x >= 1)
					cur = this.ColorPoints[x - 1];
				if (last.Region.IsVisible(mouseLocation.X, mouseLocation.Y))
				{
					this.Cursor = Cursors.Hand;
					break;
				}
				else if (!colorRegionVisible)
				{ }
				else
				{
					if (cur != null)
					{
						if (this.ContainsPointAtSelectedColorPath(cur, last, mouseLocation))
						{
							this.Cursor = Cursors.Cross;
							break;
						}
					}
					if (this.Loop && x == this.ColorPoints.Count - 1 && x >= 2)
					{
						last = this.ColorPoints[0];
						cur = this.ColorPoints[this.ColorPoints.Count - 1];
						if (this.ContainsPointAtSelectedColorPath(cur, last, mouseLocation))
						{
							this.Cursor = Cursors.Cross;
							break;
						}
					}
				}
			}
		}

		private Color RgbToColor(ColorHandler.RGB rgb)
		{
			return Color.FromArgb(rgb.Red, rgb.Green, rgb.Blue);
		}

		/// <summary>
		/// These internal raisers let the point collection report adding and removing through the
		/// control's public events.
		/// </summary>
		internal void OnColorPointsRemoving(QColorWheelControlColorPointRemovingEventArgs e)
		{
			this.ColorPointsRemoving?.Invoke(this, e);
		}
		internal void OnColorPointsAdded(QColorWheelControlColorPointAddedEventArgs e)
		{
			this.ColorPointsAdded?.Invoke(this, e);
		}
		internal void OnColorPointsRemoved(QColorWheelControlColorPointRemovedEventArgs e)
		{
			this.ColorPointsRemoved?.Invoke(this, e);
		}
		internal void OnColorPointsAdding(QColorWheelControlColorPointAddingEventArgs e)
		{
			ColorPointsAdding?.Invoke(this, e);
		}
		/// <summary>
		/// Does nothing when the state is already as requested. Selecting without MultiSelect first
		/// clears Selected on every other point, so at most one point stays selected; the new state
		/// is then stored through the collection and one repaint is requested.
		/// </summary>
		internal void SetColorPointSelected(int index, bool selected)
		{
			if (this.ColorPoints[index].Selected == selected)
				return;
			if (selected)
			{
				if (!this.MultiSelect)
				{
					for (int x = ColorPoints.Count - 1; x >= 0; x--)
					{
						if (x == index)
							continue;
						var item = ColorPoints[x];
						if (item.Selected)
						{
							item.Selected = false;
						}
					}
				}
				this.ColorPoints.SetColorPointState(index, QColorWheelControlColorPointStates.Selected, true);
			}
			else
			{
				this.ColorPoints.SetColorPointState(index, QColorWheelControlColorPointStates.Selected, false);
			}
			this.InvalidateInternal();
		}
		/// <summary>
		/// Only repaints so that a changed mode shows; the mode itself is held by the point.
		/// </summary>
		internal void SetColorPointMode(int index, ColorMode mode)
		{
			this.InvalidateInternal();
		}
		/// <summary>
		/// Raises a cancellable Removing event before touching anything; a cancel or a point not in
		/// the collection returns false. After removal the following points are renumbered from the
		/// old index, Removed is raised, and a removed current point is replaced by the point now
		/// at that index or, if it was last, the one before. Example: removing current index 3 of 4
		/// skips x=3 (count is now 3) and picks index 2.
		/// </summary>
		internal bool RemoveColorPoint(QColorWheelControlColorPoint item)
		{
			if (ColorPoints.Contains(item))
			{
				int index = item.Index;
				bool currentIsInvalid = false;
				var eventArgs = new QColorWheelControlColorPointRemovingEventArgs(1, index);
				this.OnColorPointsRemoving(eventArgs);
				if (eventArgs.Cancel)
					return false;
				if (this.CurrentColorPoint == item)
					currentIsInvalid = true;
				if (ColorPoints.RemoveInternal(item))
				{
					for (int x = index; x < ColorPoints.Count; x++)
					{
						ColorPoints[x].UpdateContext(this, x, false, false);
					}
					this.OnColorPointsRemoved(new QColorWheelControlColorPointRemovedEventArgs(1, index));
					if (currentIsInvalid)
					{
						bool found = false;
						// Walks down from the removed index; the count guard leaves current null
						// once the list is empty.
						for (int x = index; x >= 0 && this.ColorPoints.Count > 0; x--)
						{
							if (x >= this.ColorPoints.Count)
								continue;
							this.CurrentColorPoint = this.ColorPoints[x];
							found = true;
							break;
						}
						if (!found)
						{
							this.CurrentColorPoint = null;
						}
					}
					this.InvalidateInternal();
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Appending is inserting at Count, so it raises the same events and renumbering.
		/// </summary>
		internal bool AddColorPoint(QColorWheelControlColorPoint item)
		{
			return InsertColorPoint(ColorPoints.Count, item);
		}
		/// <summary>
		/// Raises a cancellable Adding event for one point at index before the insert. Every point
		/// from index to the end is renumbered with UpdateContext; the last argument is true only
		/// for the inserted point. Added is raised, then a repaint is requested.
		/// </summary>
		internal bool InsertColorPoint(int index, QColorWheelControlColorPoint item)
		{
			var eventArgs = new QColorWheelControlColorPointAddingEventArgs(1, index);
			this.OnColorPointsAdding(eventArgs);
			if (eventArgs.Cancel)
				return false;
			ColorPoints.InsertInternal(index, item);
			for (int x = index; x < ColorPoints.Count; x++)
			{
				ColorPoints[x].UpdateContext(this, x, true, x == index);
			}
			this.OnColorPointsAdded(new QColorWheelControlColorPointAddedEventArgs(1, index));
			InvalidateInternal();
			return true;
		}
		/// <summary>
		/// Unlike RemoveColorPoint there is no Removing event and no cancel; one Removed event
		/// reports all num points from index 0. Clearing CurrentColorPoint also raises
		/// CurrentColorPointChanged and sets wheel brightness to 0.
		/// </summary>
		internal void ClearColorPoints()
		{
			int num = ColorPoints.Count;
			if (num > 0)
			{
				ColorPoints.ClearInternal();
				CurrentColorPoint = null;
				this.OnColorPointsRemoved(new QColorWheelControlColorPointRemovedEventArgs(num, 0));
				this.InvalidateInternal();
			}
		}
		internal void OnColorPointStateChanged(QColorWheelControlColorPointStateChangedEventArgs e)
		{
			this.ColorPointStateChanged?.Invoke(this, e);
		}
		internal void OnColorPointContextMenuStripChanged(QColorWheelControlColorPoint colorPoint)
		{
			this.OnColorPointContextMenuStripChanged(new QColorWheelControlColorPointEventArgs(colorPoint));
		}
		/// <summary>
		/// A point's color change needs a repaint because its marker, the path and the swatch use
		/// it.
		/// </summary>
		internal void OnColorPointColorChanged(QColorWheelControlColorPoint item)
		{
			this.OnColorPointColorChanged(new QColorWheelControlColorPointEventArgs(item));
			this.InvalidateInternal();
		}
		internal void OnColorPointModeChanged(QColorWheelControlColorPoint item)
		{
			this.OnColorPointModeChanged(new QColorWheelControlColorPointEventArgs(item));
		}
		/// <summary>
		/// Raises the public event before repainting, so subscribers that change selection or state
		/// are reflected in the same refresh.
		/// </summary>
		internal void OnCurrentColorPointChanged()
		{
			OnCurrentColorPointChanged(EventArgs.Empty);
			InvalidateInternal();
		}
		internal void InvalidateInternal()
		{
			this.InvalidateInternal(false);
		}
		/// <summary>
		/// Uses Refresh, which repaints synchronously, rather than Invalidate; passing true
		/// repaints even while SuppressUpdate is set.
		/// </summary>
		internal void InvalidateInternal(bool ignoreSuppressUpdate)
		{
			if (!(this.SuppressUpdate) || ignoreSuppressUpdate)
			{
				this.Refresh();
			}
		}

		#region Windows components
		/// <summary>
		/// The three panels are hidden and serve only as layout rectangles for OnResize; the
		/// control's mouse, key and resize events are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.colorWheelPanel = new System.Windows.Forms.Panel();
			this.brightnessPanel = new System.Windows.Forms.Panel();
			this.mouseMoveTip_old = new System.Windows.Forms.ToolTip(this.components);
			this.currentColorPointPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// colorWheelPanel
			// 
			this.colorWheelPanel.Location = new System.Drawing.Point(16, 16);
			this.colorWheelPanel.Name = "colorWheelPanel";
			this.colorWheelPanel.Size = new System.Drawing.Size(445, 504);
			this.colorWheelPanel.TabIndex = 3;
			this.colorWheelPanel.Visible = false;
			// 
			// brightnessPanel
			// 
			this.brightnessPanel.Location = new System.Drawing.Point(467, 57);
			this.brightnessPanel.Name = "brightnessPanel";
			this.brightnessPanel.Size = new System.Drawing.Size(36, 463);
			this.brightnessPanel.TabIndex = 2;
			this.brightnessPanel.Visible = false;
			// 
			// mouseMoveTip_old
			// 
			this.mouseMoveTip_old.AutomaticDelay = 0;
			this.mouseMoveTip_old.UseAnimation = false;
			this.mouseMoveTip_old.UseFading = false;
			// 
			// currentColorPointPanel
			// 
			this.currentColorPointPanel.Location = new System.Drawing.Point(467, 16);
			this.currentColorPointPanel.Name = "currentColorPointPanel";
			this.currentColorPointPanel.Size = new System.Drawing.Size(36, 35);
			this.currentColorPointPanel.TabIndex = 4;
			this.currentColorPointPanel.Visible = false;
			// 
			// QColorWheelControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.currentColorPointPanel);
			this.Controls.Add(this.colorWheelPanel);
			this.Controls.Add(this.brightnessPanel);
			this.Name = "QColorWheelControl";
			this.Size = new System.Drawing.Size(518, 533);
			this.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.Resize += new System.EventHandler(this.OnResize);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			this.MouseEnter += new System.EventHandler(OnMouseEnter);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.ResumeLayout(false);

		}

		#endregion
		/// <summary>
		/// components holds the designer-created tooltip; the panels are child controls and are
		/// disposed by base.Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Turns the point path into color lists by sampling the owner's wheel; every call reads
		/// the owner's current points, Loop and ColorWheel.
		/// </summary>
		public class ColorCapture
		{
			private readonly QColorWheelControl owner;

			internal ColorCapture(QColorWheelControl owner)
			{
				this.owner = owner;
			}
			/// <summary>
			/// Treats length as the total path length shared equally by the segments, whatever
			/// their pixel lengths, and takes a sample every interval plus the last point's color.
			/// Example: three points, Loop off, length 10, interval 5 give segment length 5 and
			/// count 2, so samples at offsets 0 and 5 on the first segment, then the last point.
			/// With no points the result is empty; with one point and Loop off only that point's
			/// color is returned.
			/// </summary>
			public IEnumerable<Color> GetColors(double length, double interval)
			{
				if (interval > length)
				{
					// Thrown before the length check, so a zero length with a positive interval
					// throws instead of returning an empty list.
					throw new ArgumentException("Length must be large than interval.", "interval");
				}
				var result = new List<Color>();
				if (length == 0)
					return result;
				var colors = new List<QColorWheelControlColorPoint>();
				colors.AddRange(this.owner.ColorPoints);
				// The first point is appended again so that the closing segment is sampled like
				// any other.
				if (this.owner.Loop && colors.Count > 0)
				{
					colors.Add(colors[0]);
				}
				int pointsOffset = colors.Count - 1;
				double pathLength = length / pointsOffset;
				double count = length / interval;
				// When length is not a multiple of interval one more sample is taken; count stays
				// a double, so i runs up to the first integer not below it.
				if (length % interval != 0)
				{
					count++;
				}
				for (int i = 0, p = 1; i < count && p < colors.Count; i++)
				{
					// p moves to the next segment once i*interval passes the segment boundary.
					if (i * interval > p * pathLength)
					{
						p++;
					}
					QColorWheelControlColorPoint startPoint = colors[p - 1];
					QColorWheelControlColorPoint endPoint = colors[p];
					double offset = i * interval - (p - 1) * pathLength;
					// Same slope trick as the hit test: a vertical segment gives an infinite
					// slope, or NaN for a zero-length one, and is sampled by Y instead of by the
					// line equation.
					double a = (double)(endPoint.Y - startPoint.Y) / (double)(endPoint.X - startPoint.X);
					double x, y;
					if (double.IsInfinity(a) || double.IsNaN(a))
					{
						x = endPoint.X;
						y = startPoint.Y + (endPoint.Y - startPoint.Y) * offset / (pathLength);
					}
					else
					{
						double c = endPoint.Y - a * endPoint.X;

						x = startPoint.X + (endPoint.X - startPoint.X) * offset / (pathLength);
						y = a * x + c;
					}
					Color color = this.owner.ColorWheel.GetColor(new Point((int)x, (int)y));
					result.Add(color);
				}
				// The final color is taken at the last entry's location, which is the first point
				// again when Loop is on.
				if (colors.Count > 0)
				{
					var point = colors[colors.Count - 1];
					result.Add(this.owner.ColorWheel.GetColor(point.Location));
				}
				return result;
			}
			/// <summary>
			/// Samples only the segment that starts at startIndex, choosing the method by that
			/// point's Mode; a mode not listed yields an empty list.
			/// </summary>
			public IEnumerable<Color> GetColors(int startIndex, double length, double interval)
			{
				if (interval > length)
				{
					throw new ArgumentException("Length must be large than interval.", "interval");
				}
				if (startIndex >= this.owner.ColorPoints.Count)
				{
					throw new ArgumentException("index is invalid", "index");
				}
				var result = new List<Color>();
				if (length == 0)
					return result;
				var colors = new List<QColorWheelControlColorPoint>();
				colors.AddRange(this.owner.ColorPoints);
				QColorWheelControlColorPoint firstPoint = colors[startIndex];
				switch (firstPoint.Mode)
				{
					case ColorMode.NoChange:
						result.AddRange(this.GetColorsByNochange(startIndex, length, interval));
						break;
					case ColorMode.GradualChange:
						result.AddRange(this.GetColorsByGradualChange(startIndex, length, interval));
						break;
					case ColorMode.OnRoute:
						result.AddRange(this.GetColorsByOnRoute(startIndex, length, interval));
						break;
				}
				return result;
			}
			/// <summary>
			/// Repeats the point's own color once for each offset from 0 to length in steps of
			/// interval, plus once more when length is not a multiple. Example: length 10, interval
			/// 4 gives offsets 0, 4 and 8 plus one extra, four colors.
			/// </summary>
			private IEnumerable<Color> GetColorsByNochange(int index, double length, double interval)
			{
				var point = this.owner.ColorPoints[index];
				var result = new List<Color>();
				for (double offset = 0; offset <= length; offset += interval)
				{
					result.Add(point.Color.Argb);
				}
				if (length % interval != 0)
				{
					result.Add(point.Color.Argb);
				}
				return result;
			}
			/// <summary>
			/// Blends RGB linearly from this point to the next one, which is the first point when
			/// this is the last and Loop is on; the last point without Loop falls back to a
			/// constant color. Example: R from 0 to 200 over length 10 with interval 5 gives 0, 100
			/// and 200. Each channel is truncated toward zero.
			/// </summary>
			private IEnumerable<Color> GetColorsByGradualChange(int index, double length, double interval)
			{
				var point = this.owner.ColorPoints[index];
				int pointsOffset = this.owner.ColorPoints.Count - 1;
				var nextPoint = (QColorWheelControlColorPoint)null;
				if (index == pointsOffset)
				{
					if (this.owner.Loop)
					{
						nextPoint = this.owner.ColorPoints[0];
					}
					else
					{
						return this.GetColorsByNochange(index, length, interval);
					}
				}
				else
				{
					nextPoint = this.owner.ColorPoints[index + 1];
				}
				var firstColor = point.Color.Argb;
				var lastColor = nextPoint.Color.Argb;
				int rOffset = lastColor.R - firstColor.R;
				int gOffset = lastColor.G - firstColor.G;
				int bOffset = lastColor.B - firstColor.B;
				var result = new List<Color>();
				for (double offset = 0; offset <= length; offset += interval)
				{
					var currentColor = Color.FromArgb(firstColor.R + (int)((offset / length) * rOffset),
						firstColor.G + (int)((offset / length) * gOffset),
						firstColor.B + (int)((offset / length) * bOffset)
					);
					result.Add(currentColor);
				}
				// The extra sample for a remainder is the next point's exact color, so the
				// sequence always ends on it.
				if (length % interval != 0)
				{
					result.Add(nextPoint.Color.Argb);
				}
				return result;
			}
			/// <summary>
			/// Walks the straight line on the wheel between the two points and samples the wheel at
			/// each step with the brightness fixed to the first point's HSV value, so hue and
			/// saturation follow the route. The next-point and Loop rules are the same as in
			/// GetColorsByGradualChange.
			/// </summary>
			private IEnumerable<Color> GetColorsByOnRoute(int index, double length, double interval)
			{
				var point = this.owner.ColorPoints[index];
				var nextPoint = (QColorWheelControlColorPoint)null;
				int pointsOffset = this.owner.ColorPoints.Count - 1;
				if (index == pointsOffset)
				{
					if (this.owner.Loop)
					{
						nextPoint = this.owner.ColorPoints[0];
					}
					else
					{
						return this.GetColorsByNochange(index, length, interval);
					}
				}
				else
				{
					nextPoint = this.owner.ColorPoints[index + 1];
				}
				var firstColor = point.Color.Argb;
				var result = new List<Color>();
				double xOffset = nextPoint.X - point.X;
				double yOffset = nextPoint.Y - point.Y;
				double a = yOffset / xOffset;
				for (double offset = 0; offset <= length; offset += interval)
				{
					double x, y;
					if (double.IsInfinity(a) || double.IsNaN(a))
					{
						x = nextPoint.X;
						y = point.Y + yOffset * (offset / length);
					}
					else
					{
						double c = nextPoint.Y - a * nextPoint.X;

						x = point.X + xOffset * (offset / length);
						y = a * x + c;
					}
					var hsv = ColorHandler.RGBtoHSV(new ColorHandler.RGB(firstColor.R, firstColor.G, firstColor.B));
					var currentColor = this.owner.ColorWheel.GetColor(new Point((int)x, (int)y), hsv.Value);
					result.Add(currentColor);
				}
				if (length % interval != 0)
				{
					result.Add(nextPoint.Color.Argb);
				}
				return result;

			}

		}
		/// <summary>
		/// Adapts the base wheel for the control: exposes its regions and protected helpers as
		/// internal members and draws the path, markers and swatch over the base display.
		/// </summary>
		internal class QHsbColorWheel : HsbColorWheel
		{
			private readonly Rectangle currentColorPointRectangle;
			private readonly QColorWheelControl owner;

			public QHsbColorWheel(QColorWheelControl owner, Rectangle colorRectangle, Rectangle brightnessRectangle, Rectangle currentColorPointRectangle)
				: base(colorRectangle, brightnessRectangle)
			{
				this.owner = owner;
				Brightness = 255;
				// The base's own selection marker is turned off because the control's color points
				// are drawn instead.
				AllowDrawSelectedPoint = false;
				this.currentColorPointRectangle = currentColorPointRectangle;
			}
			public Font Font { get => owner.Font; }
			public Region ColorRegion { get => this.colorRegion; }
			public Region BrightnessRegion { get => this.brightnessRegion; }
			/// <summary>
			/// The base display is drawn first so the overlays land on top; pick mode draws only
			/// the current point and no path.
			/// </summary>
			protected override void UpdateDisplay()
			{
				base.UpdateDisplay();
				if (this.owner.PickColorMode)
				{
					DrawColorPointPicker();
				}
				else
				{
					this.DrawSelectedColorPointers();
				}
				this.DrawCurrentColorPoint();
			}
			private void DrawColorPointPicker()
			{
				var o = this.owner.CurrentColorPoint;
				o?.Paint();
			}
			/// <summary>
			/// Segments are drawn in yellow before any marker so markers cover the line ends. The
			/// closing segment from the last point to the first is added only when Loop is on and
			/// there are at least three points.
			/// </summary>
			private void DrawSelectedColorPointers()
			{
				var points = owner.ColorPoints;
				for (int x = 0; x < points.Count; x++)
				{
					var point = points[x];
					if (x > 0)
					{
						var lastPoint = points[x - 1];
						Graphics.DrawLine(new Pen(Color.Yellow), lastPoint.Location, point.Location);
						if (x >= 2 && x == points.Count - 1 && owner.Loop)
						{
							lastPoint = points[x];
							point = points[0];
							Graphics.DrawLine(new Pen(Color.Yellow), lastPoint.Location, point.Location);
						}
					}
				}
				foreach (var item in points)
				{
					item.Paint();
				}
			}
			/// <summary>
			/// Draws an RGB percentage box next to the mouse point. The box goes right of the
			/// cursor, flips to the left when its right edge would leave the wheel region, and
			/// returns to the right if that would go below 0; the same rule is applied vertically.
			/// </summary>
			private void DrawMouseTip()
			{
				if (!ColorRegion.IsVisible(this.owner.mouseMovePoint))
					return;
				var location = this.owner.mouseMovePoint;
				var color = GetColor(location, 255);
				var tip = string.Format("R={0}%, G={1}%, B={2}%", color.R * 100 / 255, color.G * 100 / 255, color.B * 100 / 255);
				int x = location.X + this.owner.Cursor.Size.Width;
				int y = location.Y + this.owner.Cursor.Size.Height / 2;
				var tipSize = base.Graphics.MeasureString(tip, this.owner.Font);
				if (!this.owner.ColorWheel.ColorRegion.IsVisible(x + tipSize.Width, y))
				{
					x = location.X - this.owner.Cursor.Size.Width / 2 - (int)tipSize.Width;
					if (x < 0)
					{
						x = location.X + this.owner.Cursor.Size.Width;
					}
				}
				if (!this.owner.ColorWheel.ColorRegion.IsVisible(x, y + tipSize.Height))
				{
					y = location.Y - (int)tipSize.Height;
					if (y < 0)
					{
						y = location.Y + this.owner.Cursor.Size.Height / 2;
					}
				}
				using (var textBrush = new SolidBrush(Color.Black))
				using (var brush = new SolidBrush(Color.FromArgb(255, 255, 255, 225)))
				{
					base.Graphics.FillRectangle(brush, x, y, tipSize.Width, tipSize.Height);
					base.Graphics.DrawRectangle(new Pen(textBrush), x, y, tipSize.Width, tipSize.Height);
					base.Graphics.DrawString(tip, this.owner.Font, textBrush, new RectangleF(x, y, tipSize.Width + 2, tipSize.Height));
				}

			}
			/// <summary>
			/// Fills the swatch with the current point's color and centres its Text in black; with
			/// no current point only the focus frame is drawn.
			/// </summary>
			private void DrawCurrentColorPoint()
			{
				if (!owner.ShowCurrentColorPoint)
					return;
				var colorPoint = this.owner.CurrentColorPoint;
				if (colorPoint != null)
				{
					using (var hsb = new SolidBrush(colorPoint.Color.Argb))
					using (var blackBrush = new SolidBrush(Color.Black))
					{
						Graphics.FillRectangle(hsb, this.currentColorPointRectangle);
						var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
						Graphics.DrawString(colorPoint.Text, this.owner.Font, blackBrush, this.currentColorPointRectangle, sf);
						ControlPaint.DrawFocusRectangle(Graphics, this.currentColorPointRectangle, Color.Empty, Color.Black);
					}

				}
				else
				{
					ControlPaint.DrawFocusRectangle(Graphics, this.currentColorPointRectangle, Color.Empty, Color.Black);
				}
			}
			/// <summary>
			/// The new members from here re-expose base methods as internal so the control and its
			/// nested classes can call them.
			/// </summary>
			internal new ColorHandler.HSV GetHSV(Point point)
			{
				return base.GetHSV(point);
			}
			internal new Color GetColor(Point point)
			{
				return base.GetColor(point);
			}
			internal new Color GetColor(Point point, int brightness)
			{
				return base.GetColor(point, brightness);
			}
			internal new Point GetPoint(Color color)
			{
				return base.GetPoint(color);
			}
			internal new Point GetPoint(ColorHandler.HSV hsv)
			{
				return base.GetPoint(hsv);
			}
			internal new int GetBrightness(Point point)
			{
				return base.GetBrightness(point);
			}
			/// <summary>
			/// Forwards to the owner's flag so the wheel and the control share one suppression
			/// state.
			/// </summary>
			public bool SuppressUpdate
			{
				get => this.owner.SuppressUpdate;
				set => this.owner.SuppressUpdate = value;
			}

			public void Draw(Graphics g, Point mousePoint)
			{
				base.Draw(g, mousePoint);
			}
		}
		/// <summary>
		/// Label-based tip that uses the same placement rules as DrawMouseTip, moving itself
		/// instead of painting.
		/// </summary>
		private class MouseMoveTip : System.Windows.Forms.Label
		{
			private readonly QColorWheelControl owner;

			public MouseMoveTip(QColorWheelControl owner)
			{
				this.owner = owner;
				Initialize();
			}
			private void Initialize()
			{
				this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
				this.SetStyle(ControlStyles.DoubleBuffer, true);
				this.AutoSize = true;
				this.BackColor = Color.FromArgb(255, 255, 255, 225);
				base.BorderStyle = BorderStyle.FixedSingle;
			}
			public void Show(Color color, Point mouselocation)
			{
				var tip = string.Format("R={0}%, G={1}%, B={2}%", color.R * 100 / 255, color.G * 100 / 255, color.B * 100 / 255);
				this.Text = tip;
				int x = mouselocation.X + this.owner.Cursor.Size.Width;
				int y = mouselocation.Y + this.owner.Cursor.Size.Height / 2;

				if (!this.owner.ColorWheel.ColorRegion.IsVisible(x + this.Width, y))
				{
					x = mouselocation.X - this.owner.Cursor.Size.Width / 2 - this.Width;
					if (x < 0)
					{
						x = mouselocation.X + this.owner.Cursor.Size.Width;
					}
				}
				if (!this.owner.ColorWheel.ColorRegion.IsVisible(x, y + this.Height))
				{
					y = mouselocation.Y - this.Height;
					if (y < 0)
					{
						y = mouselocation.Y + this.owner.Cursor.Size.Height / 2;
					}
				}
				this.Location = new Point(x, y);
				if (!this.Visible)
				{
					base.Show();
				}
			}
		}

		/// <summary>
		/// Carries a copy of the window message to WndProcing subscribers.
		/// </summary>
		private class QColorWheelControlWndProcEventArgs : EventArgs
		{
			public QColorWheelControlWndProcEventArgs(ref Message m)
			{
				this.Message = m;
			}
			public Message Message { get; }
		}
		/// <summary>
		/// Base mouse logic shared by both modes. A left press records whether it began on the
		/// wheel or on the strip. Dragging from the strip repaints in MouseMove style at the mouse
		/// location so the wheel reads a new brightness; dragging from the wheel moves the current
		/// point, bracketed by ColorPointColorBeginChange and ColorPointColorEndChange.
		/// </summary>
		private abstract class MouseHandler
		{
			private bool mouseDownOnBrightness;
			private bool mouseDownOnColorRegion;
			protected QColorWheelControl owner;
			protected Point mouseDownLocation = Point.Empty;
			private bool isMoving;
			public Point MouseLocation { get; private set; } = Point.Empty;
			protected MouseHandler(QColorWheelControl owner)
			{
				this.owner = owner;
			}
			protected QColorWheelControlColorPointCollection ColorPoints => this.owner.ColorPoints;
			/// <summary>
			/// The region flags are set only here and cleared only in DoMouseUp, so a drag keeps
			/// its origin even after the cursor leaves the region.
			/// </summary>
			public virtual void DoMouseDown(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Left)
				{
					if (this.owner.ColorWheel.ColorRegion.IsVisible(e.Location))
					{
						this.mouseDownOnColorRegion = true;
					}
					if (this.owner.ColorWheel.BrightnessRegion.IsVisible(e.Location))
					{
						this.mouseDownOnBrightness = true;
					}
					if (this.mouseDownOnBrightness)
					{
						// The flag is toggled around the state change and one InvalidateInternal
						// follows, giving a single Refresh.
						this.owner.SuppressUpdate = true;
						this.owner.changeType = QColorWheelControl.ChangeStyle.MouseMove;
						this.mouseDownLocation = e.Location;
						this.owner.SuppressUpdate = false;
						this.owner.InvalidateInternal();
					}
				}
			}
			/// <summary>
			/// Returns painting to HSV style and raises ColorPointColorEndChange only when a drag
			/// actually moved a point.
			/// </summary>
			public virtual void DoMouseUp(MouseEventArgs e)
			{
				this.owner.ColorWheel.SetMouseUp();
				this.owner.changeType = ChangeStyle.HSV;
				this.mouseDownOnColorRegion = false;
				this.mouseDownOnBrightness = false;
				if (this.isMoving)
				{
					this.owner.OnColorPointColorEndChange(new QColorWheelControlColorPointEventArgs(this.owner.CurrentColorPoint));
					this.isMoving = false;
				}
			}
			/// <summary>
			/// Records the location that AddColorPoint() uses and resets changeType to HSV on every
			/// move. Drag work happens only with the left button down and a location different from
			/// the last one handled.
			/// </summary>
			public virtual void DoMouseMove(MouseEventArgs e)
			{
				this.MouseLocation = e.Location;
				this.owner.changeType = ChangeStyle.HSV;
				this.owner.SetMouseMoveCursor(e.Location);
				if (e.Button == MouseButtons.Left && this.MouseLocation != this.mouseDownLocation)
				{
					if (this.mouseDownOnBrightness)
					{
						this.owner.SuppressUpdate = true;
						this.owner.changeType = ChangeStyle.MouseMove;
						this.mouseDownLocation = e.Location;
						this.owner.SuppressUpdate = false;
						this.owner.InvalidateInternal();
					}
					// The point follows the mouse only while the cursor is inside the wheel;
					// outside it the point stays where it last was.
					if (this.mouseDownOnColorRegion && this.owner.ColorWheel.ColorRegion.IsVisible(e.Location))
					{
						if (!this.isMoving)
						{
							this.owner.OnColorPointColorBeginChange(new QColorWheelControlColorPointEventArgs(this.owner.CurrentColorPoint));
							this.isMoving = true;
						}
						this.owner.SuppressUpdate = true;
						this.owner.changeType = ChangeStyle.HSV;
						this.owner.CurrentColorPoint.Location = e.Location;
						this.mouseDownLocation = e.Location;
						this.owner.SuppressUpdate = false;
						this.owner.InvalidateInternal();
					}
				}
				this.owner.SetToolTip(e.Location);
			}
			public virtual void DoMouseEnter()
			{ }
			/// <summary>
			/// Resetting MouseLocation means AddColorPoint() tests Point.Empty after the mouse has
			/// left.
			/// </summary>
			public virtual void DoMouseLeave()
			{
				this.MouseLocation = Point.Empty;
				this.owner.HideToolTip();
			}
			public Point MouseDownLocation => this.mouseDownLocation;
		}
		/// <summary>
		/// Editing handler: left presses select, range-select or add points, right presses select,
		/// and a Ctrl+left on a point is deferred until the mouse moves or is released.
		/// </summary>
		private class DefaultMouseHandler : MouseHandler
		{
			/// <summary>
			/// Target of a Ctrl+left press with MultiSelect, waiting for either a move (select and
			/// drag) or a release (toggle).
			/// </summary>
			private QColorWheelControlColorPoint mouseDownWaitMouseUpColorPoint;
			private readonly MouseWithVirtualKeyHandler mouseVkHandler;
			/// <summary>
			/// Anchor for Shift range selection; it does not move when a range is selected.
			/// </summary>
			private QColorWheelControlColorPoint startShiftKeyDownToMultiSelect;
			public DefaultMouseHandler(QColorWheelControl owner) : base(owner)
			{
				this.mouseVkHandler = new MouseWithVirtualKeyHandler(owner);
				this.owner.CurrentColorPointChanged += this.OnOwnerCurrentColorPointChanged;
			}

			/// <summary>
			/// The first point to become current sets the anchor when there is none, and the anchor
			/// is cleared when there is no current point.
			/// </summary>
			private void OnOwnerCurrentColorPointChanged(object sender, EventArgs e)
			{
				if (this.owner.CurrentColorPoint != null && this.startShiftKeyDownToMultiSelect == null)
				{
					this.startShiftKeyDownToMultiSelect = this.owner.CurrentColorPoint;
				}
				else if (this.owner.CurrentColorPoint == null)
				{
					this.startShiftKeyDownToMultiSelect = null;
				}
			}
			/// <summary>
			/// Searches from the highest index down, matching the drawing order in which later
			/// markers cover earlier ones.
			/// </summary>
			private bool TryGetColorPoint(Point mouseLocation, out QColorWheelControlColorPoint outColorPoint)
			{
				outColorPoint = null;
				for (int x = this.ColorPoints.Count - 1; x >= 0; x--)
				{
					var o = this.ColorPoints[x];
					if (!o.Region.IsVisible(mouseLocation.X, mouseLocation.Y))
						continue;
					outColorPoint = o;
					return true;
				}
				return false;
			}
			private delegate void ColorPointsIterationDelegate(QColorWheelControlColorPoint o);
			/// <summary>
			/// Applies the action to every point except the bypassed indexes, from the highest
			/// index down.
			/// </summary>
			private void ColorPointsIteration(ColorPointsIterationDelegate iterateToDo, params int[] bypassIndexes)
			{
				var indexes = new List<int>(bypassIndexes);
				for (int x = ColorPoints.Count - 1; x >= 0; x--)
				{
					if (indexes.Contains(x))
						continue;
					iterateToDo(this.ColorPoints[x]);
				}
			}
			/// <summary>
			/// Applies the action to the inclusive range from endIndex down to startIndex; the loop
			/// condition ends at once if endIndex is not below Count.
			/// </summary>
			private void ColorPointsIteration(int startIndex, int endIndex, ColorPointsIterationDelegate iterateToDo)
			{
				for (int x = endIndex; x >= startIndex && x < this.ColorPoints.Count; x--)
				{
					iterateToDo(this.ColorPoints[x]);
				}
			}
			private static void SetColorPointUnselected(QColorWheelControlColorPoint o)
			{
				o.Selected = false;
			}
			private static void SetColorPointSelected(QColorWheelControlColorPoint o)
			{
				o.Selected = true;
			}
			/// <summary>
			/// Samples HSV at full brightness, inserts into the segment under the mouse or appends,
			/// then selects the new point and makes it current. Returns false when an adding
			/// handler cancelled.
			/// </summary>
			private bool AddColorPoint(Point location, out QColorWheelControlColorPoint colorPoint)
			{
				colorPoint = null;
				this.owner.ColorWheel.Brightness = 255;
				var color = owner.ColorWheel.GetHSV(location);
				var colorPoint1 = new QColorWheelControlColorPoint(new QColorWheelControlColorPointColor(color));
				var ok = this.TryGetSelectedColorIndexInPathes(location, out var index)
					? owner.InsertColorPoint(index, colorPoint1) : owner.AddColorPoint(colorPoint1);
				if (ok)
				{
					colorPoint1.Selected = true;
					this.owner.CurrentColorPoint = colorPoint1;
					colorPoint = colorPoint1;
					this.owner.changeType = ChangeStyle.HSV;
				}
				return ok;
			}
			/// <summary>
			/// Like the control's version, but it scans from the last segment down, so where
			/// segments overlap the later one wins; a hit between points x and x+1 returns x+1.
			/// Example: with three points a click on the 1-2 segment yields 2.
			/// </summary>
			private bool TryGetSelectedColorIndexInPathes(Point location, out int index)
			{
				index = -1;
				for (int x = ColorPoints.Count - 1; x >= 0 && x < this.ColorPoints.Count; x--)
				{
					var pt1 = this.ColorPoints[x];
					var pt2 = (QColorWheelControlColorPoint)null;
					if (x < ColorPoints.Count - 1)
						pt2 = ColorPoints[x + 1];
					if (pt2 != null)
					{
						if (this.ContainsPointAtSelectedColorPath(pt2, pt1, location))
						{
							index = x + 1;
							return true;
						}
					}
				}
				return false;
			}
			private bool ContainsPointAtSelectedColorPath(QColorWheelControlColorPoint point1, QColorWheelControlColorPoint point2, Point location)
			{

				double distance;
				var aFa = (double)(point2.Y - point1.Y) / (double)(point2.X - point1.X);
				if (double.IsInfinity(aFa) || double.IsNaN(aFa))
				{
					distance = Math.Abs(point1.X - location.X);
				}
				else if (aFa == 0)
				{
					distance = Math.Abs(point1.Y - location.Y);
					if (distance <= 3)
					{
						if (location.X > Math.Max(point2.X, point1.X)
							|| location.X < Math.Min(point2.X, point1.X))
							return false;
						return true;
					}
				}
				else
				{
					var a = aFa;
					var c = point2.Y - a * point2.X;

					distance = Math.Abs(a * location.X + -1 * location.Y + c) / Math.Sqrt(a * a + 1);
				}
				if (distance <= 3)
				{
					if (location.Y > Math.Max(point2.Y, point1.Y) || location.Y < Math.Min(point2.Y, point1.Y))
						return false;
					else if (location.X > Math.Max(point2.X, point1.X) || location.X < Math.Min(point2.X, point1.X))
						return false;
					else
						return true;
				}
				else
					return false;
			}
			/// <summary>
			/// Selects the inclusive index range between the anchor and the target and deselects
			/// everything else. Example: anchor 1 and target 4 select 1 to 4. With no anchor only
			/// the target is selected.
			/// </summary>
			private void ShiftKeyDownToMultiSelect(QColorWheelControlColorPoint target)
			{
				var start = this.startShiftKeyDownToMultiSelect != null
								? Math.Min(target.Index, this.startShiftKeyDownToMultiSelect.Index) : target.Index;
				var end = this.startShiftKeyDownToMultiSelect != null
								? Math.Max(target.Index, this.startShiftKeyDownToMultiSelect.Index) : target.Index;
				var indexes = new List<int>();
				for (var x = end; x >= start; x--)
				{
					indexes.Add(x);
				}
				this.ColorPointsIteration(SetColorPointUnselected, indexes.ToArray());
				this.ColorPointsIteration(start, end, SetColorPointSelected);
			}
			/// <summary>
			/// On a marker, Shift with MultiSelect selects a range, Ctrl with MultiSelect defers to
			/// move or release, and anything else selects only that point and makes it the anchor.
			/// On empty wheel area a new point is added. Shift with MultiSelect then extends the
			/// range to it, and without Ctrl the others are cleared. One repaint follows.
			/// </summary>
			private void DoMouseLButtonDown(Point location)
			{
				if (this.TryGetColorPoint(location, out var colorPoint))
				{
					this.owner.SuppressUpdate = true;
					if (this.mouseVkHandler.HasShiftKeyDown && this.owner.MultiSelect)
					{
						this.ShiftKeyDownToMultiSelect(colorPoint);
						this.owner.CurrentColorPoint = colorPoint;
					}
					else if (this.mouseVkHandler.HasControlKeyDown && this.owner.MultiSelect)
					{
						this.mouseDownWaitMouseUpColorPoint = colorPoint;
					}
					else
					{
						this.ColorPointsIteration(SetColorPointUnselected, colorPoint.Index);
						colorPoint.Selected = true;
						this.startShiftKeyDownToMultiSelect = colorPoint;
						this.owner.CurrentColorPoint = colorPoint;
					}
					this.mouseDownLocation = location;
					this.owner.SuppressUpdate = false;
				}
				else
				{
					if (this.owner.ColorWheel.ColorRegion.IsVisible(location))
					{
						this.owner.SuppressUpdate = true;
						if (this.AddColorPoint(location, out colorPoint))
						{
							if (this.mouseVkHandler.HasShiftKeyDown && this.owner.MultiSelect)
							{
								this.ShiftKeyDownToMultiSelect(colorPoint);
							}
							else if (!this.mouseVkHandler.HasControlKeyDown)
							{
								this.ColorPointsIteration(SetColorPointUnselected, colorPoint.Index);
								this.startShiftKeyDownToMultiSelect = colorPoint;
							}
						}
						this.mouseDownLocation = location;
						this.owner.SuppressUpdate = false;
					}
				}

				this.owner.InvalidateInternal();
			}
			/// <summary>
			/// With Shift or Ctrl under MultiSelect the selection is left as it is; otherwise the
			/// point becomes the only selected one, the anchor and the current point.
			/// </summary>
			private void DoMouseRButtonDown(Point location)
			{
				var colorPoint = (QColorWheelControlColorPoint)null;
				if (this.TryGetColorPoint(location, out colorPoint))
				{
					this.owner.SuppressUpdate = true;
					if (this.mouseVkHandler.HasShiftKeyDown && this.owner.MultiSelect)
					{
					}
					else if (this.mouseVkHandler.HasControlKeyDown && this.owner.MultiSelect)
					{
					}
					else
					{
						this.ColorPointsIteration(SetColorPointUnselected, colorPoint.Index);
						colorPoint.Selected = true;
						this.startShiftKeyDownToMultiSelect = colorPoint;
						this.owner.CurrentColorPoint = colorPoint;
					}
					this.mouseDownLocation = location;
					this.owner.SuppressUpdate = false;
				}
				this.owner.InvalidateInternal();
			}
			/// <summary>
			/// Mode-specific selection runs first, then the base sets the drag flags, then
			/// ColorPointMouseDown is raised for the point now under the cursor, which may be one
			/// just added.
			/// </summary>
			public override void DoMouseDown(MouseEventArgs e)
			{
				switch (e.Button)
				{
					case MouseButtons.Left:
						this.DoMouseLButtonDown(e.Location);
						break;
					case MouseButtons.Right:
						this.DoMouseRButtonDown(e.Location);
						break;
				}
				base.DoMouseDown(e);
				if (this.TryGetColorPoint(e.Location, out var colorPoint))
				{
					this.owner.OnColorPointMouseDown(new QColorWheelControlColorPointMouseEventArgs(colorPoint, e));
				}
			}
			public override void DoMouseMove(MouseEventArgs e)
			{
				// Moving after a deferred Ctrl-click selects that point and makes it current so it
				// can be dragged; clearing it cancels the toggle on release.
				if (this.mouseDownWaitMouseUpColorPoint != null)
				{
					this.mouseDownWaitMouseUpColorPoint.Selected = true;
					this.owner.CurrentColorPoint = this.mouseDownWaitMouseUpColorPoint;
					this.startShiftKeyDownToMultiSelect = this.mouseDownWaitMouseUpColorPoint;
					this.mouseDownWaitMouseUpColorPoint = null;
					this.owner.InvalidateInternal();
				}
				base.DoMouseMove(e);
				if (this.TryGetColorPoint(e.Location, out var colorPoint))
				{
					this.owner.OnColorPointMouseMove(new QColorWheelControlColorPointMouseEventArgs(colorPoint, e));
				}
			}
			/// <summary>
			/// The base ends any drag first. A still pending Ctrl-click is toggled when the
			/// modifier bits saved at the last button-down include Ctrl; otherwise that point
			/// becomes the only selected one.
			/// </summary>
			public override void DoMouseUp(MouseEventArgs e)
			{
				base.DoMouseUp(e);
				if (this.mouseDownWaitMouseUpColorPoint != null)
				{
					if (this.mouseVkHandler.HasControlKeyDown)
					{
						this.mouseDownWaitMouseUpColorPoint.Selected = !this.mouseDownWaitMouseUpColorPoint.Selected;
					}
					else
					{
						this.ColorPointsIteration(SetColorPointUnselected, this.mouseDownWaitMouseUpColorPoint.Index);
						this.mouseDownWaitMouseUpColorPoint.Selected = true;
					}
					this.startShiftKeyDownToMultiSelect = this.mouseDownWaitMouseUpColorPoint;
					this.owner.CurrentColorPoint = this.mouseDownWaitMouseUpColorPoint;
					this.mouseDownWaitMouseUpColorPoint = null;
					this.owner.InvalidateInternal();
				}
				if (this.TryGetColorPoint(e.Location, out var colorPoint))
				{
					this.owner.OnColorPointMouseUp(new QColorWheelControlColorPointMouseEventArgs(colorPoint, e));
				}
			}
		}
		/// <summary>
		/// Pick mode: with no current point a press does nothing at all. A left press inside the
		/// wheel moves the current point there, and the base then marks the drag so later moves
		/// keep moving it.
		/// </summary>
		private class PickColorModeMouseHandler : MouseHandler
		{
			public PickColorModeMouseHandler(QColorWheelControl owner) : base(owner)
			{
				this.owner = owner;
			}
			public override void DoMouseDown(MouseEventArgs e)
			{
				if (this.owner.CurrentColorPoint == null)
					return;
				if (e.Button == MouseButtons.Left)
				{

					if (this.owner.ColorWheel.ColorRegion.IsVisible(e.Location))
					{
						var mousePoint = e.Location;
						var color = this.owner.ColorWheel.GetColor(mousePoint);
						this.owner.CurrentColorPoint.Location = e.Location;
						this.mouseDownLocation = e.Location;
					}
				}
				base.DoMouseDown(e);
			}
		}
		/// <summary>
		/// Keeps the Ctrl and Shift state taken from the MK_CONTROL (0x0008) and MK_SHIFT (0x0004)
		/// bits of wParam in left, right and middle button-down messages; the values hold until the
		/// next button-down.
		/// </summary>
		private class MouseWithVirtualKeyHandler
		{
			private const int WM_LBUTTONDOWN = 0x0201;
			private const int WM_RBUTTONDOWN = 0x0204;
			private const int WM_MBUTTONDOWN = 0x0207;

			public MouseWithVirtualKeyHandler(QColorWheelControl owner)
			{
				owner.WndProcing += OnOwnerWndProcing;
			}
			private void OnOwnerWndProcing(object sender, QColorWheelControlWndProcEventArgs e)
			{
				var m = e.Message;
				switch (m.Msg)
				{
					case WM_LBUTTONDOWN:
					case WM_RBUTTONDOWN:
					case WM_MBUTTONDOWN:
						ParseVirtualKeyDown(m);
						break;
				}
			}
			private void ParseVirtualKeyDown(Message m)
			{
				this.HasControlKeyDown = (m.WParam.ToInt32() & 0x0008) == 0x0008;
				this.HasShiftKeyDown = (m.WParam.ToInt32() & 0x0004) == 0x0004;
			}
			public bool HasControlKeyDown { get; private set; }
			public bool HasShiftKeyDown { get; private set; }
		}
		/// <summary>
		/// Selects the Draw overload in OnPaint; MouseMove means the brightness strip is being
		/// dragged.
		/// </summary>
		private enum ChangeStyle
		{
			MouseMove,
			Rgb,
			HSV,
			None
		}
	}
}
