/*
 * Converts an RCS XML file into an HTML page with the embedded Rcs stylesheet. Generate wraps the
 * whole process and reports any exception as false. Loading checks for the RcsFileInfo root,
 * optionally adds a hide_tablea marker element and builds a custom element of eight values from
 * the custom rolling-code addresses. It also rewrites the insert values as hex before the
 * transform writes the output file.
 */
using Quaneno.Bin.Html.Res;
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Html
{
    internal class RcsHtml
    {
        /// <summary>
        /// When true, an empty hide_tablea element is appended to the root before the transform.
        /// </summary>
        private bool hide_tablea;

        public RcsHtml(bool hide_tablea)
        {
            this.hide_tablea = hide_tablea;
        }

        /// <summary>
        /// Returns false for a file without an RcsFileInfo root and for any exception thrown while
        /// loading, transforming or writing.
        /// </summary>
        internal bool Generate(string input_rcs_filename, string output_rcs_filename)
        {
            try
            {
                return TryGenerateFile(input_rcs_filename, output_rcs_filename);
            }
            catch (Exception)
            {
                return false;
            }


        }

        private bool TryGenerateFile(string input_rcs_filename, string output_rcs_filename)
        {
            XmlDocument docXML = LoadRcsFile(input_rcs_filename);
			if (docXML == null)
			{
				return false;
			}
			XslCompiledTransform docXSLT = LoadXsltFile();
			TransformXmlToHtml(output_rcs_filename, docXML, docXSLT);
			return true;
        }

		private void TransformXmlToHtml(string output_rcs_filename, XmlDocument doc, XslCompiledTransform xslt)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			settings.Indent = true;
			// Closing the writer flushes the HTML to the output file.
			XmlWriter writer = XmlWriter.Create(output_rcs_filename, settings);
			xslt.Transform(doc, writer);
			writer.Close();
		}

		private XslCompiledTransform LoadXsltFile()
		{
			XslCompiledTransform docXSLT = new XslCompiledTransform();
			XmlReaderSettings readerSettings = new XmlReaderSettings()
			{
				DtdProcessing = DtdProcessing.Parse,
			};
            // The stylesheet is loaded with DTD parsing enabled and compiled anew on every call.
            docXSLT.Load(XmlReader.Create(new StringReader(Xslts.Rcs), readerSettings));
			return docXSLT;
		}

		private XmlDocument LoadRcsFile(string input_rcs_filename)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(input_rcs_filename);
			XmlNode root_node = doc.SelectSingleNode("/RcsFileInfo");
			if (null == root_node)
			{
				return null;
			}
			if (hide_tablea)
			{
				root_node.AppendChild(doc.CreateElement("hide_tablea"));
			}
			List<string> ram_addresses = new List<string>();
			// Addresses are collected only in Custom mode; otherwise the list stays empty and all
			// eight values below are blank.
			if ("Custom" == root_node.SelectSingleNode("RollingCodeSetting").Attributes["Mode"].Value)
			{
				foreach (XmlNode address_node in root_node.SelectNodes("RollingCodeSetting/Custom"))
				{
					ram_addresses.Add(ToHex(address_node.Attributes["Address"].Value));
				}
			}
			XmlElement custom_node = doc.CreateElement("custom");
			root_node.AppendChild(custom_node);
			// Values are added from the eighth address down to the first, blank where no address
			// exists. For example, three addresses A1 to A3 give five blanks followed by A3, A2,
			// A1; addresses past the eighth are not used.
			for (int i = 8; i > 0; i--)
			{
				XmlElement value_node = doc.CreateElement("value");
				if (ram_addresses.Count >= i)
				{
					value_node.InnerText = ram_addresses[i - 1];
				}
				else 
				{ 
					value_node.InnerText = ""; 
				}
				custom_node.AppendChild(value_node);
			}
			// Each insert value that is present is converted to hex in place; missing ones are
			// skipped.
			XmlNode node = root_node.SelectSingleNode("InsertValue/StartValue");
			if (node != null)
			{
				node.InnerText = ToHex(node.InnerText);
			}
			node = root_node.SelectSingleNode("InsertValue/EndValue");
			if (node != null)
			{
				node.InnerText = ToHex(node.InnerText);
			}
			node = root_node.SelectSingleNode("InsertValue/CurrentValue");
			if (node != null)
			{
				node.InnerText = ToHex(node.InnerText);
			}
			node = root_node.SelectSingleNode("InsertValue/StepValue");
			if (node != null)
			{
				node.InnerText = ToHex(node.InnerText);
			}
			return doc;
		}

        /// <summary>
        /// A decimal integer becomes upper-case hex with 0x, so "255" gives "0xFF". Text that does
        /// not parse as an int, such as "0x10", comes back unchanged.
        /// </summary>
        private string ToHex(string text)
        {
            if (int.TryParse(text, out int value))
            {
                return $"0x{value:X}";
            }
            return text;
        }
    }
}
