/*
 * Marks a span of nodes by start and end index, with a section type; both indices default to -1,
 * and Type keeps its default when it is not passed.
 */
namespace Quaneno.NorriTec.Gui
{
    public class NodeSection
    {
        public SectionType Type { get; set; }

        public int StartIndex { get; set; } = -1;
        public int EndIndex { get; set; } = -1;

        public NodeSection()
        {

        }

        public NodeSection(int StartIndex, int EndIndex)
        {
            this.StartIndex = StartIndex;
            this.EndIndex = EndIndex;
        }

        public NodeSection(int StartIndex, int EndIndex, SectionType Type)
        {
            this.StartIndex = StartIndex;
            this.EndIndex = EndIndex;
            this.Type = Type;
        }


    }
}
