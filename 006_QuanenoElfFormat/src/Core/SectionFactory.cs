/*
 * Turns a loaded section header into the section object that matches its name. On its first call,
 * GetSection builds a map from each SectionName value's description string to that value. It then
 * folds user-named relocation sections onto their base names, looks the name up, and lets
 * GetSectionByName pick the class. Names not in the map fall back to UnknowSection.
 */
using Quaneno.ElfFormat.Sections;
using Quaneno.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.ElfFormat.Core
{
    class SectionFactory
    {
        /// <summary>
        /// Built lazily by InitialSectionNameMap on the first GetSection call and reused
        /// afterwards.
        /// </summary>
        static Dictionary<string, SectionName> _sectionNameMap;

        /// <summary>
        /// Several names share a class: both string table names build a StringTable, and all six
        /// scale table names build a ScaleTable.
        /// </summary>
        static Section GetSectionByName(SectionName secName, SectionHeader header)
        {
            switch (secName)
            {
                case SectionName.Text:
                    return new TextSection(header);
                case SectionName.Bss:
                    return new BssSection(header);
                case SectionName.Data:
                    return new DataSection(header);
                case SectionName.Symtab:
                    return new SymbolTable(header);
                case SectionName.Strtab:
                    return new StringTable(header);
                case SectionName.Shstrtab:
                    return new StringTable(header);
                case SectionName.Relocation:
                    return new RelocSection(header);
                case SectionName.RelcationAppend:
                    return new RelASection(header);
                case SectionName.NyRelocation:
                    return new NyRelSection(header);
                case SectionName.DebugRanges:
                    return new DebugRanges(header);
                case SectionName.DebugLine:
                    return new DebugLine(header);
                case SectionName.DebugInfo:
                    return new DebugInfo(header);
                case SectionName.DebugAranges:
                    return new DebugAranges(header);
                case SectionName.DebugAbbrev:
                    return new DebugAbbrev(header);
                case SectionName.ScaleTableD:
                case SectionName.ScaleTableND:
                case SectionName.ScaleTable4Bit:
                case SectionName.ScaleTable5Bit:
                case SectionName.ScaleTableL:
                case SectionName.ScaleTableH:
                    return new ScaleTable(header);
                case SectionName.Note:
                    return new NoteSection(header);
                case SectionName.ExprTable:
                    return new ExprTable(header);
                default:
                    return new UnknowSection(header);
            }
        }

        public static Section GetSection(SectionHeader header)
        {
            if(_sectionNameMap == null)
            {
                InitialSectionNameMap();
            }
            var sectionName = header.Name;
            // The ".rela" test must come before ".rel", because a name such as ".rela.text" also
            // starts with ".rel". With this order, ".rel.text" becomes ".rel" and ".nyrel.data"
            // becomes ".nyrel". Comparisons are ordinal and case-sensitive.
            if(sectionName.StartsWith(".rela", StringComparison.Ordinal))
            {
                //用戶自行於assembler中定義的rela Section
                sectionName = ".rela";
            }
            else if (sectionName.StartsWith(".rel", StringComparison.Ordinal))
            {
                //用戶自行於assembler中定義的rel Section
                sectionName = ".rel";
            }
            else if (sectionName.StartsWith(".nyrel", StringComparison.Ordinal))
            {
                //用戶自行於assembler中定義的nyrel Section
                sectionName = ".nyrel";
            }
            // A name with no entry keeps SectionName.Unknow, which reaches the default case and
            // yields an UnknowSection.
            var name = SectionName.Unknow;
            if (_sectionNameMap.ContainsKey(sectionName))
            {
                name = _sectionNameMap[sectionName];
            }
            return GetSectionByName(name,header);
        }

        static void InitialSectionNameMap()
        {
            _sectionNameMap = new Dictionary<string, SectionName>();
            foreach (SectionName item in Enum.GetValues(typeof(SectionName)))
            {
                // Assigning through the indexer rather than calling Add keeps duplicates from
                // throwing. When two values share a description, the one enumerated later wins.
                _sectionNameMap[item.GetDescription()] = item;//避免有重複的Section Name.
            }
        }
    }
}
