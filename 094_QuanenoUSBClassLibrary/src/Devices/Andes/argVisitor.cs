/*
 * Collects frame arguments: each property map visited starts a new FrameArg, and the name and
 * value pairs that follow fill the most recent one.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class argVisitor:GdbMiOutputWalker
    {
        public List<FrameArg> Args=new List<FrameArg>();

        public override void VisitPropertyMap(GdbMiOutputPropertyMap map)
        {
            Args.Add(new FrameArg());
            base.VisitPropertyMap(map);
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            var i = Args.Count;
            // Pairs met before any map have no FrameArg to fill and are ignored.
            if (i == 0)
            {
                return;
            }
            switch (kvp.Name)
            {
                case "name":
                    Args[i - 1].Name = kvp.Value.ToString();
                    return;
                case "value":
                    Args[i - 1].Value = kvp.Value.ToString();
                    return;
                default:
                    return;
            }
            
        }
    }
}
