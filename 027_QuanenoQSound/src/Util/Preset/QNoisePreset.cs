/*
 * Stores noise presets as "QNoise" elements with a key and an integer ratio under one XML root,
 * using XmlUtil for reading and writing. On Read, the element keyed "default" becomes Default and
 * the rest fill Items. Write emits Default first under that key and then every item, so the file
 * reads back into the same split.
 */
namespace Quaneno.QSound.Util.Preset
{
    using Quaneno.QSound.Collection;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    class QNoisePreset
    {
        public const string NODE_NAME = "QNoise";

        public const string KEY = "Key";
        public const string RATIO = "Ratio";
        public const string DEFAULT = "default";

        public QNoiseItem Default { get; set; }
        public QNoiseItem[] Items { get; set; }

        #region File IO

        /// <summary>
        /// Items is replaced on every successful read. Default is replaced only when a "default"
        /// entry exists, and the last such entry wins.
        /// </summary>
        public void Read(string path)
        {
            XmlUtil util = new XmlUtil();

            try
            {
                util.open(path);
                List<QNoiseItem> list = new List<QNoiseItem>();

                // Nodes other than QNoise elements map to null and are skipped. A missing root
                // element makes ChildNode null, so Cast throws and the catch below reports it.
                foreach (QNoiseItem item in util.ChildNode.Cast<XmlNode>().Select(ReadItem).Where(item => item != null))
                {
                    if (item.Key == QNoisePreset.DEFAULT)
                    {
                        this.Default = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                this.Items = list.ToArray();
            }
            catch (Exception ex)
            {
                // The original error, such as a bad Ratio value, is kept as the inner exception
                // under the same message.
                throw new Exception(ex.Message, ex);
            }
        }

        public void Write(string path)
        {
            XmlUtil util = new XmlUtil();
            util.CreateHead();
            XmlElement root = util.CreateRoot("Contacts");

            // Default must be non-null. Its key is overwritten so Read can identify it, and an
            // Items entry keyed "default" would also be read back as Default.
            this.Default.Key = QNoisePreset.DEFAULT;
            root.AppendChild(WriteItem(this.Default, util));

            foreach (QNoiseItem item in this.Items)
            {
                root.AppendChild(WriteItem(item, util));
            }

            util.save(path);
        }

        private XmlNode WriteItem(QNoiseItem item, XmlUtil util)
        {
            XmlNode node = util.CreateNode(QNoisePreset.NODE_NAME, string.Empty);
            if (node.Attributes != null)
            {
                node.Attributes.Append(util.CreateAttribute(KEY, item.Key));
                node.Attributes.Append(util.CreateAttribute(RATIO, item.Ratio.ToString()));
            }

            return node;
        }

        /// <summary>
        /// Non-QNoise nodes yield null. A missing Ratio leaves the new item's initial value, and a
        /// non-integer Ratio makes int.Parse throw.
        /// </summary>
        private QNoiseItem ReadItem(XmlNode node)
        {
            if (node.Name == QNoisePreset.NODE_NAME)
            {
                QNoiseItem item = new QNoiseItem();
                if (node.Attributes != null)
                {
                    foreach (XmlAttribute attr in node.Attributes)
                    {
                        if (attr.Name == KEY)
                        {
                            item.Key = attr.Value;
                        }

                        if (attr.Name == RATIO)
                        {
                            item.Ratio = int.Parse(attr.Value);
                        }
                    }
                }

                return item;
            }

            return null;
        }

        #endregion

    }
}
