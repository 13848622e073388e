/*
 * Holds one vendor-id record: its group, client, numeric VID, and the regex matched against names.
 */
using System.Text.RegularExpressions;

namespace Quaneno.TagGenerator
{
    public class VIDInfo
    {
        public string Group { get; internal set; }
        public string Client { get; internal set; }
        public int VID { get; internal set; }

        public Regex Regx { get; internal set; }
    }
}
