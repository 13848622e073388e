/*
 * One option key and value within a section, OPTION by default; SimpleOptionTransformSetting uses
 * a null Value to mean removal.
 */
using System.Diagnostics;

namespace Quaneno.QCode.Syntax.Transform
{
    [DebuggerDisplay("OptionItem {Key}={Value}")]
    class OptionItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public SectionId Section { get; set; }

        public OptionItem(string key, string value, SectionId section = SectionId.OPTION)
        {
            this.Key = key;
            this.Value = value;
            this.Section = section;
        }
    }
}
