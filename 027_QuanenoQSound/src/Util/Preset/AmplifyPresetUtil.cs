/*
 * Loads and saves amplify presets as an XML file of "Amplify" elements under one root element.
 * Each element carries key, gain and normalize attributes. Read sorts the parsed items so that the
 * entry keyed "default" becomes Default and all others become Items. Write reverses this by
 * emitting Default first and then each of Items. Both go through XmlUtil for document access.
 */
namespace Quaneno.QSound.Util.Preset
{
    using Quaneno.QSound.Collection;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    class AmplifyPresetUtil
    {
        public const string NODE_NAME = "Amplify";

        public const string KEY = "Key";
        public const string GAIN_ENABLED = "GainEnabled";
        public const string GAIN = "Gain";
        public const string NORMALIZE_ENABLED = "NormalizeEnabled";
        public const string NORMALIZE = "Normalize";
        /// <summary>
        /// Key value that marks the default preset; Write stamps it onto Default so that Read finds
        /// it again.
        /// </summary>
        public const string DEFAULT = "default";

        public AmplifyItem Default { get; set; }
        public AmplifyItem[] Items { get; set; }

        #region File IO

        /// <summary>
        /// Replaces Items with the presets read from the file. Default changes only if an entry
        /// keyed "default" is present, so without one it keeps its old value. When several entries
        /// use that key, the last one wins.
        /// </summary>
        public void Read(string path)
        {
            XmlUtil util = new XmlUtil();

            try
            {
                util.open(path);
                List<AmplifyItem> list = new List<AmplifyItem>();

                // Root children not named "Amplify" come back from ReadItem as null and are
                // filtered out here. If the file has no root element, ChildNode is null and Cast
                // throws, which ends up in the catch below.
                foreach (AmplifyItem item in util.ChildNode.Cast<XmlNode>().Select(ReadItem).Where(item => item != null))
                {
                    if (item.Key == AmplifyPresetUtil.DEFAULT)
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
                // Parse and load failures are rethrown as a plain Exception with the same message,
                // and the original is kept as the inner exception.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Needs Default and Items to be non-null. Default is always written first, and the root
        /// element name is not checked by Read.
        /// </summary>
        public void Write(string path)
        {
            XmlUtil util = new XmlUtil();
            util.CreateHead();
            XmlElement root = util.CreateRoot("Contacts");

            // Forcing the key keeps the default round-trippable. Any item in Items whose Key is
            // also "default" would be read back as Default instead.
            this.Default.Key = AmplifyPresetUtil.DEFAULT;
            root.AppendChild(WriteItem(this.Default, util));

            foreach (AmplifyItem item in this.Items)
            {
                root.AppendChild(WriteItem(item, util));
            }

            util.save(path);
        }

        private XmlNode WriteItem(AmplifyItem item, XmlUtil util)
        {
            XmlNode node = util.CreateNode(AmplifyPresetUtil.NODE_NAME, string.Empty);
            if (node.Attributes != null)
            {
                node.Attributes.Append(util.CreateAttribute(KEY, item.Key));
                // Booleans are written as "True" or "False", which bool.Parse in ReadItem accepts.
                node.Attributes.Append(util.CreateAttribute(GAIN_ENABLED, item.GainEnabled.ToString()));
                node.Attributes.Append(util.CreateAttribute(GAIN, item.Gain.ToString()));
                node.Attributes.Append(util.CreateAttribute(NORMALIZE_ENABLED, item.NormalizeEnabled.ToString()));
                node.Attributes.Append(util.CreateAttribute(NORMALIZE, item.Normalize.ToString()));
            }

            return node;
        }

        /// <summary>
        /// Returns null for nodes that are not Amplify elements. Attributes it does not know are
        /// ignored, and missing ones leave the new item's initial values. A non-numeric Gain or
        /// Normalize makes int.Parse throw.
        /// </summary>
        private AmplifyItem ReadItem(XmlNode node)
        {
            if (node.Name == AmplifyPresetUtil.NODE_NAME)
            {
                AmplifyItem item = new AmplifyItem();
                if (node.Attributes != null)
                {
                    foreach (XmlAttribute attr in node.Attributes)
                    {
                        if (attr.Name == KEY)
                        {
                            item.Key = attr.Value;
                        }

                        if (attr.Name == GAIN_ENABLED)
                        {
                            item.GainEnabled = bool.Parse(attr.Value);
                        }

                        if (attr.Name == GAIN)
                        {
                            item.Gain = int.Parse(attr.Value);
                        }

                        if (attr.Name == NORMALIZE_ENABLED)
                        {
                            item.NormalizeEnabled = bool.Parse(attr.Value);
                        }

                        if (attr.Name == NORMALIZE)
                        {
                            item.Normalize = int.Parse(attr.Value);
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
