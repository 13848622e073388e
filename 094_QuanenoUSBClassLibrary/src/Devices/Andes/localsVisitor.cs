/*
 * Collects local variables from a locals list, via variableVisitor, into the shared VariableInfo
 * that VisitPropertyMap creates when absent.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class localsVisitor:GdbMiOutputWalker
    {
        private readonly ParseResult _info;

        public localsVisitor(ParseResult model)
        {
            _info = model;
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if (kvp.Key == "locals")
            {
                var visitor = new variableVisitor();
                kvp.Value.Accept(visitor);

                if (visitor.VarList != null && visitor.VarList.Count != 0)
                {
                    foreach (Variable var in visitor.VarList)
                    {
                        // Appends rather than replaces, so arguments gathered earlier into the
                        // same VariableInfo stay in the list.
                        _info.VariableInfo.VariableList.Add(var);
                    }
                }
            }
        }

        public override void VisitPropertyMap(GdbMiOutputPropertyMap map)
        {
            // Needed before the pair handler runs, since it writes into VariableInfo.VariableList.
            if (_info.VariableInfo == null)
            {
                _info.VariableInfo = new VariableInfo();
            }
            base.VisitPropertyMap(map);
        }
    }
}
