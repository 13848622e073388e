/*
 * Event data holding one QColorWheelControlColorPointColor value, set once in the constructor and
 * read-only afterward.
 */
using System;

namespace Quaneno.Action.Gui.QColor
{
    internal class ColorChangedEventArgs : EventArgs
    {
        public ColorChangedEventArgs(QColorWheelControlColorPointColor color)
        {
            Color = color;
        }
        public QColorWheelControlColorPointColor Color { get; }
    }
}
