/*
 * Builds a case-insensitive map from each name that begins with "WaveMark_" and digits to its
 * renamed form, then answers rename lookups from that map; names without that prefix get no entry
 * and are not renamed.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax.Transform
{
    class WaveMarkToActionMarkRenameAlgorithm : IMarkStateRenameAlgorithm
    {
        Dictionary<string, string> nameMap = new Dictionary<string, string>();

        Regex re = new Regex("^WaveMark_(\\d+)", RegexOptions.IgnoreCase);

        public WaveMarkToActionMarkRenameAlgorithm(IEnumerable<string> waveMarkNameList)
        {
            foreach (var name in waveMarkNameList)
            {
                if (re.Match(name).Success)
                {
                    // Only the matched prefix is replaced, so "wavemark_12_a" becomes
                    // "ActionMark_12_a"; the key is lower-cased to match the lookup in
                    // TryGetNewName.
                    nameMap[name.ToLower()] = re.Replace(name, "ActionMark_$1");
                }
            }
        }

        public bool TryGetNewName(string name, out string newName)
        {
            return nameMap.TryGetValue(name.ToLower(), out newName);
        }
    }
}
