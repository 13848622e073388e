/*
 * An attribute for AutoSectionName members that carries a primary section name, which also serves
 * as the description, plus optional alternate names.
 */
using System.ComponentModel;

namespace Quaneno.Assembly.Linker.AutoScript.Util
{
    internal class SectionNameAttribute : DescriptionAttribute
    {
        public string Name
        {
            get;
            private set;
        }

        public string[] OtherNames
        {
            get;
            private set;
        }

        public SectionNameAttribute(string name, params string[] otherNames) : base(name)
        {
            Name = name;
            OtherNames = otherNames;
        }
    }
}
