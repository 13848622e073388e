/*
 * Turns changelist replies into WatchInfo objects. AbsUpdateWatchParser holds the shared key and
 * error prefixes and maps key/value pairs onto a WatchInfo. UpdateWatchParser passes the whole
 * ^done,changelist line to the factory parser, keeping the list and its last entry.
 * UpdateAllWatchParser splits the line itself with SquareExpress, building one WatchInfo per brace
 * group. Only UpdateWatchParser also accepts an ^error,msg line, which leaves Success false.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    abstract internal class AbsUpdateWatchParser : ParserBase
    {
        protected virtual string KEY => @"^done,changelist";
        protected virtual string ERROR => @"^error,msg";

        protected WatchInfo CreateWatchInfo(IList<EqualExpress> list)
        {
            WatchInfo watch = new WatchInfo();
            foreach (var item in list)
            {
                // Keys are compared exactly, so keys such as in_scope or has_more, or a key with
                // surrounding spaces, set nothing.
                switch (item.Key)
                {
                    case "name":
                        watch.Name = item.Value;
                        break;
                    case "value":
                        double value;
                        // GetValueString returns the display text and passes a number back through
                        // its out parameter, which becomes Value.
                        watch.ValueString = GDBInfoUtility.GetValueString(item.Value, out value);
                        watch.Value = value;
                        break;
                }
            }
            return watch;
        }
    }

    /* "changelist": [
    * {
    * "value": "{v_addr = 537395246, v_value = 234}", 
    * "type_changed": "false", 
    * "in_scope": "true", 
    * "name": "struct1", 
    * "has_more": "0"
    *}
    *]
    */

    internal class UpdateWatchParser : AbsUpdateWatchParser
    {
        public WatchInfo Watch { get; protected set; }

        public List<WatchInfo> WatchList { get; private set; }

       

        protected override bool ParseKey(string value)
        {
            if (value.Contains(KEY))
            {
                var result = ParseMessage(value, DebugInfoType.WatchUpdate);
                if (result != null)
                {
                    WatchList = result.WatchUpdateList;
                    if (WatchList != null)
                    {
                        Watch = WatchList.Last();
                    }
                }
                Success = true;
                return true;
            }
            else if (value.Contains(ERROR))
            {
                return true;
            }
            return false;
        }
    }

    /* "changelist": [
     * {
     * "value": "{v_addr = 537395246, v_value = 234}", 
     * "type_changed": "false", 
     * "in_scope": "true", 
     * "name": "struct1", 
     * "has_more": "0"
     *}, 
     * {
     * "value": "{v_addr = 0, v_value = 4294967190}", 
     * "type_changed": "false", 
     * "in_scope": "true", 
     * "name": "struct3", 
     * "has_more": "0"
     *}]
     */
    internal class UpdateAllWatchParser : AbsUpdateWatchParser
    {
        public IList<WatchInfo> Watches { get; protected set; }

        protected override bool ParseKey(string value)
        {
            if (value.Contains(KEY))
            {
                Success = true;
                Watches = new List<WatchInfo>();
                // The key line carries the whole changelist, so it is parsed here. Later lines
                // before the prompt also pass through ParseItem and can add to Watches.
                ParseItem(value);
                return true;
            }
            return false;
        }

        protected override void ParseItem(string value)
        {
            var squareExpress = new SquareExpress(value);
            foreach (var item in squareExpress.SubExpress)
            {
                Watches.Add(CreateWatchInfo(item.SubExpress));
            }
        }
    }
}
