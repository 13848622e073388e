/*
 * Base INI reader that wraps the Win32 GetPrivateProfileString call. Subclasses override Read and
 * GetProfilerValue; all reads share the single 1024-character buffer.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Quaneno.MIDIConverter.NY2
{
    class Profiler : IProfiler
    {
        protected const int m_nValueBufferSize = 1024;
        protected StringBuilder m_strValueBuffer = new StringBuilder(m_nValueBufferSize);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern ulong GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public string FileName { get; set; }

        public virtual bool Read()
        {
            return true;
        }

        /// <summary>
        /// Clears the buffer first so a missing key cannot leave the previous value behind. Returns
        /// the resulting length, and 0 means absent.
        /// </summary>
        protected virtual ulong GetProfilerValue(string strSection, string strKey, ref StringBuilder strBuffer, int nBufferSize)
        {
            strBuffer.Remove(0, strBuffer.Length);
            // The "" default makes a missing section, key or file produce an empty buffer. Values
            // longer than nBufferSize are truncated.
            GetPrivateProfileString(strSection, strKey, "", strBuffer, nBufferSize, FileName);
            return (ulong)strBuffer.Length;
        }
    }
}
