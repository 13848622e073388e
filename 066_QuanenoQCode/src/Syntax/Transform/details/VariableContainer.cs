/*
 * Collects the extra variables that rewrite rules need, each with a bit width and an initial
 * value. It renders them as declaration lines and as PowerOn assignments. Earlier rules add
 * variables, and VariableDefineTransform reads them when its pass runs. One shared instance must
 * therefore reach all of them, and the defining rule must be registered after the rules that add
 * variables.
 */
using System.Collections.Generic;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class VariableContainer
    {
        private class VariableDataComparer : IComparer<VariableData>
        {
            public int Compare(VariableData x, VariableData y)
            {
                int ret;
                // Entries sort by width first and then by culture-sensitive name comparison. For
                // example, VAR8: R_Repeat1 is listed before VAR32: R_RegIncTmp.
                ret = x.BitWidth.CompareTo(y.BitWidth);
                if (ret != 0) return ret;
                ret = x.Name.CompareTo(y.Name);
                return ret;
            }
        }

        private class VariableData
        {
            public string Name;
            public int BitWidth;
            public int InitValue;

            public VariableData(string name, int bitWidth, int initValue)
            {
                Name = name;
                BitWidth = bitWidth;
                InitValue = initValue;
            }
        }

        /// <summary>
        /// Two entries with the same width and name compare equal, so the set keeps the first one
        /// added and ignores a later add with another initial value. The same name with a different
        /// width is kept as a separate entry.
        /// </summary>
        private SortedSet<VariableData> newVariables = new SortedSet<VariableData>(new VariableDataComparer());

        public int Count { get { return newVariables.Count; } }

        public void AddVariable(int bitWidth, string name, int initValue = 0)
        {
            var data = new VariableData(name, bitWidth, initValue);
            newVariables.Add(data);
        }

        public string GetPowerOnInitialText()
        {
            var sb = new StringBuilder();
            foreach (var variable in newVariables)
            {
                // Zero initial values produce no assignment.
                if (variable.InitValue != 0)
                {
                    sb.AppendFormat("{0} = {1}, ", variable.Name, variable.InitValue);
                }
            }
            if (sb.Length >= 2)
            {
                // Drops the trailing separator, so "a = 1, b = 2, " becomes "a = 1, b = 2". When
                // no non-zero value exists, the result is empty.
                sb.Remove(sb.Length - 2, 2);//remove ", "
            }

            return sb.ToString();
        }

        public string GetVariableSectionText()
        {
            var sb = new StringBuilder();
            var first = true;
            foreach (var variable in newVariables)
            {
                if (!first)
                {
                    sb.AppendLine();
                }
                // One line per variable, for example VAR8: R_Repeat1, with no trailing newline.
                sb.AppendFormat("VAR{0}: {1}", variable.BitWidth, variable.Name);
                first = false;
            }
            return sb.ToString();
        }

        public string GetVarPlayIndex()
        {
            string varName = "R_PlayIndex";
            // Asking for the name also registers the variable, and repeated calls add nothing new.
            AddVariable(32, varName);
            return varName;
        }

        public string GetVarRegIncTemp()
        {
            string varName = "R_RegIncTmp";
            AddVariable(32, varName);
            return varName;
        }

    }
}
