/*
 * Reads a changelist pair through a nested watchUpdateInfoVisitor and publishes its entries as the
 * shared WatchUpdateList.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class watchUpdateVisitor:GdbMiOutputWalker
    {
        private readonly ParseResult _info;

        public watchUpdateVisitor(ParseResult model)
        {
            _info = model;
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if (kvp.Key == "changelist")
            {
                // Cleared first, so an empty changelist leaves null instead of the previous update
                // list.
                _info.WatchUpdateList =null;
                var visitor = new watchUpdateInfoVisitor();
                kvp.Value.Accept(visitor);

                if (visitor.WatchList != null && visitor.WatchList.Count != 0)
                {
                    _info.WatchUpdateList = visitor.WatchList;
                }
            }
        }
    }
}
