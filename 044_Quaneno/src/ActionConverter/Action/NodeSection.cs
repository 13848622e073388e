/*
 * Records a node section as a start index, an end index and a SectionType, fixed at construction
 * because every setter is private.
 */
using System;

namespace Quaneno.ActionConverter.Action
{
    internal class NodeSection
    {
        internal int StartIndex { get; private set; }
        internal int EndIndex { get; private set; }
        internal SectionType Type { get; private set; }

        /// <summary>
        /// Omitted arguments leave both indices at -1 and the type at General.
        /// </summary>
        internal NodeSection(int startIndex = -1, int endIndex = -1, SectionType type = SectionType.General)
        {
            StartIndex = startIndex;
            EndIndex = endIndex;
            Type = type;
        }
    }
}
