/*
 * Reads an INI file through the Win32 GetPrivateProfileString function and reports every failure
 * as a FaultException<ErrorCode>. A fault raised inside keeps its code, and any other exception
 * maps to a code chosen per method. Read walks the section names, then the entry names of each
 * section, then each value, and caches the result in Sections. Each lookup re-checks that the file
 * exists and reads it again. Each native call retries with a doubled buffer until the returned
 * length shows nothing was cut off.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Quaneno.Quick_IO.Util
{
    internal class IniFile
    {
        #region Constructor
        /// <summary>
        /// Only stores the path; existence is checked on each read, not here.
        /// </summary>
        public IniFile(string Path) => this.Path = Path;
        #endregion

        #region Behaviour Method
        /// <summary>
        /// Rebuilds Sections on each call, so it reflects the file as read now; a failure that
        /// carries no code becomes E0002.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Read()
        {
            try
            {
                Sections = new Dictionary<string, Dictionary<string, string>>();
                foreach (string section in this.GetSectionNames())
                {
                    var entrys = new Dictionary<string, string>();
                    foreach (string entry in this.GetEntryNames(section))
                    {
                        string result = GetValue(section, entry);
                        entrys.Add(entry, result);
                    }
                    Sections.Add(section, entrys);
                }
                return Sections;
            }
            catch (FaultException<ErrorCode> exception) { throw new FaultException<ErrorCode>(exception.Code); }
            catch { throw new FaultException<ErrorCode>(ErrorCode.E0002); }
        }

        /// <summary>
        /// Null until Read succeeds, then holds the result of the last full read.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Sections { get; private set; }

        /// <summary>
        /// Returns an empty string for an entry that exists with no value. Throws E0007 for a
        /// missing entry, or E0009 when the section itself is absent.
        /// </summary>
        public string GetValue(string section, string entry)
        {
            try
            {
                if (this.VerifyFilePath)
                {
                    string verifySection = this.VerifySection(section);
                    string verifyEntry = this.VerifyEntry(entry);
                    // The native call returns bufferSize-1 when the value was cut off, so the loop
                    // doubles the buffer until the length read is smaller than that.
                    int bufferSize = 250;
                    while (true)
                    {
                        var result = new StringBuilder(bufferSize);
                        int readSize = DllImportMethods.GetPrivateProfileString(verifySection, verifyEntry, "", result, bufferSize, Path);
                        if (readSize < bufferSize - 1)
                        {
                            // A zero length is ambiguous because the default passed in is also
                            // empty, so HasEntry decides between an empty value and a missing
                            // entry.
                            if ((readSize == 0) && (!HasEntry(verifySection, verifyEntry))) throw new FaultException<ErrorCode>(ErrorCode.E0007);
                            else
                            {
                                string resultValue = result.ToString();
                                return string.IsNullOrEmpty(resultValue) ? string.Empty : resultValue;
                            }
                        }
                        else bufferSize *= 2;
                    }
                }
            }
            catch (FaultException<ErrorCode> exception) { throw new FaultException<ErrorCode>(exception.Code); }
            catch { throw new FaultException<ErrorCode>(ErrorCode.E0007); }
            throw new FaultException<ErrorCode>(ErrorCode.E0007);
        }

        /// <summary>
        /// Never yields false: a null, empty or missing path throws E0002.
        /// </summary>
        bool VerifyFilePath
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(Path) || !File.Exists(Path)) throw new FaultException<ErrorCode>(ErrorCode.E0002);
                    return true;
                }
                catch (FaultException<ErrorCode> exception) { throw new FaultException<ErrorCode>(exception.Code); }
                catch { throw new FaultException<ErrorCode>(ErrorCode.E0002); }
            }
        }

        /// <summary>
        /// Trims surrounding whitespace; a null section raises E0005.
        /// </summary>
        string VerifySection(string section)
        {
            try { return section.Trim(); }
            catch (FaultException<ErrorCode> exception) { throw new FaultException<ErrorCode>(exception.Code); }
            catch { throw new FaultException<ErrorCode>(ErrorCode.E0005); }
        }

        string VerifyEntry(string entry)
        {
            try { return entry.Trim(); }
            catch (FaultException<ErrorCode> exception) { throw new FaultException<ErrorCode>(exception.Code); }
            catch { throw new FaultException<ErrorCode>(ErrorCode.E0006); }
        }

        /// <summary>
        /// Passing 0 as the section sends a null pointer, which makes the function list all section
        /// names, each ending in a null character; it returns bufferSize-2 when truncated. The last
        /// terminator is dropped before splitting, so a buffer holding a, null, b, null yields the
        /// names a and b. An empty list yields an empty array.
        /// </summary>
        string[] GetSectionNames()
        {
            try
            {
                if (this.VerifyFilePath)
                {
                    int bufferSize = 500;
                    while (true)
                    {
                        var result = new byte[bufferSize];
                        int readSize = DllImportMethods.GetPrivateProfileString(0, "", "", result, bufferSize, Path);
                        if (readSize < bufferSize - 2)
                        {
                            // The ANSI entry point counts in bytes, so readSize indexes the byte
                            // buffer directly.
                            string s = Encoding.Default.GetString(result, 0, readSize - (readSize > 0 ? 1 : 0));
                            return string.IsNullOrEmpty(s) ? new string[0] : s.Split('\0');
                        }
                        else bufferSize *= 2;
                    }
                }
            }
            catch (FaultException<ErrorCode> exception) { throw new FaultException<ErrorCode>(exception.Code); }
            catch { throw new FaultException<ErrorCode>(ErrorCode.E0005); }
            throw new FaultException<ErrorCode>(ErrorCode.E0005);
        }

        string[] GetEntryNames(string section)
        {
            try
            {
                if (this.VerifyFilePath)
                {
                    // A missing section raises E0009 before any read. The trimmed name is
                    // discarded: this call only rejects a null name, and the section goes to the
                    // native call as given.
                    if (!this.HasSection(section)) throw new FaultException<ErrorCode>(ErrorCode.E0009);
                    _ = this.VerifySection(section);
                    int bufferSize = 500;
                    while (true)
                    {
                        var result = new byte[bufferSize];
                        // Passing 0 as the key lists every entry name of the section, in the same
                        // null-separated form as the section list.
                        int readSize = DllImportMethods.GetPrivateProfileString(section, 0, "", result, bufferSize, Path);
                        if (readSize < bufferSize - 2)
                        {
                            string s = Encoding.Default.GetString(result, 0, readSize - (readSize > 0 ? 1 : 0));
                            return string.IsNullOrEmpty(s) ? new string[0] : s.Split('\0');
                        }
                        else bufferSize *= 2;
                    }
                }
            }
            catch (FaultException<ErrorCode> exception) { throw new FaultException<ErrorCode>(exception.Code); }
            catch { throw new FaultException<ErrorCode>(ErrorCode.E0006); }
            throw new FaultException<ErrorCode>(ErrorCode.E0006);
        }

        /// <summary>
        /// Re-reads all section names and compares the trimmed name exactly and case-sensitively.
        /// </summary>
        bool HasSection(string section)
        {
            try
            {
                var names = this.GetSectionNames();
                if (names == null) return false;
                string verify = this.VerifySection(section);
                if (verify == null) return false;
                return Array.IndexOf(names, verify) >= 0;
            }
            catch (FaultException<ErrorCode> exception) { throw new FaultException<ErrorCode>(exception.Code); }
            catch { throw new FaultException<ErrorCode>(ErrorCode.E0009); }
        }

        /// <summary>
        /// Lists the section's entries first, so an absent section raises E0009 rather than
        /// returning false.
        /// </summary>
        bool HasEntry(string section, string entry)
        {
            try
            {
                var names = this.GetEntryNames(section);
                if (names == null) return false;
                string verify = this.VerifyEntry(entry);
                if (verify == null) return false;
                return Array.IndexOf(names, verify) >= 0;
            }
            catch (FaultException<ErrorCode> exception) { throw new FaultException<ErrorCode>(exception.Code); }
            catch { throw new FaultException<ErrorCode>(ErrorCode.E0007); }
        }
        #endregion

        #region properties
        public string Path { get; }
        #endregion

        /// <summary>
        /// Three overloads of one native function. An int argument passed as 0 becomes a null
        /// pointer, which requests a name list into a byte buffer, while the StringBuilder form
        /// reads a single value. The attribute skips the runtime security stack walk on each call.
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        static class DllImportMethods
        {
            [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
            internal static extern int GetPrivateProfileString(int section, string key, string defaultValue, [MarshalAs(UnmanagedType.LPArray)] byte[] result, int size, string filePath);

            [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
            internal static extern int GetPrivateProfileString(string section, int key, string defaultValue, [MarshalAs(UnmanagedType.LPArray)] byte[] result, int size, string filePath);

            [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
            internal static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder result, int size, string filePath);
        }
    }
}
