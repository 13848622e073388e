/*
 * Exposes each localized writer message and label as a read-only static property tied to one fixed
 * resource key. No value is cached: every get calls LanguageMessage.GetMessageString, so a
 * property read after ChangeCulture returns text in the new culture. The first read of any
 * property sets up the en-US collection if none exists yet. A lookup that throws yields an empty
 * string instead of an exception. E-prefixed keys carry status and error text, and T-prefixed keys
 * carry interface text.
 */
using Quaneno.QWriter.Core;

namespace Quaneno.QWriter.Core
{
    /// <summary>
    /// The key string is the only link to the resource text, so renaming a property leaves lookups
    /// unchanged, while editing a key string changes which text is shown. A caller that stores a
    /// returned string keeps the old language after ChangeCulture and must read the property again
    /// to get the new text.
    /// </summary>
    public static class MessageTable
    {
        #region E0000 PC Message

        /// <summary>
        /// This block uses keys E0000 through E0022 in order, with none skipped.
        /// </summary>
        public static string OK { get { return LanguageMessage.GetMessageString("E0000"); } }

        public static string FAIL { get { return LanguageMessage.GetMessageString("E0001"); } }

        /// <summary>
        /// SESSION_CANCEL reads E0002, a different key from SessionCancel (T0016), so the two can
        /// hold different text in each language.
        /// </summary>
        public static string SESSION_CANCEL { get { return LanguageMessage.GetMessageString("E0002"); } }

        public static string AUTO_WITHOUT_ACTION { get { return LanguageMessage.GetMessageString("E0003"); } }

        public static string LINK_SERVER_FAIL { get { return LanguageMessage.GetMessageString("E0004"); } }

        public static string NOT_SUPPORT_WRITING_TIMES { get { return LanguageMessage.GetMessageString("E0005"); } }

        /// <summary>
        /// The three CONTENT_DIFF properties read consecutive keys E0006 to E0008; each is looked
        /// up on its own, so if one lookup throws, only that property comes back empty.
        /// </summary>
        public static string CONTENT_DIFF_CHECKSUM { get { return LanguageMessage.GetMessageString("E0006"); } }

        public static string CONTENT_DIFF_VERSION { get { return LanguageMessage.GetMessageString("E0007"); } }

        public static string CONTENT_DIFF_TRIMSETTING { get { return LanguageMessage.GetMessageString("E0008"); } }

        public static string DEVICE_NOT_SUPPORT_OPERATION { get { return LanguageMessage.GetMessageString("E0009"); } }

        public static string NOT_SUPPORT_STOP_BUSY_HIGH { get { return LanguageMessage.GetMessageString("E0010"); } }

        /// <summary>
        /// Writing-times text is spread over separate keys: E0005, E0011, E1035, E1036 and E2034
        /// each resolve on their own, so rewording one does not change the others.
        /// </summary>
        public static string NOT_INPUT_WRITETIMES { get { return LanguageMessage.GetMessageString("E0011"); } }

        public static string NOT_ROLLINGCODE_EMPTY { get { return LanguageMessage.GetMessageString("E0012"); } }

        public static string APPROVED { get { return LanguageMessage.GetMessageString("E0013"); } }

        /// <summary>
        /// LINKERROR (E0014), LINK_SERVER_FAIL (E0004) and RecallTimesLinkFail (T0064) are three
        /// independent keys.
        /// </summary>
        public static string LINKERROR { get { return LanguageMessage.GetMessageString("E0014"); } }

        public static string SETERROR { get { return LanguageMessage.GetMessageString("E0015"); } }

        public static string CREATE_FILE_DENIED { get { return LanguageMessage.GetMessageString("E0016"); } }

        /// <summary>
        /// Pairs with RecallWriteTime (T0060), RecallWriteTimeSuccess (T0061) and RecallWarning
        /// (T0062), which live in the T block under their own keys.
        /// </summary>
        public static string RecallWriteTimeFail { get { return LanguageMessage.GetMessageString("E0017"); } }

        public static string CyberonVrError { get { return LanguageMessage.GetMessageString("E0018"); } }

