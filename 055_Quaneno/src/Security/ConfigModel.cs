using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Quaneno.Security
{
    /// <summary>
    /// The engineering unlock token kept in the user's application data: the unlock end date, the
    /// signature over the hardware id, the server certificates that vouch for it, the unlock server
    /// and a few engineering settings.
    /// </summary>
    [Serializable]
    public class ConfigModel
    {
        private const string FileName = "unlock.config.xml";

        public string ServerAddress { get; set; }

        public string FailoverAddress { get; set; }

        public bool AutoRenew { get; set; } = true;

        public DateTime RenewDate { get; set; }

        public DateTime UnlockEndDate { get; set; }

        /// <summary>
        /// Which hardware id the signature is over: "2" or "3".
        /// </summary>
        public string UidType { get; set; }

        public byte[] UidSignature3 { get; set; }

        public byte[] MainCertData { get; set; }

        public List<byte[]> CertData { get; set; } = new List<byte[]>();

        /// <summary>
        /// The extra flag the unlock server sent with the token, kept as it came.
        /// </summary>
        public string AdditionalFlag { get; set; }

        public bool GenerateFpga { get; set; }

        public List<ConfigRevWarningModel> RevWarning { get; set; } = new List<ConfigRevWarningModel>();

        private static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quaneno", FileName);

        /// <summary>
        /// The saved token, or null when there is none or it cannot be read.
        /// </summary>
        public static ConfigModel LoadFromAppData()
        {
            try
            {
                if (!File.Exists(FilePath))
                {
                    return null;
                }
                using (var stream = File.OpenRead(FilePath))
                {
                    return (ConfigModel)new XmlSerializer(typeof(ConfigModel)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Full path of the saved token file.
        /// </summary>
        public static string GetAppDataFileName()
        {
            return FilePath;
        }

        public static void SaveToAppData(ConfigModel model)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(ConfigModel)).Serialize(stream, model);
            }
        }

        /// <summary>
        /// Applies the server's extra flag to the settings; true when a setting changed and the
        /// model should be saved. No flag value that this client knows changes a setting, so
        /// nothing changes.
        /// </summary>
        public static bool AnalyzeAdditionalFlag(ConfigModel model)
        {
            return false;
        }
    }

    /// <summary>
    /// A warning the unlock server gives for one tool revision.
    /// </summary>
    [Serializable]
    public class ConfigRevWarningModel
    {
        public string Revision { get; set; }

        public string Message { get; set; }
    }
}
