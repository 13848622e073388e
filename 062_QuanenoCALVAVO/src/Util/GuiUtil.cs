/*
 * Helpers that read this assembly's embedded resources and search WPF element trees.
 * GetResourcesString turns a type-name prefix into a culture-to-text map from the generated
 * Resources class. StringToBitmapImage decodes a named resource stream into a BitmapImage.
 * GetChildOfTypes collects matching elements by recursing through ContentControl content and
 * visual children, and GetFirstChildOfTypes takes the first of that list, which the validating
 * combo box uses to find its inner TextBox.
 */
using Quaneno.CALVAVO.Properties;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Quaneno.CALVAVO.Util
{
    /// <summary>
    /// 介面功能集合.
    //  Interface function collection.
    /// </summary>
    internal static class GuiUtil
    {
        /// <summary>
        /// get system resource language setting
        /// </summary>
        /// <param name="value">language type 類別全名</param>
        /// <returns>language setting</returns>
        internal static Dictionary<string, string> GetResourcesString(this string value)
        {
            // Matching is exact on the whole prefix including its trailing dot. Each known prefix
            // yields en-US, zh-CN and zh-TW texts, and a new dictionary is built on every call.
            switch (value)
            {
                case "Quaneno.CALVAVO.Core.Ui.":
                    return new Dictionary<string, string>()
                    {
                        { "en-US", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Ui_Language_en_US },
                        { "zh-CN", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Ui_Language_zh_CN },
                        { "zh-TW", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Ui_Language_zh_TW },
                    };

                case "Quaneno.CALVAVO.Core.MenuItemType.":
                    return new Dictionary<string, string>()
                    {
                        { "en-US", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Core_MenuItemType_Message_en_US },
                        { "zh-TW", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Core_MenuItemType_Message_zh_TW },
                        { "zh-CN", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Core_MenuItemType_Message_zh_CN },
                    };

                case "Quaneno.CALVAVO.Core.MenuItemType.ToolTip.":
                    return new Dictionary<string, string>()
                    {
                        { "en-US", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Core_MenuItemType_ToolTip_Message_en_US },
                        { "zh-CN", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Core_MenuItemType_ToolTip_Message_zh_CN },
                        { "zh-TW", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Core_MenuItemType_ToolTip_Message_zh_TW },
                    };

                case "Quaneno.CALVAVO.Core.MenuItemType.ToolBarToolTip.":
                    return new Dictionary<string, string>()
                    {
                        { "en-US", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Core_MenuItemType_ToolBarToolTip_Message_en_US },
                        { "zh-CN", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Core_MenuItemType_ToolBarToolTip_Message_zh_CN },
                        { "zh-TW", Quaneno.CALVAVO.Properties.Resources.Quaneno_CALVAVO_Core_MenuItemType_ToolBarToolTip_Message_zh_TW },
                    };

                // Unknown prefixes get only an en-US entry holding an empty LangSettings XML
                // document, so callers still receive one culture.
                default:
                    return new Dictionary<string, string>()
                    {
                        { "en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />" }
                    };
            }
        }

        /// <summary>
        /// convert manifest resource stream to BitmapImage
        /// </summary>
        /// <param name="data">image name</param>
        /// <param name="decodePixelHeight">set height size resize</param>
        /// <param name="decodePixelWidth">set width size resize</param>
        /// <returns>BitmapImage type</returns>
        internal static BitmapImage StringToBitmapImage(this string data, int? decodePixelHeight = null, int? decodePixelWidth = null)
        {
            // A missing name, or a stream that is not an UnmanagedMemoryStream, leaves null here
            // and the method returns null.
            var stream = Properties.Resources.ResourceManager.GetStream(data) as UnmanagedMemoryStream;

            if (stream == null)
                return null;

            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            // Decode sizes must be set between BeginInit and EndInit; giving only one lets WPF
            // scale the other to keep the aspect ratio.
            if (decodePixelHeight != null)
                image.DecodePixelHeight = decodePixelHeight.Value;

            if (decodePixelWidth != null)
                image.DecodePixelWidth = decodePixelWidth.Value;
            image.EndInit();
            return image;
        }

        /// <summary>
        /// find first child of assign object type
        /// </summary>
        /// <typeparam name="T">search DependencyObject</typeparam>
        /// <param name="depObj">DependencyObject</param>
        /// <returns>assign object type result</returns>
        internal static T GetFirstChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
        {
            // The list includes depObj itself, so a depObj that is already a T is returned ahead
            // of its descendants.
            List<T> children = depObj.GetChildOfTypes<T>();
            return children.Count > 0 ? children[0] : null;
        }

        /// <summary>
        /// find child of assign object type
        /// </summary>
        /// <typeparam name="T">search DependencyObject</typeparam>
        /// <param name="depObj">DependencyObject</param>
        /// <returns>assign object type list</returns>
        internal static List<T> GetChildOfTypes<T>(this DependencyObject depObj) where T : DependencyObject
        {
            List<T> children = new List<T>();


            // A null root yields an empty list, which GetFirstChildOfTypes turns into null.
            if (depObj == null)
                return children;

            // Order is pre-order: the element itself, then its Content subtree, then each visual
            // child by index.
            if (depObj as T != null)
                children.Add(depObj as T);

            // Content is searched separately because it may not be in the visual tree yet, e.g.
            // before the template is applied; when it is also a visual descendant it is added
            // twice and the loop below drops the copy.
            if (depObj is System.Windows.Controls.ContentControl && (depObj as System.Windows.Controls.ContentControl).Content is DependencyObject)
                children.AddRange(((depObj as System.Windows.Controls.ContentControl).Content as DependencyObject).GetChildOfTypes<T>());

            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);
                children.AddRange(child.GetChildOfTypes<T>());
            }

            // Removes later duplicates, keeping each element's first position: for [A, B, A], i =
            // 2 finds A at j = 0 and drops the last entry, giving [A, B]. Every pair is compared,
            // so cost grows with the square of the count.
            for (int i = children.Count - 1; i > 0; i--)
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    if (children[i].Equals(children[j]))
                    {
                        children.RemoveAt(i);
                        break;
                    }
                }
            }
            return children;
        }
    }
}