        public static string UpdateTool { get { return LanguageMessage.GetMessageString("E0019"); } }

        public static string NoProgramTimes { get { return LanguageMessage.GetMessageString("E0020"); } }

        public static string ServerError { get { return LanguageMessage.GetMessageString("E0021"); } }

        public static string DownloadFileFail { get { return LanguageMessage.GetMessageString("E0022"); } }

        #endregion

        #region E1000 Corrlation with Device

        /// <summary>
        /// The four *_NOT_CONNECTED properties use E1000 to E1003; DEVICE_NOT_CONNECT further down
        /// reads E1031, a separate key.
        /// </summary>
        public static string FDB_WRITER_NOT_CONNECTED { get { return LanguageMessage.GetMessageString("E1000"); } }

        public static string ROMTER_WRITER_NOT_CONNECTED { get { return LanguageMessage.GetMessageString("E1001"); } }

        public static string QFDB_WRITER_NOT_CONNECTED { get { return LanguageMessage.GetMessageString("E1002"); } }

        public static string OTP_WRITER_NOT_CONNECTED { get { return LanguageMessage.GetMessageString("E1003"); } }

        public static string DEVICE_BUSY { get { return LanguageMessage.GetMessageString("E1004"); } }

        public static string DEVICE_READ_ERROR { get { return LanguageMessage.GetMessageString("E1005"); } }

        public static string ROM_EXCEED { get { return LanguageMessage.GetMessageString("E1006"); } }

        public static string MULTI_OTP_WRITER_NY8 { get { return LanguageMessage.GetMessageString("E1007"); } }

        public static string OTP_NOT_SUPPORT_ROLLINGCODE { get { return LanguageMessage.GetMessageString("E1008"); } }

        public static string FDB_NOT_FOUND { get { return LanguageMessage.GetMessageString("E1009"); } }

        public static string OTP_NOT_FOUND { get { return LanguageMessage.GetMessageString("E1010"); } }

        public static string OTP_PROTECTED { get { return LanguageMessage.GetMessageString("E1011"); } }

        public static string ROMTER_NOT_FOUND { get { return LanguageMessage.GetMessageString("E1012"); } }

        public static string NY3L_ROMTER_NOT_FOUND { get { return LanguageMessage.GetMessageString("E1013"); } }

        /// <summary>
        /// The four WRONG_FDB_VERSION variants read E1014 to E1017, one key each, so all four must
        /// be kept in every language resource.
        /// </summary>
        public static string WRONG_FDB_VERSION_ROMTER { get { return LanguageMessage.GetMessageString("E1014"); } }

        public static string WRONG_FDB_VERSION_OLD_ROMTER { get { return LanguageMessage.GetMessageString("E1015"); } }

        public static string WRONG_FDB_VERSION { get { return LanguageMessage.GetMessageString("E1016"); } }

        public static string WRONG_FDB_VERSION_OLD { get { return LanguageMessage.GetMessageString("E1017"); } }

        /// <summary>
        /// Key numbering jumps here from E1017 to E1022, so the next key in this block cannot be
        /// worked out from the property count.
        /// </summary>
        public static string DEPRECATED_VALRATRA_EV { get { return LanguageMessage.GetMessageString("E1022"); } }

        public static string DEPRECATED_VALRATRA_EVBOARD { get { return LanguageMessage.GetMessageString("E1023"); } }

        public static string DEPRECATED_VALRATRA_OTP { get { return LanguageMessage.GetMessageString("E1024"); } }

        public static string NO_RECOMMENDED_IC_FDB { get { return LanguageMessage.GetMessageString("E1025"); } }

        /// <summary>
        /// This key is E1027; the block goes from E1025 straight to E1027.
        /// </summary>
        public static string NO_RECOMMENDED_IC_NY3L_ROMTER { get { return LanguageMessage.GetMessageString("E1027"); } }

        /// <summary>
        /// NOT_SUPPORT_ROLLING_CODE (E1028), OTP_NOT_SUPPORT_ROLLINGCODE (E1008) and
        /// BIN_NOT_SUPPORT_ROLLING_CODE (E2012) are three distinct keys.
        /// </summary>
        public static string NOT_SUPPORT_ROLLING_CODE { get { return LanguageMessage.GetMessageString("E1028"); } }

