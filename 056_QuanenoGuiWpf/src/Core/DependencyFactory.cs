/*
 * Extension helpers that walk the WPF element tree. They collect descendants of a given type and
 * climb from an element to its nearest ancestor of a given type. The downward search also enters
 * each ContentControl's Content. The upward search handles ContentElements, which have no visual
 * parent, by going through their content parent or their logical parent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Gui.Wpf.Core;

internal static class DependencyFactory
{
    /// <summary>
    /// Returns the first match in the depth-first order below, which may be depObj itself, or null
    /// if there is none.
    /// </summary>
    internal static T GetFirstChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
    {
        var children = depObj.GetChildOfTypes<T>();
        return children.Count > 0 ? children[0] : null;
    }

    /// <summary>
    /// Depth-first order: the object itself comes first if it matches, then matches inside its
    /// Content, then matches under each visual child in turn. A null start gives an empty list.
    /// </summary>
    internal static List<T> GetChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
    {

        var children = new List<T>();

        if (depObj == null) return children;

        if (depObj is T t)
        {
            children.Add(t);
        }

        // Content is searched directly because it may not be in the visual tree. When it is, the
        // visual-child loop can reach the same elements again.
        if (depObj is ContentControl { Content: DependencyObject } contentControl)
        {
            children.AddRange(((DependencyObject)contentControl.Content).GetChildOfTypes<T>());
        }

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
            children.AddRange(VisualTreeHelper.GetChild(depObj, i).GetChildOfTypes<T>());
        }
        
        // Remove duplicates
        for (var i = children.Count - 1; i > 0; i--)
        { 
            // Scans backwards and drops an entry when an equal one appears earlier. This keeps
            // each first occurrence and preserves the depth-first order, at quadratic cost.
            for (var j = i - 1; j >= 0; j--)
            {
                if (Equals(children[i], children[j]))
                {
                    children.RemoveAt(i);
                    break;
                }
            }
        }

        return children;
    }

    /// <summary>
    /// Checks the element itself first, so an element of type T returns itself. The climb ends with
    /// null at the root or at a parent that is not a UIElement.
    /// </summary>
    internal static T FindVisualParent<T>(this UIElement element) where T : UIElement
    {
        var parent = element;
        while (parent != null)
        {
            if (parent is T correctlyTyped)
            {
                return correctlyTyped;
            }

            parent = VisualTreeHelper.GetParent(parent) as UIElement;
        }

        return null;
    }

    /// <summary>
    /// For a ContentElement, the content parent is tried first, then the logical Parent of a
    /// FrameworkContentElement. Other objects use their visual parent.
    /// </summary>
    internal static DependencyObject GetParentObject(DependencyObject child)
    {
        if (child == null) return null;

        if (child is ContentElement contentElement)
        {
            var parent = ContentOperations.GetParent(contentElement);
            if (parent != null)
            {
                return parent;
            }

            return (contentElement as FrameworkContentElement)?.Parent;
        }

        return VisualTreeHelper.GetParent(child);
    }

    /// <summary>
    /// Recursive climb that skips the child itself and returns the nearest ancestor of type T, or
    /// null.
    /// </summary>
    internal static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
    {
        var parentObject = GetParentObject(child);

        if (parentObject == null) return null;

        var parent = parentObject as T ?? TryFindParent<T>(parentObject);

        return parent;
    }

    /// <summary>
    /// Hit-tests point in reference's coordinates. The hit element is returned if it is a T;
    /// otherwise its nearest T ancestor is returned. Returns null when nothing is hit.
    /// </summary>
    internal static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
    {
        var element = reference.InputHitTest(point) as DependencyObject;
        if (element == null) return null;
        return element is T ? (T)element : TryFindParent<T>(element);
    }
}
