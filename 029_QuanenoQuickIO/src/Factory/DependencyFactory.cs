/*
 * Finds elements of a given type by walking the WPF visual tree downward, and logical or content
 * parents upward. Downward searches recurse through each node's visual children, and
 * `GetChildOfTypes` also follows a `ContentControl`'s `Content`. Upward searches climb one parent
 * at a time until a match appears or the parent is null. The methods share no state.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Factory
{
    internal static class DependencyFactory
    {
        /// <summary>
        /// Returns the first entry that `GetChildOfTypes` collects, or null if there is none; this
        /// can be `depObj` itself when it is already a `T`.
        /// </summary>
        internal static T GetFirstChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
        {
            List<T> items = GetChildOfTypes<T>(depObj);
            return items.Count > 0 ? items[0] : null;
        }

        /// <summary>
        /// Collects matches in depth-first pre-order: the node itself, then its `Content`, then its
        /// visual children. The result is empty for a null node.
        /// </summary>
        internal static List<T> GetChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
        {
            List<T> collection = new List<T>();
            if (null == depObj)
                return collection;

            if (depObj is T child)
                collection.Add(child);

            if ((depObj is ContentControl contentSite) && (contentSite.Content is DependencyObject contentObj))
                collection.AddRange(GetChildOfTypes<T>(contentObj));

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                collection.AddRange(GetChildOfTypes<T>(VisualTreeHelper.GetChild(depObj, i)));

            // `Content` can also appear in the visual tree, so it may be collected twice. This
            // pass runs from the end and drops any later copy of an earlier entry, so the first
            // occurrence keeps its place.
            for (int i = collection.Count - 1; i > 0; i--)
                for (int j = i - 1; j >= 0; j--)
                    if (object.Equals(collection[i], collection[j]))
                    {
                        collection.RemoveAt(i);
                        break;
                    }

            return collection;
        }

        /// <summary>
        /// Checks `element` itself first. The climb stops once a parent is not a `UIElement`.
        /// </summary>
        internal static T FindVisualParent<T>(this UIElement element) where T : UIElement
        {
            while (null != element)
            {
                T parent = element as T;
                if (null != parent)
                    return parent;

                element = VisualTreeHelper.GetParent(element) as UIElement;
            }
            return null;
        }

        /// <summary>
        /// `ContentElement`s are not visuals, so their parent comes from `ContentOperations`, or
        /// else from the logical `Parent`.
        /// </summary>
        internal static DependencyObject GetParentObject(DependencyObject child)
        {
            if (null == child) return null;

            //handle content elements separately
            if (child is ContentElement contentElement)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (null != parent)
                    return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce?.Parent;
            }
            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Unlike `FindVisualParent`, this never returns `child` itself, only an ancestor.
        /// </summary>
        internal static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = GetParentObject(child);

            if (null == parentObject)
                return null;

            return (parentObject as T) ?? TryFindParent<T>(parentObject);
        }

        /// <summary>
        /// Tests all direct children before descending, then searches each child's subtree in
        /// order. Children that are not `FrameworkElement`s are stored as null and skipped.
        /// </summary>
        internal static T FindFirstChild<T>(this FrameworkElement element) where T : FrameworkElement
        {
            int count = VisualTreeHelper.GetChildrenCount(element);
            FrameworkElement[] children = new FrameworkElement[count];
            for (int i = 0; i < count; i++)
            {
                FrameworkElement child = VisualTreeHelper.GetChild(element, i) as FrameworkElement;
                children[i] = child;
                if (child is T typeChild)
                    return typeChild;
            }
            for (int i = 0; i < count; i++)
                if (children[i] != null)
                {
                    T discendant = children[i].FindFirstChild<T>();
                    if (null != discendant)
                        return discendant;
                }
            return null;
        }
    }
}
