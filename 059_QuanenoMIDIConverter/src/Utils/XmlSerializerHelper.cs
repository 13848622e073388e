/*
 * Converts objects to and from XML text with XmlSerializer.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Quaneno.MIDIConverter.Utils
{
    public static class XmlSerializerHelper
    {
        public static string Serialize(object obj)
        {
            var xs = new XmlSerializer(obj.GetType());
            var stringBuilder = new StringBuilder();
            // StringWriter reports UTF-16, so the XML declaration in the returned string names
            // that encoding.
            TextWriter textWriter = new StringWriter(stringBuilder);
            xs.Serialize(textWriter, obj);
            return stringBuilder.ToString();
        }

        public static T Deserialize<T>(string str)
        {
            var doc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not loaded.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(str);
                var reader = new XmlNodeReader(doc.DocumentElement);
                var ser = new XmlSerializer(typeof(T));
                // Unknown nodes, attributes and elements are ignored rather than failing the read.
                ser.UnknownNode += (sender, e) => { };
                ser.UnknownAttribute += (sender, e) => { };
                ser.UnknownElement += (sender, e) => { };
                return (T)(ser.Deserialize(reader));
            }
            catch
            {
                return default(T);
            }
        }
    }
}
