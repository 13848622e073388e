using System.Xml;
namespace Quaneno.Util
{
    /// <summary>
    /// Interface for objects that could be saved in and loaded from a XML file.
    /// </summary>
    public interface IXmlConvertable
    {
        /// <summary>
        /// Converts this instance to an object of XmlNode.
        /// </summary>
        /// <returns>The XmlNode converted.</returns>
        XmlNode ConvertToXmlNode(XmlDocument doc);

        /// <summary>
        /// Loads this instance from a XmlNode.
        /// </summary>
        /// <returns>Status of execution</returns>
        bool LoadFromXmlNode(XmlNode node);
    }
}
