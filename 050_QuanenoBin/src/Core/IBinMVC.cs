using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// .bin 檔代碼。
    /// </summary>
    public enum BinFileErrorCode : int
    {
        /// <summary>正常。</summary>
        [Description("正常。")] NO_ERROR = 0,
        /// <summary>.bin 檔案沒找到。</summary>
        [Description("選擇的 .bin 檔沒有找到！")] FILE_NOT_FOUND,
        /// <summary>.bin 檔格式錯誤。</summary>
        [Description("此 .bin 檔為新版軟體產生或非範例公司格式，請下載最新版本，重新開啟 .bin 檔。")] INVALID_BIN_FILE,
        /// <summary>.bin 檔版本內部錯誤。</summary>
        [Description("此 .bin 檔所使用的軟體版本過舊，請下載最新版本，重新產生 .bin 檔。")] BIN_FILE_OLD,
        /// <summary>.bin 檔版本內部錯誤。</summary>
        [Description("此為新版軟體產生的 .bin 檔，請下載最新版本，重新開啟 .bin 檔。")] BIN_FILE_NEW,
        // Further values that the tools use.
        BadBinFile = 5,
        BinFileReadError = 6,
        NotSupportedBinFile = 7,
        Other = 8,
        UnknownBinFileError = 9,
        // Other names of the values above.
        FileNotFound = FILE_NOT_FOUND,
        Success = NO_ERROR,
    }

    #region Chunck
    /// <summary>
    /// Chunk データ構造
    /// </summary>
    public enum ChunkId : int
    {
        // Quaneno
        /// <summary>
        /// Quaneno 軟體資訊。
        /// </summary>
        [Description(" asi")]
        NyasmInfo,
        /// <summary>
        /// Each chunk has a four-character tag. A leading space marks the plain form, and a leading
        /// "x" marks the encrypted form of the same chunk.
        /// </summary>
        [Description("xasi")]
        NyasmInfo_Encrypt,
        // Norritec
        /// <summary>
        /// Norritec 音源表格。
        /// </summary>
        [Description(" qsi")]
        QSpeechInfo,
        [Description("xqsi")]
        QSpeechInfo_Encrypt,
        // Qmusic
        /// <summary>
        /// Qmusic 音源表格。
        /// </summary>
        [Description(" qci")]
        QCodeInfo,
        [Description("xqci")]
        QCodeInfo_Encrypt,
        // Qwriter
        [Description(" qwi")]
        QWriterInfo,
        [Description("xqwi")]
        QWriterInfo_Encrypt,
        // Qboard
        /// <summary>
        /// Qboard 相關資訊。
        /// </summary>
        [Description(" cbi")]
        ConfigBlockInfo,
        [Description("xcbi")]
        ConfigBlock_Encrypt,
        /// <summary>
        /// Sensitivity tables for the evaluation board.
        /// </summary>
        [Description(" set")]
        NY9T_EvPalTable,
        [Description("xset")]
        NY9T_EvPalTable_Encrypt,
        /// <summary>
        /// Sensitivity tables for the programmable part.
        /// </summary>
        [Description(" sot")]
        NY9T_OtpPalTable,
        [Description("xsot")]
        NY9T_OtpPalTable_Encrypt,
        /// <summary>
        /// 語音合成測試相關資訊。
        /// </summary>
        [Description(" stc")]
        SynthesisTestCodeInfo,
        [Description("xstc")]
        SynthesisTestCodeInfo_Encrypt,
        /// <summary>
        /// 語音授權。
        /// </summary>
        [Description("lice")]
        License,
        /// <summary>
        /// 語音檔案中，Cyberon 相關資訊。
        /// </summary>
        [Description(" lib")]
        LibraryInfo,
        [Description("xlib")]
        LibraryInfo_Encrypt,
        /// <summary>
        /// 語音辨識資訊。
        /// </summary>
        [Description(" cvi")]
        CyberonVoiceRecognitionInfo,
        [Description("xcvi")]
        CyberonVoiceRecognitionInfo_Encrypt,
        /// <summary>
        /// This tag is the same in BinFileChunkId, so both enums read the same chunk.
        /// </summary>
        [Description(" otd")]
        OtpData,
        [Description("xotd")]
        OtpData_Encrypt,
        /// <summary>
        /// non-export。
        /// </summary>
        [Description(" tol")]
        Tools,
        /// <summary>
        /// non-export Encrypt。
        /// </summary>
        [Description("xtol")]
        Tools_Encrypt,
        /// <summary>
        /// 最大版本限制。
        /// </summary>
        [Description(" rvl")]
        BinFileReaderVersionLimit,
        /// <summary>
        /// 最大版本限制 Encrypt。
        /// </summary>
        [Description("xrvl")]
        BinFileReaderVersionLimit_Encrypt,
        /// <summary>
        /// Remote-control information chunk.
        /// </summary>
        [Description(" qri")]
        QRemoteInfo,
        [Description("xqri")]
        QRemoteInfo_Encrypt,
        /// <summary>
        /// non-export EEPROMData。
        /// </summary>
        [Description(" eed")]
        EEPROMData,
        /// <summary>
        /// non-export EEPROM Encrypt。
        /// </summary>
        [Description("xeed")]
        EEPROMData_Encrypt,
        /// <summary>
        /// Other Config Block 相關資訊。
        /// </summary>
        [Description(" opt")]
        OtherConfigBlockData,
        [Description("xopt")]
        OtherConfigBlockData_Encrypt,
        /// <summary>
        /// 最大版本限制。
        /// </summary>
        [Description(" tvl")]
        ToolVersionLimit,
        /// <summary>
        /// 最大版本限制 Encrypt。
        /// </summary>
        [Description("xtvl")]
        ToolVersionLimit_Encrypt,
        /// <summary>
        /// Resources Info。
        /// </summary>
        [Description(" rsi")]
        ResourcesInformation,
        /// <summary>
        /// 最大版本限制Encrypt。
        /// </summary>
        [Description("xrsi")]
        ResourcesInformation_Encrypt,
        /// <summary>
        /// Data for the embedded flash user-defined data transfer.
        /// </summary>
        [Description(" eft")]
        EmbeddedFlashUserDefinedDataTransferInfo,
        [Description("xeft")]
        EmbeddedFlashUserDefinedDataTransferInfo_Encrypt,
        /// <summary>
        /// Data for in-system programming.
        /// </summary>
        [Description(" isi")]
        InSystemProgramingInfo,
        [Description("xisi")]
        InSystemProgramingInfo_Encrypt,
    }

    /// <summary>
    /// Tags for the top-level chunks of a .bin file. They share the space and "x" rule for plain
    /// and encrypted forms.
    /// </summary>
    internal enum BinFileChunkId : int
    {
        /// <summary>
        /// 描述檔。
        /// </summary>
        [Description(" bif")]
        Info,
        /// <summary>
        /// Encrypted form of the description chunk.
        /// </summary>
        [Description("xbif")]
        Info_Encrypt,
        /// <summary>
        /// 音源表格(不含語音合成)。
        /// </summary>
        [Description(" dat")]
        EvData,
        [Description("xdat")]
        EvData_Encrypt,
        /// <summary>
        /// The image chunk that OTP buffers are taken from.
        /// </summary>
        [Description(" otd")]
        OtpData,
        [Description("xotd")]
        OtpData_Encrypt,
        /// <summary>
        /// 預約鍵碼。
        /// </summary>
        [Description("xlit")]
        Limit,
        /// <summary>
        /// QSPI 資料。
        /// </summary>
        [Description(" spd")]
        SPIData,
        [Description("xspd")]
        SPIData_Encrypt,
        /// <summary>
        /// This chunk exists only in encrypted form.
        /// </summary>
        [Description("xlic")]
        License_Encrypt,
        /// <summary>
        /// 最大版本限制。
        /// </summary>
        [Description(" rvl")]
        BinFileReaderVersionLimit,
        /// <summary>
        /// 最大版本限制Encrypt。
        /// </summary>
        [Description("xrvl")]
        BinFileReaderVersionLimit_Encrypt,
        /// <summary>
        /// non-export EEPROMData。
        /// </summary>
        [Description(" eed")]
        EEPROMData,
        /// <summary>
        /// non-export EEPROM Encrypt。
        /// </summary>
        [Description("xeed")]
        EEPROMData_Encrypt,
    }
    #endregion

    #region BinMVC
    /// <summary>
    /// One read step of a bin file that returns its result.
    /// </summary>
    internal interface IBinFileAction<out T>
    {
        T Execute();
    }

    /// <summary>
    /// Exposes the step that a RIFF record stands for.
    /// </summary>
    internal interface IQuanenoRiffStep
    {
        IStep Step { get; }
    }

    /// <summary>
    /// 二進位位移資料
    /// </summary>
    public interface IOffsetBuffer
    {
        /// <summary>取得資料的開始位置。</summary>
        int StartAddress { get; }
    }
    #endregion

    /// <summary>
    /// Read-only byte data with 64-bit indexing. The owner has to dispose it.
    /// </summary>
    public interface IBuffer : IEnumerable<byte>, IDisposable
    {
        long Length { get; }

        byte this[long index] { get; }
    }

    /// <summary>
    /// External data that is written into a RIFF chunk as raw bytes.
    /// </summary>
    public interface IExternalDataRiffSerializable : IExternalRiffSerializable, IRiffFormatSerializable
    {
        byte[] Bytes { get; }
    }

    /// <summary>
    /// Looks up option values by item. The Try form does not throw when an item is missing.
    /// </summary>
    public interface IOption
    {
        Option<T> GetOption<T>(OptionItem optionItem);

        bool TryGetOption<T>(OptionItem optionItem, out Option<T> result);
    }

    /// <summary>
    /// 二進位檔案介面實作
    /// </summary>
    public interface IBinFile
    {
        /// <summary>
        /// 檔案代碼。
        /// </summary>
        string FileId { get; }
        /// <summary>
        /// 取得目前的檢查碼。
        /// </summary>
        string Checksum { get; }
        /// <summary>
        /// 此檔案中，已讀取之OTP中的檢查碼是否支援寫入OTP。
        /// </summary>
        bool IsSupportOtp { get; }
        /// <summary>
        /// Call Client
        /// </summary>
        string Client { get; }
        /// <summary>
        /// 此檔案是否限制次數。
        /// </summary>
        bool IsLimitWriteTime { get; }
        /// <summary>
        /// 此檔案是否為授權檔。
        /// </summary>
        bool IsLicense { get; }
        /// <summary>
        /// 取得此檔案是建置自哪個應用程式。
        /// </summary>
        string ApplicationName { get; }
        /// <summary>
        /// 取得此檔案是使用哪個版本建置。
        /// </summary>
        ProductVersion ApplicationVersion { get; }
        /// <summary>
        /// 檔案大小(bytes)。
        /// </summary>
        long FileSize { get; }
        /// <summary>
        /// 此檔案的檔名。
        /// </summary>
        string FileName { get; }
        /// <summary>
        /// 是否在烤錄前有進行ROLLING-CODE設定。
        /// </summary>
        bool IsSupportRollingCode { get; }
        /// <summary>
        /// 取得此檔案所使用的晶片與支援電壓。
        /// </summary>
        Chip Chip { get; }

        /// <summary>
        /// 檔案被限制次數的訊息
        /// </summary>
        LimitInformation LimitInformation { get; }
        /// <summary>
        /// 授權資訊。
        /// </summary>
        LicenseInformation LicenseInformation { get; }
        /// <summary>
        /// 此檔案是否為程式方便除錯所建置。
        /// </summary>
        bool IsDebugFile { get; }
        /// <summary>
        /// Reads an option value for the file's own chip.
        /// </summary>
        Option<T> GetOption<T>(OptionItem optionItem);

        /// <summary>
        /// 根據產生最佳值的ID取得對應的設定值。
        /// </summary>
        /// <typeparam name="T">選項類型。</typeparam>
        /// <param name="optionItem">選項名稱。</param>
        /// <param name="id">(版本)。</param>
        /// <returns>選項內容。</returns>
        Option<T> GetOption<T>(OptionItem optionItem, OtpId id);
        /// <summary>
        /// Returns false instead of throwing when the option is absent.
        /// </summary>
        bool TryGetOption<T>(OptionItem optionItem, out Option<T> value);

        /// <summary>
        /// 根據產生最佳值的ID取得對應的設定值。
        /// </summary>
        /// <typeparam name="T">選項類型。</typeparam>
        /// <param name="optionItem">選項名稱。</param>
        /// <param name="id">(版本)。</param>
        /// <param name="value">選項內容。</param>
        /// <returns>是否成功取得對應的設定值。</returns>
        bool TryGetOption<T>(OptionItem optionItem, OtpId id, out Option<T> value);
        /// <summary>
        /// Pin settings, returned as the caller's requested type.
        /// </summary>
        IEnumerable<T> GetPins<T>();
        /// <summary>
        /// Data sections of the file.
        /// </summary>
        IEnumerable<T> GetSections<T>();
        /// <summary>
        /// Sentences grouped by mode and by step table.
        /// </summary>
        Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> GetSentences<T>();
        /// <summary>
        /// Returns one raw data block together with its error code.
        /// </summary>
        BinBufferResult GetRawData(RawDataType rawDataType);

        /// <summary>
        /// 取得 OTP 用的BinBuffer。
        /// </summary>
        /// <param name="id">啟動最佳化的版本。</param>
        /// <param name="revision">1.改版版本、2.G-2 啟動最佳化的DIE版本。</param>
        /// <param name="config">OTP 選項。</param>
        BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config);

        /// <summary>
        /// 取得 OTP 用的BinBuffer。
        /// </summary>
        /// <param name="id">啟動最佳化的版本。</param>
        /// <param name="config">OTP 選項。</param>
        BinBufferResult GetOtpBuffer(OtpId id, IConfigData config);

        /// <summary>
        /// 取得 EEPROM 用的BinBuffer。
        /// </summary>
        /// <param name="id">啟動最佳化的版本。</param>
        /// <param name="config">OTP 選項。</param>
        BinBufferResult GetEvBuffer(EvId id, IConfigData config);

        /// <summary>
        /// 取得 EEPROM 用的BinBuffer。
        /// </summary>
        /// <param name="id">啟動最佳化的版本。</param>
        /// <param name="revision">1.改版版本、2.G-2 啟動最佳化的DIE版本。</param>
        /// <param name="config">OTP 選項。</param>
        BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config);
    }

    /// <summary>
    /// Message descriptior
    /// </summary>
    public interface IMessage<out T> where T : struct
    {
        /// <summary>
        /// A value of the error code enum.
        /// </summary>
        T Code { get; }

        /// <summary>
        /// Placeholder words in Description, such as OTP_ID, are swapped for these values.
        /// </summary>
        Dictionary<string, string> MessageParameter { get; }

        /// <summary>
        /// Message text that still holds its placeholders.
        /// </summary>
        string Description { get; }
    }

    /// <summary>
    /// A file built by the assembler tool.
    /// </summary>
    internal interface INyasmBinFile
    {
        NyasmBinFileInfo NyasmBinFileInfo { get; }
    }

    /// <summary>
    /// These numbers identify the chip family. The explicit values keep gaps: 6 and 8 are unused,
    /// NY5PEVC is 9 and SPI is 0xE0.
    /// </summary>
    public enum BinId
    {
        UNKNOWN,
        NY1,
        NY2,
        NY3,
        NY4,
        NY5,
        /// <summary>
        /// The values from here on are set by hand, so adding members above does not shift them.
        /// </summary>
        VALRATRA = 7,
        NY5PEVC = VALRATRA + 2,//9+
        SPI = 0xe0,
    }

    public enum BinBufferErrorCode : int
    {
        /// <summary>正常。</summary>
        [Description("正常。")]
        NO_ERROR = 0,
        /// <summary>不明錯誤。</summary>
        [Description("不明錯誤。")]
        UNKNOWN_ERROR = 1,
        /// <summary>選擇的 otp 沒有找到。</summary>
        [Description("裝置不支援這個 IC 母體設定。請更新適用於選擇 NY 系列的演示板。")]
        NOT_MATCH_CHIP = 2,
        /// <summary>單純警告，.bin 沒有轉rom先讓user知道</summary>
        [Description("裝置不支援這個 IC 母體設定。請更新適用於選擇 NY 系列的 OTP。")]
        NO_OTP_DATA = 3,
        /// <summary>FDB 不支援使用新功能的 .bin。</summary>
        [Description("這個 .bin 檔使用一些新功能，這個 EV_BOARD_OR_FDB_NAME 並無法支援。請連繫範例公司獲取新的 EV_BOARD_OR_FDB_NAME。")]
        BIN_USES_NEW_FUNCTION,
        /// <summary>Bin 檔案超過大小。</summary>
        [Description("Bin 檔案超過大小。")]
        BUFFER_OVER_ROMSIZE,
        /// <summary>OTP_ID 不支援播放速度。</summary>
        [Description("OTP_ID 不支援此播放速度。")]
        OTP_NOT_SUPPORT_FAST,
        /// <summary> New FDB not match new option</summary>
        [Description("錯誤的 EV_BOARD_OR_FDB_NAME 版本！EV_BOARD_OR_FDB_NAME Ver.B 只支援 Q-Speech 2.00 以上建立的 .bin 檔案！。")]
        NOT_MATCH_CHIP_NY3PB_COB_NEW_FDB,
        /// <summary>Old FDB not match new option</summary>
        [Description("錯誤的 EV_BOARD_OR_FDB_NAME 版本！EV_BOARD_OR_FDB_NAME Ver.A 只支援 Q-Speech 1.76 以下建立的 .bin 檔案！")]
        NOT_MATCH_CHIP_NY3PB_COB_OLD_FDB,
        /// <summary>Bin 檔案不存在或是格式錯誤。</summary>
        [Description("Bin 檔案不存在或是格式錯誤，請再檢查一次。")]
        NO_EV_DATA,
        /// <summary>OTP_ID 不知版本。</summary>
        [Description("這個 .bin 檔是使用不再支援的舊工具所建置。請重新使用最新的工具重新建置。")]
        NOT_MATCH_OTP_OLD_BIN_FILE,
        /// <summary>NY2 EV_BOARD_OR_FDB_NAME 不知版本。</summary>
        [Description("EV_BOARD_OR_FDB_NAME 不能支援 Motor-Recover 1 和第一組 Voice-Select 同時啟用。")]
        NOT_MATCH_NY2_EV_MOTOR_RECOVER_1_AND_VOICE_SELECT_ENABLED,
        /// <summary>OTP_ID 不知版本。</summary>
        [Description("OTP_ID 不支援 Voice-Select 啟用且播放鍵(PIN_NAME)選擇 Irretrigger 功能。")]
        NOT_MATCH_NY2_OTP_VOICE_SELECT_ENABLED_AND_PALY_KEY_IRRETRIGGER,
        /// <summary>OTP 選項 不支援。</summary>
        [Description("此 .bin 檔不支援 OTP_ID。")]
        OTP_NOT_SUPPORT,
        /// <summary>OTP 沒有新功能。</summary>
        [Description("這個 OTP_ID 不支援 OPTION_NAME 功能選擇 SELECT_OPTION 。")]
        NOT_MATCH_NEW_FUNCTION,
        /// <summary>bin有許可限制</summary>
        [Description("這個 .bin 檔案需要使用許可。請使用 OTP_Writing-Times 設定限次燒錄次數。")]
        LICENSE_FUNCTION,
        /// <summary>FDB 限制功能選擇。</summary>
        [Description("這個 .bin 檔不能用於 EV_BOARD_OR_FDB_NAME 。")]
        NOT_MATCH_CHIP_EV_BOARD_OR_FDB,
        /// <summary>靈敏度表已燒錄三次。</summary>
        [Description("錯誤！靈敏度已經被燒錄三次，無法再次燒錄靈敏度！")]
        PAL_TABLE_OVER_TIMES,
        /// <summary>OTP選項 不支援 非5,10,16, 18腳 T9 檔案。</summary>
        [Description("OTP_ID 不支援這個 .t9x 檔案。")]
        OTP_NOT_SUPPORT_T9X_FILE,
        /// <summary>燒錄的T9檔與option腳位詻受瀾隃u</summary>
        [Description("這個 .t9x 檔案觸控腳位個數和 OTP_ID 不相同。")]
        TOUCH_KEY_COUNT_NOT_MATCH,
        /// <summary> 根據select的選項腳位不能為input而oty的key是input。 </summary>
        [Description("這個 .bin 檔使用 OKY2/O4 或 IO3 腳位，故無法支援 OTP_ID。")]
        NOT_MATCH_OKY2_OR_IO3_IS_INPUT,
        /// <summary>
        /// Has no summary, so only the description text applies.
        /// </summary>
        [Description("這個 .bin 檔使用 PD3 腳位，故無法支援 OTP_ID。")]
        NOT_MATCH_PD3_IS_INPUT,
        /// <summary>FDB 不支援使用新功能的 .bin。</summary>
        [Description("這個 .bin 檔使用 FUNCTION_NAME 功能，這個 EV_BOARD_OR_FDB_NAME(VERSION) 並無法支援。")]
        BIN_USES_NEW_FUNCTION_BY_EV_BOARD_OR_FDB,
        /// <summary>OTP_ID 不支援在 DAC 輸出時使用音量控制。</summary>
        [Description("OTP_ID 不支援在 DAC 輸出時使用音量控制。")]
        BIN_USES_VOLUME_CONTROL_WHEN_DAC_OUTPUT,
        /// <summary>OTP 選項 不支援。</summary>
        [Description("此 .bin 檔不支援 OTP_ID。請重新使用最新的工具重新建置。")]
        NOT_MATCH_OTP_REBUILD_BIN_FILE,
        /// <summary>OTP_ID 不支援同時使用 3 個新功能。</summary>
        [Description("OTP_ID 在 OPTION_NAME_1 選擇 SELECT_OPTION_1 和 OPTION_NAME_2 選擇 SELECT_OPTION_2 時，不支援 OPTION_NAME_0 選擇 SELECT_OPTION_0。")]
        NOT_MATCH_NEW_THREE_FUNCTION,
        /// <summary> 根據OTP SERIES 支援ouput會和自訂功能衝突。 </summary>
        [Description("由於相容性問題，請選擇 OTP_SERIES 母體重新建置。")]
        COMPATIBILITY_ISSUE,
        /// <summary>OTP 沒有新功能PIN腳位設定。</summary>
        [Description("OTP_ID 的 PIN_NAME 不支援 SELECT_OPTION 。")]
        NOT_MATCH_NEW_FUNCTION_PIN,
        /// <summary>OTP 沒有新功能。</summary>
        [Description("這個 OTP_ID 不支援 OPTION_NAME 功能。")]
        NOT_MATCH_NEW_FUNCTION_OPTION,
        /// <summary>OTP 不支援 內嵌快閃記憶體傳輸使用者自定義資料。</summary>
        [Description("此 .bin 檔不支援內嵌快閃記憶體傳輸使用者自定義資料功能。")]
        BIN_NOT_SUPPORT_EMBEDDED_FLASH_USER_DEFINED_DATA_TRANSFER,
        /// <summary> 根據select的選項腳位不能為input而oty的key是input。 </summary>
        [Description("這個 .bin 檔使用 OKY2/O4 或 IO3 腳位，故無法支援 OTP_ID。")]
        NOT_MATCH_IO1_OR_IO3_IS_INPUT,
        /// <summary>OTP_ID 不支援同時使用 4 個新功能。</summary>
        [Description("OTP_ID 在 OPTION_NAME_1 選擇 SELECT_OPTION_1 、 OPTION_NAME_2 選擇 SELECT_OPTION_2 和 OPTION_NAME_3 選擇 SELECT_OPTION_3 時，不支援 OPTION_NAME_0 選擇 SELECT_OPTION_0。")]
        NOT_MATCH_NEW_FOUR_FUNCTION,
        /// <summary> 根據select的選項腳位不能為input而oty的key是input。 </summary>
        [Description("這個 .bin 檔使用 OKY2/O4 腳位，故無法支援 OTP_ID。")]
        NOT_MATCH_OKY2_IS_INPUT,
        /// <summary>NY8LP10B 和 NY8LP10A 的 LCD RAM 有一些細微的差異。NY8LP10A 的 LCD RAM 為 40 位元組，而 NY8LP10B 的 LCD RAM 為 24 位元組。如果任何多餘的 LCD RAM 以前用作通用 RAM，則必須在新版本的程式碼中進行相應的調整。</summary>
        [Description("NY8LP10B 和 NY8LP10A 的 LCD RAM 有一些細微的差異。NY8LP10A 的 LCD RAM 為 40 位元組，而 NY8LP10B 的 LCD RAM 為 24 位元組。如果任何多餘的 LCD RAM 以前用作通用 RAM，則必須在新版本的程式碼中進行相應的調整。")]
        WARNING_NY8LP10B_LCD_RAM,
        /// <summary>
        /// Has no description text.
        /// </summary>
        WARNING_NY3PE_PWM_ANTI_NOISE_PARAMETER,

        /// <summary>OTP_ID 不支援同時使用 2 個新功能。</summary>
        [Description("OTP_ID 在 OPTION_NAME_1 選擇 SELECT_OPTION_1 時，不支援 OPTION_NAME_0 選擇 SELECT_OPTION_0。")]
        NOT_MATCH_NEW_TWO_FUNCTION,
        // Further values that the tools use.
        BinFileNotMatchCOB = 36,
        BinFileWrongFoundation = 37,
        BinFileWrongKey = 38,
        Capacity = 39,
        DataChange = 40,
        DecodeFailed = 41,
        DoNotRecognizeBodyType = 42,
        DoesNotMatch = 43,
        FailBodySetting = 44,
        FamilyDospectMismatch = 45,
        FileFormatError = 46,
        FileNotFound = 47,
        FirmwareVersionTooLow = 48,
        InstructionSizeError = 49,
        InstructionsError = 50,
        InvalidBuffer = 51,
        InvalidInput = 52,
        InvalidPackInformation = 53,
        ParseError = 54,
        SpiFileLengthTooLong = 55,
        // Other names of the values above.
        BinNotMatchChip = NOT_MATCH_CHIP,
        BinOverflow = BUFFER_OVER_ROMSIZE,
        Mismatch = NOT_MATCH_CHIP,
        NoBinFile = NO_EV_DATA,
        None = NO_ERROR,
        NotSupportedOtpChip = OTP_NOT_SUPPORT,
        Nothing = NO_ERROR,
        OK = NO_ERROR,
        OverFlow = BUFFER_OVER_ROMSIZE,
        OverSize = BUFFER_OVER_ROMSIZE,
        ReadSuccess = NO_ERROR,
        RomExceed = BUFFER_OVER_ROMSIZE,
        Success = NO_ERROR,
    }
}
