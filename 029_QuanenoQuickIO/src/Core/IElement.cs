using System.Windows;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// A shape the canvas content draws (polyline, dot or label): it creates its framework
    /// element once and updates an existing one in place.
    /// </summary>
    internal interface IElement
    {
        FrameworkElement GenerateFrameworkElement(Brush brush);

        void UpdateFrameworkElement(UIElement element, Brush brush);

        /// <summary>
        /// Polylines and the other shapes are kept in separate element lists.
        /// </summary>
        bool IsPolyline { get; }
    }
}
