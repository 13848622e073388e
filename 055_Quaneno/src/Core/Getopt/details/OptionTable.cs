/*
 * Builds the option list for a model type by reflecting over its public fields and reading their
 * CmdArg and CmdHelp attributes. It then answers lookups by long name, by short flag plus prefix,
 * and by whether a character is any option's prefix. Consecutive CmdArg attributes on one field
 * form one DisplayField, and help text attaches to the last group added. Lookups scan in list
 * order and return the first match, so a spelling declared twice resolves to the earlier field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Quaneno.Core.Getopt.details
{
    internal class OptionTable
    {
        public readonly List<DisplayField> OptionList = new List<DisplayField>();

        public OptionTable(Type modelType)
        {
            // GetFields with no flags returns public fields only, in no guaranteed order, and that
            // order also sets the help order.
            FieldInfo[] infos = modelType.GetFields();
            foreach (var info in infos)
            {
                foreach (CmdArgAttribute item in info.GetCustomAttributes(typeof(CmdArgAttribute), false))
                {
                    AppendCmdArg(item, info);
                }
                // Help is read after all CmdArg attributes of this field, so it lands in this
                // field's group. A field with CmdHelp but no CmdArg adds its text to the previous
                // field's group instead.
                foreach (CmdHelpAttribute helpAttr in info.GetCustomAttributes(typeof(CmdHelpAttribute), false))
                {
                    AppendCmdHelp(helpAttr, info);
                }
            }
        }

        /// <summary>
        /// Splits the name by its dashes: "--name" gives a long key, "-x" a short key, and "-px"
        /// prefix p with key x. Three or more characters after one dash, a missing leading dash or
        /// a null name throw ArgumentException while the table is built.
        /// </summary>
        public void AppendCmdArg(CmdArgAttribute attr, FieldInfo field)
        {
            OptionField formatOption = new OptionField(field);
            if (attr.Name != null && attr.Name.StartsWith("--", StringComparison.Ordinal))
            { //有 "--" 開頭的叫 long option
                formatOption.LongOptionKey = attr.Name.Substring(2);
            }
            else if (attr.Name != null && attr.Name.StartsWith("-", StringComparison.Ordinal))
            {// 其他則是 short option
                var items = attr.Name.Substring(1);
                if (items.Length == 1)
                {
                    formatOption.ShortOptionKey = items[0];
                }
                else if (items.Length == 2)
                {
                    formatOption.ShortOptionPrefix = items[0];
                    formatOption.ShortOptionKey = items[1];
                }
                else
                {
                    throw new ArgumentException("short option 有太多字了啦 " + attr.Name);
                }
            }
            else
            {
                throw new ArgumentException("option 前面的 - 符號勒?????" + attr.Name);
            }
            formatOption.ArgAlias = attr.AdditionalInfo;
            formatOption.Invert = attr.Invert;
            if (OptionList.Count > 0)
            {
                // Only the last group is compared. Attributes of one field arrive back to back, so
                // they stay together, and each new field opens a new group.
                if (OptionList[OptionList.Count - 1].GetLastFieldInfo() == field)
                {
                    OptionList[OptionList.Count - 1].Field.Add(formatOption);
                }
                else
                {
                    DisplayField newInfo = new DisplayField();
                    newInfo.Field.Add(formatOption);
                    OptionList.Add(newInfo);
                }
            }
            else
            {
                DisplayField newInfo = new DisplayField();
                newInfo.Field.Add(formatOption);
                OptionList.Add(newInfo);
            }
        }

        /// <summary>
        /// Splits the text on CR and LF and drops empty pieces, so "a\r\nb" gives two help lines.
        /// With no group yet, the help is discarded.
        /// </summary>
        public void AppendCmdHelp(CmdHelpAttribute helpAttr, FieldInfo field)
        {
            if (OptionList.Count > 0)
            {
                DisplayField displayField = OptionList[OptionList.Count - 1];
                foreach (var item in helpAttr.Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    displayField.HelpText.Add(item);
            }
        }

        /// <summary>
        /// Fields without a long key are skipped. The comparison is ordinal, so "Verbose" does not
        /// find "verbose".
        /// </summary>
        public OptionField GetLongOption(string name)
        {
            foreach (var displayField in OptionList)
            {
                foreach (var field in displayField.Field)
                {
                    if (string.IsNullOrEmpty(field.LongOptionKey) == false && field.LongOptionKey.Equals(name, StringComparison.Ordinal))
                        return field;
                }
            }
            return null;
        }

        private bool IsMatchShortOption(OptionField optionDefine, char flag, char prefix)
        {
            return optionDefine.ShortOptionKey == flag
                && optionDefine.ShortOptionPrefix == prefix;
        }

        /// <summary>
        /// Plain short options carry prefix '-', which is why ParseShortOptionWithoutPrefix passes
        /// '-'. A prefixed option is found only with its own prefix.
        /// </summary>
        public OptionField GetShortOption(char c, char prefix)
        {
            foreach (var displayField in OptionList)
            {
                foreach (var field in displayField.Field)
                {
                    if (IsMatchShortOption(field, c, prefix))
                        return field;
                }
            }
            return null;
        }

        /// <summary>
        /// The '-' test skips options without a prefix, so '-' itself never counts as a prefix.
        /// </summary>
        public bool IsMatchAnyPrefix(char firstChar)
        {
            foreach (var displayField in OptionList)
            {
                foreach (var field in displayField.Field)
                {
                    if (field.ShortOptionPrefix != '-' && field.ShortOptionPrefix == firstChar)
                        return true;
                }
            }
            return false;
        }
    }
}
