/*
 * Hosts an interactive curve editor. It draws a grid, a dashed diagonal guide, a curve through the
 * loaded points and a square marker per point into an off-screen buffer, which OnPaint then copies
 * to the screen. LoadCurves links an ICurve and builds one marker per point in the same order,
 * with each marker's Tag holding its IDot, so drawNodes and PathDots stay index-aligned. The mouse
 * handlers drive a small state machine in operatingCondition: a press picks select, delete or add,
 * a move turns a selection into a drag, and a release commits the edit and raises the matching
 * event. HorizontalScale and VerticalScale must be assigned before points are loaded or edited.
 */
namespace Quaneno.Action.Gui.GammaAdjustComponent
{
    using Quaneno.Action.Core;

    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;
    using System.Collections.Generic;

    public class DrawingCurveControl : UserControl
    {
        /// <summary>
        /// The context comes from the application-wide manager, and the buffer is reallocated on
        /// every resize. Until the first resize there is no buffer, so OnPaint fills only the
        /// background.
        /// </summary>
        private BufferedGraphicsContext drawingContext;
        private BufferedGraphics drawingGraphics;

        /// <summary>
        /// The data being edited. It is set only by LoadCurves and is changed in place by add,
        /// delete and drag.
        /// </summary>
        private ICurve curve;

        /// <summary>
        /// Pen for the dashed guide line; curvePen draws the sampled curve.
        /// </summary>
        private Pen defaultCurvePen;
        private Pen curvePen;
        public Brush BackgroundBrush { get; set; }
        public Pen MarginPen { get; set; }
        public CrossLine CrossLine { get; set; }
        public bool MarginDisplay { get; set; } = false;
        public HorizontalScale HorizontalScale { get; set; } = null;
        public VerticalScale VerticalScale { get; set; } = null;
        /// <summary>
        /// Hooks Opening whenever a menu is assigned, so the menu can be suppressed while a mouse
        /// operation is pending.
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get => base.ContextMenuStrip;
            set
            {
                base.ContextMenuStrip = value;
                if (base.ContextMenuStrip != null)
                    base.ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(ContextMenuStrip_Opening);
            }
        }
        /// <summary>
        /// Markers parallel to curve.PathDots: index i marks PathDots[i]. The add, delete and drag
        /// code relies on this alignment.
        /// </summary>
        private List<IDrawNode> drawNodes;

        #region Event

        /// <summary>
        /// Each event carries the node and its index in drawNodes at the moment the event fires.
        /// </summary>
        public event EventHandler<DrawingCurveEventArgs> NodeAdded;
        public event EventHandler<DrawingCurveEventArgs> NodeRemoved;
        public event EventHandler<DrawingCurveEventArgs> NodeDraged;
        public event EventHandler<DrawingCurveEventArgs> NodeMoving;

        #endregion

        /// <summary>
        /// The double-buffering styles plus user paint keep Windows from drawing the control
        /// itself. InitializeComponent then creates the pens, grid, buffer context, node list and
        /// mouse wiring.
        /// </summary>
        public DrawingCurveControl()
        {
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            InitializeComponent();
        }

        /// <summary>
        /// The CrossLine here uses a 4-pixel step both ways and keeps the default offsets of 0 and
        /// 10. MaximumBuffer is one pixel larger than the control so the manager can allocate a
        /// buffer covering the whole client area.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackgroundBrush = new SolidBrush(Color.White);
            this.MarginPen = new Pen(SystemColors.ControlDark);
            this.defaultCurvePen = new Pen(Color.YellowGreen) { DashStyle = DashStyle.Dash };
            this.curvePen = new Pen(Color.Blue);

            this.CrossLine = new CrossLine()
            {
                Horizontal =
                {
                    Interval = 4,
                },
                Vertical =
                {
                    Interval = 4,
                },
            };

            this.drawingContext = BufferedGraphicsManager.Current;

