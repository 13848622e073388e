/*
 * Reads an array of instruction maps into a list of Disassembly objects. Each map starts a new
 * Assembly, its pairs fill address, offset, function name, opcode bytes and instruction text, and
 * VisitArray appends the current Assembly after each child.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class line_asm_insnVisitor : GdbMiOutputWalker
    {
        public Disassembly Assembly;

        public List<Disassembly> AssemblyList;

        public override void VisitPropertyMap(GdbMiOutputPropertyMap map)
        {
            Assembly = new Disassembly();
            base.VisitPropertyMap(map);
        }

        public override void VisitArray(GdbMiOutputArrayNode array)
        {
            // A fresh list is made per array, so a second array visited by the same instance
            // replaces the first.
            AssemblyList = new List<Disassembly>();
            foreach (IGdbMiOutputNode node in array.Children)
            {
                node?.Accept(this);
                // Assembly is null only until the first map has been visited.
                if (Assembly!=null)
                {
                    AssemblyList.Add(Assembly);
                }

            }
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            switch (kvp.Name)
            {
                case "address":
                    Assembly.Address = StringUtils.ParseInteger(kvp.Value.ToString());
                    return;
                case "offset":
                    Assembly.Offset = StringUtils.ParseInteger(kvp.Value.ToString());
                    return;
                case "func-name":
                    Assembly.FunctionName = kvp.Value.ToString();
                    return;
                case "opcodes":
                    Assembly.OPcode = GetOPcode(kvp.Value.ToString());
                    return;
                case "inst":
                    Assembly.Inst = kvp.Value.ToString();
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Splits on spaces and reads each token as a hex byte, so "0a 1b" gives {0x0A, 0x1B}.
        /// Blank text gives null, and a token that is not a hex byte throws.
        /// </summary>
        public byte[] GetOPcode(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            string[] arrayString = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] bytes = new byte[arrayString.Length];
            for (int i = 0; i < (arrayString.Length); i++)
            {
                bytes[i] = System.Convert.ToByte(arrayString[i], 16);
            }
            return bytes;
        }
    }
}
