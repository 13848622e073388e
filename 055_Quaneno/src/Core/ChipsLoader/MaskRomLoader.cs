/*
 * Builds the list of mask ROM descriptions from XML text stored in the application resources. Load
 * makes two passes. The first reads every /masks/profiles/profile into a dictionary keyed by
 * lowercased id; createProfile picks the family class and fills it from the node with
 * retrieveAsicProfileInfo or retrieveMicronProfileInfo. The second reads every /masks/body, finds
 * its profile in that dictionary, and createBody hands it to a per-family factory that builds the
 * ROM object and fills its sizes and alignments from attributes. Any missing required attribute,
 * unknown enum name or unknown profile reference throws, so one bad entry stops the whole load.
 * The bodies come back sorted by family, series and id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Quaneno.Chips.Asics;
using Quaneno.Core.New;
using Quaneno.Properties;

namespace Quaneno.Core.ChipsLoader
{
    /// <summary>
    /// Keeps no fields, so each Load call parses the resource again and builds new objects; nothing
    /// is cached between calls.
    /// </summary>
    internal static class MaskRomLoader
    {
        /// <summary>
        /// Returns a new array on each call. It throws on the first malformed entry, so a caller
        /// gets either every body or an exception, never part of the list.
        /// </summary>
        internal static IMaskRom[] Load()
        {
            var ret = new List<IMaskRom>();
            // Resources.mask holds the XML text itself as a string; the next lines encode it as
            // UTF-8 bytes so XmlDocument.Load can read it from a stream.
            var xmlContent = Resources.mask;
            var xmlDocument = new XmlDocument();
            // With no resolver, XmlDocument does not fetch external entities or DTDs that the text
            // refers to.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(new MemoryStream(Encoding.UTF8.GetBytes(xmlContent)));

            // Keys are trimmed, lowercased profile ids, and bodies are looked up the same way. So
            // a body with profile="Ny4_Base" matches a profile with id=" ny4_base ".
            var profileDict = new Dictionary<string, IMaskRomProfile>();
            var profileNodes = xmlDocument.SelectNodes("/masks/profiles/profile");
            if (profileNodes != null)
                foreach (XmlNode profileNode in profileNodes)
                    if (profileNode.Attributes != null)
                    {
                        // All three attributes are required on every profile element; a missing
                        // one throws ArgumentNullException.
                        var idAttribute = profileNode.Attributes["id"];
                        var familyAttribute = profileNode.Attributes["family"];
                        var seriesAttribute = profileNode.Attributes["series"];

                        if (idAttribute == null)
                            throw new ArgumentNullException(Convert.ToString(
                                    "<micron_profile> element without id attribute"));
                        if (familyAttribute == null)
                            throw new ArgumentNullException(Convert.ToString(
                                    "<micron_profile> element without family attribute"));
                        if (seriesAttribute == null)
                            throw new ArgumentNullException(Convert.ToString(
                                    "<micron_profile> element without series attribute"));

                        var id = idAttribute.Value.Trim();
                        // After trimming, family and series must match enum member names exactly,
                        // including case, or Enum.Parse throws ArgumentException. For example,
                        // family="NY3L" gives ChipFamily.NY3L, which createProfile maps to
                        // NY3AsicProfile.
                        var family = (ChipFamily) Enum.Parse(typeof (ChipFamily), familyAttribute.Value.Trim());
                        var series = (ChipSeries) Enum.Parse(typeof (ChipSeries), seriesAttribute.Value.Trim());

                        var profile = createProfile(family, series, profileNode);
                        // createProfile returns null only for a family that has no case in its
                        // switch.
                        if (profile == null)
                            throw new ArgumentNullException(
                                string.Format(
                                "unable to find suitable profile implementation for {0}/{1}/{2}",
                                family,
                                series,
                                id));

                        // Assignment through the indexer means a later profile with the same id,
                        // ignoring case, replaces the earlier one without any error.
                        profileDict[id.ToLower()] = profile;
                    }

            // Bodies are read only after every profile is in the dictionary, so their position in
            // the XML relative to the profiles does not matter.
            var bodyNodes = xmlDocument.SelectNodes("/masks/body");
            if (bodyNodes != null)
                foreach (XmlNode bodyNode in bodyNodes)
                    if (bodyNode.Attributes != null)
                    {
                        var profileAttribute = bodyNode.Attributes["profile"];
                        var idAttribute = bodyNode.Attributes["id"];
                        var seriesAttribute = bodyNode.Attributes["series"];

                        // profile, id and series are all required on each body.
                        if (profileAttribute == null)
                            throw new ArgumentNullException(string.Format(
                                "{0}",
                                "<body> element without profile attribute"));
                        if (idAttribute == null)
                            throw new ArgumentNullException(string.Format(
                                "{0}",
                                "<body> element without id attribute"));
                        if (seriesAttribute == null)
                            throw new ArgumentNullException(string.Format(
                                "{0}",
                                "<body> element without series attribute"));

                        var profileId = profileAttribute.Value.Trim().ToLower();
                        // A body that names an undeclared profile aborts the load with
                        // ArgumentException.
                        if (!profileDict.ContainsKey(profileId))
                            throw new ArgumentException(string.Format(
                                "<body> profile {0} not found",
                                profileId));

                        var id = (MaskRomId) Enum.Parse(typeof (MaskRomId), idAttribute.Value);
                        // The series parses into New.ChipSeries, which is a separate enum type
                        // from the ChipSeries used on profiles.
                        var series = (New.ChipSeries) Enum.Parse(typeof (New.ChipSeries), seriesAttribute.Value);
                        // The dictionary holds one instance per profile id, so every body naming
                        // the same profile is passed that same object.
                        var body = createBody(id, series, profileDict[profileId], bodyNode);
                        if (body == null)
                            throw new ArgumentException("error creating body: " + id);

                        ret.Add(body);
                    }

            // Orders by Family, then Series, then Id, comparing with < and >, which for enums uses
            // their numeric values rather than their names or XML order. For example, a body with
            // the lower Family value sorts first even if its Series value is higher, because
            // Series is only compared when the Family values are equal.
            ret.Sort(
                (lhs, rhs) =>
                    {
                        if (lhs.Family < rhs.Family) return -1;
                        if (lhs.Family > rhs.Family) return 1;
                        if (lhs.Series < rhs.Series) return -1;
                        if (lhs.Series > rhs.Series) return 1;
                        if (lhs.Id < rhs.Id) return -1;
                        // Returns 0 only when all three keys match. List.Sort is not stable, so
                        // such ties may come out in any order.
                        return lhs.Id > rhs.Id ? 1 : 0;
                    });

            return ret.ToArray();
        }

        /// <summary>
        /// Chooses the profile class from the family. NY2A and the five NY3 families are built from
        /// the series alone and never read the node, so any port, pin or function children under
        /// those profiles are ignored. Every other listed family goes through a factory that fills
        /// the profile from the node.
        /// </summary>
        private static IMaskRomProfile createProfile(ChipFamily family, ChipSeries series, XmlNode profileNode)
        {
            switch (family)
            {
                case ChipFamily.NY1A:
                    return createNY1Profile(series, profileNode);
                case ChipFamily.NY2A:
                    return new NY2AsicProfile(series);
                case ChipFamily.NY3A:
                case ChipFamily.NY3B:
                case ChipFamily.NY3L:
                case ChipFamily.NY3M:
                case ChipFamily.NY3W:
                    // One class serves all five NY3 families; the actual family is passed in so
                    // the profile is built with it, and createBody later routes on that family.
                    return new NY3AsicProfile(family, series);
                case ChipFamily.NY4A:
                    return createNY4Profile(series, profileNode);
                case ChipFamily.NY5A:
                    return createNY5Profile(series, profileNode);
                case ChipFamily.NY6A:
                    return CreateNy6Profile(series, profileNode);
                case ChipFamily.NY7A:
                    return createNY7Profile(series, profileNode);
                case ChipFamily.NY8A:
                    return createNY8Profile(series, profileNode);
                case ChipFamily.NY9UA:
                    return createNY9UAProfile(series, profileNode);
                case ChipFamily.NY9TA:
                    return createNY9TProfile(series, profileNode);
                case ChipFamily.NY9UB:
                    return createNY9UBProfile(series, profileNode);
                case ChipFamily.TELTENIX:
                    return createTELTENIXProfile(series, profileNode);
                case ChipFamily.NXP:
                    return createNxpProfile(series, profileNode);
            }

            return null;
        }

        /// <summary>
        /// Reads each &lt;port name=...&gt; child and its &lt;pin feet=... mode=...&gt; children,
        /// asking the family profile to build each pin before adding it, in document order. A port
        /// or pin that lacks a required attribute throws ArgumentNullException, and an unknown port
        /// or mode name throws from Enum.Parse.
        /// </summary>
        private static void retrieveAsicProfileInfo(AsicMaskRomProfileBase profile, XmlNode profileNode)
        {
            var portNodes = profileNode.SelectNodes("port");
            if (portNodes == null) return;

            foreach (XmlNode portNode in portNodes)
                if (portNode.Attributes != null)
                {
                    var nameAttribute = portNode.Attributes["name"];
                    if (nameAttribute == null)
                        throw new ArgumentNullException(
                            Convert.ToString("<port> node without name attribute"));

                    var portType = (AsicPortType) Enum.Parse(typeof (AsicPortType), nameAttribute.Value);
                    var pinNodes = portNode.SelectNodes("pin");
                    if (pinNodes != null)
                        foreach (XmlNode pinNode in pinNodes)
                            if (pinNode.Attributes != null)
                            {
                                var feetAttr = pinNode.Attributes["feet"];
                                if (feetAttr == null)
                                    throw new ArgumentNullException(string.Format(
                                        "{0}",
                                        "<pin> node without feet attribute"));

                                var feet = StringUtils.ParseInteger(feetAttr.Value);

                                var modeAttr = pinNode.Attributes["mode"];
                                if (modeAttr == null)
                                    throw new ArgumentNullException(string.Format(
                                        "{0}",
                                        "<pin> node without mode attribute"));
                                var mode = (AsicPortModeType) Enum.Parse(typeof (AsicPortModeType), modeAttr.Value);

                                // CreatePin is the per-family hook. NY2 and NY3 profiles throw
                                // NotSupportedException here, and createProfile does not route
                                // them through this method.
                                var pin = profile.CreatePin(portType, feet, mode);
                                profile.AddPin(pin);
                            }
                }
        }

        /// <summary>
        /// Fills a micron profile from child elements: optional bus widths, an optional reserved
        /// ROM range, the supported functions, then ports with their pins and per-pin functions.
        /// Anything absent keeps the value set by the profile constructor, which is -1 for the ROM
        /// bus width and for both ends of the reserved range.
        /// </summary>
        private static void retrieveMicronProfileInfo(MicronMaskRomProfileBase profile, XmlNode profileNode)
        {
            var romBusWidthNode = profileNode.SelectSingleNode("rom_bus_width");
            // The value is read as the element's first child, so the element must contain text;
            // for example, <rom_bus_width>16</rom_bus_width> sets 16.
            if (romBusWidthNode != null) profile.RomBusWidth = StringUtils.ParseInteger(romBusWidthNode.FirstChild.Value);
            var ramBusWidthNode = profileNode.SelectSingleNode("ram_bus_width");
            if (ramBusWidthNode != null) profile.RamBusWidth = StringUtils.ParseInteger(ramBusWidthNode.FirstChild.Value);

            // Once <reserved_rom> is present, both start and end are required; a range with only
            // one end is rejected rather than half-applied.
            var reservedRomNode = profileNode.SelectSingleNode("reserved_rom");
            if (reservedRomNode != null && reservedRomNode.Attributes != null)
            {
                var startAttr = reservedRomNode.Attributes["start"];
                var endAttr = reservedRomNode.Attributes["end"];
                if (startAttr == null || endAttr == null)
                    throw new ArgumentException("<reserved_rom> without start or end attribute");

                profile.ReservedRomEndAddress = StringUtils.ParseInteger(endAttr.Value);
                profile.ReservedRomStartAddress = StringUtils.ParseInteger(startAttr.Value);
            }

            // The Select is lazy, so the parsing happens inside the foreach below. A bad function
            // name therefore throws partway through, after the earlier functions have already been
            // added.
            var functions = profileNode.SelectNodes("function").Cast<XmlNode>()
                          .Select(functionNode => (HardwareFunction) Enum.Parse(
                              typeof(HardwareFunction),
                              functionNode.FirstChild.Value));
            foreach(var function in functions)
                profile.AddFunction(function);

            var portNodes = profileNode.SelectNodes("port");
            if (portNodes == null) return;

            foreach (XmlNode portNode in portNodes)
                if (portNode.Attributes != null)
                {
                    var nameAttribute = portNode.Attributes["name"];
                    if (nameAttribute == null)
                        throw new ArgumentNullException(
                            Convert.ToString("<port> node without name attribute"));

                    // Port names parse into MicronPort, a different enum from the AsicPortType
                    // used by the ASIC helper.
                    var portType = (MicronPort) Enum.Parse(typeof (MicronPort), nameAttribute.Value);
                    var pinNodes = portNode.SelectNodes("pin");
                    if (pinNodes != null)
                        foreach (XmlNode pinNode in pinNodes)
                            if (pinNode.Attributes != null)
                            {
                                var feetAttr = pinNode.Attributes["feet"];
                                if (feetAttr == null)
                                    throw new ArgumentNullException(string.Format(
                                        "{0}",
                                        "<pin> node without feet attribute"));

                                var feet = StringUtils.ParseInteger(feetAttr.Value);

                                // The pin is created and given its functions first, and only then
                                // added to the profile.
                                var pin = profile.CreatePin(portType, feet);
                                var pinFunctions = pinNode.SelectNodes("function").Cast<XmlNode>()
                                    .Select(
                                        functionNode => (MicronPinFunction) Enum.Parse(
                                            typeof (MicronPinFunction),
                                            functionNode.FirstChild.Value));
                                foreach (var function in pinFunctions)
                                    pin.AddFunction(function);

                                profile.AddPin(pin);
                            }
                }
        }

        /// <summary>
        /// Each family factory below creates its family's profile class and fills it from the node
        /// with the matching helper. NY1 is the only family that uses the ASIC helper.
        /// </summary>
        private static IMaskRomProfile createNY1Profile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new NY1AsicProfile(series);
            retrieveAsicProfileInfo(profile, profileNode);
            return profile;
        }

        private static IMaskRomProfile createNY4Profile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new NY4MicronProfile(series);
            retrieveMicronProfileInfo(profile, profileNode);
            return profile;
        }

        private static IMaskRomProfile createNY5Profile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new NY5MicronProfile(series);
            retrieveMicronProfileInfo(profile, profileNode);
            return profile;
        }

        private static IMaskRomProfile CreateNy6Profile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new NY6MicronProfile(series);
            retrieveMicronProfileInfo(profile, profileNode);
            return profile;
        }

        private static IMaskRomProfile createNY7Profile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new NY7MicronProfile(series);
            retrieveMicronProfileInfo(profile, profileNode);
            return profile;
        }

        private static IMaskRomProfile createNY8Profile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new NY8MicronProfile(series);
            retrieveMicronProfileInfo(profile, profileNode);
            return profile;
        }

        private static IMaskRomProfile createTELTENIXProfile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new TELTENIXMicronProfile(series);
            retrieveMicronProfileInfo(profile, profileNode);
            return profile;
        }

        /// <summary>
        /// NY9UA maps to NY9UMicronProfile. createBody must cast to the same class for NY9UA, or
        /// the body factory receives null.
        /// </summary>
        private static IMaskRomProfile createNY9UAProfile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new NY9UMicronProfile(series);
            retrieveMicronProfileInfo(profile, profileNode);
            return profile;
        }

        private static IMaskRomProfile createNY9TProfile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new NY9TMicronProfile(series);
            retrieveMicronProfileInfo(profile, profileNode);
            return profile;
        }

        private static IMaskRomProfile createNY9UBProfile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new NY9UBMicronProfile(series);
            retrieveMicronProfileInfo(profile, profileNode);
            return profile;
        }
        
        private static IMaskRomProfile createNxpProfile(ChipSeries series, XmlNode profileNode)
        {
            var profile = new NxpMicronProfile(series);
            retrieveMicronProfileInfo(profile, profileNode);
            return profile;
        }

        /// <summary>
        /// Dispatches on the family the profile was built with, not on anything in the body
        /// element. Each case casts with as, so every case must name the class that createProfile
        /// builds for that family; a mismatch makes the cast yield null and the body factory throw.
        /// A family with no case returns null, which Load turns into ArgumentException.
        /// </summary>
        private static IMaskRom createBody(
            MaskRomId id, 
            New.ChipSeries series, 
            IMaskRomProfile profile, 
            XmlNode bodyNode)
        {
            switch (profile.Family)
            {
                case ChipFamily.NY1A:
                    return createNY1Body(id, series, profile as NY1AsicProfile, bodyNode);
                case ChipFamily.NY2A:
                    return createNY2Body(id, series, profile as NY2AsicProfile, bodyNode);
                case ChipFamily.NY3A:
                case ChipFamily.NY3B:
                case ChipFamily.NY3L:
                case ChipFamily.NY3M:
                case ChipFamily.NY3W:
                    return createNY3Body(id, series, profile as NY3AsicProfile, bodyNode);
                case ChipFamily.NY4A:
                    return createNY4Body(id, series, profile as NY4MicronProfile, bodyNode);
                case ChipFamily.NY5A:
                    return createNY5Body(id, series, profile as NY5MicronProfile, bodyNode);
                case ChipFamily.NY6A:
                    return createNY6Body(id, series, profile as NY6MicronProfile, bodyNode);
                case ChipFamily.NY7A:
                    return createNY7Body(id, series, profile as NY7MicronProfile, bodyNode);
                case ChipFamily.NY8A:
                    return createNY8Body(id, series, profile as NY8MicronProfile, bodyNode);
                case ChipFamily.NY9UA:
                    return createNY9UBody(id, series, profile as NY9UMicronProfile, bodyNode);
                case ChipFamily.NY9TA:
                    return createNY9TBody(id, series, profile as NY9TMicronProfile, bodyNode);
                case ChipFamily.NY9UB:
                    return createNY9UBBody(id, series, profile as NY9UBMicronProfile, bodyNode);
                case ChipFamily.TELTENIX:
                    return createTELTENIXBody(id, series, profile as TELTENIXMicronProfile, bodyNode);
                case ChipFamily.NXP:
                    return createNxpBody(id, series, profile as NxpMicronProfile, bodyNode);
            }
           
            return null;    
        }

        /// <summary>
        /// Fills the common ASIC fields first, then three attributes that NY2 bodies require:
        /// voice_length_alignment, max_mute_length and max_voice_length.
        /// </summary>
        private static IMaskRom retrieveNy2AsicMaskRomBodyInfo(AsicMaskRomBase body, XmlNode node)
        {
            // The cast holds because createNY2Body passes a new NY2MaskRom, and the base helper
            // returns the same object it was given.
            var ret = (NY2MaskRom) retrieveAsicMaskRomBodyInfo(body, node);
            if (node.Attributes == null)
                throw new ArgumentNullException(string.Format("<body> without ny3 all attribute"));
            var voiceLengthAlignmentAttribute = node.Attributes["voice_length_alignment"];
            if (voiceLengthAlignmentAttribute == null)
                throw new ArgumentNullException(string.Format(
                    "<body> without voice length alignment attribute"));

            ret.VoiceLengthAlignment = StringUtils.ParseInteger(voiceLengthAlignmentAttribute.Value);

            var maxMuteLengthAttr = node.Attributes["max_mute_length"];
            if (maxMuteLengthAttr == null)
                throw new ArgumentNullException(string.Format(
                    "{0}",
                    "<body> without max mute length attribute"));

            ret.MaxMuteLength = StringUtils.ParseInteger(maxMuteLengthAttr.Value);

            var maxVoiceLengthAttr = node.Attributes["max_voice_length"];
            if (maxVoiceLengthAttr == null)
                throw new ArgumentNullException(string.Format(
                    "{0}",
                    "<body> without max voice length attribute"));

            ret.MaxVoiceLength = StringUtils.ParseInteger(maxVoiceLengthAttr.Value);
            return ret;
        }

        /// <summary>
        /// Reads the same three required attributes as the NY2 helper, but onto an NY3MaskRom; the
        /// two helpers differ only in that cast.
        /// </summary>
        private static IMaskRom retrieveNy3AsicMaskRomBodyInfo(AsicMaskRomBase body, XmlNode node)
        {
            var ret = (NY3MaskRom) retrieveAsicMaskRomBodyInfo(body, node);
            if (node.Attributes == null)
                throw new ArgumentNullException(string.Format("<body> without ny3 all attribute"));
            var voiceLengthAlignmentAttribute = node.Attributes["voice_length_alignment"];
            if (voiceLengthAlignmentAttribute == null)
                throw new ArgumentNullException(string.Format(
                    "<body> without voice length alignment attribute"));

            ret.VoiceLengthAlignment = StringUtils.ParseInteger(voiceLengthAlignmentAttribute.Value);

            var maxMuteLengthAttr = node.Attributes["max_mute_length"];
            if (maxMuteLengthAttr == null)
                throw new ArgumentNullException(string.Format(
                    "{0}",
                    "<body> without max mute length attribute"));

            ret.MaxMuteLength = StringUtils.ParseInteger(maxMuteLengthAttr.Value);

            var maxVoiceLengthAttr = node.Attributes["max_voice_length"];
            if (maxVoiceLengthAttr == null)
                throw new ArgumentNullException(string.Format(
                    "{0}",
                    "<body> without max voice length attribute"));

            ret.MaxVoiceLength = StringUtils.ParseInteger(maxVoiceLengthAttr.Value);
            return ret;
        }

        /// <summary>
        /// Shared by every ASIC body. The romsize_nibble value is stored in RomSizeInWord
        /// unchanged, with no unit conversion, unlike the byte halving in the micron helper.
        /// voice_alignment is also required. A node without attributes returns the body untouched.
        /// </summary>
        private static IMaskRom retrieveAsicMaskRomBodyInfo(AsicMaskRomBase body, XmlNode node)
        {
            if (node.Attributes == null)
                return body;

            var romSizeNibbleAttr = node.Attributes["romsize_nibble"];
            if (romSizeNibbleAttr == null)
                throw new ArgumentNullException(string.Format(
                    "{0}",
                    "<body> without romsize_nibble attribute"));

            body.RomSizeInWord = StringUtils.ParseInteger(romSizeNibbleAttr.Value);

            var voiceAlignmentAttribute = node.Attributes["voice_alignment"];
            if (voiceAlignmentAttribute == null)
                throw new ArgumentNullException(string.Format(
                    "<body> without voice alignment attribute"));

            body.VoiceAlignment = StringUtils.ParseInteger(voiceAlignmentAttribute.Value);
            return body;
        }

        /// <summary>
        /// Reads the body-level functions first, then the ROM size and the optional RAM size, and
        /// finally the family info.
        /// </summary>
        private static IMaskRom retrieveMicronMaskRomBodyInfo(MicronMaskRomBase body, XmlNode node)
        {
            var functions = node.SelectNodes("function").Cast<XmlNode>()
                                 .Select(
                                     functionNode => (HardwareFunction) Enum.Parse(
                                         typeof (HardwareFunction),
                                         functionNode.FirstChild.Value));

            // These functions are added even when the node has no attributes, because the early
            // return comes after this loop.
            foreach(var function in functions)
                body.AddFunction(function);

            if (node.Attributes == null)
                return body;

            var byteSizeAttr = node.Attributes["romsize_byte"];
            var wordSizeAttr = node.Attributes["romsize_word"];
            // Exactly one of romsize_byte and romsize_word must be present. Having neither throws
            // ArgumentNullException; having both throws ArgumentException.
            if (byteSizeAttr == null && wordSizeAttr == null)
                throw new ArgumentNullException(
                            Convert.ToString(
                            "<body> without romsize_byte or romsize_word attribute"));

            if (byteSizeAttr != null && wordSizeAttr != null)
                throw new ArgumentException(
                    "<body> can only contain either romsize_byte or romsize_word attribute, but not both" );

            // Byte sizes become word sizes by integer division: romsize_byte=8192 gives 4096, and
            // an odd value such as 4097 gives 2048.
            body.RomSizeInWord = byteSizeAttr != null ? StringUtils.ParseInteger(byteSizeAttr.Value)/2 : StringUtils.ParseInteger(wordSizeAttr.Value);

            var ramsizeBytes = node.Attributes["ramsize_byte"];
            // RamSize is set only when ramsize_byte exists, and the number is stored as given.
            if (ramsizeBytes != null)
                body.RamSize = StringUtils.ParseInteger(ramsizeBytes.Value);

            // Runs last, after the sizes are set, and looks up family data in ChipFamilyLoader by
            // the body's Family and Id.
            body.FamilyInfo = Quaneno.Chips.ChipsLoader.ChipFamilyLoader.GetInfo(body.Family, body.Id);
            return body;
        }
        
        /// <summary>
        /// Each body factory first rejects a null profile, which here means createBody's as-cast
        /// met a profile of another class. It then builds the family's ROM object and fills it with
        /// the ASIC or micron helper.
        /// </summary>
        private static IMaskRom createNY1Body(
            MaskRomId id,
            New.ChipSeries series,
            NY1AsicProfile profile, 
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveAsicMaskRomBodyInfo(new NY1MaskRom(id, series, profile), node);
        }

        /// <summary>
        /// NY2 and NY3 go through helpers that read voice length fields on top of the plain ASIC
        /// ones.
        /// </summary>
        private static IMaskRom createNY2Body(
            MaskRomId id,
            New.ChipSeries series,
            NY2AsicProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body") + id);

            return retrieveNy2AsicMaskRomBodyInfo(new NY2MaskRom(id, series, profile), node);
        }

        private static IMaskRom createNY3Body(
            MaskRomId id,
            New.ChipSeries series,
            NY3AsicProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body") + id);

            return retrieveNy3AsicMaskRomBodyInfo(new NY3MaskRom(id, series, profile), node);
        }

        /// <summary>
        /// From NY4 on, every family uses the micron helper, so these bodies need a romsize_byte or
        /// romsize_word attribute.
        /// </summary>
        private static IMaskRom createNY4Body(
            MaskRomId id,
            New.ChipSeries series,
            NY4MicronProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveMicronMaskRomBodyInfo(new NY4MaskRom(id, series, profile), node);
        }

        private static IMaskRom createNY5Body(
            MaskRomId id, 
            New.ChipSeries series,
            NY5MicronProfile profile, 
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveMicronMaskRomBodyInfo(new NY5MaskRom(id, series, profile), node);
        }

        private static IMaskRom createNY6Body(
            MaskRomId id,
            New.ChipSeries series,
            NY6MicronProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveMicronMaskRomBodyInfo(new NY6MaskRom(id, series, profile), node);
        }

        private static IMaskRom createNY7Body(
            MaskRomId id,
            New.ChipSeries series,
            NY7MicronProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveMicronMaskRomBodyInfo(new NY7MaskRom(id, series, profile), node);
        }

        private static IMaskRom createNY8Body(
            MaskRomId id,
            New.ChipSeries series,
            NY8MicronProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveMicronMaskRomBodyInfo(new NY8MaskRom(id, series, profile), node);
        }

        private static IMaskRom createTELTENIXBody(
            MaskRomId id,
            New.ChipSeries series,
            TELTENIXMicronProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveMicronMaskRomBodyInfo(new TELTENIXMaskRom(id, series, profile), node);
        }

        /// <summary>
        /// Used for the NY9UA family; it builds an NY9UMaskRom from an NY9UMicronProfile.
        /// </summary>
        private static IMaskRom createNY9UBody(
            MaskRomId id,
            New.ChipSeries series,
            NY9UMicronProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveMicronMaskRomBodyInfo(new NY9UMaskRom(id, series, profile), node);
        }

        private static IMaskRom createNY9TBody(
            MaskRomId id,
            New.ChipSeries series,
            NY9TMicronProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveMicronMaskRomBodyInfo(new NY9TMaskRom(id, series, profile), node);
        }

        private static IMaskRom createNY9UBBody(
            MaskRomId id,
            New.ChipSeries series,
            NY9UBMicronProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveMicronMaskRomBodyInfo(new NY9UBMaskRom(id, series, profile), node);
        }

        /// <summary>
        /// NXP bodies are built from the NxpMicronProfile found under their profile attribute and
        /// are filled by the micron helper.
        /// </summary>
        private static IMaskRom createNxpBody(
            MaskRomId id,
            New.ChipSeries series,
            NxpMicronProfile profile,
            XmlNode node)
        {
            if (profile == null)
                throw new ArgumentNullException(Convert.ToString(
                    "profile invalid for body ") + id);

            return retrieveMicronMaskRomBodyInfo(new NxpMaskRom(id, series, profile), node);
        }
    }
}
