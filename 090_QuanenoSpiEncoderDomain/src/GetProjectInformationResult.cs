/*
 * Turns any of the seven versioned GetProjectInformationResult_* objects into one read-only
 * result. Each internal constructor casts its argument to the previous version and chains to that
 * constructor, then copies only the members its own version adds. A _Seventh input therefore runs
 * the _First body first and the _Seventh body last. Members newer than the input's version keep
 * their initial values: ChipFamily.Unknown, empty collections, or false and zero. Collections and
 * the PairingCode array are shared by reference with the input, not copied.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Domain.Detail;
using System.Collections.ObjectModel;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 取得專案資訊的結果。
    /// </summary>
    public class GetProjectInformationResult {
        /// <summary>取得 Chip Family</summary>
        public ChipFamily ChipFamily { get; private set; } = ChipFamily.Unknown;

        /// <summary>取得 Action 檔案位置集合</summary>
        public ReadOnlyCollection<string> ActionFilePath { get; private set; } = new ReadOnlyCollection<string>(new System.Collections.Generic.List<string>());

        /// <summary>
        /// 取得 MultiCyberon 語音資源檔案路徑集合。
        /// </summary>
        public ReadOnlyCollection<string> MultiCyberonVoiceRecognitionFilePath { get; private set; } = new ReadOnlyCollection<string>(new System.Collections.Generic.List<string>());

        /// <summary>
        /// 取得 MultiCyberon 語音資源檔 Adapt 標記之集合。
        /// </summary>
        public ReadOnlyCollection<bool> MultiCyberonVoiceRecognitionAdapt { get; private set; } = new ReadOnlyCollection<bool>(new System.Collections.Generic.List<bool>());

        /// <summary>取得資源集合</summary>
        public ReadOnlyCollection<string> VoiceFilePath { get; private set; } = new ReadOnlyCollection<string>(new System.Collections.Generic.List<string>());

        /// <summary>
        /// 取得 LEDStrip 檔案路徑
        /// </summary>
        public ReadOnlyCollection<string> LEDStripFilePath { get; private set; } = new ReadOnlyCollection<string>(new System.Collections.Generic.List<string>());

        /// <summary>
        /// Chain base: copies the nine _First fields, including ErrorMessage and Success, which
        /// every other constructor reaches through this one. PairingCode stays null if the input's
        /// was null.
        /// </summary>
        internal GetProjectInformationResult(GetProjectInformationResult_First information) {
            ErrorMessage = information.ErrorMessage;
            Success = information.Success;
            CyberonVoiceRecognitionFilePath = information.CyberonVoiceRecognitionFilePath;
            MelodyDatabaseFilePath = information.MelodyDatabaseFilePath;
            CyberonVoiceRecognitionAdapt = information.CyberonVoiceRecognitionAdapt;
            SpiFlashSize = information.SpiFlashSize;
            PairingCode = information.PairingCode;
            AntiCopy = information.AntiCopy;
            N25QSeriesOnly = information.N25QSeriesOnly;
        }
        /// <summary>
        /// The cast makes overload resolution pick the _First constructor; passing information
        /// uncast would select this same constructor.
        /// </summary>
        internal GetProjectInformationResult(GetProjectInformationResult_Second information) : this((GetProjectInformationResult_First)information) {
            ActionFilePath = information.ActionFilePath;
        }
        /// <summary>
        /// Example: from a _Third input, ActionFilePath is set in the _Second step and both
        /// MultiCyberon collections here, while ChipFamily stays Unknown and VoiceFilePath stays
        /// empty.
        /// </summary>
        internal GetProjectInformationResult(GetProjectInformationResult_Third information) : this((GetProjectInformationResult_Second)information) {
            MultiCyberonVoiceRecognitionFilePath = information.MultiCyberonVoiceRecognitionFilePath;
            MultiCyberonVoiceRecognitionAdapt = information.MultiCyberonVoiceRecognitionAdapt;
        }
        /// <summary>
        /// NeedActionOptionSetting, TimeBase and FrameRate are get-only and set only here, so any
        /// input older than _Fourth leaves them false and zero.
        /// </summary>
        internal GetProjectInformationResult(GetProjectInformationResult_Fourth information) : this((GetProjectInformationResult_Third)information) {
            NeedActionOptionSetting = information.NeedActionOptionSetting;
            TimeBase = information.TimeBase;
            FrameRate = information.FrameRate;
        }
        /// <summary>
        /// ChipFamily is assigned only here, so inputs older than _Fifth keep ChipFamily.Unknown.
        /// </summary>
        internal GetProjectInformationResult(GetProjectInformationResult_Fifth information) : this((GetProjectInformationResult_Fourth)information) {
            ChipFamily = information.ChipFamily;
        }
        /// <summary>
        /// VoiceFilePath is replaced only for _Sixth or newer inputs.
        /// </summary>
        internal GetProjectInformationResult(GetProjectInformationResult_Sixth information) : this((GetProjectInformationResult_Fifth)information) {
            VoiceFilePath = information.VoiceFilePath;
        }
        /// <summary>
        /// Newest version handled; a _Seventh input passes through all seven constructor bodies
        /// before LEDStripFilePath is copied.
        /// </summary>
        internal GetProjectInformationResult(GetProjectInformationResult_Seventh information) : this((GetProjectInformationResult_Sixth)information) {
            LEDStripFilePath = information.LEDStripFilePath;
        }
        /// <summary>取得錯誤訊息</summary>
        public string ErrorMessage { get; }
        /// <summary>取得是否讀取成功</summary>
        public bool Success { get; }
        /// <summary>取得語音資源檔路徑</summary>
        public string CyberonVoiceRecognitionFilePath { get; }
        /// <summary>取得旋律資料庫檔案路徑。</summary>
        public string MelodyDatabaseFilePath { get; }
        /// <summary>
        /// 取得語音資源檔 Adapt 標記。
        /// </summary>
        public bool CyberonVoiceRecognitionAdapt { get; }
        /// <summary>
        /// 取得 SPI Flash 大小 (Byte)。
        /// </summary>
        public long SpiFlashSize { get; }
        /// <summary>
        /// 取得配對 Code
        /// </summary>
        public byte[] PairingCode { get; }
        /// <summary>
        /// 取得 N25Q Series Only 標記
        /// </summary>
        public bool N25QSeriesOnly { get; }
        /// <summary>
        /// 取得 Anti-Copy 標記。
        /// </summary>
        public bool AntiCopy { get; }
        /// <summary>
        /// 取得 Need Action Option 標記。
        /// </summary>
        public bool NeedActionOptionSetting { get; }
        /// <summary>
        /// 取得 TimeBase。
        /// </summary>
        public ulong TimeBase { get; }
        /// <summary>
        /// 取得 FrameRate。
        /// </summary>
        public ushort FrameRate { get; }
    }
}
