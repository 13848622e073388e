/*
 * Reads the IdbMetaData stored as Idb.xml inside an idb archive. Read extracts that single entry
 * into a fresh temporary folder and deserializes it with XmlSerializer. Its finally block closes
 * the stream and deletes the folder, also when extraction or parsing throws.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Quaneno.Audio.Idb2.MetaData;

namespace Quaneno.Audio.Idb2
{
    internal class IdbXmlFileReader
    {
        public const string XmlFileName = "Idb.xml";

        public static IdbMetaData Read(string idbFilePath)
        {
            var tempFolder = UtilityMethod.CreateTempRandomFolder();
            var tempXmlFile = Path.Combine(tempFolder, XmlFileName);

            FileStream xmlfs = null;
            try 
            {
                ZipWithEncrpytion.ExtractSingleFile(XmlFileName, idbFilePath, tempFolder);

                var deserializer = new XmlSerializer(typeof (IdbMetaData));
                // Both handlers are empty, so unknown elements and attributes are skipped instead
                // of reported.
                deserializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
                deserializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);

                xmlfs = new FileStream(tempXmlFile, FileMode.Open);
                // With DTD processing prohibited, a document containing a DTD makes the reader
                // throw, and no resolver fetches external resources.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                return (IdbMetaData)deserializer.Deserialize(XmlReader.Create(xmlfs, settings));
            }
			finally {
                // The finally block runs after Deserialize has produced the return value, so the
                // file has already been read when it is closed.
                if (xmlfs != null) xmlfs.Close();
                if (Directory.Exists(tempFolder))
                    Directory.Delete(tempFolder, true);
            }
        }

        private static void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
        {
        }

        private static void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
        }
    }
}
