/*
 * Gathers the args lists found during its walk into its own VariableInfo, using variableVisitor
 * for each list; argumentsVisitor then copies that list into the shared result.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class stackArgsVisitor:GdbMiOutputWalker
    {
        public VariableInfo Variables;

        public stackArgsVisitor()
        {
            // Created up front so Variables is never null after construction.
            Variables=new VariableInfo();
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if (kvp.Key == "args")
            {
                var visitor = new variableVisitor();
                kvp.Value.Accept(visitor);
                
                if (visitor.VarList != null && visitor.VarList.Count != 0)
                {
                    foreach (Variable var in visitor.VarList)
                    {
                        Variables.VariableList.Add(var);
                    }
                    
                }
            }
        }
    }
}
