/*
 * Groups the option spellings declared on one model field with that field's help lines, so help
 * prints them together. GetLastFieldInfo lets OptionTable tell whether the next attribute belongs
 * to the same field.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Quaneno.Core.Getopt.details
{
    internal class DisplayField
    {
        public readonly List<OptionField> Field = new List<OptionField>();
        public readonly List<string> HelpText = new List<string>();

        public FieldInfo GetLastFieldInfo()
        {
            if (Field.Count == 0) return null;
            return Field[Field.Count - 1].FieldTypeInfo;
        }
    }
}