        public static string ROMTER_VERA_NOT_SUPPORT_VALRATRA { get { return LanguageMessage.GetMessageString("E1029"); } }

        /// <summary>
        /// DEVICE_NOT_SUPPORT (E1030), DeviceIdNotMatch's neighbour DeviceNotSupportIC (E2024) and
        /// DeviceNotSupport (T0095) each read their own key, despite the similar names.
        /// </summary>
        public static string DEVICE_NOT_SUPPORT { get { return LanguageMessage.GetMessageString("E1030"); } }

        public static string DEVICE_NOT_CONNECT { get { return LanguageMessage.GetMessageString("E1031"); } }

        public static string OTP_NOT_SUPPORT_CODE_CHECKSUM { get { return LanguageMessage.GetMessageString("E1032"); } }

        public static string NO_DATA_IN_DEVICE { get { return LanguageMessage.GetMessageString("E1033"); } }

        public static string READ_FW_VERSION_FAIL { get { return LanguageMessage.GetMessageString("E1034"); } }

        public static string NO_WRITING_TIME { get { return LanguageMessage.GetMessageString("E1035"); } }

        public static string WRITING_TIME_NOT_MATCH { get { return LanguageMessage.GetMessageString("E1036"); } }

        public static string NO_BIN_IN_DEVICE { get { return LanguageMessage.GetMessageString("E1037"); } }

        public static string BIN_IN_DEVICE_NOT_MATCH { get { return LanguageMessage.GetMessageString("E1038"); } }

        /// <summary>
        /// From E1039 on, the property names switch to mixed case; the lookup works exactly as for
        /// the upper-case ones above.
        /// </summary>
        public static string NxProgrammerIsOccupied { get { return LanguageMessage.GetMessageString("E1039"); } }

        public static string NotSupportSPIFlash { get { return LanguageMessage.GetMessageString("E1040"); } }

        public static string TELTENIX_FDB_Hint { get { return LanguageMessage.GetMessageString("E1041"); } }

        public static string NX1_ConfigCard { get { return LanguageMessage.GetMessageString("E1042"); } }

        public static string NotSupportEeprom { get { return LanguageMessage.GetMessageString("E1043"); } }

        public static string DeviceIdNotMatch { get { return LanguageMessage.GetMessageString("E1044"); } }

        #endregion

        #region E2000 Corrlation with Bin or Option

        /// <summary>
        /// The bin and option block begins at E2000 and runs in order through E2009.
        /// </summary>
        public static string BIN_FILE_INVALIDE { get { return LanguageMessage.GetMessageString("E2000"); } }

        public static string NO_BIN_FILE { get { return LanguageMessage.GetMessageString("E2001"); } }

        public static string BIN_FILE_WITHOUT_OTP { get { return LanguageMessage.GetMessageString("E2002"); } }

        public static string BIN_FILE_OTP_OLD { get { return LanguageMessage.GetMessageString("E2003"); } }

        public static string BIN_FILE_NOT_FOUND { get { return LanguageMessage.GetMessageString("E2004"); } }

        public static string BIN_NOT_MATCH_CHIP { get { return LanguageMessage.GetMessageString("E2005"); } }

        public static string BIN_NOT_DOWNLOADED { get { return LanguageMessage.GetMessageString("E2006"); } }

        public static string SUSPEND_UPDATE { get { return LanguageMessage.GetMessageString("E2007"); } }

        public static string RESUME_UPDATE { get { return LanguageMessage.GetMessageString("E2008"); } }

        public static string BIN_CHANGE { get { return LanguageMessage.GetMessageString("E2009"); } }

        /// <summary>
        /// This key is E2012; the numbering goes from E2009 to E2012.
        /// </summary>
        public static string BIN_NOT_SUPPORT_ROLLING_CODE { get { return LanguageMessage.GetMessageString("E2012"); } }

        public static string NO_MATCH_BIN { get { return LanguageMessage.GetMessageString("E2013"); } }

