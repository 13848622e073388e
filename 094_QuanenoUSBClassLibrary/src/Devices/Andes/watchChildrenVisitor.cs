/*
 * Reads a children pair through a nested watchChildVisitor and publishes its list as the shared
 * WatchChildList.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class watchChildrenVisitor:GdbMiOutputWalker
    {
        private readonly ParseResult _info;

        public watchChildrenVisitor(ParseResult model)
        {
            _info = model;
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if (kvp.Key == "children")
            {
                var visitor = new watchChildVisitor();
                kvp.Value.Accept(visitor);

                // An empty or missing list leaves the earlier WatchChildList in place.
                if (visitor.WatchChildList != null && visitor.WatchChildList.Count != 0)
                {
                    _info.WatchChildList = visitor.WatchChildList;
                }
            }
        }
    }
}
