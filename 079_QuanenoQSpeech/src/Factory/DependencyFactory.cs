using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// Walks the element trees of the windows: children of a type, a visual parent of a type, the
    /// window of an element.
    /// </summary>
    internal static class DependencyFactory
    {
        /// <summary>
        /// The first match in depth-first order (depObj itself when it is a T), or null.
        /// </summary>
        internal static T GetFirstChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
        {
            List<T> items = GetChildOfTypes<T>(depObj);
            return items.Count > 0 ? items[0] : null;
        }

        /// <summary>
        /// depObj and its visual children of type T, depth first; the content of a content control
        /// is searched too, and each element is listed once.
        /// </summary>
        internal static List<T> GetChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
        {
            List<T> collection = new List<T>();
            if (depObj == null)
                return collection;

            if (depObj is T child)
                collection.Add(child);

            if (depObj is ContentControl contentSite && contentSite.Content is DependencyObject contentObj)
                collection.AddRange(GetChildOfTypes<T>(contentObj));

            if (depObj is Visual || depObj is System.Windows.Media.Media3D.Visual3D)
            {
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                    collection.AddRange(GetChildOfTypes<T>(VisualTreeHelper.GetChild(depObj, i)));
            }

            for (int i = collection.Count - 1; i > 0; i--)
                for (int j = i - 1; j >= 0; j--)
                    if (Equals(collection[i], collection[j]))
                    {
                        collection.RemoveAt(i);
                        break;
                    }

            return collection;
        }

        /// <summary>
        /// element itself when it is a T, else its nearest visual ancestor that is one, or null.
        /// </summary>
        internal static T FindVisualParent<T>(this UIElement element) where T : UIElement
        {
            while (element != null)
            {
                if (element is T parent)
                    return parent;
                element = VisualTreeHelper.GetParent(element) as UIElement;
            }
            return null;
        }

        /// <summary>
        /// The window that holds the element; null for anything that is not an element.
        /// </summary>
        internal static Window GetWindow(this object obj)
        {
            return obj is DependencyObject dependencyObject ? Window.GetWindow(dependencyObject) : null;
        }
    }
}