        public static string MATCH_BIN { get { return LanguageMessage.GetMessageString("E2014"); } }

        public static string ENFORCE_PROGRAM_DOWNLOAD { get { return LanguageMessage.GetMessageString("E2015"); } }

        public static string InputOtpBodyError { get { return LanguageMessage.GetMessageString("E2016"); } }

        public static string InputCodeChecksumError { get { return LanguageMessage.GetMessageString("E2017"); } }

        public static string PROTECT_STANDALONE_DOWNLOAD { get { return LanguageMessage.GetMessageString("E2018"); } }

        public static string InputCodeNumberError { get { return LanguageMessage.GetMessageString("E2019"); } }

        public static string AP_NOTE_17 { get { return LanguageMessage.GetMessageString("E2020"); } }

        public static string OTP_CONFIG_CHIP_NOT_MATCH { get { return LanguageMessage.GetMessageString("E2021"); } }

        public static string SelectItem { get { return LanguageMessage.GetMessageString("E2022"); } }

        public static string NotSupportLicenseBin { get { return LanguageMessage.GetMessageString("E2023"); } }

        public static string DeviceNotSupportIC { get { return LanguageMessage.GetMessageString("E2024"); } }

        public static string NoFreeSample { get { return LanguageMessage.GetMessageString("E2025"); } }

        public static string LicenseBinLimitDownloadTimes { get { return LanguageMessage.GetMessageString("E2026"); } }

        public static string NotSupportFreeSample { get { return LanguageMessage.GetMessageString("E2027"); } }

        public static string NotSupportUpdateSensitivity { get { return LanguageMessage.GetMessageString("E2028"); } }

        public static string ReadXxxFileError { get { return LanguageMessage.GetMessageString("E2029"); } }

        public static string NotFindOtpConfigFile { get { return LanguageMessage.GetMessageString("E2030"); } }

        public static string CheckIfWhiteSpace { get { return LanguageMessage.GetMessageString("E2031"); } }

        public static string NotSupportSaveAs { get { return LanguageMessage.GetMessageString("E2032"); } }

        public static string InputOtpRevisionError { get { return LanguageMessage.GetMessageString("E2033"); } }

        public static string NeedWritingTimes { get { return LanguageMessage.GetMessageString("E2034"); } }

        /// <summary>
        /// This key is E2049; the numbering jumps from E2034 to E2049.
        /// </summary>
        public static string FileIdNotExist { get { return LanguageMessage.GetMessageString("E2049"); } }

        public static string FileNotExist { get { return LanguageMessage.GetMessageString("E2050"); } }

        public static string NY5QBodyDifferent { get { return LanguageMessage.GetMessageString("E2051"); } }

        public static string NotSupportChecksumCompare { get { return LanguageMessage.GetMessageString("E2052"); } }

        public static string OptionWarning { get { return LanguageMessage.GetMessageString("E2053"); } }

        public static string CheckLvrWarning { get { return LanguageMessage.GetMessageString("E2054"); } }

        /// <summary>
        /// This key is E2057; the numbering jumps from E2054 to E2057.
        /// </summary>
        public static string FdbWarning { get { return LanguageMessage.GetMessageString("E2057"); } }

        #endregion

        #region T0000 view item

        /// <summary>
        /// ConfirmOk reads T0000 and OK reads E0000, so the button label and the status word are
        /// translated apart.
        /// </summary>
        public static string ConfirmOk { get { return LanguageMessage.GetMessageString("T0000"); } }

        /// <summary>
        /// Cancel (T0001) is separate from both cancel-session keys, E0002 and T0016.
        /// </summary>
        public static string Cancel { get { return LanguageMessage.GetMessageString("T0001"); } }

        public static string Comparing { get { return LanguageMessage.GetMessageString("T0002"); } }

        public static string ContentIdentical { get { return LanguageMessage.GetMessageString("T0003"); } }

        public static string ContentDifferent { get { return LanguageMessage.GetMessageString("T0004"); } }

        public static string BinFile { get { return LanguageMessage.GetMessageString("T0005"); } }

        public static string Downloading { get { return LanguageMessage.GetMessageString("T0006"); } }

