using System.Windows;
using System.Windows.Media;

namespace Quaneno.QCode.Utils
{
    /// <summary>
    /// Walks the visual tree of WPF elements.
    /// </summary>
    public static class UiHelpers
    {
        /// <summary>
        /// The first element of type T below parent in the visual tree, depth first; null when
        /// there is none.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i) as Visual;
                if (child is T found)
                {
                    return found;
                }
                var descendant = child == null ? null : GetVisualChild<T>(child);
                if (descendant != null)
                {
                    return descendant;
                }
            }
            return null;
        }
    }
}
