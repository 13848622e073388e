/*
 * Wraps one XmlDocument for the preset classes: it loads or saves a file, creates the declaration
 * and root, makes detached elements and attributes, and exposes the root element's children. Nodes
 * from CreateNode and CreateAttribute are not attached; callers append them themselves.
 */
namespace Quaneno.QSound.Util
{
    using System.Xml;

    internal class XmlUtil
    {
        private readonly XmlDocument Document;

        public XmlUtil()
        {
            // A null XmlResolver stops Load from fetching external resources such as referenced
            // DTDs.
            Document = new XmlDocument { XmlResolver = null };
        }

        public bool open(string FilePath)
        {
            try
            {
                Document.Load(FilePath);
                return true;
            }
            catch
            {
                // Any load failure is reported only through the return value. The preset readers
                // ignore it, and ChildNode may then be null.
                return false;
            }
        }

        public void save(string path)
        {
            Document.Save(path);
        }

        /// <summary>
        /// The declaration must be the document's first node, so this is called before CreateRoot
        /// when building a new file.
        /// </summary>
        public void CreateHead()
        {
            XmlNode head = Document.CreateXmlDeclaration("1.0", "utf-8", null);
            Document.AppendChild(head);
        }

        public XmlNode CreateNode(string Name, string Value)
        {
            XmlNode node = Document.CreateNode(XmlNodeType.Element, Name, "");
            // An empty value leaves the element without text content.
            if (Value != string.Empty)
            {
                node.InnerText = Value;
            }
            return node;
        }

        public XmlAttribute CreateAttribute(string Name, string Value)
        {
            XmlAttribute attribute = Document.CreateAttribute(Name);
            // An empty value leaves the attribute's value at its empty default.
            if (Value != string.Empty)
            {
                attribute.Value = Value;
            }
            return attribute;
        }

        public XmlElement CreateRoot(string name)
        {
            XmlElement root = Document.CreateElement(name);
            Document.AppendChild(root);
            return root;
        }

        /// <summary>
        /// Includes every top-level node, such as the declaration, not just the root element.
        /// </summary>
        public XmlNodeList Roots
        {
            get { return Document.ChildNodes; }
        }

        public XmlNodeList ChildNode
        {
            get
            {
                // Returns null when no document has been loaded or created, rather than an empty
                // list.
                return Document.DocumentElement == null ? null : Document.DocumentElement.ChildNodes;
            }
        }
    }
}
