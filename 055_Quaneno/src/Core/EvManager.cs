/*
 * Builds a list of Ev entries from the "ev" XML string resource on first use and answers lookups
 * on it. The first call to GetEv or GetLatestEv loads the list under lockObj. GetEv then searches
 * by four chip id bytes, plus SPI flash IDs when given, and GetLatestEv by id, picking the highest
 * revision. An element with an otp child expands into one Ev per OTP body variation. Other
 * elements become one Ev each, with family, revision, command id and chip ids read from
 * attributes.
 */
using Quaneno.Properties;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Quaneno.Core
{
    public static class EvManager
    {
        /// <summary>
        /// for thread-safe
        /// </summary>
        private static readonly object lockObj = new object();
        
        /// <summary>
        /// Null until the first lookup, then filled by initializeEvBoardData.
        /// </summary>
        private static List<Ev> evlist;
        
        /// <summary>
        /// initialize ev board data
        /// </summary>
        private static void initializeEvBoardData()
        {
            evlist = new List<Ev>();

            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(Quaneno.Properties.Resources.ResourceManager.GetObject("ev") as string)))
            {
                var doc = new XmlDocument();
                doc.Load(stream);

                // Selects ev elements whose parent is also an ev element, anywhere in the
                // document.
                var xmlNodes = doc.SelectNodes("//ev/ev");
                if (xmlNodes == null)
                {
                    return;
                }

                foreach (XmlNode bodyNode in xmlNodes)
                {
                    // An otp child marks an entry built from OTP bodies, which needs only the id
                    // attribute. Every other entry also needs the seven attributes added below.
                    var isPatternBased = bodyNode.SelectSingleNode("otp") != null;

                    if (bodyNode.Attributes != null)
                    {
                        var attributeNames = new List<string> { "id" };
                        if (!isPatternBased)
                        {
                            attributeNames.AddRange(new[]
                                {
                                    "family",
                                    "revision",
                                    "command_id",
                                    "chipid0",
                                    "chipid1",
                                    "chipid2",
                                    "chipid3"
                                });
                        }

                        var attributes = attributeNames.ToDictionary<string, string, XmlAttribute>(
                            attributeName => attributeName,
                            attributeName => bodyNode.Attributes[attributeName]);

                        // A missing attribute throws ArgumentNullException naming it. This happens
                        // before the try, so the exception is not rewrapped.
                        foreach (KeyValuePair<string, XmlAttribute> attribute in attributes.Where(attribute => attribute.Value == null))
                        {
                            throw new ArgumentNullException("ev without " + attribute.Key + " attribute");
                        }

                        try
                        {
                            // An id that does not parse becomes EvId.UNKNOWN instead of failing.
                            var id = EvId.UNKNOWN;
                            if (!Enum.TryParse(attributes["id"].Value, out id))
                            {
                                id = EvId.UNKNOWN;
                            }

                            if (isPatternBased)
                            {
                                // The OTP body is looked up by the id's description. If the lookup
                                // gives OtpId.UNKNOWN, the element is skipped and nothing is
                                // added.
                                var otp = OtpManager.GetBody(id.GetDescription());
                                if (otp.Id == OtpId.UNKNOWN)
                                {
                                    continue;
                                }

                                var variations = OtpManager.GetBodies(otp.Id);
                                foreach (var variation in variations)
                                {
                                    evlist.Add(new Ev(id, variation));
                                }
                            }
                            else
                            {
                                ChipFamily family;
                                if (!Enum.TryParse(attributes["family"].Value, out family))
                                {
                                    family = ChipFamily.UNKNOWN;
                                }

                                ChipRevision revision;
                                if (!Enum.TryParse(attributes["revision"].Value, out revision))
                                {
                                    revision = ChipRevision.UNKNOWN;
                                }

                                var commandId = StringUtils.ParseInteger(attributes["command_id"].Value);

                                // Each chip id is cast to byte, so in an unchecked context only
                                // the low 8 bits are kept; for example, 0x1A5 becomes 0xA5.
                                var chipId0 = (byte)StringUtils.ParseInteger(attributes["chipid0"].Value);
                                var chipId1 = (byte)StringUtils.ParseInteger(attributes["chipid1"].Value);
                                var chipId2 = (byte)StringUtils.ParseInteger(attributes["chipid2"].Value);
                                var chipId3 = (byte)StringUtils.ParseInteger(attributes["chipid3"].Value);
                                var ev = new Ev(family, id, revision, commandId, chipId0, chipId1, chipId2, chipId3);

                                evlist.Add(ev);
                            }
                        }
                        catch
                        {
                            // Any exception while reading the values surfaces as ArgumentException
                            // with this fixed message.
                            throw new ArgumentException("parsing ev element error");
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the first entry, in resource order, whose four chip ids all match. With spiFlash
        /// given, the entry must also have an SPIFlash with equal ID0 and ID1, so entries without
        /// one never match. Returns Ev.UNKNOWN rather than null when nothing matches.
        /// </summary>
        public static Ev GetEv(
            byte chipId0,
            byte chipId1,
            byte chipId2,
            byte chipId3,
            ISPIFlash spiFlash = null)
        {
            // Only the null check and the load hold the lock; the search below runs after it is
            // released.
            lock (lockObj)
            {
                if (evlist == null)
                {
                    initializeEvBoardData();
                }
            }

            var ev = (Ev)null;
            if (evlist != null)
            {
                ev = evlist.Find(
                    item => 
                    {
                        var isEqual = item.ChipId0 == chipId0
                            && item.ChipId1 == chipId1
                            && item.ChipId2 == chipId2
                            && item.ChipId3 == chipId3;
                        if (spiFlash != null)
                        {
                            isEqual = isEqual && (item.SPIFlash != null
                                && item.SPIFlash.ID0 == spiFlash.ID0
                                && item.SPIFlash.ID1 == spiFlash.ID1);
                        }
                        return isEqual;
                    });
            }

            return ev ?? Ev.UNKNOWN;
        }

        /// <summary>
        /// Gets the latest EV.
        /// </summary>
        /// <param name="id">The ev id.</param>
        /// <returns>return ev with latest revision.</returns>
        public static Ev GetLatestEv(EvId id)
        {
            lock (lockObj)
            {
                if (evlist == null)
                {
                    initializeEvBoardData();
                }
            }
            var ev_list = evlist.FindAll(ev => ev.Id == id);
            if (ev_list.Count == 0)
            {
                return Ev.UNKNOWN;
            }
            // Sorts ascending by revision so the last element has the greatest revision; with
            // three matches, the one with the highest revision value is returned. List.Sort is not
            // stable, so among equal revisions which one comes last is not fixed.
            ev_list.Sort((lhs, rhs) =>
            {
                if (lhs.Revision < rhs.Revision)
                {
                    return -1;
                }
                if (lhs.Revision > rhs.Revision)
                {
                    return 1;
                }
                return 0;

            });
            return ev_list[ev_list.Count - 1];
        }
    }
}
