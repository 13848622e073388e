/*
 * Base for the markers placed on the curve editor. It stores selection, focus, visibility mode, a
 * location and size, an arbitrary Tag and the Graphics to draw on, while subclasses supply Paint
 * and Contains. Owners assign Graphic before each Paint.
 */
namespace Quaneno.Action.Gui.GammaAdjustComponent
{
    using System.Drawing;

    [System.Serializable]
    public abstract class DrawNode : IDrawNode
    {
        protected bool isSelected;
        protected bool focused;
        protected NodeMode mode = NodeMode.Visible;
        protected PointF location = new PointF(0, 0);
        /// <summary>
        /// No default size here; subclasses set it in their constructors.
        /// </summary>
        protected SizeF size;

        /// <summary>
        /// The curve control stores the marker's IDot here, which links the marker to its data
        /// point.
        /// </summary>
        protected object tag;

        protected Graphics graphic;

        public bool IsSelected
        {
            get => this.isSelected;
            set => this.isSelected = value;
        }

        public bool Focused
        {
            get => this.focused;
            set => this.focused = value;
        }

        public NodeMode Mode
        {
            get => this.mode;
            set => this.mode = value;
        }

        public PointF Location
        {
            get => this.location;
            set => this.location = value;
        }

        public float X => this.location.X;

        public float Y => this.location.Y;

        public SizeF Size
        {
            get => this.size;
            set => this.size = value;
        }

        public float Width => this.size.Width;

        public float Height => this.size.Height;

        public object Tag
        {
            get => this.tag;
            set => this.tag = value;
        }

        public Graphics Graphic
        {
            get => this.graphic;
            set => this.graphic = value;
        }

        public abstract void Paint();

        public abstract bool Contains(PointF Position);
    }
}
