/*
 * Wraps the WPF application's resources: it reads and replaces single keyed values, and loads,
 * merges and removes ResourceDictionary instances by the string form of their Source. Merging
 * first removes a merged dictionary with the same source string, so adding a dictionary again
 * replaces the earlier one instead of stacking a duplicate. Errors are swallowed: getters return
 * null and the other methods simply stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.Utils
{
    class ResourceHelp
    {
        public static T GetResourceValue<T>(object key) where T : class
        {
            try
            {
                // The lookup uses key.ToString(), so it matches only resources stored under that
                // string; the as-cast returns null when the value is not a T.
                return Application.Current.TryFindResource(key.ToString()) as T;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void SetResourceValue(object key, object value)
        {
            try
            {
                ResourceDictionary ac = Application.Current.Resources;
                // Add throws on a key that is already present, so an existing entry is removed
                // first to make this an overwrite.
                if (ac.Contains(key))
                {
                    ac.Remove(key);
                }

                ac.Add(key, value);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }

        public static ResourceDictionary GetResourceDictionary(string resourcePath)
        {
            try
            {
                return GetResourceDictionary(new Uri(resourcePath, UriKind.RelativeOrAbsolute));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static ResourceDictionary GetResourceDictionary(Uri uri)
        {
            try
            {
                // Setting Source loads the dictionary at once, so a bad URI or a load error
                // surfaces here and becomes null.
                return new ResourceDictionary() { Source = uri };
            }
            catch
            {
                return null;
            }
        }

        public static void AddResourceDictionary(Uri resource)
        {
            try
            {
                var rs = GetResourceDictionary(resource);
                if (rs is null) return;
                AddResourceDictionary(rs);
            }
            catch { }
        }

        public static void AddResourceDictionary(ResourceDictionary resource)
        {
            try
            {
                ResourceDictionary rs = resource;
                ResourceDictionary app = Application.Current.Resources;
                // Removing by source first keeps a single copy of each dictionary among the merged
                // ones.
                RemoveMergedResource(rs);
                app.MergedDictionaries.Add(rs);
            }
            catch { }
        }

        public static void RemoveMergedResource(params ResourceDictionary[] items)
        {
            try
            {
                List<string> list = new List<string>();
                foreach (ResourceDictionary it in items)
                {
                    string source = it.Source.OriginalString;
                    if (!string.IsNullOrEmpty(source))
                        list.Add(source);
                }
                RemoveMergedResource(list.ToArray());
            }
            catch { }
        }

        public static void RemoveMergedResource(params string[] sourcePaths)
        {
            if (sourcePaths == null)
                return;
            if (sourcePaths.Length == 0)
                return;
            ResourceDictionary app = Application.Current.Resources;
            // Loops over a copy, so removing from MergedDictionaries does not disturb the
            // enumeration.
            List<ResourceDictionary> list = app.MergedDictionaries.ToList<ResourceDictionary>();
            List<string> paths = sourcePaths.ToList<string>();

            foreach (ResourceDictionary item in list)
            {
                // The try is per item, so an exception on one merged dictionary skips only that
                // one.
                try
                {
                    // Stops once every requested path has been matched; each path is removed from
                    // the list on a match, so it unmerges at most one dictionary. Example:
                    // "a.xaml" merged twice loses only its first copy.
                    if (paths.Count <= 0)
                        return;
                    if (!paths.Contains(item.Source.OriginalString))
                        continue;
                    paths.Remove(item.Source.OriginalString);
                    app.MergedDictionaries.Remove(item);
                }
                catch { }
            }
        }

    }
}
