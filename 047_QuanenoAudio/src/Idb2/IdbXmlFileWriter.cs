/*
 * Serializes IdbMetaData into a temporary Idb.xml, stores that file in the idb archive, and then
 * deletes the temporary folder in every case.
 */
using System.IO;
using System.Xml.Serialization;
using Quaneno.Audio.Idb2.MetaData;

namespace Quaneno.Audio.Idb2
{
    internal class IdbXmlFileWriter
    {
        private const string XmlFileName = "Idb.xml";

        public static void Write(string idbFilePath, IdbMetaData metaData)
        {
            var tempFolder = UtilityMethod.CreateTempRandomFolder();
            var tempXmlFile = Path.Combine(tempFolder, XmlFileName);

            var x = new XmlSerializer(typeof(IdbMetaData));
            TextWriter writer = new StreamWriter(tempXmlFile);
            try {
                x.Serialize(writer, metaData);
                // Closing before zipping flushes the text and releases the file for ZipSingleFile.
                writer.Close();

                // 將 Idb.xml 存放到 Idb 中
                ZipWithEncrpytion.ZipSingleFile(tempXmlFile, idbFilePath);
            }
            finally {
                // Covers the path where Serialize throws; closing an already closed StreamWriter
                // does nothing.
                writer.Close();
                if (Directory.Exists(tempFolder))
                    Directory.Delete(tempFolder, true);
            }
        }
    }
}
