/*
 * Copies the text of a path_expr pair into the shared result's PathExpression. Any other pair is
 * ignored and not walked into, and a later path_expr overwrites an earlier one.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class pathExpressionVisitor:GdbMiOutputWalker
    {
        private readonly ParseResult _info;

        public pathExpressionVisitor(ParseResult model)
        {
            _info = model;
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if (kvp.Key == "path_expr")
            {
                _info.PathExpression = kvp.Value.ToString();
            }
        }
    }
}
