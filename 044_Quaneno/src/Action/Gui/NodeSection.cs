namespace Quaneno.Action.Gui
{
    /// <summary>
    /// A run of nodes, from StartIndex to EndIndex in a node list, and how it is drawn.
    /// </summary>
    public class NodeSection
    {
        public int StartIndex { get; }

        public int EndIndex { get; }

        public SectionType Type { get; }

        public NodeSection(int startIndex, int endIndex, SectionType type)
        {
            StartIndex = startIndex;
            EndIndex = endIndex;
            Type = type;
        }
    }
}
