/*
 * Checks and issues offline unlock keys, signed with RSA over a hardware string plus an expiry
 * date. WriteSignatureRequest produces the text to sign. AcceptSignatureRequest signs it and
 * writes a key file whose lines TryIsUnlock later parses from NYASM.cfg. IsUnlock rebuilds the
 * same text on the running machine and verifies it against the embedded public key.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Reflection;

namespace Miviria.Asm.Common
{
    public class OfflineLocker
    {
        /// <summary>
        /// Any failure while checking, from file access to a bad key or a missing resource, counts
        /// as locked.
        /// </summary>
        public static bool IsUnlock()
        {
            try
            {
                return TryIsUnlock();
            }
            catch
            { 
                return false;
            }
        }

        private static bool TryIsUnlock()
        {
            Assembly execuatbleAssembly = Assembly.GetAssembly(typeof(OfflineLocker));
            string directory = Path.GetDirectoryName(new Uri(execuatbleAssembly.CodeBase).LocalPath);
            // An install running from an OldVersion subfolder reads the NYASM.cfg in its parent
            // folder.
            if (directory.EndsWith("OldVersion"))
            {
                directory = Path.GetDirectoryName(directory);
            }

            var filename = Path.Combine(directory, "NYASM.cfg");

            if (!File.Exists(filename))
            {
                return false;
            }

            string cfgstr = File.ReadAllText(filename);
            // Multiline makes the anchors work per line. "Unlock Key:" gives uid group 1 and
            // "Unlock Key2:" gives 2; any digit other than 1 later selects the group-2 hardware
            // string.
            var match = Regex.Match(cfgstr, @"^Unlock Key(\d)?:\s*([^ \t]+)$", RegexOptions.Multiline);
            if (!match.Success)
            {
                return false;
            }

            int uidgroup = 1;
            if (match.Groups[1].Success)
            {
                uidgroup = int.Parse(match.Groups[1].Value);
            }

            // Base64 decoding ignores a trailing carriage return captured from a file with CRLF
            // line ends.
            byte[] sigbytes = Convert.FromBase64String(match.Groups[2].Value);

            match = Regex.Match(cfgstr, @"^Unlock Date:\s*([^ \t]+)$", RegexOptions.Multiline);
            if (!match.Success)
            {
                return false;
            }

            // In multiline mode $ matches only before the line feed, so on CRLF files the [^ \t]
            // class lets the carriage return into the group; Trim removes it. The trimmed text is
            // also what gets verified, so it must equal the date written when the key was signed.
            var str = match.Groups[1].Value.Trim();
            DateTime dt;
            if (!DateTime.TryParse(str, out dt))
            {
                return false;
            }
            // The key stays valid through the unlock date itself and fails from the next day on.
            if (dt.CompareTo(DateTime.Today) < 0)
            {
                return false;
            }

            string sigtext;
            if (uidgroup == 1)
            {
                sigtext = HardwareId.GetHardwareIdStr() + str;
            }
            else
            {
                sigtext = HardwareId.GetHardwareIdStr2() + str;
            }

            // UTF-8 without a BOM matches AcceptSignatureRequest, so both sides hash identical
            // bytes.
            var sigtextbin = new UTF8Encoding(false).GetBytes(sigtext);

            var mykey = new RSASign();
            return mykey.Verify(sigtextbin, sigbytes);
        }

        /// <summary>
        /// Writes the group-2 hardware text, followed by a date one year from today, to
        /// signature-request.txt in the working folder; because the hardware text ends with a
        /// newline, the date forms the last line.
        /// </summary>
        public static void WriteSignatureRequest()
        {
            string hdstr, datestr;

            DateTime dt = DateTime.Today;
            dt = dt.AddYears(1);
            datestr = dt.ToString("yyyy-MM-dd");
            hdstr = HardwareId.GetHardwareIdStr2() + datestr;

            // write signature-request.txt
            File.WriteAllText("signature-request.txt", hdstr);
        }

        /// <summary>
        /// Signs a request file and writes signature.txt in the working folder; the key line and
        /// date line it writes are in the format TryIsUnlock reads.
        /// </summary>
        public static bool AcceptSignatureRequest(string requestFileName)
        {
            string hdstr  = File.ReadAllText(requestFileName);
            hdstr = hdstr.Trim();

            // Requires a line made only of a yyyy-MM-dd date, which the last line of a request
            // from WriteSignatureRequest is.
            var match = Regex.Match(hdstr, @"^(\d\d\d\d-\d\d-\d\d)$", RegexOptions.Multiline);
            if (!match.Success)
            {
                return false;
            }

            int uidgroup = 1;
            if (hdstr.StartsWith("uid-group: 2"))
            {
                uidgroup = 2;
            }

            DateTime dt;
            if (!DateTime.TryParse(match.Groups[1].Value, out dt))
            {
                return false;
            }

            byte[] signature;

            try
            {
                var mykey = new RSASign();
                // The whole trimmed request text is signed, so verification succeeds only where
                // the hardware text and the date rebuild it exactly.
                signature = mykey.Sign(new UTF8Encoding(false).GetBytes(hdstr));
            }
            catch
            {
                return false;
            }

            using (var writer = new StreamWriter("signature.txt"))
            {
                if (uidgroup == 1)
                {
                    writer.WriteLine("Unlock Key: {0}", Convert.ToBase64String(signature));
                }
                else
                {
                    writer.WriteLine("Unlock Key2: {0}", Convert.ToBase64String(signature));
                }
                writer.WriteLine("Unlock Date: {0}", dt.ToString("yyyy-MM-dd"));
            }

            return true;
        }
    }    
}
