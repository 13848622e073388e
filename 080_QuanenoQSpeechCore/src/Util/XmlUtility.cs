/*
 * Wraps one XmlDocument and reads settings from it with XPath queries built by string
 * concatenation, then pushes the parsed values into rule options. Most lookups want elements with
 * a name attribute and a non-empty text attribute, and read the text of the first match. The
 * IcName entry under Information is rewritten through regex patterns held by the chip factory.
 * Each SetValue overload leaves the option unchanged when the lookup yields an empty string. Two
 * helpers convert file paths between relative and absolute form.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core.Util
{
    public class XmlUtility
    {
        public XmlUtility(XmlDocument xmlDoc)
        {
            XmlDocument = xmlDoc;
        }

        internal XmlDocument XmlDocument { get; }

        internal void Load(string filename)
        {
            // Clearing the resolver before loading stops the document from fetching external
            // resources such as DTDs.
            XmlDocument.XmlResolver = null;
            XmlDocument.Load(filename);
        }

        /// <summary>
        /// 判断 XMLNode 是否存在及节点属性是否为空
        /// </summary>
        /// <param name="nodeName">Node Name</param>
        /// <param name="name">Name of Attribute</param>
        /// <param name="xmlElement">XML Document Element</param>
        /// <returns></returns>
        public bool VerifyNode(string nodeName, string name = "", XmlElement xmlElement = null)
        {
            // Without an element the whole document is searched and the name filter is optional;
            // with an element only its nodeName children are checked and the filter always
            // applies. Under XPath rules, a node lacking a text attribute fails the != test.
            // Example: ("Item", "Volume") queries //Item[@name='Volume' and @text!=''].
            if (xmlElement == null)
            {
                if (XmlDocument.DocumentElement == null)
                    return false;

                var node_list = XmlDocument.DocumentElement.SelectNodes("//" + nodeName +
                                                                        (name == string.Empty
                                                                            ? name
                                                                            : "[@name='" + name + "' and @text!='']"));
                return node_list is { Count: > 0 };
            }

            var node_list2 = xmlElement.SelectNodes(nodeName + "[@name='" + name + "' and @text!='']");
            return node_list2 is { Count: > 0 };
        }

        /// <summary>
        /// 判断 XMLNode 中是否含有某项属性
        /// </summary>
        /// <param name="nodeName">Node Name</param>
        /// <param name="name">Name of Attribute</param>
        /// <param name="value">Value of the Attribute</param>
        /// <returns></returns>
        public bool VerifyAttribute(string nodeName, string name, string value)
        {
            // Unlike the other lookups, a document with no root element counts as a match here.
            if (XmlDocument.DocumentElement == null)
                return true;

            var node_list = XmlDocument.DocumentElement.SelectNodes("//" + nodeName + "[@" + name + "='" + value + "']");
            return node_list is { Count: > 0 };
        }

        /// <summary>
        /// 获取 XmlElement
        /// </summary>
        /// <param name="xmlElement">XML Document Element</param>
        /// <param name="nodeName">Node Name</param>
        /// <param name="name">Name of Attribute</param>
        /// <param name="isDocumentElement"></param>
        /// <returns></returns>
        public XmlElement GetXmlElement(XmlElement xmlElement, string nodeName, string name = "",
            bool isDocumentElement = true)
        {
            // A leading // makes the query absolute, so when it is used xmlElement only chooses
            // the document; without it only direct children are searched.
            var node_list =
                xmlElement.SelectNodes((isDocumentElement ? "//" : string.Empty) + nodeName +
                                       (name == string.Empty ? string.Empty : "[@name='" + name + "']"));
            return node_list is { Count: > 0 } ? (XmlElement)node_list[0] : null;
        }

        /// <summary>
        /// 获取 XMLNode 中的某项属性值，为空则返回空
        /// </summary>
        /// <param name="name">Name of Attribute</param>
        /// <param name="xmlElement">XML Document Element</param>
        /// <returns></returns>
        public string GetValue(string name, XmlElement xmlElement)
        {
            // Selects the attribute node itself, giving its value, or an empty string when it is
            // absent.
            var node_list = xmlElement.SelectNodes("@" + name);
            return node_list != null && node_list.Count > 0 ? node_list[0].Value ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// Get the attribute value of attribute of a node
        /// </summary>
        /// <param name="nodeName">Node Name</param>
        /// <param name="name">Name of Attribute</param>
        /// <param name="xmlElement">XML Document Element</param>
        /// <returns></returns>
        public string GetValue(string nodeName, string name, XmlElement xmlElement = null)
        {
            XmlNodeList xnList;

            if (xmlElement != null)
            {
                xnList = xmlElement.SelectNodes(nodeName + "[@name='" + name + "' and @text!='']");
            }
            else
            {
                if (XmlDocument.DocumentElement == null)
                    return string.Empty;

                xnList = XmlDocument.DocumentElement.SelectNodes("//" + nodeName + "[@name='" + name + "' and @text!='']");
            }

            if (xnList == null || xnList.Count == 0)
                return string.Empty;

            var textAttr = ((XmlElement)xnList[0]).GetAttributeNode("text");

            // For IcName, each collection key is tried as a regex in enumeration order. The first
            // match returns its value formatted with capture group 1, and later patterns are not
            // tried.
            if (nodeName == "Information" && name == "IcName" && textAttr != null)
                foreach (var kvp in ChipFactory.BODY_COMPATIBLE_COLLECTION)
                {
                    var regex = new Regex(kvp.Key);
                    var match = regex.Match(textAttr.Value);
                    if (match.Success)
                        return string.Format(kvp.Value, match.Groups[1].Value);
                }

            return textAttr == null ? string.Empty : textAttr.Value;
        }

        public bool SetValue<T>(RuleOption_SentenceRange<T> option, string nodeName, string name,
            XmlElement xmlElement = null)
        {
            // An empty value returns false. Text that T cannot take makes Convert.ChangeType throw
            // rather than return false.
            var strValue = GetValue(nodeName, name, xmlElement);
            if (string.IsNullOrEmpty(strValue))
                return false;

            option.Value = (T)Convert.ChangeType(strValue, typeof(T));
            return true;
        }

        public bool SetValue<T>(ListRuleOption<T> option, string name, XmlElement xmlElement)
        {
            // Here name is an attribute read directly off xmlElement, not a name filter.
            var strValue = GetValue(name, xmlElement);
            if (string.IsNullOrEmpty(strValue))
                return false;

            // Enum.Parse throws on text that is neither a member name nor a number of T. When the
            // rule is enabled, a value that is not a key of the option's list is rejected.
            if (!(Enum.Parse(typeof(T), strValue) is T value))
                return false;

            if (option.RuleEnable && !option.List.ContainsKey(value))
                return false;

            option.Value = value;
            return true;
        }

        public void SetValue(RuleOption<string> option, string nodeName, string name)
        {
            // Always searches the whole document.
            var strValue = GetValue(nodeName, name);
            if (string.IsNullOrEmpty(strValue))
                return;

            option.Value = strValue;
        }

        public bool SetValue<T>(ListRuleOption<T> option, string nodeName, string name, XmlElement xmlElement = null)
        {
            var strValue = GetValue(nodeName, name, xmlElement);
            if (string.IsNullOrEmpty(strValue))
                return false;

            if (!(Enum.Parse(typeof(T), strValue) is T value))
                return false;

            if (option.RuleEnable && !option.List.ContainsKey(value))
                return false;

            option.Value = value;
            return true;
        }

        public string GetRelativePath(string basePath,string targetPath)
        {
            return PathUtils.MakeRelativePath(targetPath, basePath);
        }

        public string ConvertToAbsoluteURL(string baseURL, string checkURL)
        {
            // Each segment is escaped on its own so characters such as spaces become valid in a
            // URI while separators survive; UnescapeDataString undoes this below.
            var escapeBaseURI = String.Join($"{Path.DirectorySeparatorChar}", baseURL.Split(Path.DirectorySeparatorChar).Select(item => Uri.EscapeUriString(item)).ToArray());
            var escapeCheckURI = String.Join($"{Path.DirectorySeparatorChar}", checkURL.Split(Path.DirectorySeparatorChar).Select(item => Uri.EscapeUriString(item)).ToArray());

            // The base must be absolute or the Uri constructor throws; a relative check path is
            // resolved against it by URI rules.
            var file = new Uri(escapeBaseURI, UriKind.Absolute);
            var currentFolder = new Uri(escapeCheckURI, UriKind.RelativeOrAbsolute);

            // If the two cannot be combined, the check path comes back as given.
            var newPath = Uri.TryCreate(file, currentFolder, out var uri)
                ? Uri.UnescapeDataString(uri.LocalPath)
                : checkURL;

            // Turns alternate separators, such as / from the URI form, into the platform's main
            // one.
            return newPath.Replace($"{Path.AltDirectorySeparatorChar}", $"{Path.DirectorySeparatorChar}");
        }
    }
}
