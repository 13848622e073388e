/*
 * Pairs two NodeData snapshots, one taken before and one after a change, in settable properties.
 */
namespace Quaneno.NorriTec.Gui
{
    public class BeforeAfter
    {
        public BeforeAfter()
        {

        }

        public BeforeAfter(NodeData before, NodeData after)
        {
            Before = before;
            After = after;
        }

        public NodeData Before { get; set; }
        public NodeData After { get; set; }
    }
}
