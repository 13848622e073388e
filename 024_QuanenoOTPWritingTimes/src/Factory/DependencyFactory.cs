/*
 * Extension helpers search the WPF element tree. Some walk down through visual children to find a
 * descendant by type and name or to collect every descendant of a type. Others walk up through
 * visual or content parents to find an ancestor of a type, including from a hit-tested screen
 * point. All of them return null or an empty list instead of throwing when nothing matches.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.OTP_Writing_Times.Factory
{
    /// <summary>
    /// 依存関係プロパティ拡張クラス
    /// </summary>
    internal static class DependencyFactory
    {
        #region FindChild
        /// <summary>
        /// Depth-first search over visual children: with an empty name the first child of type T
        /// found in tree order wins, otherwise a FrameworkElement of type T whose Name equals
        /// childName.
        /// </summary>
        internal static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null) { return null; }

            T foundChild = default;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    if (string.IsNullOrEmpty(childName))
                    {
                        foundChild = (T)child;
                        break;
                    }
                    else
                    {
                        // A T whose name does not match is still searched below, so a named match
                        // nested inside another T is found.
                        if (child is FrameworkElement frameworkElement && frameworkElement.Name == childName)
                        {
                            foundChild = (T)child;
                            break;
                        }
                        else
                        {
                            foundChild = FindChild<T>(child, childName);
                            // Stops the loop at the first match from a subtree, so earlier
                            // siblings win over later ones.
                            if (foundChild != default) { break; }
                        }
                    }
                }
                else
                {
                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != default) { break; }
                }
            }
            return foundChild;
        }
        #endregion
        #region GetWindow
        /// <summary>
        /// Returns null for any non-DependencyObject argument rather than letting Window.GetWindow
        /// reject it.
        /// </summary>
        internal static Window GetWindow(this object obj) => obj is DependencyObject ? Window.GetWindow(obj as DependencyObject) : null;
        #endregion
        #region FindVisualParent
        /// <summary>
        /// Starts with the element itself, so an element that is already T returns itself; the walk
        /// ends when a parent is not a UIElement.
        /// </summary>
        internal static T FindVisualParent<T>(this UIElement element) where T : UIElement
        {
            for (UIElement parent = element; parent != null; parent = VisualTreeHelper.GetParent(parent) as UIElement)
            {
                if (parent is T uIElement) { return uIElement; }
            }
            return null;
        }
        #endregion
        #region TryFindParent
        /// <summary>
        /// Content elements have no visual parent, so their content parent is tried first, then the
        /// logical Parent of a FrameworkContentElement.
        /// </summary>
        internal static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null) { return null; }

            if (child is ContentElement contentElement)
            {
                if (ContentOperations.GetParent(contentElement) is DependencyObject parent) { return parent; }
                return (contentElement as FrameworkContentElement)?.Parent;
            }

            return VisualTreeHelper.GetParent(child);
        }
        internal static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParentObject(child);
            if (parent == null) { return null; }

            // Recurses upward one parent at a time until a T is found or the root yields null.
            return parent as T ?? TryFindParent<T>(parent);
        }
        #endregion
        #region TryFindFromPoint
        /// <summary>
        /// Hit-tests at the point in the reference element's coordinates, then returns the hit
        /// element if it is T or its nearest ancestor of type T.
        /// </summary>
        internal static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;
            if (element == null) { return null; }
            if (element is T target) { return target; }
            return TryFindParent<T>(element);
        }
        #endregion
        #region GetFirstChildOfTypes、GetChildOfTypes
        /// <summary>
        /// Returns the first element of the collected list, which is depObj itself when it is T,
        /// otherwise the earliest descendant found.
        /// </summary>
        internal static T GetFirstChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject => GetChildOfTypes<T>(depObj) is var result && 0 < result.Count ? result[0] : null;
        internal static List<T> GetChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
        {
            List<T> result = new List<T>();
            if (default != depObj)
            {
                if (depObj is T) { result.Add((T)depObj); }
                // A ContentControl's Content is searched as well as its visual children, so
                // content not yet in the visual tree is still found.
                if ((depObj as ContentControl)?.Content is DependencyObject)
                {
                    result.AddRange(GetChildOfTypes<T>((DependencyObject)(depObj as ContentControl).Content));
                }
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    result.AddRange(GetChildOfTypes<T>(VisualTreeHelper.GetChild(depObj, i)));
                }
                // Removes later duplicates and keeps the first occurrence, e.g. [a, b, a]: at i=2
                // the match with x=0 removes index 2, leaving [a, b].
                for (int i = result.Count - 1; i > 0; i--)
                {
                    for (int x = i - 1; x >= 0; x--)
                    {
                        if (Equals(result[i], result[x]))
                        {
                            result.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
