/*
 * Wraps an XmlDocument to save and restore option values as XML, using two element shapes.
 * Elements with name and text attributes are written by WriterElement and read by GetValue and
 * SetValue. Elements carrying only inner text, or whose mere presence is a flag, are written by
 * WriterPastElement and read by GetPastValue and SetPastValue, which map text to option values
 * through dictionaries. Queries are XPath strings built by concatenation, and a query starting
 * with "//" searches the whole document. The SetValue and SetPastValue methods that return bool
 * give false and leave the option untouched when the text is missing or not in the option's
 * allowed list.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Quaneno.Util;

namespace Quaneno.QTone.Core
{
    internal class XmlUtility
    {
        internal XmlDocument XmlDocument { get; }

        public XmlUtility(XmlDocument xmlDoc)
        {
            XmlDocument = xmlDoc;
        }

        internal void Load(string filename)
        {
            XmlDocument.Load(filename);
        }

        internal void Save(Stream stream)
        {
            XmlDocument.Save(stream);
        }

        /// <summary>
        /// An empty name matches any nodeName element in the document. Otherwise the element also
        /// needs that name attribute and a non-empty text attribute. With a context element, only
        /// its direct children are searched and the name filter always applies. A document with no
        /// root gives false.
        /// </summary>
        public bool VerifyNode(string nodeName, string name = "", XmlElement xmlElement = null)
        {
            var list = xmlElement == null
                ? XmlDocument.DocumentElement?.SelectNodes("//" + nodeName +
                                                           (name == string.Empty
                                                               ? name
                                                               : "[@name='" + name + "' and @text!='']"))
                : xmlElement.SelectNodes(nodeName + "[@name='" + name + "' and @text!='']");
            return list != null && list.Count > 0;
        }

        /// <summary>
        /// A document with no root element counts as passing; otherwise some nodeName element must
        /// carry the attribute with exactly that value.
        /// </summary>
        public bool VerifyAttribute(string nodeName, string name, string value)
        {
            if (XmlDocument.DocumentElement == null)
            {
                return true;
            }
            var list = XmlDocument.DocumentElement.SelectNodes("//" + nodeName + "[@" + name + "='" + value + "']");
            return list != null && list.Count > 0;
        }

        public XmlElement GetXmlElement(XmlElement xmlElement, string nodeName, string name = "",
            bool isDocumentElement = true)
        {
            // With isDocumentElement the "//" prefix searches from the document root rather than
            // from xmlElement; without it, only xmlElement's direct children are searched.
            var list =
                xmlElement.SelectNodes((isDocumentElement ? "//" : string.Empty) + nodeName +
                                       (name == string.Empty
                                           ? string.Empty
                                           : "[@name='" + name + "']"));
            // Returns the first match in document order, or null when nothing matches.
            return !(list is { Count: > 0 }) ? null : (XmlElement)list[0];
        }

        public XmlNodeList GetXmlElements(XmlElement xmlElement, string nodeName, string name = "",
            bool isDocumentElement = true)
        {
            var list =
                xmlElement.SelectNodes((isDocumentElement ? "//" : string.Empty) + nodeName +
                                       (name == string.Empty
                                           ? string.Empty
                                           : "[@name='" + name + "']"));
            return !(list is { Count: > 0 }) ? null : list;
        }

        /// <summary>
        /// Reads the attribute called name from xmlElement itself, returning an empty string when
        /// it is absent.
        /// </summary>
        public string GetValue(string name, XmlElement xmlElement)
        {
            var list = xmlElement.SelectNodes("@" + name);
            return list == null || list.Count == 0 ? string.Empty : list[0].Value ?? string.Empty;
        }

        /// <summary>
        /// Reads the text attribute of the first matching element. For example, &lt;Factor name="f"
        /// text="High"/&gt; looked up as ("Factor", "f") yields "High". Elements with empty text
        /// are skipped by the query, and no match gives an empty string.
        /// </summary>
        public string GetValue(string nodeName, string name, XmlElement xmlElement = null)
        {
            var list = xmlElement == null
                ? XmlDocument.DocumentElement?.SelectNodes("//" + nodeName + "[@name='" + name + "' and @text!='']")
                : xmlElement.SelectNodes(nodeName + "[@name='" + name + "' and @text!='']");
            return list == null || list.Count == 0 ? string.Empty : ((XmlElement)list[0]).GetAttributeNode("text")?.Value ?? string.Empty;
        }

        /// <summary>
        /// With isEmpty the call is a presence test: "ok" if any node matches, otherwise empty.
        /// Without it, the result is the inner text of the first matching element that has some.
        /// </summary>
        public string GetPastValue(string nodeName, XmlElement xmlElement = null, bool isEmpty = false)
        {
            var list = xmlElement == null
                ? XmlDocument.DocumentElement?.SelectNodes("//" + nodeName)
                : xmlElement.SelectNodes(nodeName);
            if (list == null || list.Count == 0)
            {
                return string.Empty;
            }
            if (!isEmpty)
            {
                foreach (var xmlNode in list.OfType<XmlElement>().Where(xmlNode => !string.IsNullOrEmpty(xmlNode.InnerText)))
                {
                    return xmlNode.InnerText;
                }
            }
            else
            {
                return "ok";
            }
            return string.Empty;
        }

        public bool SetValue<T>(RuleOption_SentenceRange<T> option, string nodeName, string name,
            XmlElement xmlElement = null)
        {
            string item = GetValue(nodeName, name, xmlElement);
            if (string.IsNullOrEmpty(item))
            {
                return false;
            }
            // Convert.ChangeType uses the current culture, and text it cannot convert throws out
            // of this method.
            option.Value = (T)Convert.ChangeType(item, typeof(T));
            return true;
        }

        /// <summary>
        /// Reads an attribute named name directly on xmlElement; the overload below reads the text
        /// attribute of a named child element instead.
        /// </summary>
        public bool SetValue<T>(ListRuleOption<T> option, string name, XmlElement xmlElement)
        {
            string value = GetValue(name, xmlElement);
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            // Enum.Parse matches member names case-sensitively or accepts numeric text, and
            // unknown text throws out of this method.
            object parsed = Enum.Parse(typeof(T), value);
            if (parsed == null)
            {
                return false;
            }
            // With rules enabled, the parsed value must be a key of the option's allowed list.
            if (option.RuleEnable && !option.List.ContainsKey((T)parsed))
            {
                return false;
            }
            option.Value = (T)parsed;
            return true;
        }

        /// <summary>
        /// An empty or missing value leaves the option unchanged, with no result reported.
        /// </summary>
        public void SetValue(RuleOption<string> option, string nodeName, string name)
        {
            string item = GetValue(nodeName, name);
            if (string.IsNullOrEmpty(item))
            {
                return;
            }
            option.Value = item;
        }

        public bool SetValue<T>(ListRuleOption<T> option, string nodeName, string name, XmlElement xmlElement = null)
        {
            string value = GetValue(nodeName, name, xmlElement);
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            object parsed = Enum.Parse(typeof(T), value);
            if (parsed == null)
            {
                return false;
            }

            if (option.RuleEnable && !option.List.ContainsKey((T)parsed))
            {
                return false;
            }
            option.Value = (T)parsed;
            return true;
        }

        public void SetPastValue(RuleOption<string> option, string nodeName)
        {
            string item = GetPastValue(nodeName);
            if (string.IsNullOrEmpty(item))
            {
                return;
            }
            option.Value = item;
        }

        public bool SetPastValue<T>(ListRuleOption<T> option, string nodeName, System.Collections.Generic.Dictionary<T, string> lists, XmlElement xmlElement = null)
        {
            // With a context element this resolves to GetValue(name, element), so it reads an
            // attribute named nodeName from that element rather than a child's inner text.
            return SetPastValue(option, lists, xmlElement == null ? GetPastValue(nodeName) : GetValue(nodeName, xmlElement));
        }
        public bool SetPastValue<T>(ListRuleOption<T> option, System.Collections.Generic.Dictionary<T, string> lists, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            // Reverse lookup: the first dictionary entry whose text equals value wins. If that
            // entry is not allowed, the method returns false without trying other entries with the
            // same text.
            foreach (var item in lists.Where(list => list.Value == value))
            {
                if (option.RuleEnable && !option.List.ContainsKey(item.Key))
                {
                    return false;
                }
                option.Value = item.Key;
                return true;
            }
            return false;
        }

        public bool SetPastValue<T>(ListRuleOption<T> option, string nodeName, System.Collections.Generic.Dictionary<T, string[]> lists, XmlElement xmlElement = null)
        {
            return SetPastValue(option, lists, GetPastValue(nodeName, xmlElement));
        }

        public bool SetPastValue<T>(ListRuleOption<T> option, System.Collections.Generic.Dictionary<T, string[]> lists, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            // An entry matches when any of its alias strings equals value; for example, {A: ["x",
            // "y"]} with "y" selects A.
            foreach (var item in lists.Where(list => list.Value.Any(data => data == value)))
            {
                if (option.RuleEnable && !option.List.ContainsKey(item.Key))
                {
                    return false;
                }
                option.Value = item.Key;
                return true;
            }
            return false;
        }

        public bool SetPastValue<T>(ListRuleOption<T> option, string nodeName, T trueOption, T falseOption,
            XmlElement xmlElement = null)
        {
            // Any matching node selects trueOption and none selects falseOption, so this always
            // returns true.
            var isEmpty = GetPastValue(nodeName, xmlElement, true);
            option.Value = string.IsNullOrEmpty(isEmpty) ? falseOption : trueOption;
            return true;
        }

        public string GetRelativePath(string basePath, string targetPath)
        {
            // Passes targetPath first and basePath second.
            return PathUtils.MakeRelativePath(targetPath, basePath);
        }
        public string ConvertToAbsoluteURL(string baseURL, string checkURL)
        {
            // Escapes each backslash-separated segment so that characters such as spaces survive
            // Uri parsing. The combined result is unescaped again at the end.
            var baseUrl = string.Join(@"\", baseURL.Split('\\').Select(item => Uri.EscapeUriString(item)).ToArray());
            var checkUrl = string.Join(@"\", checkURL.Split('\\').Select(item => Uri.EscapeUriString(item)).ToArray());
            // A relative checkURL is resolved against the base, and an absolute one is kept as is.
            // If combining fails, checkURL is returned unchanged. The Uri constructor throws if
            // baseURL is not absolute.
            return (Uri.TryCreate(new Uri(baseUrl, UriKind.Absolute), new Uri(checkUrl, UriKind.RelativeOrAbsolute), out var result)
                    ? Uri.UnescapeDataString(result.LocalPath)
                    : checkURL)
                .Replace($"{Path.AltDirectorySeparatorChar}", $"{Path.DirectorySeparatorChar}");
        }

        /// <summary>
        /// Any exception from conversion or writing is swallowed, so the element is silently not
        /// written.
        /// </summary>
        public void WriterElement<T>(XmlElement document, string elementName, string name, T option)
        {
            try
            {
                WriterElement(document, elementName, name, Convert.ToString(option));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends &lt;elementName name="…" text="…"/&gt; to the given parent, or does nothing when
        /// the parent is null.
        /// </summary>
        public void WriterElement(XmlElement document, string elementName, string name, string text)
        {
            if (document == null)
            {
                return;
            }
            var xmlElement = XmlDocument.CreateElement(elementName);
            xmlElement.SetAttribute("name", name);
            xmlElement.SetAttribute("text", text);
            document.AppendChild(xmlElement);
        }

        public void WriterPastElement<T>(XmlElement document, string elementName, BaseOption<T> option, 
            System.Collections.Generic.Dictionary<T, string> lists)
        {
            WriterPastElement(document, elementName, option.Value, lists);
        }

        public void WriterPastElement<T>(XmlElement document, string elementName, T option, 
            System.Collections.Generic.Dictionary<T, string> lists)
        {
            // A value absent from the dictionary is written as an empty element.
            WriterPastElement(document, elementName, lists.ContainsKey(option) ? lists[option] : string.Empty);
        }

        /// <summary>
        /// Writes an empty presence element only when the option equals trueValue, which pairs with
        /// the presence read in SetPastValue(option, nodeName, trueOption, falseOption).
        /// </summary>
        public void WriterPastElement<T>(XmlElement document, string elementName, BaseOption<T> option, T trueValue, T falseValue)
        {
            if (option.Value.Equals(trueValue))
            {
                WriterPastElement(document, elementName, string.Empty);
            }
        }

        /// <summary>
        /// Empty text leaves the element with no content.
        /// </summary>
        public void WriterPastElement(XmlElement document, string elementName, string text)
        {
            if (document == null)
            {
                return;
            }
            var xmlElement = XmlDocument.CreateElement(elementName);
            if (!string.IsNullOrEmpty(text))
            {
                xmlElement.InnerText = text;
            }
            document.AppendChild(xmlElement);
        }

        /// <summary>
        /// Conversion or write exceptions are swallowed, leaving the attribute unset.
        /// </summary>
        public void WriterAttribute<T>(XmlElement document, string name, T option)
        {
            try
            {
                WriterAttribute(document, name, Convert.ToString(option));
            }
            catch
            {
            }
        }

        public void WriterAttribute(XmlElement document, string name, string text)
        {
            document?.SetAttribute(name, text);
        }

        /// <summary>
        /// Nodes are created by the wrapped document so they can be appended to its elements;
        /// XmlDocument throws if a node from a different document is appended.
        /// </summary>
        public XmlElement CreateElement(string name)
        {
            return XmlDocument.CreateElement(name);
        }

        public XmlNode AppendChild(XmlNode newChild)
        {
            return XmlDocument.AppendChild(newChild);
        }

        public XmlDeclaration CreateXmlDeclaration(string version, string encoding, string standalone)
        {
            return XmlDocument.CreateXmlDeclaration(version, encoding, standalone);
        }
    }
}
