using System.Windows;
using System.Windows.Media;

namespace Quaneno.Gui.UpdateableResource.Utils
{
    /// <summary>
    /// Walks the visual and logical trees of WPF elements.
    /// </summary>
    public static class UiHelpers
    {
        /// <summary>
        /// Returns the nearest ancestor of type T, or null when there is none (or child is null).
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParentObject(child);
            while (parent != null)
            {
                if (parent is T found)
                {
                    return found;
                }
                parent = GetParentObject(parent);
            }
            return null;
        }

        /// <summary>
        /// Hit-tests point (relative to reference) and returns the element hit, or its nearest
        /// ancestor, of type T; null when nothing of that type is there.
        /// </summary>
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            if (!(reference?.InputHitTest(point) is DependencyObject element))
            {
                return null;
            }
            return element as T ?? TryFindParent<T>(element);
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }
            // Content elements (Run, Paragraph...) are not visuals: use their content or logical parent.
            if (child is ContentElement contentElement)
            {
                return ContentOperations.GetParent(contentElement) ?? (contentElement as FrameworkContentElement)?.Parent;
            }
            return VisualTreeHelper.GetParent(child) ?? (child as FrameworkElement)?.Parent;
        }
    }
}
