/*
 * Collects function arguments from a stack-args list into the shared VariableInfo. It uses
 * stackArgsVisitor for the nested walk and creates VariableInfo on the first property map.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class argumentsVisitor:GdbMiOutputWalker
    {
        private readonly ParseResult _info;

        public argumentsVisitor(ParseResult model)
        {
            _info = model;
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if (kvp.Key == "stack-args")
            {
                var visitor = new stackArgsVisitor();
                kvp.Value.Accept(visitor);

                if (visitor.Variables != null && visitor.Variables.VariableList.Count != 0)
                {
                    foreach (Variable var in visitor.Variables.VariableList)
                    {
                        // VariableInfo exists here only because VisitPropertyMap created it before
                        // descending into this pair.
                        _info.VariableInfo.VariableList.Add(var);
                    }

                }
            }
        }

        public override void VisitPropertyMap(GdbMiOutputPropertyMap map)
        {
            // Created only when missing, so arguments and locals parsed into the same result share
            // one list.
            if (_info.VariableInfo == null)
            {
                _info.VariableInfo=new VariableInfo();
            }
            base.VisitPropertyMap(map);
        }
    }
}
