using System.Collections.Generic;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;

namespace QWriter
{
    /// <summary>
    /// Chip-probing (CP) data: the writers kept for CP work, the password attempts typed in the CP
    /// dialog, and the logs a CP writer hands back, kept in the registry's OTP download list.
    /// </summary>
    internal static class CpDataService
    {
        /// <summary>
        /// Device IDs of the writers set aside for CP work (refused for ordinary downloads); none
        /// are listed.
        /// </summary>
        public static List<int> SupportSmartWriterDeviceIDList { get; } = new List<int>();

        /// <summary>
        /// Device IDs of test writers, which are never taken as CP writers; none are listed.
        /// </summary>
        public static List<int> SmartWriterTestDeviceIDList { get; } = new List<int>();

        /// <summary>
        /// The refused password attempts of this session, one line each.
        /// </summary>
        public static List<string> CpInputDataLog { get; } = new List<string>();

        /// <summary>
        /// Keeps the writer's CP download log; an empty log is not kept.
        /// </summary>
        public static bool SetDownloadDataToRegistry(string downloadLogText)
        {
            return !string.IsNullOrEmpty(downloadLogText) && OtpDownloadRegistryService.SetValue(downloadLogText);
        }

        /// <summary>
        /// Keeps one CSV line for the recalled writer: its device ID and the file, download ID and
        /// writing times its configuration held.
        /// </summary>
        public static bool SetUploadDataToRegistry(OtpWriterConfigData config, IDeviceInfo device)
        {
            var writingTimes = config.WritingTimesInfo;
            return OtpDownloadRegistryService.SetValue(string.Format("{0},{1},{2},{3}",
                device?.GetDeviceID().ToString() ?? string.Empty, writingTimes.BinFileId, writingTimes.DownloadTimeId, writingTimes.WritingTimes));
        }
    }
}