        public static string BlankChecking { get { return LanguageMessage.GetMessageString("T0007"); } }

        /// <summary>
        /// Blank check, program and verify progress labels (T0007 to T0009) differ from their
        /// External counterparts (T0054 to T0057).
        /// </summary>
        public static string Programming { get { return LanguageMessage.GetMessageString("T0008"); } }

        public static string Verifying { get { return LanguageMessage.GetMessageString("T0009"); } }

        public static string Protecting { get { return LanguageMessage.GetMessageString("T0010"); } }

        public static string Erasing { get { return LanguageMessage.GetMessageString("T0011"); } }

        public static string Writing { get { return LanguageMessage.GetMessageString("T0012"); } }

        public static string EraseOk { get { return LanguageMessage.GetMessageString("T0013"); } }

        public static string WriteOk { get { return LanguageMessage.GetMessageString("T0014"); } }

        public static string VerifyOk { get { return LanguageMessage.GetMessageString("T0015"); } }

        public static string SessionCancel { get { return LanguageMessage.GetMessageString("T0016"); } }

        public static string EraseFailed { get { return LanguageMessage.GetMessageString("T0017"); } }

        public static string WriteFailed { get { return LanguageMessage.GetMessageString("T0018"); } }

        public static string VerifyFailed { get { return LanguageMessage.GetMessageString("T0019"); } }

        /// <summary>
        /// The rolling-code labels use T0020 to T0023 in the order Result0, Start, Increment,
        /// Result1, so the digit suffixes do not follow key order.
        /// </summary>
        public static string RollingCodeResult0 { get { return LanguageMessage.GetMessageString("T0020"); } }

        public static string RollingCodeStart { get { return LanguageMessage.GetMessageString("T0021"); } }

        public static string RollingCodeIncrement { get { return LanguageMessage.GetMessageString("T0022"); } }

        public static string RollingCodeResult1 { get { return LanguageMessage.GetMessageString("T0023"); } }

        public static string TrimInfo { get { return LanguageMessage.GetMessageString("T0024"); } }

        /// <summary>
        /// Allowed, used and remaining write-times labels are T0025 to T0027; RemainWriteTime
        /// (T0059) and RemainTimes (T0065) are further separate keys.
        /// </summary>
        public static string AllowedWriteTimes { get { return LanguageMessage.GetMessageString("T0025"); } }

        public static string UsedWriteTimes { get { return LanguageMessage.GetMessageString("T0026"); } }

        public static string RemainingWriteTimes { get { return LanguageMessage.GetMessageString("T0027"); } }

        public static string CodeChecksumResult { get { return LanguageMessage.GetMessageString("T0028"); } }

        public static string MultiBinCompare { get { return LanguageMessage.GetMessageString("T0029"); } }

        public static string InputPassword { get { return LanguageMessage.GetMessageString("T0030"); } }

        public static string PasswordError { get { return LanguageMessage.GetMessageString("T0031"); } }

        /// <summary>
        /// The download-mode labels come in pairs, one key without and one with download:
        /// T0032/T0033 and T0034/T0035 here, then T0089/T0090, T0093/T0094 and T0101/T0102 below;
        /// choosing between them is left to the caller.
        /// </summary>
        public static string EnforceProgramWithoutDownload { get { return LanguageMessage.GetMessageString("T0032"); } }

        public static string EnforceProgramWithDownload { get { return LanguageMessage.GetMessageString("T0033"); } }

        public static string EnableWithoutDownload { get { return LanguageMessage.GetMessageString("T0034"); } }

        public static string EnableWithDownload { get { return LanguageMessage.GetMessageString("T0035"); } }

        public static string DownloadActionLabel1 { get { return LanguageMessage.GetMessageString("T0036"); } }

        public static string DownloadActionLabel2 { get { return LanguageMessage.GetMessageString("T0037"); } }

        public static string WriteToOtp { get { return LanguageMessage.GetMessageString("T0038"); } }

        public static string DwonloadRollingCodeSetting { get { return LanguageMessage.GetMessageString("T0039"); } }

