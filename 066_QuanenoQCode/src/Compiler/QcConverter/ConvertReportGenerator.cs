/*
 * Builds a conversion report as an XML document from a ConvertReportConfig and renders it through
 * an XSLT stylesheet stored in the assembly resources. Generate first assembles the raw tree:
 * fixed header elements come first, followed by optional message, pin mapping and output file
 * sections. It then picks the stylesheet by language and transforms the tree into the caller's
 * output stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;

using Quaneno.Core;
using Quaneno.MIDIConverter;
using Quaneno.QCode.Compiler.Properties;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.QcConverter
{
	internal class ConvertReportGenerator
	{

		public void Generate(ConvertReportConfig config)
		{
			XmlDocument doc = createDocument(config);

			writeToFile(config.OutputStream, doc, config.Lang);
		}

		XmlDocument createDocument(ConvertReportConfig config)
		{
			XmlDocument doc = new XmlDocument();

			XmlElement report = doc.CreateElement("report");
			doc.AppendChild(report);
			// ********* add nodes to report
			// version (auto)
			XmlElement toolElement = doc.CreateElement("tool");
			toolElement.InnerText = config.Tool;
			report.AppendChild(toolElement);
			// date (auto)
			XmlElement dateElement = doc.CreateElement("date");
			// The slash in this custom format is the date separator placeholder, so the current
			// culture's separator is written in its place.
			dateElement.InnerText = config.Date.ToString("yyyy/MM/dd");
			report.AppendChild(dateElement);
			// target body
			XmlElement targetBodyElement = doc.CreateElement("target_body");
			// One particular body id is written as a fixed name, and every other id is written as
			// its text form; TargetBody must not be null.
			targetBodyElement.InnerText = (int)config.TargetBody.Id == 0xA004 ? "NX1EV" : config.TargetBody.Id.ToString();
			report.AppendChild(targetBodyElement);
			// source file
			string filename = Path.GetFileName(config.SourceFileName);
			XmlElement srcElement = doc.CreateElement("file");
			// Only the file name is reported, so any directory part of the source path is dropped.
			srcElement.InnerText = filename;
			report.AppendChild(srcElement);

			// messages (optional - anytime)
			if (config.Messages.Any())
			{
				foreach (QcConvertMessage msg in config.Messages)
				{
					XmlElement msgElement = doc.CreateElement("message");
					report.AppendChild(msgElement);

					XmlElement locationElement = doc.CreateElement("location");
					ITextLocation location = msg.SourceLocation;
					if (location.StartLine != -1)
					{
						locationElement.InnerText = string.Format("Line {0}, Col {1}", location.StartLine, location.StartCol);
					}
					msgElement.AppendChild(locationElement);

					// A multi-line message becomes one nested message element per line, so "a\nb"
					// yields two children.
					foreach (string txt in msg.Message.Split(new char[] { '\n' }))
					{
						XmlElement messageElement = doc.CreateElement("message");
						messageElement.InnerText = txt;
						msgElement.AppendChild(messageElement);
					}
				}
			}
			// pin remapping (optional)
			if (config.PinRemapping.Any())
			{
				foreach (var pair in config.PinRemapping)
				{
					XmlElement remapElement = doc.CreateElement("pin_mapping");
					report.AppendChild(remapElement);

					XmlElement orig = doc.CreateElement("orig");
					if (pair.Item1 == null)
					{
						orig.InnerText = "-";
					}
					else if (pair.Item1 == PinName.GND)
					{
						orig.InnerText = "Matrix Output GND";
					}
					else
					{
						orig.InnerText = pair.Item1.ToString();
					}
					remapElement.AppendChild(orig);
					// The same variable is reused for the dest element, and a null destination
					// reads "No Use".
					orig = doc.CreateElement("dest");
					orig.InnerText = pair.Item2 == null ? "No Use" : pair.Item2.ToString();

					remapElement.AppendChild(orig);
				}
			}
			// output file (optional - at the end)
			if (config.ConvertedFiles.Any())
			{
				XmlElement filesElement = doc.CreateElement("files");
				report.AppendChild(filesElement);

				XmlElement dstElement = null;
				foreach (string file in config.ConvertedFiles)
				{
					dstElement = doc.CreateElement("src");
					dstElement.InnerText = file;
					filesElement.AppendChild(dstElement);
				}

				// After one src element for each converted file, a single destdir element closes
				// the files section.
				dstElement = doc.CreateElement("destdir");
				dstElement.InnerText = config.ConvertedPath;
				filesElement.AppendChild(dstElement);
			}

			return doc;
		}

		void writeToFile(Stream outputStream, XmlDocument doc, Lang lang)
		{
			XslCompiledTransform xslTransform = new XslCompiledTransform();

			// The stylesheet resource name is "QcConvertReport_" followed by the language's
			// QcText(), which must match a resource such as QcConvertReport_en_US.
			string xsltStr = Properties.Resources.ResourceManager.GetString("QcConvertReport_"+lang.QcText());
			using (XmlReader xsltReader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(xsltStr))))
			{
				xslTransform.Load(xsltReader);
			}
			// The output is indented UTF-8 and is written straight into the caller's stream.
			XmlWriter writer = XmlWriter.Create(outputStream, new XmlWriterSettings
				{
					Indent = true,
					Encoding = Encoding.UTF8,
				});
			xslTransform.Transform(doc, writer);
		}
	}
}
