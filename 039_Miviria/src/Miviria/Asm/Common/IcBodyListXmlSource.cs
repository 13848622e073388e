/*
 * Answers which IC bodies and tool functions are supported by reading an XML list embedded in the
 * assembly. The document is loaded once, when Instance is first read, and is then shared.
 * GetSupportType and SupportBuild look up ic elements, while GetSupportFunc reads tool-func
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Quaneno.Core;
using Quaneno.Tools;

namespace Miviria.Asm.Common
{
    public class IcBodyListXmlSource
    {
        private static IcBodyListXmlSource _instance;
        private XmlDocument doc;

        private IcBodyListXmlSource()
        {
            Assembly szExec = Assembly.GetAssembly(typeof(IcBodyListXmlSource));
            doc = new XmlDocument();

            // The resource name must match the embedded file exactly; because loading happens in
            // the constructor, a bad resource fails on the first access to Instance.
            using (var stream = szExec.GetManifestResourceStream("Miviria.Asm.Common.icbody-list.xml"))
            {
                doc.Load(stream);
            }
        }

        public static IcBodyListXmlSource Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IcBodyListXmlSource();
                }

                return _instance;
            }
        }

        /// <summary>
        /// True for Normal, Deprecated and Experimental alike.
        /// </summary>
        public bool SupportBuild(MaskRomId body)
        {
            return (GetSupportType(body) != IcSupportType.NotSupport);
        }

        /// <summary>
        /// Finds the ic element whose name attribute equals the text EnumEx.GetDescription gives
        /// for body. No element gives NotSupport, a missing type attribute gives Normal, and a type
        /// other than normal, deprecated or experimental also gives NotSupport.
        /// </summary>
        public IcSupportType GetSupportType(MaskRomId body)
        {
            XmlNode body_node = doc.DocumentElement.SelectSingleNode("ic[@name='" + Quaneno.Util.EnumEx.GetDescription(body) + "']");
            if (body_node == null)
            {
                return IcSupportType.NotSupport;
            }
            else
            {
                // check support_type
                var attr = body_node.Attributes["type"];
                if (attr == null)
                {
                    return IcSupportType.Normal;
                }

                if (attr.Value == "normal")
                {
                    return IcSupportType.Normal;
                }
                else if (attr.Value == "deprecated")
                {
                    return IcSupportType.Deprecated;
                }
                else if (attr.Value == "experimental")
                {
                    return IcSupportType.Experimental;
                }
                else
                {
                    return IcSupportType.NotSupport;
                }
            }
        }

        public List<ToolFunction> GetSupportFunc()
        {
            var result = new List<ToolFunction>();
            var nodes = doc.DocumentElement.SelectNodes("tool-func");
            foreach (XmlNode node in nodes)
            {
                string text = node.Attributes["name"].Value;
                ToolFunction func;

                // Each name must parse as a ToolFunction; an unknown name throws instead of being
                // skipped, so one bad entry fails the whole call.
                if (Enum.TryParse<ToolFunction>(text, out func))
                {
                    result.Add(func);
                }
                else
                {
                    throw new Exception("愚蠢的人類阿，我無法理解 " + text + " 是啥。對你而言，複製貼上很困難？");
                }
            }

            return result;
        }
    }
}
