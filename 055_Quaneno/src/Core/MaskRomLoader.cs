/*
 * Builds the table of mask ROM descriptions from the XML text in Resources.mask. Load makes two
 * passes over the parsed document. First, every profile element becomes an IMaskRomProfile chosen
 * by its family attribute and stored under its lowercase id. Then every body element looks up its
 * profile by name and becomes an IMaskRom whose concrete type is chosen by that profile's family.
 * Because the passes are separate XPath queries, body elements may appear anywhere in the document
 * relative to profiles. A missing required attribute throws, and the finished list is sorted by
 * family, series and id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Quaneno.Properties;

namespace Quaneno.Core
{
    internal static class MaskRomLoader
    {
        /// <summary>
        /// Each call parses the resource again and builds new profile and body objects, returning
        /// them as a new array. Any exception from parsing or validation propagates out, and no
        /// partial result is returned.
        /// </summary>
        internal static IMaskRom[] Load()
        {
            List<IMaskRom> masklist = new List<IMaskRom>();

            string xmlContents = Quaneno.Properties.Resources.mask;
            XmlDocument palDoc = new XmlDocument();
            // Malformed XML makes XmlDocument.Load throw, and that exception leaves Load
            // unchanged.
            palDoc.Load(new MemoryStream(Encoding.UTF8.GetBytes(xmlContents)));
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(palDoc.NameTable);
            // XPath names without a prefix match only elements in no namespace, so the root
            // element's namespace is bound to the prefix x and every query below uses x: to reach
            // elements in that namespace.
            nsmgr.AddNamespace("x", palDoc.DocumentElement.NamespaceURI);

            // Profiles are keyed by their trimmed, lowercased id. A second profile with the same
            // id replaces the first through the indexer at the end of the loop, without any error.
            Dictionary<string, IMaskRomProfile> profileDict = new Dictionary<string, IMaskRomProfile>();

            foreach (XmlNode profileNode in palDoc.SelectNodes("/x:masks/x:profiles/x:profile", nsmgr))
            {
                // A node whose Attributes is null is skipped silently rather than reported.
                if (profileNode.Attributes != null)
                {
                    XmlAttribute idAttribute = profileNode.Attributes["id"];
                    XmlAttribute familyAttribute = profileNode.Attributes["family"];
                    if (idAttribute == null)
                    {
                        throw new ArgumentNullException(Convert.ToString("<micron_profile> element without id attribute"));
                    }
                    if (familyAttribute == null)
                    {
                        throw new ArgumentNullException(Convert.ToString("<micron_profile> element without family attribute"));
                    }

                    string profileName = idAttribute.Value.Trim();
                    ChipFamily family;
                    // A family name that does not parse becomes UNKNOWN. createProfile has no case
                    // for UNKNOWN, so such a profile returns null and the exception below is
                    // thrown. Enum.TryParse also accepts numeric strings, so a number is taken as
                    // the enum value it represents.
                    if (!Enum.TryParse(familyAttribute.Value.Trim(), out family))
                    {
                        family = ChipFamily.UNKNOWN;
                    }
                    
                    // createProfile fills the profile from the node's children; a null result
                    // means the family has no profile implementation.
                    IMaskRomProfile profile = createProfile(family, profileNode, nsmgr);
                    if (profile == null)
                    {
                        throw new ArgumentNullException($"unable to find suitable profile implementation for {family}/{profileName}");
                    }

                    // Lowercasing the key here, and the body's profile attribute before lookup,
                    // makes the match case-insensitive. For example, id "Main" and profile="MAIN"
                    // both resolve to "main".
                    profileDict[profileName.ToLower()] = profile;
                }
            }
            
            // Only body elements directly under the root are read. Each one needs four attributes:
            // profile, id, series and code_checksum_version.
            foreach (XmlNode maskNode in palDoc.SelectNodes("/x:masks/x:body", nsmgr))
            {
                if (maskNode.Attributes != null)
                {
                    XmlAttribute profileAttribute = maskNode.Attributes["profile"];
                    XmlAttribute idAttribute = maskNode.Attributes["id"];
                    XmlAttribute seriesAttribute = maskNode.Attributes["series"];
                    XmlAttribute codeChecksumVersionAttribute = maskNode.Attributes["code_checksum_version"];
                    
                    if (profileAttribute == null)
                    {
                        throw new ArgumentNullException("<body> element without profile attribute");
                    }
                    if (idAttribute == null)
                    {
                        throw new ArgumentNullException("<body> element without id attribute");
                    }
                    if (seriesAttribute == null)
                    {
                        throw new ArgumentNullException("<body> element without series attribute");
                    }
                    if (codeChecksumVersionAttribute == null)
                    {
                        throw new ArgumentNullException("<body> element without code checksum version attribute");
                    }

                    string profileName = profileAttribute.Value.Trim().ToLower();
                    // A body may only name a profile defined in the first pass; anything else
                    // stops the whole load.
                    if (!profileDict.ContainsKey(profileName))
                    {
                        throw new ArgumentException("<body> profile " + profileName + " not found");
                    }

                    MaskRomId id;
                    // Unlike the profile name, an unrecognized id does not fail; it becomes
                    // MaskRomId.UNKNOWN, so several bodies can end up sharing that id.
                    if (!Enum.TryParse(idAttribute.Value, out id))
                    {
                        id = MaskRomId.UNKNOWN;
                    }

                    ChipSeries series;
                    // An unrecognized series likewise falls back to ChipSeries.UNKNOWN instead of
                    // throwing.
                    if (!Enum.TryParse(seriesAttribute.Value, out series))
                    {
                        series = ChipSeries.UNKNOWN;
                    }

                    int codeChecksumVersion;
                    // int.TryParse with default styles accepts only a decimal number, so a value
                    // such as "0x10" fails here and throws. The size attributes are read through
                    // StringUtils.ParseInteger instead.
                    if (!int.TryParse(codeChecksumVersionAttribute.Value, out codeChecksumVersion))
                    {
                        throw new ArgumentException("<body> code checksum version not found");
                    }

                    // The concrete body type comes from the looked-up profile's family, not from
                    // anything on the body element itself.
                    IMaskRom maskRom = createBody(id, series, codeChecksumVersion, profileDict[profileName], maskNode, nsmgr);
                    if (maskRom == null)
                    {
                        // createBody returns null when the profile's family has no body case.
                        throw new ArgumentException("error creating body: " + id);
                    }
                    masklist.Add(maskRom);
                }
            }
            
            // Orders bodies by Family, then Series, then Id, comparing the enum values. For two
            // bodies of the same family, the one with the lower Series comes first whatever their
            // ids. List.Sort is not stable, so bodies with all three keys equal may come out in
            // any order.
            masklist.Sort((lhs, rhs) => lhs.Family < rhs.Family ? -1
                : lhs.Family > rhs.Family ? 1
                : lhs.Series < rhs.Series ? -1
                : lhs.Series > rhs.Series ? 1
                : lhs.Id < rhs.Id ? -1
                : lhs.Id > rhs.Id ? 1
                : 0);

            return masklist.ToArray();
        }
        
        /// <summary>
        /// Chooses the profile kind and pin template for a family. NY1A gets an ASIC profile whose
        /// template pin is OKY, 0, Input. NY2A and the NY3 group get an ASIC profile with a null
        /// template. Every other listed family gets a Micron profile with a family-specific pin
        /// subtype. Unlisted families, UNKNOWN included, reach the final return null.
        /// </summary>
        private static IMaskRomProfile createProfile(ChipFamily family, XmlNode profileNode, XmlNamespaceManager nsmgr)
        {
            switch (family)
            {
                case ChipFamily.NY1A:
                {
                    AsicMaskRomProfileBase profile = new AsicMaskRomProfileBase(family, new AsicPin(AsicPortType.OKY, 0, AsicPortModeType.Input));
                    return retrieveAsicProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.NY2A:
                case ChipFamily.NY3A:
                case ChipFamily.NY3B:
                case ChipFamily.NY3L:
                case ChipFamily.NY3M:
                case ChipFamily.NY3W:
                {
                    AsicMaskRomProfileBase profile = new AsicMaskRomProfileBase(family, null);
                    return retrieveAsicProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.NY4A:
                {
                    // The template pin has port UNKNOWN and feet 0.
                    // MicronMaskRomProfileBase.CreatePin clones it and then sets port and feet, so
                    // every pin in a profile is a separate object of the family's own pin subtype.
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new NY4MicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.NY5A:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new NY5MicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.IxbeZoVirtual:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family,
                        new IxbeZoVirtualMicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.IxbeZo:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new IxbeZoMicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.NY6A:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new NY6MicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.NY7A:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new NY7MicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                // NY8A and NY8T share one pin type, as do NX1 and NX1EF below.
                case ChipFamily.NY8A:
                case ChipFamily.NY8T:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new NY8MicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.NY9UA:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new NY9UMicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.NY9TA:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new NY9TMicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.NY9UB:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new NY9UBMicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.TELTENIX:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new TELTENIXMicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.NY8F9:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new NY8F9MicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
                case ChipFamily.NX1:
                case ChipFamily.NX1EF:
                {
                    MicronMaskRomProfileBase profile = new MicronMaskRomProfileBase(family, new Nx1MicronPin(MicronPort.UNKNOWN, 0));
                    return retrieveMicronProfileInfo(profile, profileNode, nsmgr);
                }
            }

            return null;
        }
        
        /// <summary>
        /// Adds one AsicPin to the profile for each pin element under each port element, in
        /// document order. Every pin needs both a feet and a mode attribute. The same profile
        /// object that was passed in is returned.
        /// </summary>
        private static IMaskRomProfile retrieveAsicProfileInfo(AsicMaskRomProfileBase profile, XmlNode profileNode, XmlNamespaceManager nsmgr)
        {
            foreach (XmlNode portNode in profileNode.SelectNodes("x:port", nsmgr))
            {
                if (portNode.Attributes != null)
                {
                    XmlAttribute nameAttribute = portNode.Attributes["name"];
                    if (nameAttribute == null)
                    {
                        throw new ArgumentNullException(Convert.ToString("<port> node without name attribute"));
                    }
                    
                    AsicPortType port;
                    if (!Enum.TryParse(nameAttribute.Value, out port))
                    {
                        // An unrecognized port name falls back to OKY without error, so a
                        // misspelled port silently lands on OKY.
                        port = AsicPortType.OKY;
                    }

                    foreach (XmlNode pinNode in portNode.SelectNodes("x:pin", nsmgr))
                    {
                        if (pinNode.Attributes != null)
                        {
                            XmlAttribute feetAttribute = pinNode.Attributes["feet"];
                            if (feetAttribute == null)
                            {
                                throw new ArgumentNullException("<pin> node without feet attribute");
                            }
                            
                            // A feet attribute that is present is passed straight to
                            // StringUtils.ParseInteger; no other check is made on its value.
                            int feet = StringUtils.ParseInteger(feetAttribute.Value, 1024);
                            XmlAttribute modeAttribute = pinNode.Attributes["mode"];
                            if (modeAttribute == null)
                            {
                                throw new ArgumentNullException("<pin> node without mode attribute");
                            }
                            
                            AsicPortModeType portMode;
                            if (!Enum.TryParse(modeAttribute.Value, out portMode))
                            {
                                // An unrecognized mode falls back to Input, the same way the port
                                // name does.
                                portMode = AsicPortModeType.Input;
                            }

                            // The profile creates the pin and then stores it; a pin is only kept
                            // once AddPin is called.
                            AsicPin pin = profile.CreatePin(port, feet, portMode);
                            profile.AddPin(pin);
                        }
                    }
                }
            }
            return profile;
        }
        
        /// <summary>
        /// Fills a Micron profile from optional child elements and attributes, then from function,
        /// bug and port children. Absent elements keep the constructor defaults: -1 for RomBusWidth
        /// and both reserved ROM addresses, and 0 for RamBusWidth and OcdStartAddressInByte.
        /// </summary>
        private static IMaskRomProfile retrieveMicronProfileInfo(MicronMaskRomProfileBase profile, XmlNode profileNode, XmlNamespaceManager nsmgr)
        {
            XmlNode romBusWidthAttribute = profileNode.SelectSingleNode("x:rom_bus_width", nsmgr);
            if (romBusWidthAttribute != null)
            {
                // The value comes from the element's text, read through FirstChild, so a
                // rom_bus_width element must have text content. The same holds for the other
                // single-value elements below.
                profile.RomBusWidth = StringUtils.ParseInteger(romBusWidthAttribute.FirstChild.Value, 1024);
            }

            XmlNode ramBusWidthAttribute = profileNode.SelectSingleNode("x:ram_bus_width", nsmgr);
            if (ramBusWidthAttribute != null)
            {
                profile.RamBusWidth = StringUtils.ParseInteger(ramBusWidthAttribute.FirstChild.Value, 1024);
            }

            XmlNode ocdStartAttribute = profileNode.SelectSingleNode("x:ocd_start_address_byte", nsmgr);
            if (ocdStartAttribute != null)
            {
                profile.OcdStartAddressInByte = StringUtils.ParseInteger(ocdStartAttribute.FirstChild.Value, 1024);
            }

            XmlNode reservedRomAttribute = profileNode.SelectSingleNode("x:reserved_rom", nsmgr);
            // If reserved_rom is present it must have both start and end; if it is absent, the
            // range stays at -1 to -1.
            if (reservedRomAttribute?.Attributes != null)
            {
                XmlAttribute startAttribute = reservedRomAttribute.Attributes["start"];
                XmlAttribute endAttribute = reservedRomAttribute.Attributes["end"];
                if (startAttribute == null || endAttribute == null)
                {
                    throw new ArgumentException("<reserved_rom> without start or end attribute");
                }
                profile.ReservedRomEndAddress = StringUtils.ParseInteger(endAttribute.Value, 1024);
                profile.ReservedRomStartAddress = StringUtils.ParseInteger(startAttribute.Value, 1024);
            }

            // Function names that fail to parse are skipped silently. Duplicates are added again,
            // since AddFunction is a plain List.Add; Supports only tests membership, so repeats do
            // not change its answer.
            foreach(XmlNode functionNode in profileNode.SelectNodes("x:function", nsmgr).OfType<XmlNode>())
            {
                HardwareFunction function;
                if (Enum.TryParse(functionNode.FirstChild.Value, out function))
                {
                    profile.AddFunction(function);
                }
            }
            // Bug names follow the same rule: unknown ones are dropped and repeats are stored
            // again.
            foreach (XmlNode bugNode in profileNode.SelectNodes("x:bug", nsmgr))
            {
                HardwareBug bug;
                if (Enum.TryParse(bugNode.FirstChild.Value, out bug))
                {
                    profile.AddHardwareBug(bug);
                }
            }

            foreach (XmlNode portNode in profileNode.SelectNodes("x:port", nsmgr))
            {
                if (portNode.Attributes != null)
                {
                    XmlAttribute nameAttribute = portNode.Attributes["name"];
                    if (nameAttribute == null)
                    {
                        throw new ArgumentNullException(Convert.ToString("<port> node without name attribute"));
                    }
                    // Unlike function and bug names, an unknown port name is kept as
                    // MicronPort.UNKNOWN, so the port's pins are still created.
                    if (!Enum.TryParse(nameAttribute.Value, out MicronPort port))
                    {
                        port = MicronPort.UNKNOWN;
                    }
                    
                    foreach (XmlNode pinNode in portNode.SelectNodes("x:pin", nsmgr))
                    {
                        if (pinNode.Attributes != null)
                        {
                            XmlAttribute feetAttribute = pinNode.Attributes["feet"];
                            if (feetAttribute == null)
                            {
                                throw new ArgumentNullException("<pin> node without feet attribute");
                            }
                            
                            int feet = StringUtils.ParseInteger(feetAttribute.Value, 1024);

                            // The pin is cloned from the family template first, so the pin
                            // functions parsed next are attached to this pin only. It is added to
                            // the profile after all its functions are read.
                            MicronPin pin = profile.CreatePin(port, feet);
                            foreach(XmlNode functionNode in pinNode.SelectNodes("x:function", nsmgr).OfType<XmlNode>())
                            {
                                MicronPinFunction function;
                                // Unknown pin function names are ignored, the same as
                                // profile-level functions.
                                if (Enum.TryParse(functionNode.FirstChild.Value, out function))
                                {
                                    pin.AddFunction(function);
                                }
                            }

                            profile.AddPin(pin);
                        }
                    }
                }
            }
            
            return profile;
        }
        
        /// <summary>
        /// Creates the body type that matches the profile's family and hands it to the reader for
        /// that kind. NY1A uses only the common ASIC reader. NY2A and the NY3 group also read voice
        /// limits. Every other family uses the Micron reader, with the profile passed as
        /// MicronMaskRomProfileBase.
        /// </summary>
        private static IMaskRom createBody(MaskRomId id, ChipSeries series, int codeChecksumVersion,
            IMaskRomProfile profile, XmlNode bodyNode, XmlNamespaceManager nsmgr)
        {
            
            // This switch must cover the same families as createProfile; a family with a profile
            // case but no body case makes Load throw "error creating body".
            switch (profile.Family)
            {
                case ChipFamily.NY1A:
                {
                    NY1MaskRom body = new NY1MaskRom(id, series, profile);
                    return retrieveAsicMaskRomBodyInfo(body, bodyNode, codeChecksumVersion);
                }
                case ChipFamily.NY2A:
                {
                    NY2MaskRom body = new NY2MaskRom(id, series, profile);
                    // NY2A is kept apart from the NY3 group because it builds an NY2MaskRom; the
                    // downcast in its reader relies on this.
                    return retrieveNy2AsicMaskRomBodyInfo(body, bodyNode, codeChecksumVersion);
                }
                case ChipFamily.NY3A:
                case ChipFamily.NY3B:
                case ChipFamily.NY3L:
                case ChipFamily.NY3M:
                case ChipFamily.NY3W:
                {
                    NY3MaskRom body = new NY3MaskRom(id, series, profile);
                    return retrieveNy3AsicMaskRomBodyInfo(body, bodyNode, codeChecksumVersion);
                }
                case ChipFamily.NY4A:
                {
                    NY4MaskRom body = new NY4MaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.NY5A:
                {
                    NY5MaskRom body = new NY5MaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.IxbeZoVirtual:
                {
                    IxbeZoVirtualMaskRom body = new IxbeZoVirtualMaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.IxbeZo:
                {
                    IxbeZoMaskRom body = new IxbeZoMaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.NY6A:
                {
                    NY6MaskRom body = new NY6MaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.NY7A:
                {
                    NY7MaskRom body = new NY7MaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.NY8A:
                case ChipFamily.NY8T:
                {
                    NY8MaskRom body = new NY8MaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.NY9UA:
                {
                    NY9UMaskRom body = new NY9UMaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.NY9TA:
                {
                    NY9TMaskRom body = new NY9TMaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.NY9UB:
                {
                    NY9UBMaskRom body = new NY9UBMaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.TELTENIX:
                {
                    TELTENIXMaskRom body = new TELTENIXMaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.NY8F9:
                {
                    NY8F9MaskRom body = new NY8F9MaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
                case ChipFamily.NX1:
                case ChipFamily.NX1EF:
                {
                    Nx1MaskRom body = new Nx1MaskRom(id, series, profile as MicronMaskRomProfileBase);
                    return retrieveMicronMaskRomBodyInfo(body, bodyNode, nsmgr, codeChecksumVersion);
                }
            }

            // Reached only for families with no body implementation.
            return null;
        }
        
        /// <summary>
        /// Runs the common ASIC reader first, then casts its result to NY2MaskRom. The cast holds
        /// because the common reader returns the same object it was given, and createBody passes an
        /// NY2MaskRom here. After that, three attributes are required: voice_length_alignment,
        /// max_mute_length and max_voice_length.
        /// </summary>
        private static IMaskRom retrieveNy2AsicMaskRomBodyInfo(AsicMaskRomBase body, XmlNode node, int codeChecksumVersion)
        {
            var msk = (NY2MaskRom)retrieveAsicMaskRomBodyInfo(body, node, codeChecksumVersion);
            // The common reader returns early, with nothing set, when Attributes is null; this
            // check turns that case into an exception for NY2A bodies.
            if (node.Attributes == null)
            {
                throw new ArgumentNullException("<body> without ny3 all attribute");
            }
            
            XmlAttribute voiceLengthAlignAttribute = node.Attributes["voice_length_alignment"];
            if (voiceLengthAlignAttribute == null)
            {
                throw new ArgumentNullException("<body> without voice length alignment attribute");
            }
            msk.VoiceLengthAlignment = StringUtils.ParseInteger(voiceLengthAlignAttribute.Value, 1024);

            XmlAttribute maxMuteLengthAttribute = node.Attributes["max_mute_length"];
            if (maxMuteLengthAttribute == null)
            {
                throw new ArgumentNullException("<body> without max mute length attribute");
            }
            msk.MaxMuteLength = StringUtils.ParseInteger(maxMuteLengthAttribute.Value, 1024);

            XmlAttribute voiceMaxLengthAttribute = node.Attributes["max_voice_length"];
            if (voiceMaxLengthAttribute == null)
            {
                throw new ArgumentNullException("<body> without max voice length attribute");
            }
            msk.MaxVoiceLength = StringUtils.ParseInteger(voiceMaxLengthAttribute.Value, 1024);
            
            return msk;
        }
        
        /// <summary>
        /// Same steps as the NY2A reader, but the cast is to NY3MaskRom, which is what createBody
        /// builds for NY3A, NY3B, NY3L, NY3M and NY3W.
        /// </summary>
        private static IMaskRom retrieveNy3AsicMaskRomBodyInfo(AsicMaskRomBase body, XmlNode node, int codeChecksumVersion)
        {
            var msk = (NY3MaskRom)retrieveAsicMaskRomBodyInfo(body, node, codeChecksumVersion);
            if (node.Attributes == null)
            {
                throw new ArgumentNullException("<body> without ny3 all attribute");
            }
            
            XmlAttribute voiceLengthAlignAttribute = node.Attributes["voice_length_alignment"];
            if (voiceLengthAlignAttribute == null)
            {
                throw new ArgumentNullException("<body> without voice length alignment attribute");
            }
            msk.VoiceLengthAlignment = StringUtils.ParseInteger(voiceLengthAlignAttribute.Value, 1024);

            XmlAttribute maxMuteLengthAttribute = node.Attributes["max_mute_length"];
            if (maxMuteLengthAttribute == null)
            {
                throw new ArgumentNullException("<body> without max mute length attribute");
            }
            msk.MaxMuteLength = StringUtils.ParseInteger(maxMuteLengthAttribute.Value, 1024);

            XmlAttribute voiceMaxLengthAttribute = node.Attributes["max_voice_length"];
            if (voiceMaxLengthAttribute == null)
            {
                throw new ArgumentNullException("<body> without max voice length attribute");
            }
            // All three voice limits are required; a missing one throws after the earlier ones
            // have already been set on the object.
            msk.MaxVoiceLength = StringUtils.ParseInteger(voiceMaxLengthAttribute.Value, 1024);
            
            return msk;
        }
        
        /// <summary>
        /// Fills the fields shared by all ASIC bodies. romsize_nibble and voice_alignment are
        /// required, while program_romsize_nibble is optional. The nibble counts are stored as
        /// given, with no conversion, into the properties named in words.
        /// </summary>
        private static IMaskRom retrieveAsicMaskRomBodyInfo(AsicMaskRomBase body, XmlNode node, int codeChecksumVersion)
        {
            if (node.Attributes == null)
            {
                // With no attributes the body comes back untouched, not even CodeChecksumVersion
                // is set; the NY2 and NY3 readers then throw, but NY1A bodies pass through.
                return body;
            }

            body.CodeChecksumVersion = codeChecksumVersion;
            XmlAttribute romSizeAttribute = node.Attributes["romsize_nibble"];
            if (romSizeAttribute == null)
            {
                throw new ArgumentNullException("<body> without romsize_nibble attribute");
            }
            body.RomSizeInWord = StringUtils.ParseInteger(romSizeAttribute.Value, 1024);

            romSizeAttribute = node.Attributes["program_romsize_nibble"];
            if (romSizeAttribute != null)
            {
                // If program_romsize_nibble is absent, ProgramRomSizeInWord keeps whatever value
                // the body already had.
                body.ProgramRomSizeInWord = StringUtils.ParseInteger(romSizeAttribute.Value, 1024);
            }
            
            XmlAttribute voiceAlignAttribute = node.Attributes["voice_alignment"];
            if (voiceAlignAttribute == null)
            {
                throw new ArgumentNullException("<body> without voice alignment attribute");
            }
            body.VoiceAlignment = StringUtils.ParseInteger(voiceAlignAttribute.Value, 1024);
            
            return body;
        }
        
        /// <summary>
        /// Fills a Micron body: checksum version, function and bug children, then the size
        /// attributes, then FamilyInfo. Functions and bugs are read before the attribute check, so
        /// they are set even on a node without attributes. That early return also skips the sizes
        /// and FamilyInfo.
        /// </summary>
        private static IMaskRom retrieveMicronMaskRomBodyInfo(MicronMaskRomBase body, XmlNode node, XmlNamespaceManager nsmgr, int codeChecksumVersion)
        {
            // createBody always passes a newly constructed body, so this null branch only matters
            // for other callers.
            if (body == null)
            {
                return null;
            }

            body.CodeChecksumVersion = codeChecksumVersion;

            foreach(XmlNode functionNode in node.SelectNodes("x:function", nsmgr).OfType<XmlNode>())
            {
                HardwareFunction function;
                if (Enum.TryParse(functionNode.FirstChild.Value, out function))
                {
                    body.AddFunction(function);
                }
            }
            
            foreach (XmlNode bugNode in node.SelectNodes("x:bug", nsmgr))
            {
                HardwareBug bug;
                if (Enum.TryParse(bugNode.FirstChild.Value, out bug))
                {
                    body.AddHardwareBug(bug);
                }
            }

            if (node.Attributes == null)
            {
                return body;
            }

            XmlAttribute romSizeAttributeByte = node.Attributes["romsize_byte"],
                romSizeAttributeWord = node.Attributes["romsize_word"];
            
            // Exactly one of romsize_byte and romsize_word is required; neither or both throws.
            if (romSizeAttributeByte == null && romSizeAttributeWord == null)
            {
                throw new ArgumentNullException(Convert.ToString("<body> without romsize_byte or romsize_word attribute"));
            }
            if (romSizeAttributeByte != null && romSizeAttributeWord != null)
            {
                throw new ArgumentException("<body> can only contain either romsize_byte or romsize_word attribute, but not both");
            }

            // A byte count is halved by integer division to get words. For example, romsize_byte
            // 8192 gives 4096 words, and an odd 8193 also gives 4096. A word count is stored as
            // given.
            body.RomSizeInWord = romSizeAttributeByte != null
                ? StringUtils.ParseInteger(romSizeAttributeByte.Value, 1024) / 2
                : StringUtils.ParseInteger(romSizeAttributeWord.Value, 1024);

            romSizeAttributeByte = node.Attributes["program_romsize_byte"];
            romSizeAttributeWord = node.Attributes["program_romsize_word"];
            // The program ROM size is optional. If both program attributes are given, the byte
            // value wins, because nothing here checks that only one is present.
            if (romSizeAttributeByte != null || romSizeAttributeWord != null)
            {
                body.ProgramRomSizeInWord = romSizeAttributeByte != null
                    ? StringUtils.ParseInteger(romSizeAttributeByte.Value, 1024) / 2
                    : StringUtils.ParseInteger(romSizeAttributeWord.Value, 1024);
            }

            XmlAttribute ramSizeAttribute = node.Attributes["ramsize_byte"];
            if (ramSizeAttribute != null)
            {
                body.RamSize = StringUtils.ParseInteger(ramSizeAttribute.Value, 1024);
            }

            // The flash size is parsed as int and then converted to ulong, so the values it can
            // hold are limited to the int range.
            ramSizeAttribute = node.Attributes["spiflash_romsize_bit"];
            if (ramSizeAttribute != null)
            {
                body.SpiFlashRomSize = (ulong)StringUtils.ParseInteger(ramSizeAttribute.Value, 1024);
            }

            ramSizeAttribute = node.Attributes["eeprom_byte"];
            if (ramSizeAttribute != null)
            {
                // eeprom_byte and config_size_word are optional too; when they are absent, the
                // body's own values are left unchanged.
                body.EEPROMSizeInByte = StringUtils.ParseInteger(ramSizeAttribute.Value, 1024);
            }

            ramSizeAttribute = node.Attributes["config_size_word"];
            if (ramSizeAttribute != null)
            {
                body.ConfigSizeInWord = StringUtils.ParseInteger(ramSizeAttribute.Value, 1024);
            }

            // Only Micron bodies get FamilyInfo from ChipFamilyLoader.GetInfo, keyed by the body's
            // family and id; the ASIC readers never set it.
            body.FamilyInfo = ChipFamilyLoader.GetInfo(body.Family, body.Id);
            return body;
        }
    }
}