        public static string DwonloadRollingCodeAction { get { return LanguageMessage.GetMessageString("T0040"); } }

        public static string WriteDownloadBin { get { return LanguageMessage.GetMessageString("T0041"); } }

        public static string DontShowAgain { get { return LanguageMessage.GetMessageString("T0042"); } }

        public static string Period { get { return LanguageMessage.GetMessageString("T0043"); } }

        public static string OtpIC { get { return LanguageMessage.GetMessageString("T0044"); } }

        /// <summary>
        /// The tooltip keys T0045 to T0051 run in the same order as the action properties they sit
        /// beside.
        /// </summary>
        public static string BlankCheckToolTip { get { return LanguageMessage.GetMessageString("T0045"); } }

        public static string ProgramToolTip { get { return LanguageMessage.GetMessageString("T0046"); } }

        public static string VerifyToolTip { get { return LanguageMessage.GetMessageString("T0047"); } }

        public static string ProtectToolTip { get { return LanguageMessage.GetMessageString("T0048"); } }

        public static string DownloadToolTip { get { return LanguageMessage.GetMessageString("T0049"); } }

        public static string WriteToolTip { get { return LanguageMessage.GetMessageString("T0050"); } }

        public static string OtpCancelToolTip { get { return LanguageMessage.GetMessageString("T0051"); } }

        public static string OtpWriterSelectKeyLock { get { return LanguageMessage.GetMessageString("T0052"); } }

        public static string WriteSPIFlash { get { return LanguageMessage.GetMessageString("T0053"); } }

        /// <summary>
        /// The External labels use T0054 to T0057, in the same order as the internal progress
        /// labels.
        /// </summary>
        public static string ExternalBlankCheck { get { return LanguageMessage.GetMessageString("T0054"); } }

        public static string ExternalErasing { get { return LanguageMessage.GetMessageString("T0055"); } }

        public static string ExternalProgramming { get { return LanguageMessage.GetMessageString("T0056"); } }

        public static string ExternalVerifying { get { return LanguageMessage.GetMessageString("T0057"); } }

        public static string CheckFirmwareVersion { get { return LanguageMessage.GetMessageString("T0058"); } }

        public static string RemainWriteTime { get { return LanguageMessage.GetMessageString("T0059"); } }

        public static string RecallWriteTime { get { return LanguageMessage.GetMessageString("T0060"); } }

        public static string RecallWriteTimeSuccess { get { return LanguageMessage.GetMessageString("T0061"); } }

        public static string RecallWarning { get { return LanguageMessage.GetMessageString("T0062"); } }

        public static string CyberonVrNotice { get { return LanguageMessage.GetMessageString("T0063"); } }

        public static string RecallTimesLinkFail { get { return LanguageMessage.GetMessageString("T0064"); } }

        public static string RemainTimes { get { return LanguageMessage.GetMessageString("T0065"); } }

        public static string NxpFdb { get { return LanguageMessage.GetMessageString("T0066"); } }

        public static string NxpOtp { get { return LanguageMessage.GetMessageString("T0067"); } }

        public static string StandAloneMode { get { return LanguageMessage.GetMessageString("T0068"); } }

        public static string NX1FDBWarning { get { return LanguageMessage.GetMessageString("T0069"); } }

        /// <summary>
        /// DontShowToday (T0070), DontShowAgain (T0042) and DontShowWeek (T0091) are three separate
        /// keys.
        /// </summary>
        public static string DontShowToday { get { return LanguageMessage.GetMessageString("T0070"); } }

        public static string VrRoyaltyPaid { get { return LanguageMessage.GetMessageString("T0071"); } }

        public static string VrRoyaltyWarning { get { return LanguageMessage.GetMessageString("T0072"); } }

        public static string LvrQuestion { get { return LanguageMessage.GetMessageString("T0073"); } }

        public static string DevicePhaseOut { get { return LanguageMessage.GetMessageString("T0074"); } }

        public static string NY5PJDac { get { return LanguageMessage.GetMessageString("T0075"); } }

        public static string ChangeFrmware { get { return LanguageMessage.GetMessageString("T0076"); } }

        public static string FindNewVersion { get { return LanguageMessage.GetMessageString("T0077"); } }

