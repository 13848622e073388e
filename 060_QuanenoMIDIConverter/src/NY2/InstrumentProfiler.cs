/*
 * Reads an instrument INI file into lists of melodic instrument and drum entries. Setting
 * InstrumentPath points the inherited FileName at "Instrument.ini" in that folder, so it must be
 * set before Read. Read takes the counts from the "InstInfo" section, then probes numbered
 * sections "0", "1", … and "D0", "D1", …. It reads every value through the overridden
 * GetProfilerValue, which keeps only the first token of each raw value.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.MIDIConverter.NY2
{
    class InstrumentProfiler : Profiler, IInstrumentProfiler
    {
        /// <summary>
        /// Folder of the INI file; the empty default would give the path "\Instrument.ini".
        /// </summary>
        protected string m_strInstrumentPath = "";

        /// <summary>
        /// Counts read from InstInfo, used as loop bounds; they are not the list sizes.
        /// </summary>
        protected int m_nInstrumentCount;
        protected int m_nDrumCount;
        
        /// <summary>
        /// Both lists are cleared and refilled on each Read, so they hold only the last file read.
        /// </summary>
        protected List<InstrumentInfo> m_lstInstInfo = new List<InstrumentInfo>();
        protected List<DrumInfo> m_lstDrumInfo = new List<DrumInfo>();

        public string InstrumentPath
        {
            get
            {
                return m_strInstrumentPath;
            }
            set
            {
                m_strInstrumentPath = value;
                // Joined with a backslash, so the value should not already end in one.
                FileName = m_strInstrumentPath + @"\Instrument.ini";
            }
        }

        protected override ulong GetProfilerValue(string strSection, string strKey, ref StringBuilder strBuffer, int nBufferSize)
        {
            base.GetProfilerValue(strSection, strKey, ref strBuffer, nBufferSize);


            // This strips trailing comments and extra fields: for example, "60 ; C4" is split at
            // the space and semicolon and becomes "60". A value beginning with a space yields an
            // empty first token, so it reads as absent.
            string[] strSplits = strBuffer.ToString().Split(new char[] { ' ', ';' });
            strBuffer.Remove(0, strBuffer.Length);
            strBuffer.Insert(0, strSplits[0].Trim());

            // The length after trimming decides presence, so a key holding only a comment counts
            // as missing.
            return (ulong)strBuffer.Length;
        }

        public override bool Read()
        {
            m_nInstrumentCount = 0;
            m_nDrumCount = 0;
            if (GetProfilerValue("InstInfo", "InstCount", ref m_strValueBuffer, m_nValueBufferSize) > 0)
            {
                // InstCount is parsed as Int16, so it overflows above 32767 where DrumCount would
                // not. Non-numeric text throws FormatException out of Read.
                m_nInstrumentCount = System.Convert.ToInt16(m_strValueBuffer.ToString());
            }
            if (GetProfilerValue("InstInfo", "DrumCount", ref m_strValueBuffer, m_nValueBufferSize) > 0)
            {
                m_nDrumCount = System.Convert.ToInt32(m_strValueBuffer.ToString());
            }

            m_lstInstInfo.Clear();
            // Instrument sections are named by their bare index, "0" to InstCount-1.
            for (int i = 0; i < m_nInstrumentCount; i++)
            {
                InstrumentInfo instInfo = new InstrumentInfo();
                if (GetProfilerValue(i.ToString(), "NoteMin", ref m_strValueBuffer, m_nValueBufferSize) > 0)
                {
                    instInfo.NoteMin = System.Convert.ToInt32(m_strValueBuffer.ToString());
                }
                if (GetProfilerValue(i.ToString(), "NoteMax", ref m_strValueBuffer, m_nValueBufferSize) > 0)
                {
                    instInfo.NoteMax = System.Convert.ToInt32(m_strValueBuffer.ToString());
                }
                if (GetProfilerValue(i.ToString(), "Wav", ref m_strValueBuffer, m_nValueBufferSize) > 0)
                {
                    instInfo.WaveName = m_strValueBuffer.ToString();
                }
                if (GetProfilerValue(i.ToString(), "Mode", ref m_strValueBuffer, m_nValueBufferSize) > 0)
                {
                    instInfo.Mode = System.Convert.ToInt32(m_strValueBuffer.ToString());
                }
                
                // A section is kept only if some key gave a non-default value. An absent section,
                // or one whose values are all zero, is skipped.
                if(instInfo.NoteMin != 0
                    || instInfo.NoteMax != 0
                    || instInfo.WaveName != null
                    || instInfo.Mode != 0)
                {
                    // Index keeps the section number, so entries can have gaps. For example, with
                    // InstCount=3 and no section "1", the list holds indices 0 and 2.
                    instInfo.Index = i;
                    m_lstInstInfo.Add(instInfo);
                }

            }

            m_lstDrumInfo.Clear();
            // Drum sections carry a "D" prefix, so "D0" is drum 0.
            for (int i = 0; i < m_nDrumCount; i++)
            {
                DrumInfo drumInfo = new DrumInfo();
                if ( GetProfilerValue("D" + i.ToString(), "Wav", ref m_strValueBuffer, m_nValueBufferSize) > 0)
                {
                    drumInfo.WaveName = m_strValueBuffer.ToString();
                }
                if (GetProfilerValue("D" + i.ToString(), "SampleRate", ref m_strValueBuffer, m_nValueBufferSize) > 0)
                {
                    drumInfo.SampleRate = System.Convert.ToDouble(m_strValueBuffer.ToString());
                }

                // The same rule as for instruments: a drum with no wave and a sample rate of 0 is
                // dropped.
                if (drumInfo.WaveName != null
                    || drumInfo.SampleRate != 0.0)
                {
                    drumInfo.Index = i;
                    m_lstDrumInfo.Add(drumInfo);
                }
            }

            // Returns true even when the file is missing; parse errors surface as exceptions
            // instead.
            return true;
        }
    }
}
