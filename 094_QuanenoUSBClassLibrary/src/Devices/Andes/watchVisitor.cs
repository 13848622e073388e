/*
 * Builds a WatchInfo per property map and fills it from the map's pairs. The entry joins the
 * shared WatchList when its type pair is met, and CurrentWatchIndex records its position.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class watchVisitor:GdbMiOutputWalker
    {
        private WatchInfo _watch;
        private readonly ParseResult _info;

        public watchVisitor(ParseResult model)
        {
            _info = model;
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            switch (kvp.Key)
            {
                case "name":
                    _watch.Name = kvp.Value.ToString();
                    return;
                case "type":
                    _watch.Type = kvp.Value.ToString();
                    // Added only if IndexOf does not already find it; pairs after type still
                    // update the same object inside the list.
                    if (_info.WatchList.IndexOf(_watch) < 0)
                    {
                        _info.WatchList.Add(_watch);
                        _info.CurrentWatchIndex = _info.WatchList.IndexOf(_watch);
                    }
                    return;
                case "thread_id":
                    // Hex is tried first, so "10" becomes 16 while "1" stays 1.
                    _watch.ThreadId = GDBInfoUtility.GetIntHexFirst(kvp.Value.ToString());
                    return;
                case "numchild":
                    int childNum;
                    // Decimal is tried first here, so "10" stays 10; only text that decimal
                    // parsing rejects goes to the hex-first helper.
                    _watch.ChildNum = int.TryParse(kvp.Value.ToString(), out childNum) ? childNum : GDBInfoUtility.GetIntHexFirst(kvp.Value.ToString());
                    return;
                case "value":
                    double convertValue;
                    _watch.ValueString = GDBInfoUtility.GetValueString(kvp.Value.ToString(),out convertValue);
                    _watch.Value = convertValue;
                    return;
                default:
                    return;

            }
        }

        public override void VisitPropertyMap(GdbMiOutputPropertyMap map)
        {
            _watch = new WatchInfo();
            base.VisitPropertyMap(map);
        }
    }
}
