/*
 * Packs a file's last-write time into a 32-bit DOS-style date/time value and unpacks it again, and
 * hashes a file's contents with MD5 as a hex string.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Quaneno.QSpeech.Core.Factory
{
    internal class FileFactory
    {
        internal static int FileAge(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return 0;
            }
            DateTime lastWriteTime = File.GetLastWriteTime(fileName);
            // Year minus 1980 must fit the 7-bit year field (0 to 127), so other years return 0,
            // as empty names do.
            if (lastWriteTime.Year < 1980 || lastWriteTime.Year > 2107)
            {
                return 0;
            }
            // Layout: seconds/2 in bits 0-4, minute 5-10, hour 11-15, day 16-20, month 21-24,
            // year-1980 25-31. For example 13:45:30 packs its low half as 15 + 1440 + 26624 =
            // 28079.
            return 0 + (((lastWriteTime.Second >> 1) | (lastWriteTime.Minute << 5) | (lastWriteTime.Hour << 11)) + (((lastWriteTime.Day | (lastWriteTime.Month << 5) | (lastWriteTime.Year - 1980 << 9)) << 16)));
        }

        internal static DateTime FileAgeToDateTime(int fileAge)
        {
            if (fileAge != 0)
            {
                // Seconds are restored by doubling, so odd seconds come back one lower. A value of
                // 0 maps to the current time, not to a packed value.
                return new DateTime(((fileAge >> 25) & 0x7F) + 1980, (fileAge >> 21) & 0x0F, (fileAge >> 16) & 0x1F, (fileAge >> 11) & 0x1F, (fileAge >> 5) & 0x3F, (fileAge << 1) & 0x3F);
            }
            return DateTime.Now;
        }

        internal static string CalculateMD5Crypto(string filePath)
        {
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The result is 32 uppercase hex digits with the dashes removed. ReadWrite sharing
                // lets the file be hashed while another handle has it open for writing.
                return BitConverter.ToString(new MD5CryptoServiceProvider().ComputeHash(stream)).Replace("-", string.Empty);
            }
        }
    }
}
