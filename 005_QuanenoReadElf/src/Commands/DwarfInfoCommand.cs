/*
 * Dumps the .debug_info tree of an ELF file. Each compilation unit's top-level DIEs are printed
 * with their tag and attributes, and each DIE's children are printed recursively after it. The
 * depth kept in _childLevel labels each tag as <depth>, e.g. <0> for a top-level DIE and <1> for
 * its child.
 */
using System;
using System.Text;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.ElfFormat.DwarfFormat.Dies;

namespace Quaneno.ReadElf.Commands
{
    class DwarfInfoCommand : IElfFileCommand
    {
        private StringBuilder _sb;
        /// <summary>
        /// Raised before a DIE's children and lowered after them, so it returns to its earlier
        /// value once a subtree is done.
        /// </summary>
        private int _childLevel;

        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            _sb = new StringBuilder();

            foreach (var unit in elfFile.DebugInfo.CompilationUnits)
            {
                ProcessCompilationUnit(unit);
            }

            _sb.AppendLine();
            return new Result(_sb.ToString());
        }

        #endregion

        void ProcessCompilationUnit(CompilationUnit unit)
        {
            for (int i = 0; i < unit.Count; i++)
            {
                ProcessDie(unit[i]);
            }
        }

        void ProcessDie(Die die)
        {
            _sb.AppendFormat("<{0}>{1}", _childLevel, die.Tag);
            _sb.AppendLine();

            foreach(var attr in die.Items)
            {
                ProcessDieAttr(attr);
            }

            if (die.HasChild)
            {
                _childLevel++;
                foreach (var dieItem in die.Child)
                {
                    ProcessDie(dieItem);
                }
                _childLevel--;
            }
        }

        void ProcessDieAttr(IDieAttr attr)
        {
            // Language attributes are decoded to a DwarfLang name, while every other attribute
            // prints its Value as given.
            if (attr.Name == DwarfAttrName.DW_AT_language)
            {
                ProcessLanguageAttr(attr);
                return;
            }
            // Attribute names are indented 4 spaces under their tag and left-aligned in 20
            // characters.
            _sb.AppendFormat("    {0,-20}: {1}", attr.Name, attr.Value);
            _sb.AppendLine();
        }

        void ProcessLanguageAttr(IDieAttr attr)
        {
            // The name is used only when the attribute carries data whose ushort value is a
            // defined DwarfLang member. Otherwise the raw Value is shown, as for any other
            // attribute.
            var ddAttr = attr as DataDieAttr;
            if (ddAttr != null &&
                Enum.IsDefined(typeof (DwarfLang), (ushort) ddAttr.Data))
            {
                DwarfLang lang = (DwarfLang) (ushort) ddAttr.Data;
                _sb.AppendFormat("    {0,-20}: {1}", attr.Name, lang);
                _sb.AppendLine();
            }
            else
            {
                _sb.AppendFormat("    {0,-20}: {1}", attr.Name, attr.Value);
                _sb.AppendLine();
            }
        }
    }
}
