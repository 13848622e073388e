/*
 * Reads the assembler information stored in an object file's .note section. Each note item named
 * asm_info carries XML text whose comp_info elements give client, host tool, assembler version,
 * build time and mask ROM. The constructor sets defaults before parsing, so the properties keep
 * those defaults when no matching item or element exists. A version other than 1 is reported
 * through the link context's error collector, but parsing continues. A func element with one
 * particular name sets a flag on the shared link context.
 */
using Quaneno.Assembly.Linker.Core.Sections;
using Quaneno.Core;
using Quaneno.ElfFormat.Sections;
using System;
using System.Xml;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
    internal class Note
    {
        private readonly LinkContext context;

        public Note(ISection section, LinkContext context)
        {
            this.context = context;
            Client = "";
            HostTool = "";
            AsmVersion = "";
            BuildDate = DateTime.Parse("1995/1/1");
            // The section must be an ElfSection that wraps a NoteSection; any other type makes
            // these casts throw.
            Read((NoteSection)((ElfSection)section).Section);
        }

        public string AsmVersion { get; private set; }

        public DateTime BuildDate { get; private set; }

        public string Client { get; private set; }

        public string HostTool { get; private set; }

        public IMaskRom MaskRom { get; set; }

        private void Read(NoteSection section)
        {
            foreach (var item in section.Items)
            {
                if (item.Name == "asm_info")
                {
                    var desc = ((ElfFormat.Sections.Note.StringNoteItem)item).Description;
                    ReadXml(desc);
                }
            }
        }

        private void ReadCompilerInfo(XmlNode node)
        {
            if (node.Attributes == null)
            {
                return;
            }
            Client = node.Attributes["client"].Value;
            HostTool = node.Attributes["host_tool"].Value;
            AsmVersion = node.Attributes["asm_version"].Value;
            // build_date holds a DateTime.ToBinary value, so it is parsed as a long and decoded
            // with FromBinary.
            BuildDate = DateTime.FromBinary(long.Parse(node.Attributes["build_date"].Value));
            MaskRom = MaskRomManager.GetBody(node.Attributes["icbody"].Value);
            foreach (XmlNode item in node.SelectNodes("func"))
            {
                var attr = item.Attributes["name"];
                if (attr != null)
                {
                    if (attr.Value == "IxbeZo-OptimizeMPG")
                    {
                        context.IxbeZo_OptimizeMPG = true;
                    }
                }
            }
        }

        private void ReadXml(string text)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the parser does not fetch external entities or DTDs named in the
            // note text.
            doc.XmlResolver = null;

            using (System.IO.StringReader sr = new System.IO.StringReader(text))
            {
                doc.Load(sr);
            }

            XmlNode root = doc.SelectSingleNode("asm_info");
            if (root == null)
            {
                return;
            }
            if (root.Attributes == null)
            {
                return;
            }
            if (int.Parse(root.Attributes["version"].Value) != 1)
            {
                context.Error.AddError(MessageCode.E13005);
            }
            XmlNodeList compList = root.SelectNodes("comp_info");
            if (compList == null)
            {
                return;
            }
            // Each comp_info element overwrites the same properties, so when there are several,
            // the last one wins.
            foreach (XmlNode item in compList)
            {
                ReadCompilerInfo(item);
            }
        }
    }
}
