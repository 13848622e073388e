/*
 * Same scheme as register_valuesVisitor with a larger register table. Inside a register-values
 * array, a number pair looks up a name in RegMappig, and the following value pair stores the
 * parsed integer in the shared Registers table under that name. Numbers without an entry are
 * skipped, and the constructor replaces RegistersIndex with this table's keys.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.Text;
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class register_values_NX1_Visitor : GdbMiOutputWalker
    {
        private readonly ParseResult _info;
        bool parsing = false;
        string key = string.Empty;


        /// <summary>
        /// Beside the general registers it maps 29 to GP and adds entries 34 through 63, so GP
        /// comes from a different number than in register_valuesVisitor.
        /// </summary>
        readonly Dictionary<int, string> RegMappig = new Dictionary<int, string>()
        {
            { 0,"R0"},
            { 1,"R1"},
            { 2,"R2"},
            { 3,"R3"},
            { 4,"R4"},
            { 5,"R5"},
            { 6,"R6"},
            { 7,"R7"},
            { 8,"R8"},
            { 9,"R9"},
            { 10,"R10"},

            { 15,"R15"},
            { 28,"FP"},
            { 29,"GP"},
            { 30,"LP"},
            { 31,"SP"},
            { 32,"PC"},

            { 34,"CPU_VER"},
            { 35,"ICM_CFG"},
            { 36,"DCM_CFG"},
            { 37,"MMU_CFG"},
            { 38,"MSC_CFG"},
            { 39,"CORE_ID"},

            { 40,"PSW"},
            { 41,"IPSW"},
            { 42,"IVB"},
            { 43,"ITYPE"},
            { 44,"MERR"},
            { 45,"IPC"},
            { 46,"OIPC"},

            { 47,"INT_MASK"},
            { 48,"INT_PEND"},
            { 49,"INT_PRI"},
            { 50,"INT_CTRL"},
            { 51,"INT_MASK2"},
            { 52,"INT_PEND2"},
            { 53,"INT_PRI2"},
            { 54,"INT_TRIGGER"},

            { 55,"MMU_CTL"},
            { 56,"ILMB"},
            { 57,"DLMB"},

            { 58,"EDM_CFG"},
            { 59,"EDMSW"},
            { 60,"EDM_CTL"},
            { 61,"EDM_DTR"},

            { 62,"BPMTC"},
            { 63,"DIMBR"}
        };
        public register_values_NX1_Visitor(ParseResult info)
        {
            _info = info;
            // Produces a space-prefixed list in the dictionary's enumeration order, such as " 0 1
            // 2" when the first keys enumerated are 0, 1 and 2. Whichever register visitor is
            // built last decides RegistersIndex.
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
                // The flag limits the pair handling to the register-values array and is cleared
                // when its walk returns.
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
            if (parsing)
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
                            // An unmapped number clears key, so its value pair is dropped rather
                            // than stored under the previous name.
                            key = string.Empty;
                        }
                        break;
                    case "value":
                        if (!string.IsNullOrEmpty(key))
                        {
                            // Indexer assignment adds or overwrites, so a repeated register keeps
                            // its last value.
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
