/*
 * Extension methods on SectionId. GetText forwards to QcText, and SupportsBody forwards to
 * Supports. Supports scans the SupportsAttribute marks on the enum member and answers true at the
 * first one that accepts the mask-ROM body, or false if none does or there are none.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Linq;
using System.Reflection;

namespace Quaneno.QCode
{
    static class SectionIdUtility
    {
        public static String GetText(this SectionId id)
        {
            return id.QcText();
        }

        public static bool SupportsBody(this SectionId id, IMaskRom body)
        {
            return id.Supports(body);
        }
    }

    static class SectionIdExtensions
    {
        public static bool Supports(this SectionId id, IMaskRom body)
        {
            foreach (var supports in EnumFields.Attributes<SupportsAttribute>(id))
            {
                if (supports.Supports(body))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
