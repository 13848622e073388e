using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QCode.Compiler.Util
{
    internal static class Utility
    {
        /// <summary>
        /// The group whose name pattern (its Description, "x" standing for any character, "/"
        /// between alternatives) matches the body's name. A body that matches no whole pattern
        /// takes the first group whose pattern starts like the name; UNKNOWN when none does.
        /// </summary>
        public static ChipGroup GetChipGroup(this IMaskRom body)
        {
            if (body == null)
            {
                return ChipGroup.UNKNOWN;
            }
            var names = new[] { body.Id.GetDescription(), body.Id.ToString() };
            var groups = Enum.GetValues(typeof(ChipGroup)).OfType<ChipGroup>()
                .Select(g => new { Group = g, Patterns = GetPatterns(g) })
                .Where(o => o.Patterns.Length > 0)
                .ToList();

            foreach (var item in groups)
            {
                if (item.Patterns.Any(p => names.Any(n => n != null && Regex.IsMatch(n, "^" + Regex.Escape(p).Replace("x", ".") + "$"))))
                {
                    return item.Group;
                }
            }
            foreach (var item in groups)
            {
                if (item.Patterns.Any(p => names.Any(n => n != null && p.IndexOf('x') > 0 && n.StartsWith(p.Substring(0, p.IndexOf('x')), StringComparison.Ordinal))))
                {
                    return item.Group;
                }
            }
            return ChipGroup.UNKNOWN;
        }

        /// <summary>
        /// Deletes the file if it is there; a file that cannot be deleted is left.
        /// </summary>
        public static void SafeDeleteFile(string fileName)
        {
            try
            {
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private static string[] GetPatterns(ChipGroup group)
        {
            var field = typeof(ChipGroup).GetField(group.ToString());
            var description = field.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            if (description == null)
            {
                return new string[0];
            }
            return description.Description.Split('/').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
        }
    }
}
