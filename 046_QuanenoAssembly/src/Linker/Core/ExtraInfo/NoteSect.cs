/*
 * Builds the linked output's .note section by merging the asm_info notes of all input objects. The
 * constructor scans each object's .note sections and keeps the trimmed XML text of each asm_info
 * string note, in input order. GetBytes later parses those texts, moves their comp_info children
 * under one new asm_info root that carries version 1, and serializes that root as a single string
 * note. Sections that are not ELF note sections are skipped.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Quaneno.Assembly.Linker.Core.Sections;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.Sections.Note;

namespace Quaneno.Assembly.Linker.Core.ExtraInfo
{
    internal sealed class NoteSect : IGetByteable
    {
        private const string SectionName = ".note";
        private const string RootNode = "asm_info";
        private const string CompilationInfo = "comp_info";
        private const string VersionNode = "version";
        private const int Version = 1;

        private readonly List<string> _asmInfoList = new List<string>();
        public NoteSect(IEnumerable<IObjFile> objs)
        {
            foreach (var obj in objs)
            {
                foreach (var sect in obj.GetSectionByName(SectionName, false))
                {
                    ProcessSection(sect);
                }
            }
        }


        public string Name
        {
            get { return SectionName; }
        }

        public byte[] GetBytes(IErrorCollect ec)
        {
            var doc = new XmlDocument();
            var rootElem = doc.CreateElement(RootNode);
            rootElem.SetAttribute(VersionNode, string.Format("{0}", Version));
            foreach (var line in _asmInfoList)
            {
                // With XmlResolver set to null, the reader does not fetch external entities or
                // DTDs referenced in the note text.
                XmlReader reader = new XmlTextReader(new StringReader(line)) { XmlResolver = null };

                // ReadNode creates the node inside doc, so its children can be appended to
                // rootElem without ImportNode; a null result skips the line.
                var node = doc.ReadNode(reader);
                if (node == null)
                {
                    continue;
                }

                // A bare name in SelectNodes matches only direct comp_info children of the read
                // node, not deeper descendants.
                var compInfoNodes = node.SelectNodes(CompilationInfo);

                if (compInfoNodes == null)
                {
                    continue;
                }

                for (int i = 0; i < compInfoNodes.Count; i++)
                {
                    rootElem.AppendChild(compInfoNodes[i]);
                }

            }

            var noteSec = new NoteSection();
            StringNoteItem noteItem;
            noteSec.Add(noteItem = new StringNoteItem { Name = RootNode, Description = rootElem.OuterXml });
            return noteSec.GetBytes();
        }

        private void ProcessSection(ISection sect)
        {
            var asection = sect as ElfSection;

            if (asection == null)
            {
                return;
            }

            var section = asection.Section as NoteSection;
            if (section == null)
            {
                return;
            }

            foreach (var item in section.Items)
            {
                ProcessNoteItem(item);
            }
        }

        private void ProcessNoteItem(INoteItem item)
        {
            if (item.Name == RootNode)
            {
                // An asm_info item that is not a StringNoteItem makes this cast throw
                // InvalidCastException.
                var strItem = (StringNoteItem)item;
                // Spaces and NUL padding are trimmed so that the stored text can be parsed as XML
                // later.
                _asmInfoList.Add(strItem.Description.Trim(' ', '\0'));
            }
        }
    }
}
