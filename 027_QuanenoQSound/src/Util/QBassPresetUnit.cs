/*
 * Loads and saves bass-boost presets as XML. Read converts each "QBass" element that XmlUtil
 * exposes as ChildNode into a QBassItem, keeps the one keyed "default" in Default and collects the
 * rest in Items. Write emits Default first and then Items under a "Contacts" root. ReadItem and
 * WriteItem share the attribute names, so a written file reads back with the same Key, Bass and
 * CenterFrequency.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Quaneno.QSound.Collection;
using Quaneno.Audio.Encode;


namespace Quaneno.QSound.Util
{
    class QBassPresetUnit
    {
        public QBassItem Default { get; set; }
        public QBassItem[] Items { get; set; }

        public const string NODE_NAME = "QBass";
        public const string KEY = "Key";
        /// <summary>
        /// The Bass value is stored under the attribute name "Base".
        /// </summary>
        public const string BASS = "Base";
        public const string CENTER_FREQUENCY = "CFREQUENCY";
        public const string DEFAULT = "default";

        public void Read(string path)
        {
            var xu = new XmlUtil();
            try
            {
                xu.open(path);

                var comps = new List<QBassItem>();
                // Non-"QBass" children make ReadItem return null and are filtered out here.
                foreach (var item in xu.ChildNode.Cast<XmlNode>().Select(ReadItem).Where(item => item != null))
                {
                    // With several "default" elements the last one wins. With none, Default keeps
                    // its previous value.
                    if (item.Key == DEFAULT)
                    {
                        Default = item;
                    }
                    else
                    {
                        comps.Add(item);
                    }
                }

                Items = comps.ToArray();
            }
            catch (Exception e)
            {
                // Parse errors for Base or CFREQUENCY, and XmlUtil errors, are rethrown here with
                // the same message.
                throw new Exception(e.Message, e);
            }

        }

        public void Write(string path)
        {
            var xu = new XmlUtil();
            xu.CreateHead();

            var root = xu.CreateRoot("Contacts");

            // Re-keying the default keeps it recognisable on the next Read. Default and Items must
            // be set before Write is called.
            Default.Key = DEFAULT;

            root.AppendChild(WriteItem(Default, xu));
            foreach (var item in Items)
            {
                root.AppendChild(WriteItem(item, xu));
            }

            xu.save(path);
        }

        private XmlNode WriteItem(QBassItem item, XmlUtil util)
        {
            var node = util.CreateNode(NODE_NAME, string.Empty);

            if (node.Attributes != null)
            {
                node.Attributes.Append(util.CreateAttribute(KEY, item.Key));
                node.Attributes.Append(util.CreateAttribute(CENTER_FREQUENCY, item.CenterFrequency.ToString()));
                // The invariant culture always writes "." as the decimal separator, which matches
                // the parse in ReadItem.
                node.Attributes.Append(util.CreateAttribute(BASS, item.Bass.ToString(CultureInfo.InvariantCulture)));
            }

            return node;
        }

        private QBassItem ReadItem(XmlNode node)
        {
            if (node.Name == NODE_NAME)
            {
                var item = new QBassItem();
                if (node.Attributes != null)
                {
                    foreach (XmlAttribute attribute in node.Attributes)
                    {
                        if (attribute.Name == KEY)
                        {
                            item.Key = attribute.Value;
                        }

                        if (attribute.Name == BASS)
                        {
                            // Missing attributes leave the field at the value a new QBassItem
                            // starts with.
                            item.Bass = float.Parse(attribute.Value, CultureInfo.InvariantCulture);
                        }

                        if (attribute.Name == CENTER_FREQUENCY)
                        {
                            // CenterFrequency must be a whole number; text such as "80.5" makes
                            // int.Parse throw.
                            item.CenterFrequency = int.Parse(attribute.Value);
                        }
                    }
                }
                return item;
            }
            return null;
        }
    }
}
