/*
 * Holds the commands, phonemes, rewards, syllable counts and thresholds of one command group read
 * from a zipped model, and extracts that group's model file from the zip on demand. GetData picks
 * between the plain, _Adapt and _F variants of the file name using the two adapt flags, which the
 * zip reader sets after construction.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Ionic.Zip;

namespace Quaneno.QFile
{
    class CyberonCommandGroup : ICyberonCommandGroup
    {
        /// <summary>
        /// Phonemes, Commands, Reward and Syllables are filled together per command, so one index
        /// refers to the same command in each list.
        /// </summary>
        public List<String> Phonemes = new List<String>();
        /// <summary>
        /// When set and IsAdapt is not, the group reads the _F variant of its file first.
        /// </summary>
        public bool AnyGroupHasAdapt;
        public bool IsAdapt;
        public IList<string> Commands { get; } = new List<string>();
        public List<int> Reward { get; } = new List<int>();
        public List<int> Syllables { get; } = new List<int>();
        string _fileName;
        string _folder_name;
        string _zip_filename;

        public CyberonCommandGroup(string fileName, string zip_filename, string folder_name)
        {
            _fileName = fileName;
            _zip_filename = zip_filename;
            _folder_name = folder_name;
        }

        public int CommandCount
        {
            get
            {
                return Commands.Count;
            }
        }

        public string GroupName
        {
            get; set;
        }

        public int EnergyThreshold
        {
            get;
            set;
        }

        public int EnergyThreshold_SA
        {
            get;
            set;
        }

        public int EnergyThreshold_SI
        {
            get;
            set;
        }

        public string ResponseTime
        {
            get;
            set;
        }

        public byte[] GetData()
        {
            using (MemoryStream mem_strm = new MemoryStream())
            {
                using (var zip = ZipFile.Read(_zip_filename))
                {
                    string file_name = _fileName;
                    // For "G1.mod": with IsAdapt it tries "G1_Adapt.mod" and then "G1_F.mod"; with
                    // only AnyGroupHasAdapt it tries "G1_F.mod" and then "G1_Adapt.mod"; with
                    // neither flag it looks only for "G1.mod".
                    if (IsAdapt)
                    {
                        file_name = Path.GetFileNameWithoutExtension(_fileName) + "_Adapt" + Path.GetExtension(file_name);
                    }
                    else if(AnyGroupHasAdapt)
                    {
                        file_name = Path.GetFileNameWithoutExtension(_fileName) + "_F" + Path.GetExtension(file_name);
                    }

                    var zip_entry = zip.SelectEntries(file_name, _folder_name).FirstOrDefault();
                    if(zip_entry == null && AnyGroupHasAdapt)
                    {
                        file_name = Path.GetFileNameWithoutExtension(_fileName) + "_Adapt" + Path.GetExtension(file_name);
                        zip_entry = zip.SelectEntries(file_name, _folder_name).FirstOrDefault();
                    }
                    if(zip_entry == null && IsAdapt)
                    {
                        file_name = Path.GetFileNameWithoutExtension(_fileName) + "_F" + Path.GetExtension(file_name);
                        zip_entry = zip.SelectEntries(file_name, _folder_name).FirstOrDefault();
                    }
                    // When no variant is found the stream stays empty and GetData returns an empty
                    // array.
                    if (zip_entry != null)
                    {
                        zip_entry.Extract(mem_strm);
                    }


                    //. 機碼補齊
                    int plus_length = (int)mem_strm.Length;
                    // Rounds the length up to a multiple of 4, and the extra bytes of the new
                    // array stay zero; for example, a 10-byte entry returns 12 bytes.
                    for (; (plus_length % 4) != 0; plus_length++)
                    {
                    }

                    byte[] result = new byte[plus_length];
                    // GetBuffer may be longer than the data, so only mem_strm.Length bytes are
                    // copied.
                    Array.Copy(mem_strm.GetBuffer(), result, mem_strm.Length);

                    return result;
                }
            }
        }
    }
}
