/*
 * Describes one spelling of an option and writes its value into the bound model field by
 * reflection. The character '-' marks "not set" for both the short key and the prefix, which
 * GetSyntaxExample and the table's prefix checks rely on. The handled field types are bool,
 * string, int and List<string>; any other type makes SetOptionToModel return false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Quaneno.Core.Getopt.details
{
    internal class OptionField
    {
        public string ArgAlias;

        public FieldInfo FieldTypeInfo;

        public bool Invert;

        public string LongOptionKey;

        public char ShortOptionKey;

        public char ShortOptionPrefix;

        public OptionField(FieldInfo field)
        {
            FieldTypeInfo = field;
            ShortOptionPrefix = '-';
            ShortOptionKey = '-';
        }

        /// <summary>
        /// Prefers the long form. A prefixed short option prints as -pX and a plain one as -X; with
        /// none set, the result is an empty string.
        /// </summary>
        public string GetSyntaxExample()
        {
            if (LongOptionKey != null)
            {
                return string.Format("--{0}", LongOptionKey);
            }
            if (ShortOptionPrefix != '-')
            {
                return string.Format("-{0}{1}", ShortOptionPrefix, ShortOptionKey);
            }
            if (ShortOptionKey != '-')
            {
                return string.Format("-{0}", ShortOptionKey);
            }
            return "";
        }

        public bool SetOptionToModel(IMessageWriter output, object model, ArgumentString args)
        {
            // A bool option takes no value word. It sets true, or false when Invert is set,
            // without touching args.
            if (FieldTypeInfo.FieldType == typeof(bool))
            {
                if (Invert)
                {
                    FieldTypeInfo.SetValue(model, false);
                }
                else
                {
                    FieldTypeInfo.SetValue(model, true);
                }
                return true;
            }

            string value = "";
            // If the option is the last word, only a warning is written and "" is used: a string
            // field becomes "", while an int field fails parsing below.
            if (args.HasNext())
            {
                value = args.Next();
            }
            else
            {
                output.WriteLine(string.Format("warning: option {0} need an argument.", GetSyntaxExample()));
            }

            if (FieldTypeInfo.FieldType == typeof(string))
            {
                FieldTypeInfo.SetValue(model, value);
                return true;
            }

            // Accepts every form StringUtils.TryParseInteger knows, e.g. 0x10 → 16, b'101 → 5 and
            // 4k → 4096.
            if (FieldTypeInfo.FieldType == typeof(int))
            {
                // we use special parsing method here, not the Converter class
                int result = 0;
                if (!StringUtils.TryParseInteger(value, out result))
                {
                    output.WriteLine(string.Format("error: option {0} need an integer as argument.", GetSyntaxExample()));
                    return false;
                }

                FieldTypeInfo.SetValue(model, result);
                return true;
            }

            // Each occurrence appends, so repeating the option collects values. The model must
            // already hold a list in the field, because a null field makes Add throw
            // NullReferenceException.
            if (FieldTypeInfo.FieldType == typeof(List<string>))
            {
                string val = value;
                var list = FieldTypeInfo.GetValue(model) as List<string>;
                list.Add(val);
                return true;
            }

            // For any other field type, the value word has already been consumed before this
            // false.
            return false;
        }
    }
}
