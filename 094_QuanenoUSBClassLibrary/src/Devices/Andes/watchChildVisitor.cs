/*
 * Reads a children array into WatchChildInfo objects. Each property map starts a new entry, its
 * pairs fill name, expression, child count, type and value, and VisitArray adds the entry after
 * each child once an exp pair has been seen.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class watchChildVisitor : GdbMiOutputWalker
    {
        private WatchChildInfo _watchChildInfo;
        public List<WatchChildInfo> WatchChildList;
        /// <summary>
        /// Set by the first exp pair and never cleared in this instance, so from then on each child
        /// is added.
        /// </summary>
        private bool _isWatchChildItem=false;

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            double convertValue;
            switch (kvp.Key)
            {
                case "name":
                    _watchChildInfo.Name = kvp.Value.ToString();
                    return;
                case "exp":
                    _isWatchChildItem = true;
                    _watchChildInfo.Expression = kvp.Value.ToString();
                    return;
                case "numchild":
                    int childNum;
                    // Tries decimal first, then GDBInfoUtility.GetIntHexFirst, which gives
                    // Int32.MaxValue when both of its parses fail.
                    _watchChildInfo.ChildNum = int.TryParse(kvp.Value.ToString(), out childNum) ? childNum : GDBInfoUtility.GetIntHexFirst(kvp.Value.ToString());
                    return;
                case "type":
                    _watchChildInfo.Type = kvp.Value.ToString();
                    return;
                case "value":
                    _watchChildInfo.ValueString = GDBInfoUtility.GetValueString(kvp.Value.ToString(),out convertValue);
                    _watchChildInfo.Value = convertValue;
                    return;
                default:
                    return;
            }
        }

        public override void VisitPropertyMap(GdbMiOutputPropertyMap map)
        {
            _watchChildInfo = new WatchChildInfo();
            base.VisitPropertyMap(map);
        }

        public override void VisitArray(GdbMiOutputArrayNode array)
        {
            // A fresh list per array visit replaces any earlier one.
            WatchChildList = new List<WatchChildInfo>();
            foreach (IGdbMiOutputNode node in array.Children)
            {
                node?.Accept(this);
                if (_watchChildInfo != null&&_isWatchChildItem)
                {
                    WatchChildList.Add(_watchChildInfo);
                }

            }
        }
    }
}
