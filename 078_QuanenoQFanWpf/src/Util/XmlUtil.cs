/*
 * Wraps one XmlDocument for loading, building and saving XML. Open loads a file and reports any
 * failure as false. To build a document, CreateHead adds the declaration, and nodes and attributes
 * are made from this same document so they can be attached. AddRoot then appends the root and Save
 * writes the file. Clear empties the document so the instance can be reused.
 */
using System;
using System.Xml;

namespace Quaneno.QFan.Wpf.Util
{
    /// <summary>
    /// Xml帮助类
    /// </summary>
    class XmlUtil
    {
        /// <summary>
        /// XML 文档
        /// </summary>
        private XmlDocument Document { get; } = new XmlDocument();

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <returns>打开是否成功</returns>
        public bool Open(string FilePath)
        {
            try
            {
                // With no resolver, external references such as DTDs are not fetched while
                // loading.
                Document.XmlResolver = null;
                Document.Load(FilePath);
                return true;
            }
            catch (Exception e)
            {
                String msg = e.Message;
                return false;
            }
        }
        /// <summary>
        /// 保存文件
        /// </summary>
        public void Save(string path)
        {
            Document.Save(path);
        }
        /// <summary>
        /// 创建文档头
        /// </summary>
        public void CreateHead()
        {
            // Creates the XML declaration. Append it before AddRoot, because the declaration has
            // to be the document's first node.
            XmlNode node = Document.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            Document.AppendChild(node);
        }
        /// <summary>
        /// 创建节点
        /// </summary>
        public XmlNode CreateNode(object Name, object Value = null)
        {
            // Name and value go through ToString, so enums or numbers can be passed. A null name
            // throws, and a null value leaves the element empty.
            XmlNode node = Document.CreateNode(XmlNodeType.Element, Name.ToString(), "");
            if (Value != null)
            {
                node.InnerText = Value.ToString();
            }
            return node;
        }
        /// <summary>
        /// A null value leaves the attribute empty. The attribute is only created here; it still
        /// has to be added to an element's Attributes.
        /// </summary>
        public XmlAttribute CreateAttribute(object Name, object Value)
        {
            XmlAttribute node = Document.CreateAttribute(Name.ToString());
            if (Value != null)
            {
                node.Value = Value.ToString();
            }
            return node;
        }
        /// <summary>
        /// 添加根节点
        /// </summary>
        public void AddRoot(XmlNode Root)
        {
            Document.AppendChild(Root);
        }
        public void Clear()
        {
            Document.RemoveAll();
        }
        /// <summary>
        /// 获取节点
        /// </summary>
        public XmlNodeList Roots => Document.ChildNodes;
    }
}