        public static string ConnetInternet { get { return LanguageMessage.GetMessageString("T0078"); } }

        public static string ToolExpired { get { return LanguageMessage.GetMessageString("T0079"); } }

        /// <summary>
        /// Key numbering jumps here from T0079 to T0084.
        /// </summary>
        public static string NY8AE51DWarning { get { return LanguageMessage.GetMessageString("T0084"); } }

        public static string NY8BE62DWarning { get { return LanguageMessage.GetMessageString("T0085"); } }

        public static string FdbDownloading { get { return LanguageMessage.GetMessageString("T0086"); } }

        public static string FdbDownloadOk { get { return LanguageMessage.GetMessageString("T0087"); } }

        public static string FdbDownloadFail { get { return LanguageMessage.GetMessageString("T0088"); } }

        public static string VerifyOnlyWithoutDownload { get { return LanguageMessage.GetMessageString("T0089"); } }

        public static string VerifyOnlyWithDownload { get { return LanguageMessage.GetMessageString("T0090"); } }

        public static string DontShowWeek { get { return LanguageMessage.GetMessageString("T0091"); } }

        public static string Ny7OtpWarning { get { return LanguageMessage.GetMessageString("T0092"); } }

        public static string CustomEEPROMWithoutDownload { get { return LanguageMessage.GetMessageString("T0093"); } }

        public static string CustomEEPROMWithDownload { get { return LanguageMessage.GetMessageString("T0094"); } }

        public static string DeviceNotSupport { get { return LanguageMessage.GetMessageString("T0095"); } }

        public static string DownloadAction { get { return LanguageMessage.GetMessageString("T0096"); } }

        public static string DetectingDevice { get { return LanguageMessage.GetMessageString("T0097"); } }

        /// <summary>
        /// Device, success and fail counts use consecutive keys T0098 to T0100.
        /// </summary>
        public static string DeviceCount { get { return LanguageMessage.GetMessageString("T0098"); } }

        public static string SuccessCount { get { return LanguageMessage.GetMessageString("T0099"); } }

        public static string FailCount { get { return LanguageMessage.GetMessageString("T0100"); } }

        public static string FTRamTestWithoutDownload { get { return LanguageMessage.GetMessageString("T0101"); } }

        public static string FTRamTestWithDownload { get { return LanguageMessage.GetMessageString("T0102"); } }

        public static string MtpCancelEraseTooltip { get { return LanguageMessage.GetMessageString("T0103"); } }

        public static string DowngradeFirmware { get { return LanguageMessage.GetMessageString("T0104"); } }

        /// <summary>
        /// The on/off writer settings come in key pairs: select key T0105/T0106, buzzer T0107/T0108
        /// and display T0112/T0113.
        /// </summary>
        public static string WriterSelectKeyLocked { get { return LanguageMessage.GetMessageString("T0105"); } }

        public static string WriterSelectKeyUnLocked { get { return LanguageMessage.GetMessageString("T0106"); } }

        public static string WriterBuzzerEnabled { get { return LanguageMessage.GetMessageString("T0107"); } }

        public static string WriterBuzzerDisabled { get { return LanguageMessage.GetMessageString("T0108"); } }

        public static string CheckFirmwareMSG { get { return LanguageMessage.GetMessageString("T0109"); } }

        /// <summary>
        /// CanEnforce and CannotEnforce use T0110 and T0111, so the caller picks one by the
        /// outcome.
        /// </summary>
        public static string CanEnforce { get { return LanguageMessage.GetMessageString("T0110"); } }

        public static string CannotEnforce { get { return LanguageMessage.GetMessageString("T0111"); } }

        public static string WriterDisplayEnabled { get { return LanguageMessage.GetMessageString("T0112"); } }

        public static string WriterDisplayDisabled { get { return LanguageMessage.GetMessageString("T0113"); } }

        #endregion

        #region T1000 program ui

        /// <summary>
        /// T1000 is the only key in this block.
        /// </summary>
        public static string Product { get { return LanguageMessage.GetMessageString("T1000"); } }

        #endregion  
    }
}
