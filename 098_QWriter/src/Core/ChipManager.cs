/*
 * Parses an OTP release XML string into a flat list of OtpInfo records by walking each family
 * element in the declared namespace and copying attributes from its otp children, tagging every
 * record with its parent family id.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Q_Writer.Core
{
    public class ChipManager
    {
        public static List<OtpInfo> ReadLastReleaseOtpXml(string xmlContent)
        {
            XDocument doc = XDocument.Parse(xmlContent);

            XNamespace ns = "http://quaneno.com.tw/otp.xsd";

            var otps = new List<OtpInfo>();

            // Descendants finds family elements at any depth, but only the direct otp children of
            // each family are read, and elements outside the namespace are ignored.
            foreach (var family in doc.Descendants(ns + "family"))
            {
                // A missing attribute gives null instead of throwing, so any OtpInfo field,
                // including FamilyId, can be null.
                var familyId = family.Attribute("id")?.Value;

                foreach (var otp in family.Elements(ns + "otp"))
                {
                    var ChipId0 = otp.Attribute("chipid0")?.Value;
                    var ChipId1 = otp.Attribute("chipid1")?.Value;

                    if (ChipId0 == "0xFFE" && ChipId1 == "0xFFE")
                        continue;  // skip dummy OTP

                    var otpInfo = new OtpInfo
                    {
                        FamilyId = familyId,
                        Id = otp.Attribute("id")?.Value,
                        Revision = otp.Attribute("revision")?.Value,
                        CommandId = otp.Attribute("command_id")?.Value,
                        ChipId0 = ChipId0,
                        ChipId1 = ChipId1,
                    };
                    otps.Add(otpInfo);

                }
            }
            return otps;
        }
    }

    public class OtpInfo
    {
        public string FamilyId { get; set; }
        public string Id { get; set; }
        public string Revision { get; set; }
        public string CommandId { get; set; }
        public string ChipId0 { get; set; }
        public string ChipId1 { get; set; }
    }
}
