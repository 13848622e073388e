/*
 * Turns each map named wpt, hw-rwpt or hw-awpt into a WatchPointInfo holding its number and
 * expression, and appends it to the shared WatchPointList. Other maps are walked further.
 */
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class watchPointVisitor:GdbMiOutputWalker
    {
        private readonly ParseResult _info;

        public watchPointVisitor(ParseResult info)
        {
            _info = info;
        }

        public override void VisitPropertyMap(GdbMiOutputPropertyMap map)
        {
            // Matched maps are read whole and not descended into.
            if (map.Name == "wpt"|| map.Name=="hw-rwpt"||map.Name=="hw-awpt")
            {
                _info.WatchPointList.Add(this.CreateWatchPointInfo(map));
            }
            else
            {
                base.VisitPropertyMap(map);
            }


        }

        private WatchPointInfo CreateWatchPointInfo(GdbMiOutputPropertyMap map)
        {
            return new WatchPointInfo
            {
                Index=GetInt("number",map),
                Expression=GetString("exp",map),

            };
        }

        /// <summary>
        /// Gives -1 for a missing key; no exception from StringUtils.ParseInteger is caught here.
        /// </summary>
        private int GetInt(string key, GdbMiOutputPropertyMap map)
        {
            var text = GetString(key, map);
            if (text == null)
            {
                return -1;
            }
            return StringUtils.ParseInteger(text);
        }

        /// <summary>
        /// Returns null for a missing key instead of throwing.
        /// </summary>
        private string GetString(string key, GdbMiOutputPropertyMap map)
        {
            IGdbMiOutputNode value;
            if (map.TryGetValue(key, out value))
            {
                return value.ToString();
            }
            else
            {
                return null;
            }
        }
    }
}
