/*
 * Handles the single result line of a watch creation. A ^done,name line is parsed as watch data
 * and marks success, while an ^error,msg line ends the key search with Success left false.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class AddWatchParser : ParserBase
    {
        public List<WatchInfo> WatchList { get; private set; }
        public WatchInfo Watch { get; private set; }

        private string KEY => @"^done,name";
        private string ERROR => @"^error,msg";

        protected override bool ParseKey(string value)
        {
            if (value.Contains(KEY))
            {
                var result = ParseMessage(value, DebugInfoType.Watch);
                if (result != null)
                {
                    this.WatchList = result.WatchList;
                    if (result.WatchList != null)
                    {
                        // Watch is the final element of WatchList; both stay null when the parse
                        // yields no list.
                        Watch = result.WatchList.Last();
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
}
