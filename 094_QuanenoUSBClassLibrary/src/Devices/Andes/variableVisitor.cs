/*
 * Builds one Variable per array child and fills its name and value from the child's pairs. Value
 * text goes through GDBInfoUtility.GetValueString to get both display text and a number.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class variableVisitor : GdbMiOutputWalker
    {
        public List<Variable> VarList;
        private Variable _variable;
        public variableVisitor()
        {
            VarList = new List<Variable>();
        }
        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            double convertValue;
            switch (kvp.Key)
            {
                case "name":
                    // Assumes VisitArray has already created _variable for this child.
                    _variable.Name = kvp.Value.ToString();
                    return;
                case "value":
                    _variable.ValueString= GDBInfoUtility.GetValueString(kvp.Value.ToString(), out convertValue);
                    _variable.Value = convertValue;
                    return;
                default:
                    return;
            }
        }

        public override void VisitArray(GdbMiOutputArrayNode array)
        {
            foreach (IGdbMiOutputNode node in array.Children)
            {
                _variable=new Variable();
                // The Variable is added even for a null child or one without pairs, so VarList has
                // one entry per array child.
                if (node != null)
                {
                    node.Accept(this);
                }
                VarList.Add(_variable);
            }
        }


    }
}
