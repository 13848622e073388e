/*
 * Source section tagged with its SectionId; its statements are the Statement children in child
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax
{
    public class Section : Node
    {
        internal Section(SectionId id)
        {
            Id = id;
        }

        public SectionId Id { get; private set; }

        public IEnumerable<Statement> Statements { get { return Children.OfType<Statement>(); } }
    }
}
