/*
 * Note item named asm_info whose description is an XML string recording the client, host tool,
 * assembler version, build time, source file and icbody description.
 */
namespace Quaneno.Assembly.ResourceConverter.ObjectFileOutputs
{
    using System;
    using System.Xml;
    using Quaneno.Core;
    using Quaneno.ElfFormat;
    using Quaneno.ElfFormat.Sections.Note;
    using Quaneno.Util;

    internal class ResourceInfo : StringNoteItem
    {
        private const int Version = 1;

        public ResourceInfo(string client, string hostTool, string filename, MaskRomId icbody)
        {
            this.Name = "asm_info";
            this.Description = this.GetDescription(client, hostTool, filename, icbody);
        }

        private string GetDescription(string client, string hostTool, string filename, MaskRomId icbody)
        {
            // The result has the form <asm_info version="1"><comp_info client=... host_tool=...
            // /></asm_info>: one root element with a single child that holds all values as
            // attributes.
            var doc = new XmlDocument();
            XmlElement rootElement = doc.CreateElement("asm_info");
            doc.AppendChild(rootElement);
            rootElement.SetAttribute("version", Version.ToString());

            XmlElement compElement = doc.CreateElement("comp_info");
            rootElement.AppendChild(compElement);

            compElement.SetAttribute("client", client);
            compElement.SetAttribute("host_tool", hostTool);
            compElement.SetAttribute("asm_version", "2.44.0.32970");
            // Build time is DateTime.Now.Ticks as a decimal string, in 100-nanosecond units of
            // local time, so the note differs on every run even for the same input.
            compElement.SetAttribute("build_date", DateTime.Now.Ticks.ToString());
            compElement.SetAttribute("file", filename);
            compElement.SetAttribute("icbody", icbody.GetDescription());

            return doc.OuterXml;
        }
    }
}
