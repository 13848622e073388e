/*
 * Turns every property map named bkpt into a BreakPointInfo, reading its fields by key, and
 * appends it to the shared BreakpointList. Other maps are walked further, so nested bkpt maps are
 * still found.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class bkptVisitor : GdbMiOutputWalker
    {
        private readonly ParseResult _info;

        public List<BreakPointInfo> BreakpointList = new List<BreakPointInfo>();

        public bkptVisitor(ParseResult info)
        {
            _info = info;
        }

        public override void VisitPropertyMap(GdbMiOutputPropertyMap map)
        {
            // A bkpt map is read in one go and not descended into.
            if (map.Name == "bkpt")
            {
                _info.BreakpointList.Add(CreateBreakPointInfo(map));
            }
            else
            {
                base.VisitPropertyMap(map);
            }
        }

        private BreakPointInfo CreateBreakPointInfo(GdbMiOutputPropertyMap map)
        {
            return new BreakPointInfo
            {
                Num = GetInt("number", map),
                Type = GetString("type", map),

                Enabled = (GetString("enabled", map) == "y"),
                Address = GetInt("addr", map),

                Function = GetString("func", map),
                FileName = GetString("file", map),
                File = GetString("fullname", map),

                Line = GetInt("line", map),
                Original_Location = GetString("original-location", map)
            };
        }

        /// <summary>
        /// Returns -1 both for a missing key and for text that makes StringUtils.ParseInteger
        /// throw, so these cannot be told apart from a real -1.
        /// </summary>
        private int GetInt(string key, GdbMiOutputPropertyMap map)
        {
            var text = GetString(key, map);
            if (text == null)
            {
                return -1;
            }

            try
            {
                return StringUtils.ParseInteger(text);
            }
            catch
            {
                return -1;
            }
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
