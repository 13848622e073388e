/*
 * Table lookup node: Name is the first keyword token, Col is the first expression child and Row is
 * the last. A single expression therefore serves as both, and with no expression First or Last
 * throws.
 */
using System.Linq;

namespace Quaneno.QCode.Syntax
{
    public class TableIndexExpression : Node, IExpression
    {
        public IKeywordToken Name
        {
            get
            {
                return Children.OfType<IKeywordToken>().FirstOrDefault();
            }
        }

        public IExpression Col
        {
            get
            {
                return Children.OfType<IExpression>().First();
            }
        }

        public IExpression Row
        {
            get
            {
                return Children.OfType<IExpression>().Last();
            }
        }
    }
}
