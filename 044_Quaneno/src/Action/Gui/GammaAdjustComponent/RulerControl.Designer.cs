using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
    public class RulerControl : UserControl
    {
        private readonly BufferedGraphicsContext drawingContext;
        private BufferedGraphics drawingGraphics;
        private readonly Pen marginPen;

        public IScale ScaleProperties { get; set; }

        public Brush BackgroundBrush { get; set; }

        public ScaleType Type { get; }

        public RulerControl(ScaleType Type)
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            drawingContext = BufferedGraphicsManager.Current;
            drawingContext.MaximumBuffer = new Size(Width + 1, Height + 1);

            BackgroundBrush = new SolidBrush(SystemColors.Control);
            marginPen = new Pen(SystemColors.ControlDark);
            this.Type = Type;

            switch (this.Type)
            {
                case ScaleType.Horizontal:
                    Size = new Size(106, 26);
                    ScaleProperties = new HorizontalScale() { Size = Size };
                    break;
                case ScaleType.Vertical:
                    Size = new Size(26, 106);
                    ScaleProperties = new VerticalScale() { Size = Size };
                    break;
            }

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
        }

        private void DrawToBuffer(Graphics g)
        {
            if (g != null && ScaleProperties != null)
            {
                g.FillRectangle(BackgroundBrush, 0, 0, Width, Height);
                g.DrawRectangle(marginPen, 0, 0, Width - 1, Height - 1);
                ScaleProperties.Graphic = g;

                ScaleProperties.Paint();
            }
        }

        public void Paint()
        {
            if (drawingGraphics?.Graphics != null)
                DrawToBuffer(drawingGraphics.Graphics);
            Refresh();
        }
    }
}
