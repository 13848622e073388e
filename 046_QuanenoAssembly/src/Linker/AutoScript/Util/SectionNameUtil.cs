/*
 * An extension that lists the section names of an AutoSectionName member: the attribute's Name
 * followed by its OtherNames. When the member has no SectionNameAttribute, only the member's own
 * name is returned. Initial in the script memories creates one segment per entry, in this order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Quaneno.Assembly.Linker.AutoScript.Util
{
    internal static class SectionNameUtil
    {
        public static string[] GetSectionNames(this AutoSectionName value)
        {
            List<string> namelist = new List<string>();
            var sname = (Attribute.GetCustomAttribute(
                value.GetType().GetField(value.ToString()),
                typeof(SectionNameAttribute)) as SectionNameAttribute);
            if (sname == null)
            {
                return new[] { value.ToString() };
            }
            namelist.Add(sname.Name);
            namelist.AddRange(sname.OtherNames);
            return namelist.ToArray();
        }
    }
}
