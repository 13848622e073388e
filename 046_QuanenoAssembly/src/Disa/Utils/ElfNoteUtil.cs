/*
 * Reads which chip body an ELF file was built for from its note section, as an extension method on
 * ElfFile. Only the first NOTE section is searched. Each note item named asm_info holds XML text,
 * and the first comp_info element whose icbody attribute names a body known to MaskRomManager
 * decides the result. UNKNOWN comes back when there is no note section, no such item or no known
 * icbody.
 */
using System.Linq;
using System.Xml.Linq;

using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.Sections.Note;

namespace Quaneno.Assembly.Disa.Utils
{
    internal static class ElfNoteUtil
    {
        private const string RootNode = "asm_info";
        private const string CompilationInfo = "comp_info";

        public static MaskRomId GetBody(this ElfFile file)
        {
            var sects = file.GetSection(SectionName.NOTE);
            if (sects.Length == 0)
            {
              return MaskRomId.UNKNOWN;
            }

            return GetBody((NoteSection)sects[0]);
        }

        private static MaskRomId GetBody(NoteSection note)
        {
            foreach (var item in note.Items)
            {
                if (ProcessNoteItem(item, out var body))
                {
                    return body;
                }
            }
            return MaskRomId.UNKNOWN;
        }

        private static bool ProcessNoteItem(INoteItem item, out MaskRomId body)
        {
            body = MaskRomId.UNKNOWN;
            if (item.Name != RootNode)
            {
                return false;
            }
            // An asm_info item that is not a StringNoteItem makes this cast throw
            // InvalidCastException.
            var strItem = (StringNoteItem)item;

            // Spaces and NUL padding are trimmed first, because a NUL character is not valid XML
            // and would make XDocument.Parse throw.
            var nodes = XDocument.Parse(strItem.Description.Trim(' ', '\0')).Descendants(CompilationInfo)
                                 .Where(el => el.Attribute("icbody") != null);

            foreach (var node in nodes)
            {
                var icbody = node.Attribute("icbody").Value;
                body = MaskRomManager.GetBody(icbody).Id;
                if (body != MaskRomId.UNKNOWN)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
