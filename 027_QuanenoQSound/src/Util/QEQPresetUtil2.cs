/*
 * Persists equalizer presets as XML: each "EQSetting" element is named by a Name attribute and
 * holds "EQPoint" children with label, gain, frequency, Q and enabled attributes. Read routes the
 * setting named "Default" to Default and stores every other setting in the Items dictionary by
 * name. Write emits Default first and then each dictionary entry. XmlUtil supplies document
 * loading, node creation and saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSound.Util
{
    class QEQPresetUtil2
    {
        public const string NODE_NAME = "EQSetting";
        public const string ELEMENT_NAME = "EQPoint";

        public const string KEY = "Name";
        public const string LABEL = "Label";
        public const string GAIN = "Gain";
        public const string FREQUENCY = "Frequency";
        public const string Q = "Q";
        public const string ENABLED = "Enabled";
        public const string DEFAULT = "Default";

        /// <summary>
        /// The points of the setting named "Default". Write requires it to be non-null, because its
        /// points are enumerated.
        /// </summary>
        public Quaneno.QSound.Gui.Component.EQPoint[] Default { get; set; }
        public Dictionary<string, Quaneno.QSound.Gui.Component.EQPoint[]> Items { get; set; }

        public QEQPresetUtil2()
        {
            // The dictionary starts empty so Read can add to it and Write can enumerate it without
            // a null check.
            Items = new Dictionary<string, Quaneno.QSound.Gui.Component.EQPoint[]>();
        }

        #region File IO

        /// <summary>
        /// A missing file is not an error. Read does nothing, so Default and Items keep their
        /// current contents.
        /// </summary>
        public void Read(string path)
        {
            if (System.IO.File.Exists(path))
            {
                try
                {
                    XmlUtil util = new XmlUtil();
                    util.open(path);

                    foreach (System.Xml.XmlNode node in util.ChildNode)
                    {
                        // Returns an empty string for non-EQSetting nodes, for settings without a
                        // Name attribute, and for an empty Name, and all of these are skipped.
                        string key = ReadEQSettingNode(node);
                        if (key != string.Empty)
                        {
                            // Child nodes that are not EQPoint elements come back null and are
                            // dropped, so a setting can end up with zero points.
                            var points = node.ChildNodes.Cast<System.Xml.XmlNode>().Select(subNode => ReadEQPoint(subNode)).Where(eq => eq != null).ToList();
                            if (key == QEQPresetUtil2.DEFAULT)
                            {
                                Default = points.ToArray();
                            }
                            else
                            {
                                // Items is assigned through the indexer, so a repeated name
                                // replaces the earlier points instead of throwing. Entries already
                                // in Items that are absent from the file are kept.
                                Items[key] = points.ToArray();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Load or parse failures are rethrown with the same message, wrapping the
                    // original exception.
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        public void Write(string path)
        {
            XmlUtil util = new XmlUtil();
            util.CreateHead();
            System.Xml.XmlElement root = util.CreateRoot("Contacts");

            // Default always goes first under the name "Default", so Read routes it back to
            // Default.
            root.AppendChild(WriteData(util, QEQPresetUtil2.DEFAULT, this.Default));

            foreach (KeyValuePair<string, Quaneno.QSound.Gui.Component.EQPoint[]> data in Items)
            {
                root.AppendChild(WriteData(util, data.Key, data.Value));
            }

            util.save(path);

        }

        System.Xml.XmlNode WriteData(XmlUtil util, string key, Quaneno.QSound.Gui.Component.EQPoint[] data)
        {
            System.Xml.XmlNode node = util.CreateNode(QEQPresetUtil2.NODE_NAME, string.Empty);
            if (node.Attributes != null)
            {
                node.Attributes.Append(util.CreateAttribute(QEQPresetUtil2.KEY, key.ToString()));
            }


            // Points are written in array order, and ReadEQPoint reads them back in that order.
            foreach (Quaneno.QSound.Gui.Component.EQPoint eq in data)
            {
                node.AppendChild(WriteEQPoint(util, eq));
            }

            return node;
        }

        /// <summary>
        /// Numbers are rounded when written. For example, gain 2.46 becomes "2.5", frequency 1000.4
        /// becomes "1000" and Q 0.707 becomes "0.7", so a save and read cycle does not keep full
        /// precision.
        /// </summary>
        System.Xml.XmlNode WriteEQPoint(XmlUtil util, Quaneno.QSound.Gui.Component.EQPoint eq)
        {
            System.Xml.XmlNode node = util.CreateNode(QEQPresetUtil2.ELEMENT_NAME, string.Empty);
            if (node.Attributes != null)
            {
                node.Attributes.Append(util.CreateAttribute(QEQPresetUtil2.LABEL, eq.Label));
                node.Attributes.Append(util.CreateAttribute(QEQPresetUtil2.GAIN, eq.Gain.ToString("F1")));
                node.Attributes.Append(util.CreateAttribute(QEQPresetUtil2.FREQUENCY, eq.Frequency.ToString("F0")));
                node.Attributes.Append(util.CreateAttribute(QEQPresetUtil2.Q, eq.Q.ToString("F1")));
                node.Attributes.Append(util.CreateAttribute(QEQPresetUtil2.ENABLED, eq.Enabled.ToString()));
            }

            return node;
        }

        #endregion

        /// <summary>
        /// Returns the value of the first Name attribute.
        /// </summary>
        string ReadEQSettingNode(System.Xml.XmlNode node)
        {
            if (node.Name == QEQPresetUtil2.NODE_NAME && node.Attributes != null)
            {
                foreach (System.Xml.XmlAttribute attr in node.Attributes.Cast<System.Xml.XmlAttribute>().Where(attr => attr.Name == QEQPresetUtil2.KEY))
                {
                    return attr.Value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null for non-EQPoint nodes. Missing attributes default to an empty label, zero
        /// gain, frequency and Q, and disabled, while malformed numbers or booleans throw from
        /// Parse.
        /// </summary>
        Quaneno.QSound.Gui.Component.EQPoint ReadEQPoint(System.Xml.XmlNode node)
        {
            if (node.Name == QEQPresetUtil2.ELEMENT_NAME)
            {
                string label = string.Empty;
                float gain = 0;
                float frequency = 0;
                float q = 0;
                bool enabled = false;

                if (node.Attributes != null)
                {
                    foreach (System.Xml.XmlAttribute attr in node.Attributes)
                    {
                        if (attr.Name == QEQPresetUtil2.LABEL)
                        {
                            label = attr.Value;
                        }

                        if (attr.Name == QEQPresetUtil2.GAIN)
                        {
                            gain = float.Parse(attr.Value);
                        }

                        if (attr.Name == QEQPresetUtil2.FREQUENCY)
                        {
                            frequency = float.Parse(attr.Value);
                        }

                        if (attr.Name == QEQPresetUtil2.Q)
                        {
                            q = float.Parse(attr.Value);
                        }

                        if (attr.Name == QEQPresetUtil2.ENABLED)
                        {
                            enabled = bool.Parse(attr.Value);
                        }
                    }
                }

                return new Gui.Component.EQPoint(label, gain, frequency, q, enabled);
            }

            return null;
        }
    }
}
