/*
 * Searches WPF element trees for descendants or ancestors of a requested type, with no shared
 * state. GetChildOfTypes recurses downward through both visual children and ContentControl
 * content, and GetFirstChildOfTypes takes the head of that result. FindVisualParent climbs visual
 * parents only. TryFindParent climbs through GetParentObject, which also handles content elements
 * that have no visual parent. TryFindFromPoint hit-tests a point and passes the hit element to
 * TryFindParent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.SpiEncoder.Factory
{
    /// <summary>依存オブジェクトファクトリー</summary>
    internal static class DependencyFactory
    {
        #region メソッド

        /// <summary>マッチする依存オブジェクトを子から見つけて提供します。</summary>
        /// <typeparam name="T">依存オブジェクトの型</typeparam>
        /// <param name="depObj">依存オブジェクト</param>
        /// <returns>マッチする依存オブジェクト</returns>
        internal static T GetFirstChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
        {
            System.Collections.Generic.List<T> items = depObj.GetChildOfTypes<T>();
            // Results are ordered as depObj itself, then its content, then visual children
            // depth-first, so this is the first match in that walk.
            if (items.Count > 0) return items[0];
            return null;

        }

        /// <summary>マッチする依存オブジェクトを子から見つけて提供します。</summary>
        /// <typeparam name="T">依存オブジェクトの型</typeparam>
        /// <param name="depObj">依存オブジェクト</param>
        /// <returns>マッチする依存オブジェクト</returns>
        internal static System.Collections.Generic.List<T> GetChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
        {
            System.Collections.Generic.List<T> items = new System.Collections.Generic.List<T>();
            if (depObj == null) return items;

            // The start object counts as a match when it is already a T.
            if (depObj as T != null) items.Add(depObj as T);
            // Content is walked separately from visual children. When it is also reached through
            // the visual tree it appears twice, which the pass below removes.
            if (depObj is ContentControl && (depObj as ContentControl).Content is DependencyObject)
                items.AddRange(GetChildOfTypes<T>((depObj as ContentControl).Content as DependencyObject));

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                items.AddRange(GetChildOfTypes<T>(VisualTreeHelper.GetChild(depObj, i)));

            // Removes later duplicates by Equals and keeps the first occurrence, so [a, b, a]
            // drops index 2 (it matches index 0) and becomes [a, b]. The cost is quadratic in the
            // number of matches.
            for (int i = items.Count - 1; i > 0; i--)
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    if (items[i].Equals(items[j]))
                    {
                        items.RemoveAt(i);
                        break;
                    }
                }
            }
            return items;
        }

        /// <summary>マッチする要素を親から見つけて提供します。</summary>
        /// <typeparam name="T">Type of parent to find</typeparam>
        /// <param name="element">element</param>
        /// <returns>Found parent element</returns>
        internal static T FindVisualParent<T>(this UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                if (parent is T) return parent as T;
                // A parent that is not a UIElement becomes null and ends the climb, returning
                // null.
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return null;
        }

        /// <summary>親依存オブジェクトを提供します。</summary>
        /// <param name="child">依存オブジェクト</param>
        /// <returns>親依存オブジェクト</returns>
        internal static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null) return null;

            // A ContentElement is not a Visual, so VisualTreeHelper.GetParent would throw on it.
            // Its parent comes from ContentOperations or, failing that, the logical Parent.
            if (child is ContentElement parent)
            {
                DependencyObject obj = ContentOperations.GetParent(parent);
                if (obj != null)
                {
                    return obj;
                }

                // A ContentElement that is not a FrameworkContentElement yields null here.
                return (parent as FrameworkContentElement)?.Parent;
            }
            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>マッチする依存オブジェクトを親から見つけて提供します。</summary>
        /// <typeparam name="T">依存オブジェクトの型</typeparam>
        /// <param name="child">依存オブジェクト</param>
        /// <returns>マッチする依存オブジェクト</returns>
        internal static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = GetParentObject(child);
            if (parentObject == null) return null;

            // Unlike FindVisualParent, the starting child is never tested, and the recursion goes
            // one level per ancestor until a match or the root.
            T parent = parentObject as T;
            return parent ?? TryFindParent<T>(parentObject);
        }

        /// <summary>マッチする依存オブジェクトを特定の位置から見つけて提供します。</summary>
        /// <typeparam name="T">依存オブジェクトの型</typeparam>
        /// <param name="reference">参照対象要素</param>
        /// <param name="point">探索対象位置</param>
        /// <returns>マッチする依存オブジェクト</returns>
        internal static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            // InputHitTest uses a point relative to reference and returns null when nothing there
            // is hit-testable.
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;
            if (element == null) return null;
            // The hit element itself is tested before its ancestors.
            if (element is T) return (T)element;
            return TryFindParent<T>(element);
        }

        #endregion
    }
}
