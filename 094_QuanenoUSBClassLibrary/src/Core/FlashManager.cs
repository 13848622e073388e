/*
 * Finds flash parts by three ID values in a list built lazily from the XML resource
 * Properties.Resources.flash. GetFlash first ensures the list is loaded, then returns the first
 * Flash whose ID0, ID1 and ID2 all equal the arguments. CreateFlash turns each child element of
 * the XML root into a Flash by reading named attributes one at a time. Flash is a plain settable
 * property bag implementing IFlash.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Core
{
    internal static class FlashManager
    {
        /// <summary>
        /// Null until the first GetFlash call; after that it is reused and never reloaded.
        /// </summary>
        private static List<IFlash> flashes;


        internal static IFlash GetFlash(int id0, int id1, int markID)
        {
            InitializeFlashes();
            // List.Find returns null when nothing matches, so callers receive null for an unlisted
            // part.
            return flashes.Find((flash) =>
            {
                return flash.ID0 == id0 && flash.ID1 == id1 && flash.ID2 == markID;
            });
        }

        private static void InitializeFlashes()
        {
            // Loading runs once; if the XML has no root element the list stays empty but non-null,
            // so later calls do not retry.
            if (flashes == null)
            {
                var document = new XmlDocument();
                document.LoadXml(Properties.Resources.flash);
                flashes = new List<IFlash>();
                if (document.DocumentElement != null)
                    foreach (XmlNode node in document.DocumentElement.ChildNodes)
                    {
                        flashes.Add(CreateFlash(node));
                    }
            }
        }
        private static IFlash CreateFlash(XmlNode node)
        {
            var flash = new Flash();
            // Each attribute is optional: a missing one leaves its property at the default, 0 for
            // the integers and null for the strings.
            var attribute = node.Attributes["Chip_ID0"];
            if (attribute != null)
            {
                flash.ID0 = StringUtils.ParseInteger(attribute.Value, 1024);
            }
            attribute = node.Attributes["Chip_ID1"];
            if (attribute != null)
            {
                flash.ID1 = StringUtils.ParseInteger(attribute.Value, 1024);
            }
            attribute = node.Attributes["Chip_ID2"];
            if (attribute != null)
            {
                flash.ID2 = StringUtils.ParseInteger(attribute.Value, 1024);
            }
            attribute = node.Attributes["Rom"];
            if (attribute != null)
            {
                flash.ROM = StringUtils.ParseInteger(attribute.Value, 1024);
            }
            attribute = node.Attributes["MaxmumEraseSize"];
            if (attribute != null)
            {
                flash.MaxmumEraseSize = StringUtils.ParseInteger(attribute.Value, 1024);
            }
            attribute = node.Attributes["Type"];
            if (attribute != null)
            {
                FlashROMType romType;
                // Type is matched case-insensitively against FlashROMType names; a value that does
                // not parse leaves RomType at its default.
                if (Enum.TryParse(attribute.Value, true, out romType))
                {
                    flash.RomType = romType;
                }
            }
            attribute = node.Attributes["Company"];
            if (attribute != null)
            {
                flash.Company = attribute.Value;
            }
            attribute = node.Attributes["Text"];
            if (attribute != null)
            {
                flash.Description = attribute.Value;
            }
            return flash;
        }
    }

    internal class Flash : IFlash
    {
        public int ID0
        {
            get;set;
        }

        public int ID1
        {
            get; set;
        }

        public int ID2
        {
            get; set;
        }

        public int MaxmumEraseSize
        {
            get; set;
        }

        public int EraseSize
        {
            get; set;
        }

        public int ROM
        {
            get; set;
        }

        public string Company
        {
            get; set;
        }

        public string Description
        {
            get; set;
        }

        public FlashROMType RomType
        {
            get; set;
        }
    }
}