            this.drawingContext.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);

            this.drawNodes = new List<IDrawNode>();

            #region Event

            this.MouseEnter += DrawingCurveControl_MouseEnter;
            this.MouseDown += DrawingCurveControl_MouseDown;
            this.MouseMove += DrawingCurveControl_MouseMove;
            this.MouseUp += DrawingCurveControl_MouseUp;
            #endregion
        }

        /// <summary>
        /// Left empty so no separate erase happens before OnPaint. DrawToBuffer fills the
        /// background itself, which avoids flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Copies the finished frame; before any buffer exists, only the background is shown.
            if (drawingGraphics != null)
                drawingGraphics.Render(e.Graphics);
            else
                e.Graphics.FillRectangle(this.BackgroundBrush, 0, 0, this.Width, this.Height);
        }

        /// <summary>
        /// Rebuilds the off-screen buffer at the new size, because a buffer covers only the
        /// rectangle it was allocated for. It then redraws into the new buffer and refreshes.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.drawingContext.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);

            if (this.drawingGraphics != null)
            {
                // The old buffer is disposed before its replacement is allocated, which releases
                // its memory.
                this.drawingGraphics.Dispose();
                this.drawingGraphics = null;
            }
            using (Graphics targetGraphics = this.CreateGraphics())
                this.drawingGraphics = this.drawingContext.Allocate(targetGraphics, new Rectangle(0, 0, this.Width, this.Height));

            DrawToBuffer(this.drawingGraphics.Graphics);

            this.Refresh();
        }

        #region Event

        /// <summary>
        /// None between gestures. MouseDown sets SelectNode, DeleteNode or AddNode, MouseMove turns
        /// SelectNode into DragNode, and MouseUp acts on the state and returns it to None.
        /// </summary>
        private OperatingCondition operatingCondition = OperatingCondition.None;

        /// <summary>
        /// Takes focus on hover so the control receives keyboard input.
        /// </summary>
        private void DrawingCurveControl_MouseEnter(object sender, EventArgs e)
        {
            if (!this.Focused)
                this.Focus();
        }

        /// <summary>
        /// Commits the gesture started in MouseDown. A left release ends a selection or a drag, or
        /// adds a point. A right release deletes the marker picked by the right press.
        /// </summary>
        private void DrawingCurveControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                //Select Node
                if (this.operatingCondition == OperatingCondition.SelectNode)
                {
                    // A click without movement only deselects, and repaints only if some marker
                    // was selected.
                    bool isPaint = false;

                    foreach (IDrawNode DrawNode in this.drawNodes)
                    {
                        if (DrawNode.IsSelected)
                        {
                            isPaint = true;
                            DrawNode.IsSelected = false;
                        }
                    }

                    if (isPaint)
                        this.Paint();

                    this.operatingCondition = OperatingCondition.None;
                }

                //Drag Node
                else if (this.operatingCondition == OperatingCondition.DragNode)
                {
                    // Only the first selected marker is handled. Its index is read after the
                    // drag's re-sort, so it is the marker's final position.
                    foreach (IDrawNode DrawNode in this.drawNodes)
                    {
                        if (DrawNode.IsSelected)
                        {
                            DrawNode.IsSelected = false;

                            this.Paint();

                            if (this.NodeDraged != null)
                            {
                                DrawingCurveEventArgs DrawingCurveEventArgs = new DrawingCurveEventArgs()
                                {
                                    Index = this.drawNodes.IndexOf(DrawNode),
                                    DrawNode = DrawNode,
                                };

                                this.NodeDraged(this, DrawingCurveEventArgs);
                            }

                            break;
                        }
                    }

                    this.operatingCondition = OperatingCondition.None;
                }

                //Add Node
                else if (this.operatingCondition == OperatingCondition.AddNode)
                {
                    // The marker sits at the press point, while the new dot's values come from the
                    // release point. The release must land inside the marker's hit square (within
                    // 4.5 pixels of the press) and within the horizontal Minimum and Maximum, so a
                    // press-and-drag on empty space adds nothing.
                    IDrawNode NewNode = new SquareDrawNode();
                    NewNode.Location = this.mouseLeftKeyDown;

                    //如果单击点在NewNode的范围内，则增加节点

                    if (NewNode.Contains(e.Location) && this.HorizontalScale.PixelToScaleValue(e.X) >= this.HorizontalScale.Minimum && this.HorizontalScale.PixelToScaleValue(e.X) <= this.HorizontalScale.Maximum)
                    {
                        IDot AddDot = new Dot();
                        NewNode.Tag = AddDot;

                        AddDot.Abscissa = this.HorizontalScale.PixelToScaleValue(e.X);
                        AddDot.Ordinate = this.VerticalScale.PixelToScaleValue(e.Y);

                        // A point at Minimum replaces the first point rather than sitting beside
                        // it (insert at 1, then remove 0), which keeps exactly one point at each
                        // end. The Maximum branch does the same at the far end: it inserts before
                        // the last item, then removes the old end, which is now last.
                        if (AddDot.Abscissa == this.HorizontalScale.Minimum)
                        {
                            this.curve.PathDots.Insert(1, AddDot);
                            this.curve.PathDots.RemoveAt(0);

                            this.drawNodes.Insert(1, NewNode);
                            this.drawNodes.RemoveAt(0);
                        }
                        else if (AddDot.Abscissa == this.HorizontalScale.Maximum)
                        {
                            this.curve.PathDots.Insert(this.curve.PathDots.Count - 1, AddDot);
                            this.curve.PathDots.RemoveAt(this.curve.PathDots.Count - 1);

                            this.drawNodes.Insert(this.drawNodes.Count - 1, NewNode);
                            this.drawNodes.RemoveAt(this.drawNodes.Count - 1);
                        }
                        else
                        {
                            // Otherwise the loop scans from the end for the last point whose
                            // abscissa is not larger and inserts after it, keeping both lists
                            // sorted. For example, abscissas 0, 40 and 100 with a new 55 stop at
                            // 40 (i = 1), so the point is inserted at 2.
                            for (int i = this.curve.PathDots.Count - 1; i >= 0; i--)
                            {
                                if (this.curve.PathDots[i].Abscissa <= AddDot.Abscissa)
                                {
                                    this.curve.PathDots.Insert(i + 1, AddDot);
                                    this.drawNodes.Insert(i + 1, NewNode);
                                    break;
                                }
                            }
                        }

                        // Repaints before NodeAdded so handlers see the updated drawing. The
                        // event's Index is looked up after insertion.
                        this.Paint();

                        if (this.NodeAdded != null)
                        {
                            DrawingCurveEventArgs DrawingCurveEventArgs = new DrawingCurveEventArgs()
                            {
                                Index = this.drawNodes.IndexOf(NewNode),
                                DrawNode = NewNode,
                            };

                            this.NodeAdded(this, DrawingCurveEventArgs);
                        }
                    }

                    this.operatingCondition = OperatingCondition.None;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                //Delete Node
                if (this.operatingCondition == OperatingCondition.DeleteNode)
                {
                    foreach (IDrawNode DrawNode in this.drawNodes)
                    {
                        if (DrawNode.IsSelected)
                        {
                            int index = this.drawNodes.IndexOf(DrawNode);

                            // The first and last points anchor the curve ends and are never
                            // removed, only deselected. Removing a middle point rebuilds every
                            // marker from PathDots, which also clears the selection.
                            if (index != 0 && index != this.curve.PathDots.Count - 1)
                            {
                                this.curve.PathDots.RemoveAt(index);
                                this.GenerateDrawNodes();
                            }
                            else
                            {
                                DrawNode.IsSelected = false;
                            }

                            this.Paint();

                            // The event index is the position before removal. DrawNode is the old
                            // marker, even when that marker is no longer in drawNodes.
                            if (this.NodeRemoved != null)
                            {
                                DrawingCurveEventArgs DrawingCurveEventArgs = new DrawingCurveEventArgs()
                                {
                                    Index = index,
                                    DrawNode = DrawNode,
                                };

                                this.NodeRemoved(this, DrawingCurveEventArgs);
                            }

                            break;
                        }
                    }

                    this.operatingCondition = OperatingCondition.None;
                }
            }
        }

        /// <summary>
        /// Index of the marker being dragged, refreshed on each move.
        /// </summary>
        int currentNodeIndex = -1;

        /// <summary>
        /// With the left button held, moves the selected marker toward the pointer within limits
        /// and updates its dot. With no left button, only switches the cursor to a hand when it is
        /// over a marker.
        /// </summary>
        private void DrawingCurveControl_MouseMove(object sender, MouseEventArgs e)
        {
            float posX, posY;

            if (e.Button == MouseButtons.Left)
            {
                if (this.operatingCondition == OperatingCondition.SelectNode || this.operatingCondition == OperatingCondition.DragNode)
                {
                    this.operatingCondition = OperatingCondition.DragNode;

                    foreach (IDrawNode DrawNode in this.drawNodes)
                    {
                        if (DrawNode.IsSelected)
                        {
                            // End markers keep their horizontal position pinned at the Minimum and
                            // Maximum pixels and move only vertically.
                            this.currentNodeIndex = this.drawNodes.IndexOf(DrawNode);

                            //Get x-axis offset
                            if (currentNodeIndex == 0)
                                posX = (float)this.HorizontalScale.ScaleValueToPixel(this.HorizontalScale.Minimum);
                            else if (currentNodeIndex == this.drawNodes.Count - 1)
                                posX = (float)this.HorizontalScale.ScaleValueToPixel(this.HorizontalScale.Maximum);
                            else
                            {
                                // Middle markers stay inside the plot: at least StartOffset + 1
                                // and at most the control width minus EndOffset minus 2.
                                if (e.X <= this.HorizontalScale.StartOffset + 1)
                                    posX = (float)(this.HorizontalScale.StartOffset + 1);
                                else if (e.X >= this.Width - this.HorizontalScale.EndOffset - 2)
                                    posX = (float)(this.Width - this.HorizontalScale.EndOffset - 2);
                                else
                                    posX = (e.X);

                                // The drag direction comes from comparing the pointer with the
                                // last drag position. When moving left, the loop scans the markers
                                // to the left; if one sits exactly at the target X, the target is
                                // pushed 2 pixels away so two markers never share a column. For
                                // example, with neighbours at 40 and 50 and a target of 50 while
                                // moving left, 50 - 40 > 2, so the marker lands at 48.
                                if (this.previousMovePosX > e.X)
                                {
                                    for (int i = currentNodeIndex - 1; i >= 0; i--)
                                    {
                                        if (this.drawNodes[i].X == posX)
                                        {
                                            if (i == 0)
                                                posX = (float)(this.HorizontalScale.StartOffset + 1);
                                            else
                                            {
                                                if (this.drawNodes[i].X - this.drawNodes[i - 1].X > 2)
                                                    posX = (this.drawNodes[i].X - 2);
                                                else
                                                    posX = (this.drawNodes[i].X + 2);
                                            }
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Moving right mirrors this: the target is pushed 2 pixels
                                    // past an equal neighbour, or clamped beside the right edge
                                    // when that neighbour is the last marker.
                                    for (int i = currentNodeIndex + 1; i < drawNodes.Count; i++)
                                    {
                                        if (this.drawNodes[i].X == posX)
                                        {
                                            if (i == drawNodes.Count - 1)
                                                posX = (float)(this.Width - this.HorizontalScale.EndOffset - 2);
                                            else
                                            {
                                                if (this.drawNodes[i + 1].X - this.drawNodes[i].X > 2)
                                                    posX = (this.drawNodes[i].X + 2);
                                                else
                                                    posX = (this.drawNodes[i].X - 2);
                                            }
                                            break;
                                        }
                                    }
                                }

                            }

                            // Clamps the vertical position to the plot's pixel range, taken from
                            // the VerticalScale offsets.
                            if (e.Y <= this.VerticalScale.StartOffset)
                                posY = (float)this.VerticalScale.StartOffset;
                            else if (e.Y >= this.Height - this.VerticalScale.EndOffset)
                                posY = (float)(this.Height - this.VerticalScale.EndOffset);
                            else
                                posY = (e.Y);

                            DrawNode.Location = new PointF(posX, posY);

                            // The Tag holds this marker's dot. Its values are recomputed from the
                            // clamped pixel position, with the end points forced to Minimum and
                            // Maximum.
                            IDot Dot = DrawNode.Tag as IDot;
                            if (currentNodeIndex == 0)
                                Dot.Abscissa = this.HorizontalScale.Minimum;
                            else if (currentNodeIndex == this.drawNodes.Count - 1)
                                Dot.Abscissa = this.HorizontalScale.Maximum;
                            else
                                Dot.Abscissa = this.HorizontalScale.PixelToScaleValue(DrawNode.X);
                            Dot.Ordinate = this.VerticalScale.PixelToScaleValue(DrawNode.Y);

                            // The clamped pixel position can still map outside the value range, so
                            // the ordinate is clamped again in value space.
                            if (Dot.Ordinate < this.VerticalScale.Minimum)
                                Dot.Ordinate = VerticalScale.Minimum;
                            else if (Dot.Ordinate > VerticalScale.Maximum)
                                Dot.Ordinate = VerticalScale.Maximum;

                            // The dragged dot may have passed a neighbour, so PathDots is
                            // re-sorted; drawNodes is then reordered to match PathDots.
                            this.curve.PathDots.Sort(CompareAbscissa);
                            // The lookup matches by reference, so every dot must be the Tag of
                            // some marker or First throws.
                            this.drawNodes = this.curve.PathDots.Select(dot => this.drawNodes.First(node => node.Tag == dot)).ToList();

                            this.Paint();

                            // Remembered so the next move can tell which way the drag is going.
                            previousMovePosX = DrawNode.X;

                            // The index is read after the re-sort, so handlers see the marker's
                            // new position.
                            if (this.NodeMoving != null)
                            {
                                DrawingCurveEventArgs DrawingCurveEventArgs = new DrawingCurveEventArgs()
                                {
                                    Index = this.drawNodes.IndexOf(DrawNode),
                                    DrawNode = DrawNode,
                                };

                                this.NodeMoving(this, DrawingCurveEventArgs);
                            }

                            break;
                        }
                    }
                }
            }
            else
            {
                // Hit test only; no state changes while no button is held.
                bool isOk = this.drawNodes.Any(node => node.Contains(e.Location));
                this.Cursor = isOk ? Cursors.Hand : Cursors.Default;
            }
        }

        private float previousMovePosX;

        /// <summary>
        /// Hit-tests from the last marker back, so a marker drawn later, and therefore on top, wins
        /// over one underneath. A left-button hit selects the marker for a possible drag, and a
        /// right-button hit selects it for deletion. A left press on empty space starts an add, and
        /// the left press position is stored for the add check in MouseUp.
        /// </summary>
        private void DrawingCurveControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                for (int i = this.drawNodes.Count - 1; i >= 0; i--)
                {
                    if (this.drawNodes[i].Contains(e.Location))
                    {
                        this.operatingCondition = e.Button == MouseButtons.Left ? OperatingCondition.SelectNode : OperatingCondition.DeleteNode;
                        this.drawNodes[i].IsSelected = true;

                        this.Paint();
                        break;
                    }
                }

                // Still None only if no marker was hit. A right press on empty space leaves None,
                // so the context menu can open.
                if (this.operatingCondition == OperatingCondition.None && e.Button == MouseButtons.Left)
                {
                    this.operatingCondition = OperatingCondition.AddNode;
                }

                if (e.Button == MouseButtons.Left)
                    mouseLeftKeyDown = e.Location;
            }
        }

        /// <summary>
        /// Suppresses the menu during any pending gesture. For example, a right press on a marker
        /// sets DeleteNode, so no menu opens.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.operatingCondition != OperatingCondition.None)
                e.Cancel = true;
        }
        #endregion

        /// <summary>
        /// Orders dots by abscissa for PathDots.Sort. The same object compares as 0, and two
        /// different dots at the same abscissa compare as -1 in either order.
        /// </summary>
        private static int CompareAbscissa(IDot Dot1, IDot Dot2)
        {
            if (Dot1.Equals(Dot2))
                return 0;
            else if (Dot1.Abscissa > Dot2.Abscissa)
                return 1;
            else if (Dot1.Abscissa < Dot2.Abscissa)
                return -1;
            else
                return Dot1.Abscissa == Dot2.Abscissa ? -1 : 1;
        }

        /// <summary>
        /// Press location of the last left click, where an added marker is placed.
        /// </summary>
        private PointF mouseLeftKeyDown;

        /// <summary>
        /// Builds a throwaway PathCurve whose points are the markers' pixel positions, so its
        /// GetOrdinate works directly in pixels. It takes one sample per pixel column, from
        /// HorizontalScale.StartOffset to the control width minus EndOffset. Samples are clamped to
        /// the vertical plot range, and the markers are painted over the line afterwards.
        /// </summary>
        private void PaintCurves(Graphics g)
        {
            if (this.curve != null && this.curve.PathDots.Count >= 2)
            {
                ICurve TempCurve = new PathCurve();
                List<IDot> Dots = drawNodes.Select(node => new Dot(node.X, node.Y)).Cast<IDot>().ToList();

                TempCurve.PathDots = Dots;

                List<PointF> points = new List<PointF>();
                for (double i = this.HorizontalScale.StartOffset; i < this.Width - this.HorizontalScale.EndOffset; i++)
                {
                    double ordinate = TempCurve.GetOrdinate(i);

                    if (ordinate < VerticalScale.StartOffset)
                        ordinate = VerticalScale.StartOffset;
                    else if (ordinate > this.Height - VerticalScale.EndOffset)
                        ordinate = this.Height - VerticalScale.EndOffset;

                    PointF point = new PointF((float)i, (float)ordinate);
                    points.Add(point);
                }

                // Adds the last marker's own point when the final sample does not match its
                // height, so the line ends on that marker.
                if (points.Count == 0 || points[points.Count - 1].Y != this.drawNodes[this.drawNodes.Count - 1].Y)
                    points.Add(new PointF(this.drawNodes[this.drawNodes.Count - 1].X, this.drawNodes[this.drawNodes.Count - 1].Y));

                // DrawLines needs at least two points.
                if (points.Count >= 2)
                    g.DrawLines(this.curvePen, points.ToArray());

                foreach (IDrawNode node in this.drawNodes)
                {
                    // Markers draw onto whatever Graphics is passed to this method, so it is
                    // assigned to each marker every time.
                    node.Graphic = g;
                    node.Paint();
                }
            }
        }

        /// <summary>
        /// Dashed guide from the lower left (x = Vertical.StartOffset, y = height minus that
        /// offset) to the upper right (x = width minus Horizontal.EndOffset, y =
        /// Horizontal.StartOffset). With this control's defaults it runs from (0, Height) to (Width
        /// - 10, 0).
        /// </summary>
        private void PaintDefaultLine(Graphics g)
        {
            g.DrawLine(this.defaultCurvePen, (float)this.CrossLine.Vertical.StartOffset, (float)(this.Height - this.CrossLine.Vertical.StartOffset), (float)(this.Width - this.CrossLine.Horizontal.EndOffset), (float)this.CrossLine.Horizontal.StartOffset);
        }

        private void PaintCrossLine(Graphics g)
        {
            if (this.CrossLine != null)
            {
                this.CrossLine.Graphic = g;
                this.CrossLine.Paint();
            }
        }

        private void PaintMargin(Graphics g)
        {
            if (this.MarginDisplay)
            {
                g.DrawRectangle(this.MarginPen, 0, 0, this.Width - 1, this.Height - 1);
            }
        }

        /// <summary>
        /// Layer order matters: background, border, grid, guide, then the curve and markers, each
        /// drawn over the layers before it.
        /// </summary>
        private void DrawToBuffer(Graphics g)
        {
            g.FillRectangle(this.BackgroundBrush, 0, 0, this.Width, this.Height);

            this.PaintMargin(g);

            this.PaintCrossLine(g);

            this.PaintDefaultLine(g);

            this.PaintCurves(g);
        }

        /// <summary>
        /// Discards every marker and creates one SquareDrawNode per dot, in PathDots order and
        /// placed by the two scales, so all selection state is lost.
        /// </summary>
        private void GenerateDrawNodes()
        {
            this.drawNodes.Clear();

            foreach (IDot Dot in this.curve.PathDots)
            {
                double x = this.HorizontalScale.ScaleValueToPixel(Dot.Abscissa);
                double y = this.VerticalScale.ScaleValueToPixel(Dot.Ordinate);

                IDrawNode DrawNode = new SquareDrawNode();
                DrawNode.Location = new PointF((float)x, (float)y);
                DrawNode.Tag = Dot;

                this.drawNodes.Add(DrawNode);
            }
        }

        /// <summary>
        /// Replaces the edited curve and rebuilds the markers; HorizontalScale and VerticalScale
        /// must already be set. The new curve appears on the next Paint or resize.
        /// </summary>
        public void LoadCurves(ICurve Curve)
        {
            this.curve = Curve;
            this.GenerateDrawNodes();
        }

        /// <summary>
        /// Redraws into the buffer when one exists, then Refresh makes OnPaint copy it to the
        /// screen.
        /// </summary>
        public void Paint()
        {
            if (this.drawingGraphics?.Graphics != null)
                this.DrawToBuffer(this.drawingGraphics.Graphics);

            this.Refresh();
        }
    }
}
