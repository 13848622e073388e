/*
 * Reads a changelist array into WatchInfo entries. Each map starts a new _watch, its pairs fill
 * name, value and scope, and VisitArray adds the entry after each child once a type_changed pair
 * has been seen.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class watchUpdateInfoVisitor : GdbMiOutputWalker
    {
        private WatchInfo _watch;
        public List<WatchInfo> WatchList;
        /// <summary>
        /// Set by the presence of a type_changed key, whatever its value, and never cleared in this
        /// instance.
        /// </summary>
        private bool _isWatchUpdateInfo = false;
        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            switch (kvp.Key)
            {
                case "name":
                    _watch.Name = kvp.Value.ToString();
                    return;
                case "value":
                    double convertValue;
                    _watch.ValueString = GDBInfoUtility.GetValueString(kvp.Value.ToString(), out convertValue);
                    _watch.Value = convertValue;
                    return;
                case "type_changed":
                    _isWatchUpdateInfo = true;
                    return;
                case "in_scope":
                    // InScope is true only for the exact text "true".
                    _watch.InScope= kvp.Value.ToString()== "true";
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

        public override void VisitArray(GdbMiOutputArrayNode array)
        {
            WatchList = new List<WatchInfo>();
            foreach (IGdbMiOutputNode node in array.Children)
            {
                // An exception while visiting a child is swallowed, and the possibly partly filled
                // entry is still added when the flag is set.
                try
                {
                    if (node != null)
                    {
                        node.Accept(this);
                    }
                }
                catch (Exception )
                {
                }
                if (_watch != null&&_isWatchUpdateInfo)
                {
                    WatchList.Add(_watch);
                }

            }
        }
    }
}
