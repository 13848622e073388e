/*
 * Loads and saves named EQ settings as XML, each setting a list of EQPoint bands. Read maps every
 * "EQSetting" element's Name attribute to the EQPoint array built from its "EQPoint" children.
 * Write turns the dictionary back into those elements under a "Contacts" root. ReadEQSettingNode
 * and ReadEQPoint handle the per-element parsing for Read. Values are formatted and parsed with
 * the current culture on both sides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Quaneno.QSound.Gui.Component;

namespace Quaneno.QSound.Util
{
    class QEQPresetUtil
    {
        public const string NODE_NAME = "EQSetting";
        public const string ELEMENT_NAME = "EQPoint";
        public const string KEY = "Name";
        public const string LABEL = "Label";
        public const string GAIN = "Gain";
        public const string FREQUENCY = "Frequency";
        public const string Q = "Q";
        public const string ENABLED = "Enabled";

        

        public Dictionary<string, EQPoint[]> Read(string path)
        {
            var retVal = new Dictionary<string, EQPoint[]>();

            string key;
            // A missing file is not an error; the caller gets an empty dictionary.
            if(!File.Exists(path))
            {
                return retVal;
            }
            
            try
            {
                var xu = new XmlUtil();
                xu.open(path);

                foreach(XmlNode node in xu.ChildNode)
                {
                    key = ReadEQSettingNode(node);
                    // Nodes that are not "EQSetting", settings without a Name attribute and
                    // settings with an empty name all give the empty string and are skipped.
                    if(key == string.Empty)
                    {
                        continue;
                    }

                    // A repeated setting name overwrites the earlier entry. Children that are not
                    // "EQPoint" are dropped, and the remaining points keep their file order.
                    retVal[key] = node.ChildNodes.Cast<XmlNode>().Select(subNode =>
                    {
                        return ReadEQPoint(subNode);
                    }).Where(eq => eq != null).ToArray();
                    
                }
                    
                return retVal;
            }
            catch(Exception e)
            {
                // Number and boolean parse errors from ReadEQPoint reach here and are rethrown
                // with the same message.
                throw new Exception(e.Message, e);
            }

            
        }

        public void Write(string path, Dictionary<string, EQPoint[]> items)
        {
            var xu = new XmlUtil();
            xu.CreateHead();

            var root = xu.CreateRoot("Contacts");

            // Dictionary enumeration order decides the order of the settings in the file.
            foreach(var item in items)
            {
                var node = xu.CreateNode(NODE_NAME, string.Empty);

                if (node.Attributes != null)
                {
                    node.Attributes.Append(xu.CreateAttribute(KEY, item.Key));
                    root.AppendChild(node);

                    foreach (var ep in item.Value)
                    {
                        var subNode = xu.CreateNode(ELEMENT_NAME, string.Empty);

                        if (subNode.Attributes != null)
                        {
                            subNode.Attributes.Append(xu.CreateAttribute(LABEL, ep.Label));
                            // The formats round the values: Gain 2.04 is written as "2.0" and
                            // Frequency 1000.4 as "1000", so fractional frequencies do not survive
                            // a round trip. Enabled is written as "True" or "False".
                            subNode.Attributes.Append(xu.CreateAttribute(GAIN, ep.Gain.ToString("F1")));
                            subNode.Attributes.Append(xu.CreateAttribute(FREQUENCY, ep.Frequency.ToString("F0")));
                            subNode.Attributes.Append(xu.CreateAttribute(Q, ep.Q.ToString("F1")));
                            subNode.Attributes.Append(xu.CreateAttribute(ENABLED, ep.Enabled.ToString()));
                        }

                        node.AppendChild(subNode);
                    }
                }

                
            }

            xu.save(path);
        }

        /// <summary>
        /// Returns the first Name attribute's value, or the empty string when the node is not an
        /// "EQSetting" or has no Name.
        /// </summary>
        private string ReadEQSettingNode(XmlNode node)
        {
            if(node.Name == NODE_NAME && node.Attributes != null)
            {
                foreach (var attr in node.Attributes.Cast<XmlAttribute>().Where(attr => attr.Name == KEY))
                {
                    return attr.Value;
                }
            }

            return string.Empty;
        }

        private EQPoint ReadEQPoint(XmlNode node)
        {
            if(node.Name == ELEMENT_NAME)
            {
                string label = string.Empty;
                // Attributes absent from the element leave these defaults: an empty label, zero
                // gain, frequency and Q, and disabled.
                float gain = 0.0f;
                float frequency = 0.0f;
                float q = 0.0f;
                bool enabled = false;

                if(node.Attributes != null)
                {
                    foreach(XmlAttribute attr in node.Attributes)
                    {
                        if(attr.Name == LABEL)
                        {
                            label = attr.Value;
                        }
                        if(attr.Name == GAIN)
                        {
                            // Parsing uses the current culture, the same culture that the "F1" and
                            // "F0" formatting in Write uses.
                            gain = float.Parse(attr.Value);
                        }
                        if(attr.Name == FREQUENCY)
                        {
                            frequency = float.Parse(attr.Value);
                        }
                        if(attr.Name == Q)
                        {
                            q = float.Parse(attr.Value);
                        }
                        if(attr.Name == ENABLED)
                        {
                            // bool.Parse accepts "True" or "False" in any case, and any other text
                            // throws.
                            enabled = bool.Parse(attr.Value);
                        }
                    }
                }

                return new EQPoint(label, gain, frequency, q, enabled);
            }

            return null;
        }
    }
}
