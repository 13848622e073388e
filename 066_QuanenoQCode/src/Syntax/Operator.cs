/*
 * A token that pairs operator text with its OperatorId; only code in this assembly can create one,
 * yet OperatorType can be set publicly.
 */
using Debug = System.Diagnostics.Debug;
using Trace = System.Diagnostics.Trace;

namespace Quaneno.QCode.Syntax
{
    public class Operator : Token
    {
        public OperatorId OperatorType { get; set; } //operator type

        internal Operator(string text, OperatorId id, Location location)
            : base(text, location)
        {
            this.OperatorType = id;
        }
    }
}
