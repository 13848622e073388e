/*
 * Reads the embedded otp XML resource and turns every otp element into an Otp, returned as an
 * array in document order. For each element it parses the three enum keys, then the required and
 * optional numeric and boolean attributes, then the function, markup and bug child elements. It
 * then asks ChipFamilyLoader for the family info and download configuration. Missing or bad enum
 * and required integer attributes throw, booleans fall back to their defaults, and unknown child
 * values are skipped without error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Quaneno.Properties;

namespace Quaneno.Core
{
    /// <summary>
    /// Builds the OTP bodies from the embedded otp resource:
    /// &lt;otps&gt;&lt;otp family="" id="" revision="" command_id="" chip_id0="" chip_id1=""
    /// romsize_byte="" pin_count="" code_checksum_version="" .../&gt;&lt;/otps&gt;, each body with
    /// optional &lt;function&gt;, &lt;markup&gt; and &lt;bug&gt; elements. A body without one of the
    /// required attributes, or with one that does not parse, stops the whole load.
    /// </summary>
    internal static class OtpLoader
    {
        internal static Otp[] Load()
        {
            var otps = new List<Otp>();

            // With XmlResolver set to null, the document does not resolve external references
            // while it loads.
            var document = new XmlDocument { XmlResolver = null };
            // The resource string is encoded as UTF-8 bytes so that XmlDocument can read it from a
            // stream.
            document.Load(new MemoryStream(Encoding.UTF8.GetBytes(Quaneno.Properties.Resources.otp)));
            var nsmgr = new XmlNamespaceManager(document.NameTable);
            // "x" is bound to whatever namespace the root element uses.
            nsmgr.AddNamespace("x", document.DocumentElement.NamespaceURI);

            // Only otp elements directly under the otps root are visited.
            foreach (XmlNode node in document.SelectNodes("/x:otps/x:otp", nsmgr))
            {
                ChipFamily family = ParseEnum<ChipFamily>(node, "family");
                OtpId id = ParseEnum<OtpId>(node, "id");
                ChipRevision revision = ParseEnum<ChipRevision>(node, "revision");

                // command_id, chip_id0, chip_id1, romsize_byte and code_checksum_version pass a
                // null default and so are required. pin_count defaults to 0 and cp_pass_bit
                // defaults to true.
                var otp = new Otp(
                    family: family,
                    id: id,
                    rev: revision,
                    commandId: ParseInteger(node, "command_id", null),
                    id0: (ushort)ParseInteger(node, "chip_id0", null),
                    id1: (ushort)ParseInteger(node, "chip_id1", null),
                    romsizeInByte: ParseInteger(node, "romsize_byte", null),
                    pinCount: ParseInteger(node, "pin_count", 0),
                    codeChecksumVersion: ParseInteger(node, "code_checksum_version", null),
                    cpPassBit: ParseBool(node, "cp_pass_bit", true));

                otp.ProgramRomSizeInByte = ParseInteger(node, "program_romsize_byte", 0);
                otp.OcdStartAddressInByte = ParseInteger(node, "ocd_start_byte", 0);
                otp.OcdSizeInByte = ParseInteger(node, "ocd_size_byte", 0);
                otp.NvrSizeInByte = ParseInteger(node, "nvr_size_byte", 0);
                otp.IsMTP = ParseBool(node, "mtp", false);
                otp.IsOverwritten = ParseBool(node, "overwritten", false);
                otp.IsProtected = ParseBool(node, "protected", false);
                otp.IsVirtual = ParseBool(node, "virtual", false);
                otp.IsLatest = ParseBool(node, "latest", false);
                otp.IsDefaultInFamily = ParseBool(node, "default", false);
                // Null when the attribute is absent, otherwise the trimmed text.
                otp.GroupKey = node.Attributes?["group"]?.Value.Trim();

                foreach (XmlNode child in node.SelectNodes("x:function", nsmgr))
                {
                    // Enum.TryParse here is case-sensitive and also accepts numeric text. An entry
                    // it cannot parse is skipped and does not stop the load.
                    if (Enum.TryParse(child.InnerText.Trim(), out OtpFunction function))
                    {
                        otp.AddFunction(function);
                    }
                }
                foreach (XmlNode child in node.SelectNodes("x:markup", nsmgr))
                {
                    if (Enum.TryParse(child.InnerText.Trim(), out OtpMarkup markup))
                    {
                        otp.AddMarkup(markup);
                    }
                }
                foreach (XmlNode child in node.SelectNodes("x:bug", nsmgr))
                {
                    if (Enum.TryParse(child.InnerText.Trim(), out HardwareBug bug))
                    {
                        otp.AddHardwareBug(bug);
                    }
                }

                // Looked up last, from the family, id and group fixed above.
                otp.FamilyInfo = ChipFamilyLoader.GetInfo(family, id);
                otp.OtpDownloadInformation = ChipFamilyLoader.GetDownloadConig(otp, family, id.ToString(), otp.GroupKey, revision, otp.ChipId0, otp.ChipId1);
                otps.Add(otp);
            }

            return otps.ToArray();
        }

        private static T ParseEnum<T>(XmlNode node, string name) where T : struct
        {
            // The ?. treats a node without an attribute collection the same as a missing
            // attribute.
            XmlAttribute attribute = node.Attributes?[name];
            if (attribute == null)
            {
                // The first argument is the parameter name, here the attribute name, so the
                // exception names the missing attribute.
                throw new ArgumentNullException(name, "<otp> element without " + name + " attribute");
            }
            T value;
            // Numeric text parses even when no member has that value, so only an unknown
            // non-numeric name reaches the throw.
            if (!Enum.TryParse(attribute.Value.Trim(), out value))
            {
                throw new ArgumentException("<otp> " + name + " not known: " + attribute.Value);
            }
            return value;
        }

        /// <summary>
        /// A missing attribute gives the default, or throws when there is none.
        /// </summary>
        private static int ParseInteger(XmlNode node, string name, int? defaultValue)
        {
            XmlAttribute attribute = node.Attributes?[name];
            if (attribute == null)
            {
                if (defaultValue.HasValue)
                {
                    return defaultValue.Value;
                }
                throw new ArgumentNullException(name, "<otp> element without " + name + " attribute");
            }
            // Parsing is handed to StringUtils.ParseInteger with 1024 as its second argument. Any
            // exception it throws is not caught here and stops the whole load.
            return StringUtils.ParseInteger(attribute.Value.Trim(), 1024);
        }

        private static bool ParseBool(XmlNode node, string name, bool defaultValue)
        {
            XmlAttribute attribute = node.Attributes?[name];
            bool value;
            // Example: "TRUE " trims to "TRUE", which bool.TryParse accepts regardless of case.
            // "yes" fails to parse and gives the default, as a missing attribute does.
            return attribute != null && bool.TryParse(attribute.Value.Trim(), out value) ? value : defaultValue;
        }
    }
}
