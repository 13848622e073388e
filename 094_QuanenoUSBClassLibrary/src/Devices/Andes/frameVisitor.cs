/*
 * Builds a LocationInfo from a GDB MI frame map and publishes it to the shared ParseResult.
 * VisitPropertyMap sets IsFrame around the walk of a frame map, so VisitKeyValuePair fills the
 * current Location and hands the args value to an argVisitor. Outside a frame the walk just
 * continues.
 */
using Quaneno.Core;
using System;
using System.Globalization;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class frameVisitor : GdbMiOutputWalker
    {
        private bool IsFrame;
        private LocationInfo Location;
        private readonly ParseResult _info;

        public frameVisitor(ParseResult info)
        {
            _info = info;
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if (IsFrame)
            {
                switch (kvp.Key)
                {
                    case "addr":
                        Location.Address = GetInt(kvp.Value);
                        return;
                    case "func":
                        Location.FunctionName =kvp.Value.ToString();
                        return;
                    case "file":
                        Location.FileName = kvp.Value.ToString();
                        return;
                    case "fullname":
                        Location.File = kvp.Value.ToString();
                        return;
                    case "line":
                        Location.Line = GetInt(kvp.Value);
                        return;
                    // Arguments are read by a separate walker and appended to this frame's Args.
                    case "args":
                        var argVisitor = new argVisitor();
                        kvp.Value.Accept(argVisitor);
                        Location.Args.AddRange(argVisitor.Args);
                        return;
                    default:
                        return;
                }
            }
            else
            {
                base.VisitKeyValuePair(kvp);
            }
        }

        public override void VisitPropertyMap(GdbMiOutputPropertyMap map)
        {
            if (map.Name == "frame")
            {
                // The flag confines field parsing to this frame's pairs and is cleared again once
                // its walk returns.
                IsFrame = true;
                Location = new LocationInfo();
                base.VisitPropertyMap(map);
                IsFrame = false;
                // Frames with no file name are dropped, so they neither replace the location nor
                // raise OnLocationChanged.
                if (!string.IsNullOrEmpty(Location.FileName))
                {
                    _info.Location = Location;
                }
            }
            else
            {
                base.VisitPropertyMap(map);
            }
        }

        /// <summary>
        /// A 0x prefix, in either case, selects hex: "0x1A" gives 26, and "0xFFFFFFFF" gives -1 as
        /// a bit pattern. Other text is read as decimal, and malformed text throws out of the walk.
        /// </summary>
        private int GetInt(IGdbMiOutputNode node)
        {
            var text =node.ToString();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return int.Parse(text.Substring(2), NumberStyles.AllowHexSpecifier);
            }
            return int.Parse(text);
        }
    }
}
