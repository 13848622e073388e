/*
 * Fills the shared Registers table from a register-values array, translating register numbers
 * through RegMappig. Inside that array a number pair selects the name in key and the following
 * value pair stores under it, so each number must come before its value. The constructor also
 * publishes the known register numbers in RegistersIndex.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.Text;
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class register_valuesVisitor : GdbMiOutputWalker
    {
        private readonly ParseResult _info;
        bool parsing = false;
        string key = string.Empty;


        /// <summary>
        /// Only numbers in this table produce entries; values for other numbers are skipped.
        /// </summary>
        readonly Dictionary<int, string> RegMappig = new Dictionary<int, string>()
        {
            {0,"R0" },
            {1,"R1" },
            {2,"R2" },
            {3,"R3" },
            {4,"R4" },
            {5,"R5" },
            {6,"R6" },
            {7,"R7" },
            {8,"R8" },
            {9,"R9" },
            {10,"R10" },
            {15,"R15" },
            {28,"FP" },
            {30,"LP" },
            {31,"SP" },
            {32,"PC" },

            {37,"GP" }
        };
        public register_valuesVisitor(ParseResult info)
        {
            _info = info;
            // Builds a space-prefixed list in the dictionary's enumeration order, such as " 0 1 2"
            // when the first keys enumerated are 0, 1 and 2, and overwrites any earlier
            // RegistersIndex.
            StringBuilder registerValue = new StringBuilder();
            foreach (var item in RegMappig.Keys)
            {
                registerValue.Append(string.Format(" {0}", item));
            }
            _info.RegistersIndex = registerValue.ToString();
        }

        public override void VisitArray(GdbMiOutputArrayNode array)
        {
            if (array.Name == "register-values")
            {
                parsing = true;
                base.VisitArray(array);
                parsing = false;
            }
            else
            {
                base.VisitArray(array);
            }
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if(parsing)
            {
                switch (kvp.Key)
                {
                    case "number":
                        var reg = StringUtils.ParseInteger(kvp.Value.ToString());
                        if (RegMappig.ContainsKey(reg))
                        {
                            key = RegMappig[reg];
                        }
                        else
                        {
                            // Clearing the key makes the next value pair be dropped instead of
                            // landing under the previous register's name.
                            key = string.Empty;
                        }
                        break;
                    case "value":
                        if (!string.IsNullOrEmpty(key))
                        {
                            // The indexer adds or overwrites, so a repeated register keeps its
                            // last value.
                            _info.Registers[key] = StringUtils.ParseInteger(kvp.Value.ToString());
                        }
                        break;
                }
            }
            else
            {
                base.VisitKeyValuePair(kvp);
            }
        }
    }
}
