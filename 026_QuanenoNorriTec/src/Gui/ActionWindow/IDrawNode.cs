namespace Quaneno.NorriTec.Gui.ActionWindow
{
    using System.Drawing;

    /// <summary>
    /// Node Interface to
    /// </summary>
    internal interface IDrawNode
    {
        /// <summary>
        /// Get & set the relative coordinates of instance.
        /// </summary>
        PointF Location { get; set; }

        /// <summary>
        /// Get the x-coordinate value at design scale of the instance.
        /// </summary>
        float X { get;}

        /// <summary>
        /// Get the y-coordinate value at design scale of the instance.
        /// </summary>
        float Y { get; }

        /// <summary>
        /// Get & set the state of allow moving back and forth of instance.
        /// </summary>
        bool IsEditable { get; set; }

        /// <summary>
        /// Get & set the color of readonly node.
        /// </summary>
        Brush ReadOnlyNodeColor { get; set; }

        /// <summary>
        /// Get & set the color of editable node.
        /// </summary>
        Brush EditableNodeColor { get; set; }

        /// <summary>
        /// Get & set the state of whether been selected.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Get & set the color of node been selected.
        /// </summary>
        Brush SelectedNodeColor { get; set; }

        /// <summary>
        /// Usually sets to the current function name.
        /// </summary>
        object Tag { get; set; }

        /// <summary>
        /// Reload method for judging that the parameter is on the node range.
        /// </summary>
        /// <param name="Pt">A point.</param>
        /// <returns>A Boolean value.</returns>
        bool Hit(Point Pt);

        /// <summary>
        /// Paint the node.
        /// </summary>
        /// <param name="g">Windows grapphics.</param>
        void Paint(Graphics g);
    }
}
