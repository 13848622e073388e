/*
 * Reads chip-body and dependency information from the first .note section of an ELF file. GetBody
 * walks that section's items and stops at the first asm_info item whose embedded XML names an
 * icbody that MaskRomManager maps to something other than NYXXX. GetDependLib gathers every
 * dependency-library string item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.Sections.Note;

namespace Quaneno.Assembly
{
    /// <summary>
    /// .note section isn't always same format, but NY-ASM assumes that is fixed. 
    /// 
    /// </summary>
    internal static class ElfNoteUtil
    {
        public static MaskRomId GetBody(this ElfFile file)
        {
            // Only notes[0] is read; any further .note sections are ignored.
            var notes = file.GetSection(SectionName.Note);
            if (notes.Length == 0)
            {
                return MaskRomId.NYXXX;
            }
            return GetBody((NoteSection)notes[0]);
        }

        /// <summary>
        /// Returns null, not an empty list, when there is no .note section or no matching string
        /// item, so callers must check for null.
        /// </summary>
        public static List<string> GetDependLib(this ElfFile file)
        {
            var notes = file.GetSection(SectionName.Note);
            if (notes.Length == 0)
            {
                return null;
            }
            List<string> ret = null;
            foreach (var item in (notes[0] as NoteSection).Items)
            {
                if (item.Name == "dependency-library")
                {
                    StringNoteItem sni;
                    if ((sni = item as StringNoteItem) != null)
                    {
                        if (ret == null)
                        {
                            ret = new List<string>();
                        }
                        ret.Add(sni.Description);
                    }
                }
            }
            return ret;
        }

        private static MaskRomId GetBody(NoteSection note)
        {
            foreach (var item in note.Items)
            {
                MaskRomId returnRomId;
                if (ProcessNoteItem(item, out returnRomId))
                {
                    return returnRomId;
                }

            }
            return MaskRomId.NYXXX;
        }

        private static bool ProcessNoteItem(INoteItem item, out MaskRomId body)
        {
            body = MaskRomId.NYXXX;
            if (item.Name != "asm_info")
            {
                return false;
            }
            // The description is XML text. Trailing NUL and space padding is trimmed before
            // parsing. Malformed XML makes XDocument.Parse throw, and that exception is not caught
            // here.
            var el = XDocument.Parse(((StringNoteItem)item).Description.TrimEnd('\0', ' '));
            var subels = el.Descendants("comp_info").Where(e => e.Attribute("icbody") != null);
            foreach (var subel in subels)
            {
                var attr = subel.Attribute("icbody").Value;
                // An icbody that maps to NYXXX does not end the search; the next comp_info element
                // with an icbody is tried.
                body = MaskRomManager.GetBody(attr).Id;
                if (body != MaskRomId.NYXXX)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
