/*
 * Reads a plain-text settings file whose first non-blank line must carry the version marker, then
 * takes a label, instrument name, timbre name, timbre range and mode from an assignment line after
 * the "MDB Info" line. Open returns true only if that layout is found. The constructor calls Open
 * and records the path only on success.
 */
using System;
using System.IO;

namespace Quaneno.QCode.Utils
{
    public class MDBInfo : ISoundFileInfo
    {
        #region Field
        private String _Label = String.Empty;
        private String _Mode = String.Empty;
        private String _TimbereRange = String.Empty;
        private String _TimbereName = String.Empty;
        private String _InstName = String.Empty;
        private String _FilePath = String.Empty;
        #endregion
        public MDBInfo(String FilePath)
        {
            // FilePath stays empty if Open fails; calling Open directly later never updates it.
            if (Open(FilePath))
            {
                _FilePath = FilePath;
            }
        }

        public Boolean Open(String FilePath)
        {
            if (!File.Exists(FilePath))
            {
                return false;
            }

            String[] strs = File.ReadAllLines(FilePath);

            Int32 i = 0;

            if (strs.Length == 0)
            {
                return false;
            }

            // Skips leading blank lines; the length check stops the index before it runs past the
            // array, so a file of only blank lines returns false.
            while (String.IsNullOrEmpty(strs[i].Trim()))
            {
                if (++i == strs.Length)
                {
                    return false;
                }
            }

            if (strs[i].Contains("Q-Melody Version : V2.00"))
            {
                // The search starts at the version line and stops at the first line containing
                // "MDB Info"; reaching the end without one returns false.
                while (!strs[i].Contains("MDB Info"))
                {
                    if (++i == strs.Length)
                    {
                        return false;
                    }
                }

                // Every later line containing "=" is parsed, so the last such line decides the
                // stored values.
                for (; i < strs.Length; i++)
                {
                    if (strs[i].Contains("="))
                    {
                        // Semicolons are dropped and the line is split on both '=' and ','.
                        // Example: "P1 = Piano, Grand, C3-C6, Solo;" gives Label "P1", InstName
                        // "Piano", TimbreName "Grand", TimbereRange "C3-C6", Mode "Solo".
                        String[] str = strs[i].Replace(";", "").Trim().Split("=,".ToCharArray());

                        if (str.Length != 5)
                        {
                            // A line with any other number of parts fails the whole Open, though
                            // values from earlier lines remain set.
                            return false;
                        }

                        _Label = str[0].Trim();
                        _TimbereName = str[2].Trim();
                        _InstName = str[1].Trim();
                        _TimbereRange = str[3].Trim();
                        _Mode = str[4].Trim();
                    }
                }
                return true;
            }
            else return false;
        }

        #region Property
        public String Label
        {
            get { return _Label; }
        }
        public String Mode
        {
            get { return _Mode; }
        }
        public String TimbereRange
        {
            get { return _TimbereRange; }
        }
        public String InstName
        {
            get { return _InstName; }
        }
        public String TimbreName
        {
            get { return _TimbereName; }
        }
        public String FilePath
        {
            get
            {
                return _FilePath;
            }
        }
        #endregion
    }
}
