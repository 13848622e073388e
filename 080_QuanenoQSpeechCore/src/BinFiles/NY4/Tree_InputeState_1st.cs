/*
 * Lookup table from placeholder tokens of the form "{#KeyN_M_PBx}" to the first-stage state text
 * substituted for them, filled once in the constructor for the PB2 and PB3 groups. Most tokens map
 * to a single state name padded with spaces. The group's own key (Key7 for PB2, Key8 for PB3)
 * instead maps to two names joined by a slash, with one entry per sub-index 0 to 2. GetValue is
 * the tolerant reader: an unknown token yields "X" instead of throwing.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.BinFiles.NY4
{
    class Tree_InputeState_1st : Dictionary<string, string>
    {
        public Tree_InputeState_1st()
        {
            Initialize();
        }

        private void Initialize()
        {
            // PB2 and PB3 use disjoint keys, so the order of these two calls does not change the
            // result.
            Generate_PB2();
            Generate_PB3();
        }

        private void Generate_PB2()
        {
            // Nine spaces, appended only to single-name values; the slash-joined values get no
            // padding.
            var tab = "         ";

            // INIT
            this["{#INIT_0_PB2}"] = "TR7F_1st" + tab;

            // INIT, KEY1 ~ KEY6

            // TR7F_1st
            this["{#Key1_0_PB2}"] = "TR7F_1st" + tab;
            this["{#Key1_1_PB2}"] = "TR7F_1st" + tab;
            this["{#Key1_2_PB2}"] = "TR7F_1st" + tab;
            this["{#Key2_0_PB2}"] = "TR7F_1st" + tab;
            this["{#Key2_1_PB2}"] = "TR7F_1st" + tab;
            this["{#Key2_2_PB2}"] = "TR7F_1st" + tab;
            this["{#Key3_0_PB2}"] = "TR7F_1st" + tab;
            this["{#Key3_1_PB2}"] = "TR7F_1st" + tab;
            this["{#Key3_2_PB2}"] = "TR7F_1st" + tab;
            this["{#Key4_0_PB2}"] = "TR7F_1st" + tab;
            this["{#Key4_1_PB2}"] = "TR7F_1st" + tab;
            this["{#Key4_2_PB2}"] = "TR7F_1st" + tab;
            this["{#Key5_0_PB2}"] = "TR7F_1st" + tab;
            this["{#Key5_1_PB2}"] = "TR7F_1st" + tab;
            this["{#Key5_2_PB2}"] = "TR7F_1st" + tab;
            this["{#Key6_0_PB2}"] = "TR7F_1st" + tab;
            this["{#Key6_1_PB2}"] = "TR7F_1st" + tab;
            this["{#Key6_2_PB2}"] = "TR7F_1st" + tab;

            // KEY7
            this["{#Key7_0_PB2}"] = "TR7F_1st" + "/" + "TR7R_1st";
            // Sub-indexes 1 and 2 change the first name to IRT7_1st and OFF7_1st while the second
            // stays TR7R_1st; e.g. "{#Key7_1_PB2}" gives "IRT7_1st/TR7R_1st".
            this["{#Key7_1_PB2}"] = "IRT7_1st" + "/" + "TR7R_1st";
            this["{#Key7_2_PB2}"] = "OFF7_1st" + "/" + "TR7R_1st";

            // KEY8 TR7F_1st
            this["{#Key8_0_PB2}"] = "TR7F_1st" + tab;
            this["{#Key8_1_PB2}"] = "TR7F_1st" + tab;
            this["{#Key8_2_PB2}"] = "TR7F_1st" + tab;
        }

        private void Generate_PB3()
        {
            var tab = "         ";

            // INIT
            this["{#INIT_0_PB3}"] = "TR8F_1st" + tab;

            // KEY1 ~ KEY7
            this["{#Key1_0_PB3}"] = "TR8F_1st" + tab;
            this["{#Key1_1_PB3}"] = "TR8F_1st" + tab;
            this["{#Key1_2_PB3}"] = "TR8F_1st" + tab;
            this["{#Key2_0_PB3}"] = "TR8F_1st" + tab;
            this["{#Key2_1_PB3}"] = "TR8F_1st" + tab;
            this["{#Key2_2_PB3}"] = "TR8F_1st" + tab;
            this["{#Key3_0_PB3}"] = "TR8F_1st" + tab;
            this["{#Key3_1_PB3}"] = "TR8F_1st" + tab;
            this["{#Key3_2_PB3}"] = "TR8F_1st" + tab;
            this["{#Key4_0_PB3}"] = "TR8F_1st" + tab;
            this["{#Key4_1_PB3}"] = "TR8F_1st" + tab;
            this["{#Key4_2_PB3}"] = "TR8F_1st" + tab;
            this["{#Key5_0_PB3}"] = "TR8F_1st" + tab;
            this["{#Key5_1_PB3}"] = "TR8F_1st" + tab;
            this["{#Key5_2_PB3}"] = "TR8F_1st" + tab;
            this["{#Key6_0_PB3}"] = "TR8F_1st" + tab;
            this["{#Key6_1_PB3}"] = "TR8F_1st" + tab;
            this["{#Key6_2_PB3}"] = "TR8F_1st" + tab;
            this["{#Key7_0_PB3}"] = "TR8F_1st" + tab;
            this["{#Key7_1_PB3}"] = "TR8F_1st" + tab;
            this["{#Key7_2_PB3}"] = "TR8F_1st" + tab;

            // KEY8
            this["{#Key8_0_PB3}"] = "TR8F_1st" + "/" + "TR8R_1st";
            this["{#Key8_1_PB3}"] = "IRT8_1st" + "/" + "TR8R_1st";
            this["{#Key8_2_PB3}"] = "OFF8_1st" + "/" + "TR8R_1st"; 
        }

        public string GetValue(string key)
        {
            // Checking ContainsKey first avoids the exception the indexer would throw. For
            // example, "{#INIT_1_PB2}" is never set because INIT has only sub-index 0, so it
            // returns "X".
            if (this.ContainsKey(key) == false)
            {
                return "X";
            }

            return this[key];
        }
    }
}
