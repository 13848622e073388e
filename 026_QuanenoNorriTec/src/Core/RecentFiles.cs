/*
 * Keeps a most-recent-first list of project paths in the current user's registry. Each path is a
 * value named with the prefix "mcu" and a running number: mcu0, mcu1 and so on. Every change reads
 * the stored paths, edits the list in memory and rewrites it through WriteRegistryPaths, which
 * deletes the old prefixed values and writes the list again from 0. GetRecentlyFiles returns at
 * most maxNumberOfFiles paths, but the stored list itself is not trimmed.
 */
namespace Quaneno.NorriTec.Core
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;

    internal class RecentFiles
    {
        private const string regEntryName = "mcu";
        private const string regPath = "Software\\Quaneno\\Q-Light";
        private const int maxNumberOfFiles = 10;

        /// <summary>
        /// Any existing copy is removed first, so a reopened path moves to the front instead of
        /// appearing twice. Example: with A, B, C read back in that order, adding B gives B, A, C,
        /// written as mcu0 to mcu2.
        /// </summary>
        public static void AddRecentFile(string filePath)
        {
            RemoveRecentFile(filePath);
            // CreateSubKey opens the key, creating it when it is missing.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(regPath);
            if (key != null)
            {
                string[] names = key.GetValueNames();
                List<string> result = new List<string>();
                for (int i = 0; i < names.Length; i++)
                {
                    result.Add(key.GetValue(names[i]).ToString());
                }
                // The new path goes to index 0, so it is written as mcu0.
                result.Insert(0, filePath);
                WriteRegistryPaths(result);
            }
        }

        public static List<string> GetRecentlyFiles()
        {
            List<string> allPaths = LoadRegistryPath();
            // Only the first ten loaded paths are returned; for example, twelve stored paths yield
            // entries 0 to 9.
            if (allPaths.Count > maxNumberOfFiles)
            {
                allPaths.RemoveRange(maxNumberOfFiles, allPaths.Count - maxNumberOfFiles);
            }
            return allPaths;
        }

        public static void RemoveRecentFile(string filePath)
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(regPath);
            if (regKey != null)
            {
                string[] subKeys = regKey.GetValueNames();
                List<string> attachList = new List<string>();
                for (int i = 0; i < subKeys.Length; i++)
                {
                    // The path comparison ignores case. A value with an empty name is also
                    // deleted.
                    if (string.Compare(regKey.GetValue(subKeys[i]).ToString(), filePath, true) == 0 || string.IsNullOrEmpty(subKeys[i]))
                    {
                        regKey.DeleteValue(subKeys[i]);
                    }
                    else
                    {
                        attachList.Add(regKey.GetValue(subKeys[i]).ToString());
                    }
                }
                // Rewriting renumbers the remaining paths from mcu0, so no gap is left where a
                // match was deleted.
                WriteRegistryPaths(attachList);
            }
        }

        private static List<string> LoadRegistryPath()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(regPath);
            string[] keyNames = key.GetValueNames();
            List<string> result = new List<string>();
            if (key != null)
            {
                for (int i = 0; i < keyNames.Length; i++)
                {
                    // Only names starting with the prefix count, and any with an empty value are
                    // deleted from the registry along the way.
                    if (keyNames[i].StartsWith(RecentFiles.regEntryName))
                    {
                        string value = key.GetValue(keyNames[i]).ToString();
                        if (!string.IsNullOrEmpty(value))
                        {
                            result.Add(value);
                        }
                        else
                        {
                            key.DeleteValue(keyNames[i]);
                        }
                    }
                }
            }
            return result;
        }

        private static void WriteRegistryPaths(List<string> paths)
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(regPath);
            if (regKey != null)
            {
                string[] subKeys = regKey.GetValueNames();
                // The old prefixed values are deleted first, so a shorter list leaves no stale
                // higher-numbered entries behind. The false argument stops a missing value from
                // throwing.
                for (int i = 0; i < subKeys.Length; i++)
                {
                    if (subKeys[i].StartsWith(RecentFiles.regEntryName))
                    {
                        regKey.DeleteValue(subKeys[i], false);
                    }
                }
                for (int j = 0; j < paths.Count; j++)
                {
                    regKey.SetValue(RecentFiles.regEntryName + j.ToString(), paths[j]);
                }
            }
        }
    }
}
