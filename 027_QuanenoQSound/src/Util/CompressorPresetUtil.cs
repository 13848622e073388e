/*
 * Loads and saves compressor presets as XML. Read turns each "Compressor" element that XmlUtil
 * exposes as ChildNode into a CompressorItem, puts the one keyed "default" into Default and
 * collects the rest into Items. Write emits Default first and then Items under a "Contacts" root.
 * ReadItem and WriteItem are the two halves of the per-element round trip and use the same
 * attribute names, so a file written here reads back with the same Key, Mode and Compress values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Quaneno.QSound.Collection;
using Quaneno.Audio.Encode;


namespace Quaneno.QSound.Util
{
    class CompressorPresetUtil
    {
        public CompressorItem Default { get; set; }
        public CompressorItem[] Items { get; set; }

        public const string NODE_NAME = "Compressor";
        public const string KEY = "Key";
        public const string MODE = "Mode";
        public const string COMPRESS = "COMP";
        public const string DEFAULT = "default";

        public void Read(string path)
        {
            var xu = new XmlUtil();
            try
            {
                xu.open(path);

                var comps = new List<CompressorItem>();
                // Children that are not "Compressor" elements make ReadItem return null and are
                // dropped here, so other node kinds in the file are ignored.
                foreach(var item in xu.ChildNode.Cast<XmlNode>().Select(ReadItem).Where(item => item != null))
                {
                    // If several elements carry the key "default", the last one wins. If none
                    // does, Default keeps whatever value it held before Read.
                    if(item.Key == DEFAULT)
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
            catch(Exception e)
            {
                // XmlUtil errors and parse failures from ReadItem, such as an unknown Mode name or
                // a non-numeric COMP value, arrive here and are rethrown with the same message.
                throw new Exception(e.Message, e);
            }

        }

        public void Write(string path)
        {
            var xu = new XmlUtil();
            xu.CreateHead();

            var root = xu.CreateRoot("Contacts");

            // Forcing the key makes the default preset recognisable again on the next Read, even
            // if its Key was changed. Default and Items must both be set before Write is called.
            Default.Key = DEFAULT;

            root.AppendChild(WriteItem(Default, xu));
            foreach (var item in Items)
            {
                root.AppendChild(WriteItem(item, xu));
            }

            xu.save(path);
        }

        private XmlNode WriteItem(CompressorItem item, XmlUtil util)
        {
            var node = util.CreateNode(NODE_NAME, string.Empty);

            if(node.Attributes != null)
            {
                node.Attributes.Append(util.CreateAttribute(KEY, item.Key));
                // Mode is stored by its enum name, which is the form Enum.Parse in ReadItem
                // expects.
                node.Attributes.Append(util.CreateAttribute(MODE, item.Mode.ToString()));
                node.Attributes.Append(util.CreateAttribute(COMPRESS, item.Compress.ToString()));
            }

            return node;
        }

        private CompressorItem ReadItem(XmlNode node)
        {
            if(node.Name == NODE_NAME)
            {
                var item = new CompressorItem();
                if(node.Attributes != null)
                {
                    foreach(XmlAttribute attribute in node.Attributes)
                    {
                        if(attribute.Name == KEY)
                        {
                            item.Key = attribute.Value;
                        }

                        if(attribute.Name == MODE)
                        {
                            // An attribute missing from the element leaves that field at the value
                            // a new CompressorItem starts with.
                            item.Mode = (CompressType)Enum.Parse(typeof(CompressType), attribute.Value);
                        }

                        if(attribute.Name == COMPRESS)
                        {
                            item.Compress = int.Parse(attribute.Value);
                        }
                    }
                }
                return item;
            }
            return null;
        }
    }
}
