/*
 * Reads a zipped voice-command model. It validates the archive layout, parses the JSON .csmt
 * settings into command groups, locates the CYBase.mod base model, decrypts and parses info.enc,
 * verifies MD5 sums of the listed files, and computes a 24-bit byte-sum checksum of the whole zip.
 * The result object carries these values plus an error code, and reading stops at the first
 * failing step. GetPackBinary then extracts the base and group model files and lays them out in
 * the count, size table and data format that CyberonPackBinReader parses.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Quaneno.QFile.CyberonFile;
using Ionic.Zip;
using Newtonsoft.Json.Linq;

#pragma warning disable 1591

namespace Quaneno.QFile
{
    /// <summary>
    /// Collected state of one read; Success is derived from ErrorCode, and groups keep the order in
    /// which they appear in the csmt file's groups array.
    /// </summary>
    class CyberonVrFileReadResult : ICyberonZipModelReadResult
    {
        public CyberonVrFileErrorCode ErrorCode
        {
            get;
            set;
        }

        public readonly List<CyberonCommandGroup> CmdGroup = new List<CyberonCommandGroup>();
        public CyberonCommandGroup CyBase;

        public uint FileChecksum
        {
            get; set;
        }

        public string FrameRate
        {
            get;
            set;
        }

        public int GroupCount
        {
            get
            {
                return CmdGroup.Count;
            }
        }

        /// <summary>
        /// Returns null until a CyBase.mod entry has been found; otherwise it extracts and pads
        /// that file on each call.
        /// </summary>
        public byte[] GetCyBaseData()
        {
            if (CyBase == null)
                return null;

            return CyBase.GetData();
        }

        public ICyberonCommandGroup GetGroup(int index)
        {
            return CmdGroup[index];
        }

        public bool HasAdaptData
        {
            get;
            set;
        }

        public int Platform
        {
            get;
            set;
        }

        public int SampleRate
        {
            get;
            set;
        }

        public bool Success
        {
            get
            {
                return this.ErrorCode == CyberonVrFileErrorCode.Success;
            }
        }

        public string UserName
        {
            get;
            set;
        }

        public string VoiceParameter
        {
            get;
            set;
        }
    }

    public class CyberonZipModelReader : ICyberonZipModelReader
    {
        const string CYBASE = "CYBase.mod";
        const string CYBASE_ADAPT = "CYBase_Adapt.mod";

        /// <summary>
        /// Returns null for a failed read. The layout is an int32 count (groups plus the base), the
        /// int32 size of the base, the int32 size of each group, then the base bytes and each
        /// group's bytes in the same order; for example, 2 groups give a 16-byte header.
        /// </summary>
        public byte[] GetPackBinary(ICyberonZipModelReadResult zip_model)
        {
            if (!zip_model.Success)
                return null;
            using (MemoryStream mem_strm = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(mem_strm))
                {
                    writer.Write(zip_model.GroupCount + 1);
                    byte[] cy_data = zip_model.GetCyBaseData();
                    writer.Write(cy_data.Length);
                    var grp_list = new List<byte[]>();
                    // Group data is extracted before any size is written, because all sizes must
                    // precede the first data block.
                    for (int i = 0; i < zip_model.GroupCount; i++)
                    {
                        grp_list.Add(zip_model.GetGroup(i).GetData());
                    }
                    for(int i = 0; i < grp_list.Count; i++)
                    {
                        writer.Write(grp_list[i].Length);
                    }
                    writer.Write(cy_data);
                    for (int i = 0; i < grp_list.Count; i++)
                    {
                        writer.Write(grp_list[i]);
                    }
                    writer.Flush();

                    byte[] result = new byte[mem_strm.Length];
                    mem_strm.Seek(0, SeekOrigin.Begin);
                    mem_strm.Read(result, 0, result.Length);

                    return result;
                }
            }
        }

        /// <summary>
        /// Defaults to the archive root folder with adapt data allowed.
        /// </summary>
        public ICyberonZipModelReadResult Read(string filename)
        {
            return Read(filename, "/",true);
        }

        [Obsolete("請改用最多參數的那個，決定是否要adapt的資料，過幾天想要把這個刪掉")]
        public ICyberonZipModelReadResult Read(string filename, string folder_name)
        {
            return Read(filename, folder_name, true);
        }

        /// <summary>
        /// Any exception during the read, including a JSON error or a group missing under SI, is
        /// reported as IoException rather than thrown.
        /// </summary>
        public ICyberonZipModelReadResult Read(string filename, string folder_name, bool adapt)
        {
            try
            {
                return TryRead(filename, folder_name, adapt);
            }
            catch
            {
                return new CyberonVrFileReadResult()
                {
                    ErrorCode = CyberonVrFileErrorCode.IoException
                };
            }
        }

        /// <summary>
        /// Counts the '.' and '&lt;' characters in the phoneme string; for example, "a.b&lt;c.d"
        /// gives 3.
        /// </summary>
        private int CalcSyllable(string phoneme)
        {
            int syllables = 0;
            for (int k = 0; k < phoneme.Length; k++)
            {
                if (phoneme[k] == '.' || phoneme[k] == '<')
                    syllables++;
            }
            return syllables;
        }

        /// <summary>
        /// Every file named in the decrypted info must exist at the archive root with a matching
        /// MD5; an empty list passes.
        /// </summary>
        private bool CheckMd5(ZipFile zip, CvrInfo cvr_info)
        {
            foreach (var info in cvr_info.FileChecksumList)
            {
                var e = zip.SelectEntries(info.Filename, "/").FirstOrDefault();
                if (e == null)
                {
                    return false;
                }
                using (var zipped_file_strm = e.OpenReader())
                {
                    if (CryptoHelper.CalcMd5(zipped_file_strm) != info.Md5)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// If adapt data was flagged but CYBase_Adapt.mod is absent from the folder, this clears
        /// the IsAdapt flags on the result, the base and each group.
        /// </summary>
        private void FixInvalidAdaptFlag(string folder_name ,ZipFile zip, CyberonVrFileReadResult result)
        {
            if (result.HasAdaptData)
            {
                if (zip.SelectEntries(CYBASE_ADAPT, folder_name).Count == 0)
                {
                    result.HasAdaptData = false;
                    result.CyBase.IsAdapt = false;
                    foreach (var grp in result.CmdGroup)
                    {
                        grp.IsAdapt = false;
                    }
                }
            }
        }

        private CyberonVrFileErrorCode ProcessCsmtFile(
           string zip_filename,
           string folder_name,
           bool adapt,
           ZipFile zip,
           CyberonVrFileReadResult result)
        {
            bool YES = true;
            // Only the first .csmt entry in folder_name is used.
            var csmt_entry = zip.SelectEntries("*.csmt", folder_name).FirstOrDefault();
            if (csmt_entry == null)
            {
                return CyberonVrFileErrorCode.FormatError;
            }

            string file_content;
            using (MemoryStream ms = new MemoryStream())
            {
                csmt_entry.Extract(ms);
                // A leading byte order mark, decoded as U+FEFF, is stripped so that JObject.Parse
                // accepts the text.
                file_content = Encoding.UTF8.GetString(ms.GetBuffer());
                if (file_content[0] == '\uFEFF')
                {
                    file_content = file_content.Substring(1);
                }
            }

            var json = JObject.Parse(file_content);
            var setting = json["setting"];
            var sRate = (string)setting["sampleRate"];
            // Sample rate and platform stay 0 when the setting holds any other string.
            if (sRate == "8k")
            {
                result.SampleRate = 8000;
            }
            else if (sRate == "16k")
            {
                result.SampleRate = 16000;
            }

            var platform = (string)setting["platform"];
            if (platform == "16")
                result.Platform = 16;
            else if (platform == "32")
                result.Platform = 32;

            result.FrameRate = (string)setting["frameRate"];
            result.VoiceParameter = (string)setting["voiceParameter"];

            var adapt_group = new List<string>();
            // Each SA property whose value has IsAdapt true marks its name as an adaptive group;
            // HasAdaptData is set regardless of the adapt argument, which only gates the per-group
            // flags below.
            var sa = setting["SA"];
            if (sa != null)
            {
                foreach (JToken jGroupContainer in sa)
                {
                    JToken adpt = jGroupContainer.First["IsAdapt"];
                    if (null != adpt && (bool)adpt)
                    {
                        adapt_group.Add(((JProperty)jGroupContainer).Name);
                        result.HasAdaptData |= YES;
                    }
                }
            }

            // Each group entry's first property gives the group name and its model file,
            // <name>.mod, and holds the array of command units.
            foreach (JToken jGroup in json["groups"])
            {
                JProperty grpProperty = jGroup.First as JProperty;
                var cg = new CyberonCommandGroup(grpProperty.Name + ".mod", zip_filename, folder_name)
                {
                    GroupName = grpProperty.Name
                };
                foreach (JToken jUnit in grpProperty.Value)
                {
                    cg.Commands.Add(jUnit["show_command"].ToString());
                    cg.Phonemes.Add(jUnit["phoneme"].ToString());
                    // A reward that does not parse as an int is stored as 0, which keeps Reward
                    // aligned with Commands.
                    if (!int.TryParse(jUnit["reward"].ToString(), out var temp_reward))
                        temp_reward = 0;

                    cg.Reward.Add(temp_reward);
                    cg.Syllables.Add(CalcSyllable(jUnit["phoneme"].ToString()));
                }
                // With adapt false, no group is marked adaptive even if SA flags it.
                cg.IsAdapt = adapt_group.Contains(grpProperty.Name) & adapt;
                cg.AnyGroupHasAdapt = adapt_group.Count > 0 & adapt;
                // responseTime is required under SI, and a group missing there throws, which Read
                // reports as IoException. The three energy thresholds are optional and stay 0 when
                // absent.
                cg.ResponseTime = setting["SI"][cg.GroupName]["responseTime"].ToString();
                JToken token = setting["global"]?[cg.GroupName]?["energyThreshold"];
                if (token != null)
                {
                    cg.EnergyThreshold = (int)token;
                }
                token = setting["SA"]?[cg.GroupName]?["energyThreshold"];
                if (token != null)
                {
                    cg.EnergyThreshold_SA = (int)token;
                }
                token = setting["SI"]?[cg.GroupName]?["energyThreshold"];
                if (token != null)
                {
                    cg.EnergyThreshold_SI = (int)token;
                }
                result.CmdGroup.Add(cg);
            }

            return CyberonVrFileErrorCode.Success;
        }

        /// <summary>
        /// Requires CYBase.mod in folder_name; the base group holds no commands and only serves to
        /// extract that model file.
        /// </summary>
        private CyberonVrFileErrorCode ProcessCyBase(string zip_filename, string folder_name, ZipFile zip, CyberonVrFileReadResult result, bool adapt)
        {
            var cy_base_entry = zip.SelectEntries(CYBASE, folder_name).FirstOrDefault();
            if (cy_base_entry == null)
            {
                return CyberonVrFileErrorCode.NotFoundCyBase;
            }

            result.CyBase = new CyberonCommandGroup(Path.GetFileName(cy_base_entry.FileName), zip_filename, folder_name);
            return CyberonVrFileErrorCode.Success;
        }

        private ICyberonZipModelReadResult TryRead(string filename, string folder_name, bool adapt)
        {
            CyberonVrFileReadResult result = new CyberonVrFileReadResult();

            using (var zip =
                ZipFile.Read(filename))
            {
                // 預防錯誤的檔案
                if (
                    zip.SelectEntries("*.csmt", "V5").Count != 1 ||
                    zip.SelectEntries("*.csmt", "/").Count != 1 ||
                    zip.SelectEntries("info.enc", "/").Count != 1
                ) {
                    // Archives without exactly one .csmt under V5, exactly one .csmt at the root,
                    // and exactly one info.enc at the root are reported as FormatOld before any
                    // parsing.
                    result.ErrorCode = CyberonVrFileErrorCode.FormatOld;
                    return result;
                }

                result.ErrorCode = ProcessCsmtFile(filename, folder_name, adapt, zip, result);
                if (result.ErrorCode != CyberonVrFileErrorCode.Success)
                {
                    return result;
                }

                // Must follow the csmt step, and FixInvalidAdaptFlag below dereferences the CyBase
                // created here.
                result.ErrorCode = ProcessCyBase(filename, folder_name, zip, result, adapt);
                if (result.ErrorCode != CyberonVrFileErrorCode.Success)
                {
                    return result;
                }

                FixInvalidAdaptFlag(folder_name, zip, result);


                var info_enc = zip.SelectEntries("info.enc", "/").First();
                CvrInfo info = null;

                using (MemoryStream enc_strm = new MemoryStream())
                using (MemoryStream des_stream = new MemoryStream())
                {
                    info_enc.Extract(enc_strm);
                    enc_strm.Seek(0, SeekOrigin.Begin);
                    // info.enc is decrypted with a fixed key and its UTF-8 text is parsed; a null
                    // parse result is reported as FormatError_CvrInfo.
                    CryptoHelper.DecryptWithKey(enc_strm, des_stream, "<CVR_INFO_KEY>");
                    info = CvrInfo.Parse(Encoding.UTF8.GetString(des_stream.ToArray()));
                }

                if (info == null)
                {
                    result.ErrorCode = CyberonVrFileErrorCode.FormatError_CvrInfo;
                    return result;
                }

                result.UserName = info.UserName;

                if (!CheckMd5(zip, info))
                {
                    result.ErrorCode = CyberonVrFileErrorCode.FormatError_MD5;
                    return result;
                }
            }

            if (result.ErrorCode == CyberonVrFileErrorCode.Success)
            {
                // 修正cyBase的adapt
                if (result.HasAdaptData && adapt)
                {
                    // The base becomes adaptive only here, after FixInvalidAdaptFlag has confirmed
                    // that CYBase_Adapt.mod exists.
                    result.CyBase.IsAdapt = true;
                }


                // 計算checksum
                uint checksum = 0;
                // Re-reads the whole archive after the zip is closed and keeps a running byte sum;
                // for example, bytes summing to 0x1000005 leave 0x000005 after the 24-bit mask.
                using (BinaryReader reader = new BinaryReader(new FileStream(filename, FileMode.Open, FileAccess.Read)))
                {
                    for (uint i = 0; i < reader.BaseStream.Length; i++)
                    {
                        //. checksum
                        checksum += reader.ReadByte();
                        checksum &= 0xffffff; // 24 bits
                    }
                }
                result.FileChecksum = checksum;

            }
            return result;
        }
    }
}
