using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Quaneno.Audio.Gui.Factory
{
    /// <summary>
    /// Represents the static class of Framework <see cref="DependencyObject"/> factory.
    /// </summary>
    internal static class DependencyFactory
    {
        /// <summary>
        /// Returns the first match in the order a pre-order search finds it: the element itself,
        /// then its content, then its visual children. Returns null when nothing matches.
        /// </summary>
        internal static T GetFirstChildOfTypes<T>(this DependencyObject depObj)
        where T : DependencyObject
        {
            List<T> result = GetChildOfTypes<T>(depObj);
            if (result.Count > 0) return result[0];
            return default;
        }

        /// <summary>
        /// Walks the element, then a ContentControl's Content, then the visual children, all
        /// recursively. Content is often in the visual tree too, so the same object can be found
        /// twice.
        /// </summary>
        internal static List<T> GetChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
        {
            List<T> result = new List<T>();
            if (depObj == null) return result;
            if (depObj is T data) result.Add(data);
            if ((depObj as ContentControl)?.Content is DependencyObject dependencyObject)
                result.AddRange(GetChildOfTypes<T>(dependencyObject));
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                result.AddRange(GetChildOfTypes<T>(VisualTreeHelper.GetChild(depObj, i)));
            // remove duplicate item
            for (int i = result.Count - 1; i > 0; i--)
            {
                // Keeps the first occurrence of each object, removing later copies from the end
                // backwards so that indices stay valid. The cost is O(n²).
                for (int j = i - 1; j >= 0; j--)
                {
                    if (object.Equals(result[i], result[j]))
                    {
                        result.RemoveAt(i);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the visual parent element.
        /// </summary>
        /// <param name="element">Sets the visual element.</param>
        /// <typeparam name="T">The type of the UIElement.</typeparam>
        internal static T FindVisualParent<T>(this UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                if (parent is T correctlyTyped)
                {
                    return correctlyTyped;
                }
                // A non-UIElement parent ends the walk and returns null, even if a matching
                // ancestor exists above it.
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return default;
        }

        /// <summary>
        /// Gets the parent of this framework element in the element tree. 
        /// This method is an alternative way to get the parent of a <see cref="FrameworkContentElement"/>; For a <see cref="Visual"/> or <see cref="Visual3D"/>
        /// this searches the visual tree of the logical tree for a parent.
        /// </summary>
        /// <param name="child">Sets the element for finding the parent.</param>
        /// <returns>A dependency object that is the parent of the child. Returns <see cref="null"/> if a parent is not found.</returns>
        internal static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null) return null;

            // search in logline tree
            if (child is ContentElement contentElement)
            {
                // ContentElements are not Visuals, so VisualTreeHelper.GetParent cannot be used on
                // them. Content parent is tried first, then the logical Parent.
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                return (contentElement as FrameworkContentElement)?.Parent;
            }
            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Tries to find the parent element.
        /// </summary>
        /// <typeparam name="T">The type of the target parent element.</typeparam>
        /// <param name="child">Sets the child element to find its parent.</param>
        /// <returns>Returns the parent element that matches the specified type.</returns>
        internal static T TryFindParent<T>(this DependencyObject child)
            where T : DependencyObject
        {
            while (true)
            {
                // Starts from the parent, so the child itself is never returned even when it is of
                // type T.
                if (!(GetParentObject(child) is DependencyObject parentObject)) return default;

                // check if the parent matches the type we're looking for
            
                if (parentObject is T parent) return parent;
                child = parentObject;
            }
        }

        /// <summary>
        /// Finds a child element that matches the specified type.
        /// </summary>
        /// <typeparam name="T">The type of the object to find.</typeparam>
        /// <param name="element">The starting element to search for the child.</param>
        /// <returns>The child element that matches the specified type.</returns>
        /// <remarks>
        /// This method recursively searches the child elements of the specified element to find an object of the specified type.
        /// If a child element of the specified type is found, it is returned. Otherwise, the method continues searching the child elements of the child elements until a matching object is found or all child elements have been searched.
        /// </remarks>
        internal static T FindFirstChild<T>(this FrameworkElement element)
            where T : FrameworkElement
        {
            // Breadth-first at each level: all direct children are checked before any of them is
            // searched deeper, so a shallower match wins.
            int count = VisualTreeHelper.GetChildrenCount(element);
            FrameworkElement[] contentArray = new FrameworkElement[count];
            for (int i = 0; i < count; i++)
            {

                FrameworkElement content = VisualTreeHelper.GetChild(element, i) as FrameworkElement;
                contentArray[i] = content;
                if (content is T result) return result;
            }


            for (int i = 0; i < count; i++)
            {
                if (contentArray[i] != null)
                {
                    T obj = FindFirstChild<T>(contentArray[i]);
                    if (obj != null)
                        return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts a string representation of an HTML color to a Color object.
        /// </summary>
        /// <param name="data">The string representation of an HTML color.</param>
        /// <returns>The converted Color object.</returns>
        internal static Color StringToColor(this string data)
        {
            // ConvertFromString throws FormatException on an unrecognised string. The White
            // fallback only covers a null result.
            object color = ColorConverter.ConvertFromString(data);
            if (color != null) return (Color)color;
            else return Colors.White;
        }

        internal static void CancelUiEdit(this Window window)
        {
            // Pending grid edits are cancelled, but TextBox text is pushed to its bindings. This
            // means typed but uncommitted text is still kept.
            foreach (DataGrid grid in window.GetChildOfTypes<DataGrid>())
            {
                grid.CancelEdit();
            }

            foreach (BindingExpression bindingExpression in window.GetChildOfTypes<TextBox>()
                .Select(textBox => textBox.GetBindingExpression(TextBox.TextProperty))
                .Where(bindingExpression => bindingExpression != null))
            {
                bindingExpression.UpdateSource();
            }
        }

        internal static string GetXmlDataProviderString(string xpath, XmlDataProvider xmlDataProvider)
        {
            // Prefixes "//", so the name matches at any depth, and the first match in document
            // order is used.
            return GetXmlDataProviderString(xmlDataProvider, $"//{xpath}");
        }

        /// <summary>
        /// Gets the inner text of the specified XML element from the provided XML data provider.
        /// </summary>
        /// <param name="xmlDataProvider">The XML data provider.</param>
        /// <param name="xpath">The XPath expression to select the XML element.</param>
        /// <returns>The inner text of the specified XML element.</returns>
        internal static string GetXmlDataProviderString(this XmlDataProvider xmlDataProvider, string xpath)
        {
            // Any null along the chain gives an empty string, as does a node that is not found.
            return xmlDataProvider?.Document?.SelectSingleNode(xpath)?.InnerText ?? string.Empty;
        }
    }
}
