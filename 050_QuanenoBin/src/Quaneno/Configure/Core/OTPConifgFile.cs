/*
 * Carries the fields decoded from an OTP configuration chunk and that chunk's raw bytes, and can
 * write the raw bytes back out to a file. The RIFF reader and writer in OtpConfigureFile fill and
 * consume these properties, and ConfigBlockInfoVer decides which optional fields they exchange.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.Windows;
using System.IO;
using Quaneno.Util;

namespace Quaneno.Configure.Core
{
    public class OTPConifgFile : ConfigData
    {



        /// <summary>
        /// A new file-info typed ReadOnMaskFile is built on each access. The writer hands it to its
        /// base, and the reader accepts only that type.
        /// </summary>
        internal QuanenoRiffFileInfo QuanenoInfo => new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.ReadOnMaskFile));

        #region file format
        /// <summary>
        /// A.7.1  檔案格式 :  .otpconfig 	
        /// <br/>     ( RIFF Format base )
        /// </summary>
        public Quaneno.Bin.Core.Options.TrimOffset TrimOffset { get; set; }
        public string FileName { get; set; }
        public string CodeChecksum { get; set; }
        public string FileChecksum { get; set; }
        public string CodeNumber { get; set; }
        public string CodeVer { get; set; }
        #endregion


        #region binary
        internal byte[] ChunkData { get; set; }

        public bool WriteTaiwanChipProbingSettingFile(string filePath)
        {
            try
            {
                // Returns false without throwing when the target is protected and the user is not
                // an administrator. Any I/O error also yields false.
                if (SystemInfo.AreAccessRulesProtected(filePath) && SystemInfo.IsUserAdministrator == false)
                {
                    return false;
                }
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                File.WriteAllBytes(filePath, ChunkData);

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion




        internal int ConfigBlockInfoVer { get; set; } = 3;
        public string Body { get; set; } = string.Empty;

        internal byte[] ExtraData { get; set; } = new byte[0];
    }




}
