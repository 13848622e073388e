using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.DrawingGraphic
{
    public class DrawingGraphicControl : UserControl
    {
        private BufferedGraphicsContext drawingContext;
        private BufferedGraphics drawingGraphics;
        public Brush BackgroundBrush { get; set; }
        public Pen MarginPen { get; set; }
        public bool MarginDisplay { get; set; } = false;
        public CrossLine CrossLine { get; set; }
        public CrossLineDisplay CrossLineDisplay { get => CrossLine.CrossLineDisplay; set => CrossLine.CrossLineDisplay = value; }
        public List<Line> Lines { get; set; } = null;

        public DrawingGraphicControl()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            BackgroundBrush = new SolidBrush(Color.White);
            MarginPen = new Pen(SystemColors.ControlDark);
            CrossLine = new CrossLine()
            {
                Horizontal = { Interval = Width / 10f },
                Vertical = { Interval = Height / 10f }
            };
            drawingContext = BufferedGraphicsManager.Current;
            drawingContext.MaximumBuffer = new Size(Width + 1, Height + 1);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (drawingGraphics != null)
                drawingGraphics.Render(e.Graphics);
            else
                e.Graphics.FillRectangle(BackgroundBrush, 0, 0, Width, Height);
        }

        protected override void OnResize(EventArgs e)
        {
            drawingContext.MaximumBuffer = new Size(Width + 1, Height + 1);
            if (drawingGraphics != null)
            {
                drawingGraphics.Dispose();
                drawingGraphics = null;
            }
            using (Graphics targetGraphics = CreateGraphics())
                drawingGraphics = drawingContext.Allocate(targetGraphics, new Rectangle(0, 0, Width, Height));
            DrawToBuffer(drawingGraphics.Graphics);
            Refresh();
            base.OnResize(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        private void DrawToBuffer(Graphics g)
        {
            g.FillRectangle(BackgroundBrush, 0, 0, Width, Height);
            PaintMargin(g);
            PaintCrossLine(g);
            PaintLines(g);
        }

        private void PaintMargin(Graphics g)
        {
            if (MarginDisplay)
            {
                g.DrawRectangle(MarginPen, 0, 0, Width - 1, Height - 1);
            }
        }

        private void PaintCrossLine(Graphics g)
        {
            if (CrossLine != null)
            {
                CrossLine.Graphic = g;
                CrossLine.Paint();
            }
        }

        private void PaintLines(Graphics g)
        {
            if (Lines != null && Lines.Count > 0)
            {
                foreach (Line line in Lines)
                {
                    line.Graphic = g;
                    line.Paint();
                }
            }
        }

        public void Paint()
        {
            if (drawingGraphics?.Graphics != null)
                DrawToBuffer(drawingGraphics.Graphics);
            Refresh();
        }
    }

    public class HorizontalSettings
    {
        public double StartPosition { get; set; }
        public double Interval { get; set; }
        public Pen Line { get; set; }
        public double LeftMarginWidth { get; set; }
        public double RightMarginWidth { get; set; }

        public HorizontalSettings()
        {
            StartPosition = 0;
            Interval = 100;
            Line = new Pen(Color.LightGray);
            LeftMarginWidth = 4;
            RightMarginWidth = 3;
        }
    }

    public class VerticalSettings
    {
        public double StartPosition { get; set; }
        public double Interval { get; set; }
        public Pen Line { get; set; }
        public double MarginWidth { get; set; }

        public VerticalSettings()
        {
            StartPosition = 0;
            Interval = 100;
            Line = new Pen(Color.LightGray);
            MarginWidth = 3;
        }
    }

    public class CrossLine
    {
        public CrossLineDisplay CrossLineDisplay { get; set; }
        public HorizontalSettings Horizontal { get; set; }
        public VerticalSettings Vertical { get; set; }

        public Graphics Graphic { get; set; }

        public CrossLine()
        {
            CrossLineDisplay = CrossLineDisplay.All;
            Horizontal = new HorizontalSettings();
            Vertical = new VerticalSettings();
        }

        /// <summary>
        /// 그래프에 십자선을 그립니다.
        /// </summary>
        public void Paint()
        {
            if (Graphic != null)
            {
                switch (CrossLineDisplay)
                {
                    case CrossLineDisplay.All:
                        PaintVerticalCrossLine(Graphic);
                        PaintHorizontalCrosssLine(Graphic);
                        break;
                    case CrossLineDisplay.Horizontal:
                        PaintHorizontalCrosssLine(Graphic);
                        break;
                    case CrossLineDisplay.Vertical:
                        PaintVerticalCrossLine(Graphic);
                        break;
                    case CrossLineDisplay.None:
                        break;
                }
            }
        }

        private void PaintHorizontalCrosssLine(Graphics g)
        {
            if (g.VisibleClipBounds.Height > 0)
            {
                double value = Vertical.StartPosition;

                while (value <= g.VisibleClipBounds.Height)
                {
                    g.DrawLine(Horizontal.Line, 0, (float)value - 1, g.VisibleClipBounds.Width, (float)value - 1);
                    value += Vertical.Interval;
                }

                value = Vertical.StartPosition;

                while (value > 0 - Vertical.Interval)
                {
                    g.DrawLine(Horizontal.Line, 0, (float)value - 1, g.VisibleClipBounds.Width, (float)value - 1);
                    value -= Vertical.Interval;
                }
            }
        }

        private void PaintVerticalCrossLine(Graphics g)
        {
            if (g.VisibleClipBounds.Width > 0)
            {
                bool isHitMargin = false;

                double value = Horizontal.StartPosition;

                while (value <= g.VisibleClipBounds.Width)
                {
                    g.DrawLine(Horizontal.Line, (float)value, 0, (float)value, g.VisibleClipBounds.Height);
                    value += Horizontal.Interval;
                    if (value == g.VisibleClipBounds.Width - Horizontal.RightMarginWidth)
                        isHitMargin = true;
                }

                if (!isHitMargin)
                    g.DrawLine(Horizontal.Line, (float)(g.VisibleClipBounds.Width - Horizontal.RightMarginWidth), 0, (float)(g.VisibleClipBounds.Width - Horizontal.RightMarginWidth), g.VisibleClipBounds.Height);

                isHitMargin = false;

                value = Horizontal.StartPosition;

                while (value > 0 - Horizontal.Interval)
                {
                    g.DrawLine(Horizontal.Line, (float)value, 0, (float)value, g.VisibleClipBounds.Height);
                    value -= Horizontal.Interval;
                    if (value == Horizontal.LeftMarginWidth && Horizontal.StartPosition > Horizontal.LeftMarginWidth)
                        isHitMargin = true;
                }

                if (!isHitMargin)
                    g.DrawLine(Horizontal.Line, (float)Horizontal.LeftMarginWidth, 0, (float)Horizontal.LeftMarginWidth, g.VisibleClipBounds.Height);
            }
        }
    }

    public class Line
    {
        public string Name { get; set; } = "";
        public Pen Pen { get; set; } = new Pen(Color.Blue);
        public List<PointF> Nodes { get; set; }
        public Graphics Graphic { get; set; }
        public bool Enable { get; set; } = true;

        public Line()
        {
            Nodes = new List<PointF>();
        }
        public void Paint()
        {
            if (Graphic != null && Enable)
            {
                PointF[] temp = Nodes.ToArray();
                if (temp.Length > 1)
                    Graphic.DrawLines(Pen, Nodes.ToArray());
            }
        }
    }
}
