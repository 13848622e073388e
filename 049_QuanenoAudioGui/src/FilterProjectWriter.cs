/*
 * Turns a collection of audio filter sections into an XML document. XmlGenerate creates the
 * declaration and a Project root, WriterSections adds one Section element for each item the
 * collection enumerates, and WriterSection writes that section's settings as attributes. The
 * generic WriterAttribute decides whether each option is emitted and passes its string form to the
 * overload that sets it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui
{
    class FilterProjectWriter
    {
        internal XmlDocument XmlGenerate(Option_AudioFilterSentence sentences)
        {
            var xmlDocument = new XmlDocument();
            //xmlDeclaration
            XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
            // The declaration is appended before the root element so that it comes first in the
            // output.
            xmlDocument.AppendChild(xmlDeclaration);
            XmlElement xmlElement = xmlDocument.CreateElement("Project");
            xmlDocument.AppendChild(xmlElement);
            xmlElement.AppendChild(this.WriterSections(sentences, xmlDocument));
            return xmlDocument;
        }

        private XmlNode WriterSections(Option_AudioFilterSentence sentences, XmlDocument xmlDocument)
        {
            var node = xmlDocument.CreateElement("SectionsGroup");
            foreach (var section in sentences)
            {
                node.AppendChild(this.WriterSection(section, xmlDocument));
            }
            return node;
        }

        private XmlNode WriterSection(AudioFilterSection section, XmlDocument xmlDocument)
        {
            var node = xmlDocument.CreateElement("Section");
            // The two indexes are always written; the remaining options go through the generic
            // overload and may be left out.
            this.WriterAttribute(node, "sentence_index", string.Format("{0}", section.SentenceIndex));
            this.WriterAttribute(node, "index", string.Format("{0}", section.StepIndex));
            this.WriterAttribute(node, "sample_rate", section.SampleRate);
            this.WriterAttribute(node, "bandwidth", section.SubbandBandwidth);
            this.WriterAttribute(node, "filter_type", section.FilterType);
            this.WriterAttribute(node, "frequency1", section.Frequency1);
            this.WriterAttribute(node, "gain1", section.Gain1);
            this.WriterAttribute(node, "frequency2", section.Frequency2);
            this.WriterAttribute(node, "gain2", section.Gain2);
            return node;
        }

        /// <summary>
        /// 写入过滤规则属性
        /// </summary>
        void WriterAttribute<T>(XmlElement document, string name, FilterRuleOption<T> option)
        {
            // Any exception raised while checking or converting an option is caught here, so that
            // option's attribute is skipped and the section's other attributes are still written.
            try
            {
                var isadd = false;
                // A list-based option is written only when its value is a key in its list, while
                // other option types pass this check; in both cases the option must also be
                // enabled.
                if (option is ListFilterRuleOption<T>)
                {
                    if (((ListFilterRuleOption<T>)option).List.ContainsKey(option.Value))
                    {
                        isadd = true;
                    }
                }
                else
                {
                    isadd = true;
                }
                if (isadd && option.Enabled)
                {
                    this.WriterAttribute(document, name, Convert.ToString(option.Value));
                }
            }
            catch { }
        }

        protected void WriterAttribute(XmlElement document, string name, string text)
        {
            // A null element writes nothing and raises no exception.
            if(document != null)
            {
                document.SetAttribute(name, text);
            }
        }
    }
}
