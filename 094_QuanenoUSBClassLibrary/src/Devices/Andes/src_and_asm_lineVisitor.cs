/*
 * Turns each src_and_asm_line map into a DisassemblyInfo on the shared DisassemblyList. While
 * IsNeedParsing is set, file, fullname and line fill the current obj, and line_asm_insn is read by
 * a nested line_asm_insnVisitor.
 */
using System;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class src_and_asm_lineVisitor : GdbMiOutputWalker
    {
        private bool IsNeedParsing;

        private DisassemblyInfo obj;

        private readonly ParseResult _model;

        public src_and_asm_lineVisitor(ParseResult model)
        {
            _model = model;
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if (IsNeedParsing)
            {
                switch (kvp.Key)
                {
                    case "file":
                        obj.FileName =kvp.Value.ToString();
                        return;
                    case "fullname":
                        obj.File = kvp.Value.ToString();
                        return;
                    case "line":
                        obj.Line = GetInt(kvp.Value);
                        return;
                    case "line_asm_insn":
                        var visitor = new line_asm_insnVisitor();
                        kvp.Value.Accept(visitor);
                        
                        // Only blocks with at least one instruction are added. Later pairs of the
                        // same map still update obj, since the list holds that same object.
                        if (visitor.AssemblyList != null && visitor.AssemblyList.Count!=0)
                        {
                            obj.Info = visitor.AssemblyList;
                            _model.DisassemblyList.Add(obj);
                        }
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
            if (map.Name == "src_and_asm_line")
            {
                IsNeedParsing = true;
                // A new obj per map keeps one block's fields out of the next.
                obj = new DisassemblyInfo();
                base.VisitPropertyMap(map);
                // Cleared after the walk so pairs outside a block go to the base walker.
                IsNeedParsing = false;
            }
            else
            {
                base.VisitPropertyMap(map);
            }
        }

        /// <summary>
        /// A 0x prefix, in either case, selects hex, so "0x10" gives 16; other text is read as
        /// decimal, and malformed text throws.
        /// </summary>
        private int GetInt(IGdbMiOutputNode node)
        {
            var text = node.ToString();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return Int32.Parse(text.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return Int32.Parse(text);
        }

    }
}
