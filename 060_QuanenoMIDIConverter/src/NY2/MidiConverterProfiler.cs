/*
 * Profile holder that stores a file path and maximum channel count. Its Read only checks whether
 * the file exists and does not parse the contents.
 */
using System;
using System.IO;

namespace Quaneno.MIDIConverter.NY2
{
    /// <summary>
    /// MIDIコンバータ Profilerクラス
    /// </summary>
    class MidiConverterProfiler : IMidiConverterProfiler
    {
        protected string m_strFileName;

        public string FileName
        {
            get
            {
                return m_strFileName;
            }
            set
            {
                // A null path is rejected here, but the initial field value is null until the
                // setter runs.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                m_strFileName = value;
            }
        }

        /// <summary>
        /// Plain stored setting; nothing in this class reads or validates it.
        /// </summary>
        public int MaxChannelCount
        {
            get;
            set;
        }

        // ########## Method ##########
        public bool Read()
        {
            // ファイル存在確認
            if (!File.Exists(this.FileName))
            {
                // File.Exists returns false for a null path, so Read also fails before FileName is
                // set.
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// MidiConverterProfilerデファイン
    /// </summary>
    class MidiConverterProfilerDef
    {
    }

}
