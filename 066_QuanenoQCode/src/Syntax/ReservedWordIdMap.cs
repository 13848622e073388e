/*
 * Builds keyword-to-ReservedWordId lookup tables from KeyWordAttribute data. Section-less words go
 * into one global table and section-specific words into per-section tables. A lookup tries the
 * section table first and then falls back to the global one. All keys are stored lowercased.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace Quaneno.QCode.Syntax
{
    class ReservedWordIdMap : IReservedWordIdMap
    {
        /// <summary>
        /// Holds words whose attribute has SectionId.UNKNOWN; both lookups use this table.
        /// </summary>
        Dictionary<string, ReservedWordId> _map;
        /// <summary>
        /// Per-section tables, each created the first time a word for that section is added.
        /// </summary>
        Dictionary<SectionId, Dictionary<string, ReservedWordId>> _sectionMap;

        public ReservedWordIdMap()
        {
            _map = new Dictionary<string, ReservedWordId>();
            _sectionMap = new Dictionary<SectionId, Dictionary<string, ReservedWordId>>();
            // Every KeyWordAttribute on every enum field is loaded once, at construction; each name
            // of a value that several names share adds its own words.
            foreach (var field in Quaneno.QCode.Compiler.Util.EnumFields.All(typeof(ReservedWordId))) {
                var id = (ReservedWordId)field.GetValue(null);
                foreach (var keyword in field.GetCustomAttributes(typeof(KeyWordAttribute), false).OfType<KeyWordAttribute>()) {
                    this.Add(id, keyword);
                }
            }
        }

        void Add(ReservedWordId id, KeyWordAttribute keyword)
        {
            if (keyword.Section == SectionId.UNKNOWN) {
                try {
                    // A duplicate key makes Dictionary.Add throw. The error is traced and the
                    // first mapping is kept, so construction carries on.
                    _map.Add(keyword.Text.ToLower(), id);
                }
                catch (Exception exp) {
                    System.Diagnostics.Trace.TraceError("add keyword to map with exception: " + exp.Message);
                }
            }
            else {
                Dictionary<string, ReservedWordId> sectionDictionary;
                if (!_sectionMap.TryGetValue(keyword.Section, out sectionDictionary)) {
                    sectionDictionary = new Dictionary<string, ReservedWordId>();
                    _sectionMap.Add(keyword.Section, sectionDictionary);
                }
                try {
                    // Duplicates are handled the same way within a section; the same word may
                    // still appear both here and in the global table.
                    sectionDictionary.Add(keyword.Text.ToLower(), id);
                }
                catch (Exception) {
                    System.Diagnostics.Trace.TraceError("add KeywordId " + keyword.Text + " to section" + keyword.Section.ToString() + " error!");
                }
            }
        }


        public bool TryGetValue(string text, out ReservedWordId value)
        {
            // The text is not lowercased here, so callers must pass lowercase text to match the
            // stored keys.
            return _map.TryGetValue(text, out value);
        }

        public bool TryGetValue(SectionId section, string text, out ReservedWordId value)
        {
            if (section == SectionId.SENTENCE ||
                section == SectionId.SUBROUTINE ||
                section == SectionId.BACKGROUND1 ||
                section == SectionId.BACKGROUND2 ||
                section == SectionId.BACKGROUND3 ||
                section == SectionId.MACRO ||
                section == SectionId.IR_RECEIVE ||
                section == SectionId.INTERRUPT ||
                section == SectionId.PATH) {

                // These sections share one table, so words registered for PATH_LIKE apply in all
                // of them. For example, SUBROUTINE with "End" looks up "end" under PATH_LIKE and
                // then in the global table.
                section = SectionId.PATH_LIKE;
            }

            text = text.ToLower();
            Dictionary<string, ReservedWordId> sectionMap;
            if (_sectionMap.TryGetValue(section, out sectionMap)) {
                if(sectionMap.TryGetValue(text, out value)) {
                    return true;
                }
            }
            // Reached when the section has no table or its table lacks the word.
            return _map.TryGetValue(text, out value);
        }


    }
}
