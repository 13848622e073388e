/*
 * Extends IConvertedMdbInfo with a lookup over Entries that tries a dictionary key first and then
 * entry file names.
 */
using Quaneno.QCode.Compiler.Model;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Infos
{
    static class ConvertedMdbInfoUtil
    {
        public static IQCodeMdbFileEntry TryGetValue(this IConvertedMdbInfo info, string key)
        {
            // The dictionary is probed only with the lower-cased key, and a null key throws here.
            String lowerKey = key.ToLower();

            if (info.Entries.ContainsKey(lowerKey))
            {
                return info.Entries[lowerKey];
            }
            else
            {
                // The fallback compares each entry's FileName without regard to case and returns
                // the first hit, or null if none matches.
                foreach(KeyValuePair<string,IQCodeMdbFileEntry> pair in info.Entries)
                {
                    if (String.Equals(pair.Value.FileName, lowerKey, StringComparison.OrdinalIgnoreCase))
                    {
                        return pair.Value;
                    }
                }
                return null;
            }
        }
    }
}
