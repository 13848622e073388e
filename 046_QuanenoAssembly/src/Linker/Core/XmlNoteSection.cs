/*
 * Merges the compilation information that object files carry in their .note sections into one note
 * for the output. The constructor keeps the text of every asm_info string note it finds. GetBytes
 * parses each text as XML, moves its comp_info children under a new asm_info element with version
 * 1, and returns that element's XML as the single string item of a new note section.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.Sections.Note;
using Quaneno.Assembly.Linker.Core.Sections;
using System.IO;

namespace Quaneno.Assembly.Linker.Core
{
    sealed class XmlNoteSection : IGetByteable
    {
        private const string CompilationInfo = "comp_info";

        private const string RootNode = "asm_info";

        private const string SectionName = ".note";

        private const int Version = 1;

        private const string VersionNode = "version";

        private readonly List<string> _asmInfoList = new List<string>();

        public XmlNoteSection(IEnumerable<IObjFile> objs)
        {
            foreach (IObjFile f in objs)
            {
                foreach (ISection section in f.GetSectionByName(SectionName, false))
                {
                    ProcessSection(section);
                }
            }
        }

        public string Name { get { return SectionName; } }

        public byte[] GetBytes(ILinkerErrorCollect ec)
        {
            XmlDocument doc = new XmlDocument();
            // Resolvers are cleared on the document and on each reader, so no external resources
            // are loaded while parsing.
            doc.XmlResolver = null;
            XmlElement asmInfo = doc.CreateElement(RootNode);
            asmInfo.SetAttribute(VersionNode, string.Format("{0}", Version));

            foreach (string str in _asmInfoList)
            {
                XmlTextReader reader = new XmlTextReader(new StringReader(str) );
                reader.XmlResolver = null;
                XmlNode root = doc.ReadNode(reader);
                // Only comp_info elements directly under each stored root are kept, and other
                // content is dropped; a text that is not well-formed XML makes ReadNode throw.
                if ( root != null)
                {
                    XmlNodeList nodes = root.SelectNodes(CompilationInfo);
                    if ( nodes != null)
                    {
                        for (int i = 0; i < nodes.Count; ++i)
                        {               
                            asmInfo.AppendChild(nodes[i]);    
                        }
                    }
                }
            }

            NoteSection noteSection = new NoteSection();
            StringNoteItem item = new StringNoteItem();
            item.Name = RootNode;
            item.Description = asmInfo.OuterXml;
            StringNoteItem s = item;
            noteSection.Add(s);
            return noteSection.GetBytes();
        }

        private void ProcessNoteItem(INoteItem item)
        {
            if (item.Name == RootNode)
            {
                // Any item named asm_info must be a StringNoteItem, or this cast throws.
                StringNoteItem act = (StringNoteItem)item;
                _asmInfoList.Add(act.Description);
            }
        }

        private void ProcessSection(ISection sect)
        {
            // Sections that are not ELF sections, or that do not wrap a NoteSection, are ignored.
            ElfSection es = sect as ElfSection;
            if (es == null) return;
            NoteSection sec = es.Section as NoteSection;
            if (sec == null) return;
            foreach (INoteItem item in sec.Items)
            {
                ProcessNoteItem(item);
            }
        }
    }
}
