/*
 * The root syntax node; Sections filters its children down to Section nodes and keeps their order.
 */
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.QCode.Syntax
{
    public class Tree : Node {

        public IEnumerable<Section> Sections { get { return Children.OfType<Section>(); } }

        public override string ToString() {
            return "QCode.Syntax.Tree";
        }
    }
}
