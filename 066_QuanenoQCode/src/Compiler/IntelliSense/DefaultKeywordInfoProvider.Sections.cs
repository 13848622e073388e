using System;
using System.Linq;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IntelliSense
{
    partial class DefaultKeywordInfoProvider
    {
        /// <summary>
        /// The section whose header text is the given name, with or without its brackets; UNKNOWN
        /// for any other name.
        /// </summary>
        public override SectionId EnterSection(string sectionName)
        {
            var name = sectionName.Trim().TrimStart('[').TrimEnd(']').Trim();
            foreach (var id in Enum.GetValues(typeof(SectionId)).OfType<SectionId>())
            {
                var text = id.QcText();
                if (text != null && string.Equals(text.Trim('[', ']'), name, StringComparison.OrdinalIgnoreCase))
                {
                    return id;
                }
            }
            return SectionId.UNKNOWN;
        }
    }
}
