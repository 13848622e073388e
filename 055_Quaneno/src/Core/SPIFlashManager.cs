using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Quaneno.Core
{
    /// <summary>
    /// The SPI flash parts the tools know, from the embedded spi_flash resource:
    /// &lt;spi_flashes&gt;&lt;spi_flash id0="" id1="" rom_byte="" erase_size_byte="" company=""
    /// description="" revision="" quad_mode="" byte_mode=""/&gt;&lt;/spi_flashes&gt;. id0 is the
    /// manufacturer id, id1 the device id; sizes are in bytes ("1M" style sizes are read too).
    /// </summary>
    public static class SPIFlashManager
    {
        private const string UnknownDescription = "UNKNOWN";

        private static readonly ISPIFlash[] spiFlashes = Load();

        /// <summary>
        /// The part with these ids; an unknown id gives a part of ROM 0 described "UNKNOWN".
        /// </summary>
        public static ISPIFlash GetSpiFlash(int id0, int id1)
        {
            return spiFlashes.FirstOrDefault(flash => flash.ID0 == id0 && flash.ID1 == id1)
                   ?? new SPIFlash(id0, id1, 0, 0, string.Empty, UnknownDescription, ChipRevision.UNKNOWN, false, 0);
        }

        public static IEnumerable<ISPIFlash> GetAllSpiFlashes()
        {
            return spiFlashes;
        }

        private static ISPIFlash[] Load()
        {
            var flashes = new List<ISPIFlash>();
            var document = new XmlDocument { XmlResolver = null };
            document.Load(new MemoryStream(Encoding.UTF8.GetBytes(Quaneno.Properties.Resources.spi_flash)));
            foreach (XmlNode node in document.SelectNodes("/spi_flashes/spi_flash"))
            {
                ChipRevision revision;
                if (!Enum.TryParse(Attribute(node, "revision", "UNKNOWN"), out revision))
                {
                    revision = ChipRevision.UNKNOWN;
                }
                flashes.Add(new SPIFlash(
                    StringUtils.ParseInteger(Attribute(node, "id0", null)),
                    StringUtils.ParseInteger(Attribute(node, "id1", null)),
                    StringUtils.ParseInteger(Attribute(node, "rom_byte", null)),
                    StringUtils.ParseInteger(Attribute(node, "erase_size_byte", "0")),
                    Attribute(node, "company", string.Empty),
                    Attribute(node, "description", string.Empty),
                    revision,
                    bool.Parse(Attribute(node, "quad_mode", "false")),
                    (byte)StringUtils.ParseInteger(Attribute(node, "byte_mode", "0"))));
            }
            return flashes.ToArray();
        }

        /// <summary>
        /// A missing attribute gives the default, or throws when there is none.
        /// </summary>
        private static string Attribute(XmlNode node, string name, string defaultValue)
        {
            XmlAttribute attribute = node.Attributes?[name];
            if (attribute == null)
            {
                if (defaultValue == null)
                {
                    throw new ArgumentNullException(name, "<spi_flash> element without " + name + " attribute");
                }
                return defaultValue;
            }
            return attribute.Value.Trim();
        }

        private sealed class SPIFlash : ISPIFlash
        {
            public SPIFlash(int id0, int id1, int rom, int eraseSize, string company, string description, ChipRevision revision, bool supportQuadMode, byte byteMode)
            {
                ID0 = id0;
                ID1 = id1;
                ROM = rom;
                EraseSize = eraseSize;
                Company = company;
                Description = description;
                Revision = revision;
                SupportQuadMode = supportQuadMode;
                ByteMode = byteMode;
            }

            public int ID0 { get; }
            public int ID1 { get; }
            public int ROM { get; }
            public int EraseSize { get; }
            public string Company { get; }
            public string Description { get; }
            public ChipRevision Revision { get; }
            public bool SupportQuadMode { get; }
            public byte ByteMode { get; }

            public object Clone()
            {
                return MemberwiseClone();
            }

            public override string ToString()
            {
                return Description;
            }
        }
    }
}
