/*
 * Turns a selected bin file into a write-count-limited copy. Set runs a fixed sequence of local
 * checks, then the server checks, and returns false with a localized message at the first failure.
 * When everything passes it asks the web service for a limit file and converts the bin into the
 * SaveAs path. It then rewrites that output one or two more times, each time by moving it to a
 * temp file and writing it back. The options share the project's rules table, and LanguageChange
 * refreshes only the rule-backed ones.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Core.Rules;
using Quaneno.OTP_Writing_Times.Core.Service;
using Quaneno.Util;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Quaneno.OTP_Writing_Times.Core
{
    public class SetWriteTime
    {
        #region Property

        public ClientInformation Information { get; }

        public RuleOption<string> SelectBin { get; }

        public RuleOption<string> SaveAs { get; }

        public ValidationRuleOption<int> AbleToWrite { get; }

        public BaseOption<string> CyberonVR { get; }

        public BaseOption<string> PartNo { get; }

        public BaseOption<string> CodeChecksum { get; }

        public RuleListOption<PartSelectionType> PartSelection { get; }

        #endregion Property

        #region Constructor

        internal SetWriteTime(ClientInformation information, RulesTable ruleTable)
        {
            Information = information;
            SelectBin = new RuleOption<string>(string.Empty, true, ItemType.SelectBin, ruleTable, true);
            SaveAs = new RuleOption<string>(string.Empty, true, ItemType.SaveAs, ruleTable, false);
            // The write count starts at 5000, which lies inside the range Set accepts.
            AbleToWrite = new ValidationRuleOption<int>(5000, true, ItemType.AbleToWrite, ruleTable, false);
            PartNo = new BaseOption<string>(string.Empty, false);
            CodeChecksum = new BaseOption<string>(string.Empty, false);
            CyberonVR = new BaseOption<string>(string.Empty, false);
            // The default part selection is the royalty-paid one, so unless it is changed Set
            // strips the OTP0_Bit license ID and may append reader-limit data.
            PartSelection = new RuleListOption<PartSelectionType>(PartSelectionType.NX12P44A_VR_Royalty_Paid, false, ItemType.PartSelection, ruleTable);
        }

        #endregion Constructor

        #region Public Method

        /// <summary>
        /// 執行產生時效檔
        /// </summary>
        /// <returns> 結果,成功與否</returns>
        public Tuple<bool, string> Set()
        {
            // The accepted range is 1 to 1048575 inclusive: 5000 passes, while 0 and 1048576 are
            // rejected.
            if (AbleToWrite.Value < 1 || AbleToWrite.Value > 1048575)
            {
                return new Tuple<bool, string>(false, ErrorCode.E0006.GetMaessage());
            }

            if (string.IsNullOrEmpty(SelectBin.Value) || !File.Exists(SelectBin.Value))
            {
                return new Tuple<bool, string>(false, ErrorCode.E0007.GetMaessage());
            }

            if (Information.ProductApplication.Value.Length > 256)
            {
                return new Tuple<bool, string>(false, ErrorCode.E000C.GetMaessage());
            }

            // Rejects text that starts with "=" and has at least one more character, such as
            // "=abc"; a lone "=" still passes because .+ needs one more character.
            if (Regex.IsMatch(Information.ProductApplication.Value, @"^={1}.+$"))
            {
                return new Tuple<bool, string>(false, ErrorCode.E000D.GetMaessage("="));
            }

            var binResult = BinFileManager.Read(SelectBin.Value);
            // A bin that already carries a write-time limit is rejected, as is a bin that could
            // not be read.
            if (binResult == null || binResult.IsReadOk == false || binResult.BinFile == null || binResult.BinFile.IsLimitWriteTime)
            {
                return new Tuple<bool, string>(false, ErrorCode.E0004.GetMaessage());
            }

            if (binResult.BinFile.Chip.ChipFamily == ChipFamily.Unknown)
            {
                return new Tuple<bool, string>(false, ErrorCode.E0004.GetMaessage());
            }
            else
            {
                if (!binResult.BinFile.IsSupportOtp)
                {
                    return new Tuple<bool, string>(false, ErrorCode.E0004.GetMaessage());
                }
            }

            // The recommended OTP is tried first, then every OTP body of the chip family; the same
            // ID may appear twice, and Any stops at the first ID that yields a usable buffer.
            var otps = new List<OtpId> { BinFileManager.RecommendedOtp(binResult.BinFile) };
            otps.AddRange(OtpManager.GetBodies(binResult.BinFile.Chip.ChipFamily).Select(otp => otp.Id));

            if (!otps.Select(id => binResult.BinFile.GetOtpBuffer(id, new ConfigData(binResult.BinFile)))
                     .Any(binBufferResult => binBufferResult != null && binBufferResult.Ok && binBufferResult.Buffer != null))
            {
                return new Tuple<bool, string>(false, ErrorCode.E0004.GetMaessage());
            }

            // The server's library-version check supplies its own error code, which is turned into
            // the returned message.
            var verify = WebService.IsValidLibraryVersion();
            if (!verify.Item1)
            {
                return new Tuple<bool, string>(false, verify.Item2.GetMaessage());
            }

            // Any license in the bin whose ID is not supported for its chip family rejects the
            // file; for a family missing from the table, every license fails this test.
            if (binResult.BinFile.LicenseInformation != null &&
                binResult.BinFile.LicenseInformation.Any(license => ProtectService.SupportLicenseIDs(binResult.BinFile.Chip.ChipFamily).All(licenseID => licenseID.Key != license.ID)))
            {
                return new Tuple<bool, string>(false, ErrorCode.E0004.GetMaessage());
            }

            if (string.IsNullOrEmpty(SaveAs.Value))
            {
                return new Tuple<bool, string>(false, ErrorCode.E0008.GetMaessage());
            }


            if (SystemInfo.AreAccessRulesProtected(SaveAs.Value))
            {
                return new Tuple<bool, string>(false, ErrorCode.E0003.GetMaessage(Path.GetFileName(SaveAs.Value)));
            }

            var fileName = Path.GetFileName(SaveAs.Value);
            // The limit counts the whole file name including its extension; the message receives
            // both the name and its length.
            if (fileName.Length > 40)
            {
                return new Tuple<bool, string>(false, ErrorCode.E0009.GetMaessage(fileName, fileName.Length));
            }

            // Licensed bins must have product application text before the server is contacted.
            if (binResult.BinFile.IsLicense && string.IsNullOrEmpty(Information.ProductApplication.Value))
            {
                return new Tuple<bool, string>(false, ErrorCode.E000B.GetMaessage());
            }

            var licenseIDs = new List<string>();
            if (binResult.BinFile.IsLicense && binResult.BinFile.LicenseInformation != null)
            {
                licenseIDs.AddRange(binResult.BinFile.LicenseInformation.Select(licenseInformation => licenseInformation.ID));
            }

            if (PartSelection.Value == PartSelectionType.NX12P44A_VR_Royalty_Paid)
            {
                // For the royalty-paid part, the license ID declared on OTP0_Bit is left out of
                // the list sent to the server; if that markup has no license attribute, nothing is
                // removed.
                var muLicenseID = EnumEx.GetAttributeOfType<QuanenoLicenseAttribute>(OtpMarkup.OTP0_Bit)?.LicenseID;
                if (!string.IsNullOrEmpty(muLicenseID) && licenseIDs.Contains(muLicenseID))
                {
                    licenseIDs.Remove(muLicenseID);
                }
            }

            if (binResult.BinFile.TryGetOption(OptionItem.CLIENT_KEY, out Option<string> clientKey) == false)
            {
                return new Tuple<bool, string>(false, ErrorCode.E0005.GetMaessage());
            }

            Option<string> vrKey = null;
            Option<string> readerKey = null;
            // Only when a remaining license ID belongs to the BT67X_BT68X set are both the VR key
            // and the reader key required; otherwise both stay null and empty strings are sent.
            if (licenseIDs.Any() && ProtectService.SupportLicenseIDs(ChipFamily.BT67X_BT68X).Select(item => item.Key).Any(item => licenseIDs.Contains(item)))
            {
                if (binResult.BinFile.TryGetOption(OptionItem.BT_698_VR_KEY, out vrKey) == false ||
                    binResult.BinFile.TryGetOption(OptionItem.BT_READER_KEY, out readerKey) == false)
                {
                    return new Tuple<bool, string>(false, ErrorCode.E0005.GetMaessage());
                }
            }

            // Only the file name of SaveAs is sent; a null result from the service is treated as
            // failure.
            string filePath = WebService.SetWriteTimes(Information.Client.Value, binResult.BinFile.Client, binResult.BinFile.Chip.ChipName, Path.GetFileName(SaveAs.Value),
                              AbleToWrite.Value, binResult.BinFile.Checksum, clientKey.Value, licenseIDs,
                              Information.ProductApplication.Value,
                              vrKey == null ? string.Empty : vrKey.Value,
                              readerKey == null ? string.Empty : readerKey.Value);
            if (filePath == null)
            {
                return new Tuple<bool, string>(false, ErrorCode.E0005.GetMaessage());
            }

            if (!BinFileManager.LimitWriteTimeBinFileConvert(SelectBin.Value, SaveAs.Value, filePath, Information.Client.Value))
            {
                return new Tuple<bool, string>(false, ErrorCode.E0005.GetMaessage());
            }

            // The steps after conversion are not wrapped in try/catch, so an IO exception from
            // File.Move or the helpers propagates out of Set instead of becoming E0005.
            if (!AnnexationToolInformation(SaveAs.Value))
            {
                return new Tuple<bool, string>(false, ErrorCode.E0005.GetMaessage());
            }

            // Reader-limit data, with version 1, is appended only to licensed bins for the
            // royalty-paid part, and only after the tool information has been added.
            if (binResult.BinFile.IsLicense && PartSelection.Value == PartSelectionType.NX12P44A_VR_Royalty_Paid)
            {
                if (!AppendReaderLimitInformation(SaveAs.Value, 1))
                {
                    return new Tuple<bool, string>(false, ErrorCode.E0005.GetMaessage());
                }
            }

            return new Tuple<bool, string>(true, ErrorCode.I0002.GetMaessage());
        }

        #endregion Public Method

        #region Private Method

        /// <summary>
        /// 加入Annexation Tool的相關訊息
        /// </summary>
        /// <param name="binFilePath"></param>
        /// <returns></returns>
        private static bool AnnexationToolInformation(string binFilePath)
        {
            // 在 .Net 中這是內定會回傳呼叫端的Assembly
            // 但目前測試工具流程執行需看執行程式若是桌面執行檔則需用 Assembly.GetEntryAssembly(), 測試工具則需使用Assembly.GetCallingAssembly()

            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();

            // If either product attribute is missing from the assembly, the file is left untouched
            // and true is returned.
            var productNameAttribute = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductNameAttribute));
            var productInformationAttribute = (QuanenoProductVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute));

            if (productNameAttribute != null && productInformationAttribute != null)
            {
                string tempFilePath = TempFileManager.RequestTempFilePath(EnumEx.GetFileTypeExtension(FileType.BIN));
                // The finished output is moved aside so the helper can read the temp copy and
                // write the stamped result back to the original path, using the product name plus
                // build version.
                File.Move(binFilePath, tempFilePath);
                return BinFileManager.AnnexationToolInformation(tempFilePath, binFilePath, productNameAttribute.ProductName + " " + productInformationAttribute.Version.BuildVersion);
            }

            return true;
        }

        /// <summary>
        /// 修改Reader限制資訊
        /// </summary>
        /// <param name="binFilePath"></param>
        /// <returns></returns>
        private static bool AppendReaderLimitInformation(string binFilePath, ulong limitVersion)
        {
            // This uses the same move-then-rewrite pattern as the tool-information step, so the
            // output path always holds the latest rewrite.
            string tempFilePath = TempFileManager.RequestTempFilePath(EnumEx.GetFileTypeExtension(FileType.BIN));
            File.Move(binFilePath, tempFilePath);
            return BinFileManager.AppendReaderLimitInformation(tempFilePath, binFilePath, limitVersion);
        }

        #endregion Private Method

        #region internal Method

        /// <summary>
        /// 指定與語系有關的項目重新顯示語系文字
        /// </summary>
        internal void LanguageChange()
        {
            // PartNo, CodeChecksum and CyberonVR are plain options with no rule text, so they are
            // not refreshed here.
            SelectBin.LanguageChange();
            SaveAs.LanguageChange();
            AbleToWrite.LanguageChange();
            PartSelection.LanguageChange();
        }

        #endregion internal Method
    }
}
