/*
 * Backs a dialog where the user confirms what will be programmed: IC body and optional revision,
 * code number, code checksum, a program-times limit and, for a licensed bin of one part, a license
 * password. Typing is only filtered by character on the revision and program-times boxes. All real
 * checks run together when OkCommand executes, in a fixed order, and DialogResult becomes true
 * only if every check passes. CompareOtpBodyName sets TargertOtp, which the final OTP-config check
 * reads. ValidateLicensePassWord reuses the code number that ValidateCodeNumber has already
 * matched.
 */
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;
using Q_Writer.Model;
using Q_Writer.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Q_Writer.ViewModel
{
    public class CpUserCheckViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Accepts either five alphanumerics starting with a letter or three alphanumerics, each
        /// optionally followed by one lowercase letter. Group 1 keeps the code without that letter.
        /// For example, "A1B2Cx" gives "A1B2C", "ab1c" gives "ab1", and "A1B2" fails.
        /// </summary>
        private readonly Regex _codeNumbeRegex =
                new Regex(@"^(([A-Za-z][0-9A-Za-z]{4})|([0-9A-Za-z]{3}))[a-z]?$");

        private readonly absBinFile _binFile;
        private readonly WriterConfigData _configData;
        private readonly Quaneno.Configure.Core.OTPConifgFile _otpConfig;
        /// <summary>
        /// Both the starting value and the upper bound of ProgramTimes: 150000 passes the OK check,
        /// 150001 is rejected.
        /// </summary>
        private const int LimitedMaxProgramTimes = 150000;
        /// <summary>
        /// True when either mode flag is passed. In that mode a revision is required, and revision
        /// input is open from the start.
        /// </summary>
        private readonly bool _unlockMode;

        private bool? _dialogResult;
        private bool _requireLicensePassWord = false;
        private bool _canInputRevision;
        private string _revision;
        private bool _supportSelectSpiFlashErase;
        private bool _enableSpiFlashErase;

        private RelayCommand<TextCompositionEventArgs> _downloadTimesParsingCommand;
        private RelayCommand<TextCompositionEventArgs> _revisionParsingCommand;
        private RelayCommand _oKCommand;
        private RelayCommand _unlockRevisionCommand;

        /// <summary>
        /// Starts true. During OK it is set to false when a license password is required but left
        /// blank or wrong, and nothing in this class sets it back to true.
        /// </summary>
        public bool PermitOtpAllRevision { get; private set; } = true;

        private string _bodyName = string.Empty;
        private string _codeNumber = string.Empty;
        private string _codeChecksum = string.Empty;
        private string _licensePassWord = string.Empty;
        private int _programTimes = LimitedMaxProgramTimes;

        public CpUserCheckViewModel(absBinFile binFile, WriterConfigData config, Quaneno.Configure.Core.OTPConifgFile otpConfig, bool taiwanCpMode, bool engineerMode)
        {
            _binFile = binFile;
            _configData = config;
            _otpConfig = otpConfig;
            // A password is required only when the bin is a license file and its chip's OtpPN is
            // this one part.
            RequireLicensePassWord = binFile.IsLicense && binFile.Chip.OtpPN == OtpId.IN28S04_PN_32_E01;
            // On two bools, | evaluates both operands and gives the same result as ||.
            _unlockMode = taiwanCpMode | engineerMode;
            CanInputRevision = _unlockMode;
            // Offered only when the application flag is set and the bin is an SPI flash pack or
            // its chip family is FAMTNKASPI.
            SupportSelectSpiFlashErase = QWriter.ApplicationInfo.TWSZOffice && (binFile.IsSpiFlashPackFile || binFile.Chip.ChipFamily == ChipFamily.FAMTNKASPI);
        }

        /// <summary>
        /// Set by CompareOtpBodyName: the resolved body (for the given revision, if any) on
        /// success, and the Unknown body on several of its failure paths. ExecuteOkCommand reads it
        /// in its final OTP-config check.
        /// </summary>
        public Otp TargertOtp { get; private set; }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            // Unlike the other setters, this one raises PropertyChanged on every assignment, even
            // when the value is unchanged.
            set
            {
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        public string BodyName
        {
            get { return _bodyName; }
            set
            {
                if (_bodyName == value)
                {
                    return;
                }
                _bodyName = value;
                RaisePropertyChanged("BodyName");
            }
        }

        public string CodeNumber
        {
            get { return _codeNumber; }
            set
            {
                if (_codeNumber == value)
                {
                    return;
                }
                _codeNumber = value;
                RaisePropertyChanged("CodeNumber");
            }
        }

        public string CodeChecksum
        {
            get { return _codeChecksum; }
            set
            {
                if (_codeChecksum == value)
                {
                    return;
                }
                _codeChecksum = value;
                RaisePropertyChanged("CodeChecksum");
            }
        }

        public bool RequireLicensePassWord
        {
            get { return _requireLicensePassWord; }

            set
            {
                if (_requireLicensePassWord == value)
                {
                    return;
                }

                _requireLicensePassWord = value;
                RaisePropertyChanged("RequireLicensePassWord");
            }
        }

        public string LicensePassWord
        {
            get { return _licensePassWord; }

            set
            {
                if (_licensePassWord == value)
                {
                    return;
                }

                _licensePassWord = value;
                RaisePropertyChanged("LicensePassWord");
            }
        }

        public bool CanInputRevision
        {
            get { return _canInputRevision; }
            set
            {
                if (_canInputRevision == value)
                {
                    return;
                }
                _canInputRevision = value;
                RaisePropertyChanged("CanInputRevision");
            }
        }

        public string Revision
        {
            get { return _revision; }
            set
            {
                if (_revision == value)
                {
                    return;
                }
                _revision = value;
                RaisePropertyChanged("Revision");
            }
        }

        public int ProgramTimes
        {
            get { return _programTimes; }
            set
            {
                if (_programTimes == value)
                {
                    return;
                }
                _programTimes = value;
                RaisePropertyChanged("ProgramTimes");
            }
        }

        public bool SupportSelectSpiFlashErase
        {
            get { return _supportSelectSpiFlashErase; }
            set
            {
                if (_supportSelectSpiFlashErase == value)
                {
                    return;
                }
                _supportSelectSpiFlashErase = value;
                RaisePropertyChanged("SupportSelectSpiFlashErase");
            }
        }

        public bool EnableSpiFlashErase
        {
            get { return _enableSpiFlashErase; }
            set
            {
                if (_enableSpiFlashErase == value)
                {
                    return;
                }
                _enableSpiFlashErase = value;
                RaisePropertyChanged("EnableSpiFlashErase");
            }
        }

        public RelayCommand<TextCompositionEventArgs> DownloadTimesParsingCommand
        {
            get
            {
                return _downloadTimesParsingCommand ??
                    (_downloadTimesParsingCommand = new RelayCommand<TextCompositionEventArgs>(ExecuteDownloadTimesInput));
            }
        }

        /// <summary>
        /// Setting Handled to true cancels the typed text, so only digits and underscores are let
        /// through. ProgramTimes is still range-checked in ExecuteOkCommand.
        /// </summary>
        private void ExecuteDownloadTimesInput(TextCompositionEventArgs e)
        {
            var regex = new Regex(@"^[0-9_]*$");
            e.Handled = !regex.IsMatch(e.Text);
        }

        public RelayCommand<TextCompositionEventArgs> PreviewRevisionTextInputCommand
        {
            get
            {
                return _revisionParsingCommand ??
                    (_revisionParsingCommand = new RelayCommand<TextCompositionEventArgs>(ExecuteRevisionTextParsing));
            }
        }

        /// <summary>
        /// Lets only letters through while typing. Revision text is turned into a ChipRevision
        /// later, in CompareOtpBodyName.
        /// </summary>
        private void ExecuteRevisionTextParsing(TextCompositionEventArgs e)
        {
            var regex = new Regex(@"^[a-zA-Z]*$");
            e.Handled = !regex.IsMatch(e.Text);
        }



        public RelayCommand OkCommand
        {
            get { return _oKCommand ?? (_oKCommand = new RelayCommand(ExecuteOkCommand)); }
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure; most checks show their
        /// own error box. CompareOtpBodyName must run before the last check because it sets
        /// TargertOtp. ValidateCodeNumber must run before ValidateLicensePassWord, which reads the
        /// regex match of the same code.
        /// </summary>
        private void ExecuteOkCommand()
        {
            if (CheckTextWithWhiteSpace() == false)
            {
                return;
            }

            if (CompareOtpBodyName() == false)
            {
                return;
            }

            if (ValidateCodeNumber() == false)
            {
                return;
            }

            // CompareCodechecksum shows nothing itself, so the error box for this check is raised
            // here.
            if (CompareCodechecksum() == false)
            {
                MessageBoxService.ShowError(MessageTable.InputCodeChecksumError);
                return;
            }

            // Only the upper bound is checked here.
            if (ProgramTimes > LimitedMaxProgramTimes)
            {
                MessageBoxService.ShowError(MessageTable.SETERROR);
                return;
            }

            if (RequireLicensePassWord)
            {
                if (string.IsNullOrEmpty(LicensePassWord))
                {
                    // A blank password is not an error: OK continues, but PermitOtpAllRevision is
                    // turned off.
                    PermitOtpAllRevision = false;
                }
                else if (ValidateLicensePassWord(LicensePassWord) == false)
                {
                    PermitOtpAllRevision = false;
                    // Logs time, body, code number and checksum, with the password replaced by
                    // asterisks. A log entry is added only when the password is wrong.
                    QWriter.CpDataService.CpInputDataLog.Add(string.Format("{0} {1} {2} {3} {4}", DateTime.Now, BodyName, CodeNumber, CodeChecksum, "********"));
                    MessageBoxService.ShowError(MessageTable.PasswordError);
                    return;
                }
            }

            // UseOtpConfigFile is asked about the body CompareOtpBodyName selected, so an OTP
            // config file is demanded only when that body needs one.
            if (_binFile.UseOtpConfigFile(TargertOtp) && _otpConfig == null)
            {
                MessageBoxService.ShowError(MessageTable.NotFindOtpConfigFile);
                return;
            }

            DialogResult = true;
        }

        public RelayCommand UnlockRevisionCommand
        {
            get { return _unlockRevisionCommand ?? (_unlockRevisionCommand = new RelayCommand(ExecuteUnlockRevisionCommand)); }
        }

        /// <summary>
        /// Enables revision input only when the password dialog returns true. Cancelling leaves
        /// CanInputRevision unchanged.
        /// </summary>
        private void ExecuteUnlockRevisionCommand()
        {
            var vm = new PasswordViewModel("REVISION_UNLOCK_PASSWORD");
            if (DialogService.ShowDialog<PasswordView>(this, vm, true) != true)
            {
                return;
            }
            CanInputRevision = true;
        }

        /// <summary>
        /// Resolves BodyName, plus Revision when one is given, into a body and checks that the bin
        /// can produce a buffer for it. When an OTP config file names a body, the two must resolve
        /// to the same Id. On success TargertOtp holds the matching body; buffer errors are
        /// reported through ShowErrorCodeMessage.
        /// </summary>
        private bool CompareOtpBodyName()
        {
            // [QWRT-1487] TWCPOffice1 版本不允許複版不輸入版本的情形
            if (_unlockMode && string.IsNullOrEmpty(Revision))
            {
                MessageBoxService.ShowError(MessageTable.InputOtpRevisionError);
                return false;
            }

            var revision = Revision;
            var bodyTable = OtpManager.GetBody(BodyName);
            if (bodyTable.Id == OtpId.Unknown)
            {
                TargertOtp = OtpManager.GetBody(OtpId.Unknown);
                MessageBoxService.ShowError(MessageTable.InputOtpBodyError);
                return false;
            }

            if (!string.IsNullOrEmpty(_otpConfig?.Body))
            {
                var otpConfigData = OtpManager.GetBody(_otpConfig.Body);
                if (otpConfigData.Id == OtpId.Unknown)
                {
                    MessageBoxService.ShowError("Not support IC.");
                    return false;
                }
                if (otpConfigData.Id != bodyTable.Id)
                {
                    TargertOtp = OtpManager.GetBody(OtpId.Unknown);
                    MessageBoxService.ShowError(MessageTable.InputOtpBodyError);
                    return false;
                }
            }

            BinBufferResult result;
            // With no revision, the buffer is built for the body Id alone.
            if (string.IsNullOrEmpty(revision))
            {
                result = _binFile.GetOtpBuffer(bodyTable.Id, _configData);
                if (result.Ok)
                {
                    TargertOtp = OtpManager.GetBody(bodyTable.Id);
                    return true;
                }
                ShowErrorCodeMessage(result.ErrorCode, bodyTable);
            }
            else
            {
                ChipRevision r;
                // Parsing ignores case, and text that names no ChipRevision member fails here.
                if (!Enum.TryParse(revision.ToUpper(), true, out r))
                {
                    MessageBoxService.ShowError(MessageTable.InputOtpRevisionError);
                    return false;
                }

                // The body must exist for that revision before a buffer is requested.
                if (OtpManager.GetBody(bodyTable.Id,
                    r).Id == OtpId.Unknown)
                {
                    TargertOtp = OtpManager.GetBody(OtpId.Unknown);
                    MessageBoxService.ShowError(MessageTable.InputOtpBodyError);
                    return false;
                }

                result = _binFile.GetOtpBuffer(bodyTable.Id,
                   r,
                   _configData);
                if (result.Ok)
                {
                    TargertOtp = OtpManager.GetBody(bodyTable.Id,
                   r);
                    return true;
                }
                ShowErrorCodeMessage(result.ErrorCode, bodyTable);
            }
            // Reached only after a failed GetOtpBuffer, whose error has already been shown.
            TargertOtp = OtpManager.GetBody(OtpId.Unknown);
            return false;
        }

        /// <summary>
        /// Parses the entered text as hex and re-formats it to at least six uppercase digits before
        /// an ordinal, case-insensitive compare with the bin checksum. For example, "1a2b" becomes
        /// 6699, then "001A2B". Any parse failure, such as non-hex text or a value too large for
        /// int, returns false.
        /// </summary>
        private bool CompareCodechecksum()
        {
            string codechecksum;
            try
            {
                codechecksum = Convert.ToInt32(CodeChecksum, 16).ToString("X6");
            }
            catch (Exception)
            {
                return false;
            }
            return string.Compare(_binFile.Checksum, codechecksum, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private bool ValidateCodeNumber()
        {
            // Null becomes empty text, so Match never receives null, and an empty code simply
            // fails the pattern.
            var codeNumber = string.IsNullOrEmpty(CodeNumber) ? string.Empty : CodeNumber;
            var match = _codeNumbeRegex.Match(codeNumber);
            if (!match.Success)
            {
                MessageBoxService.ShowError(MessageTable.InputCodeNumberError);
                return false;
            }

            // The base code without any trailing lowercase letter. It is what gets compared with
            // the config file and fed into the license hash.
            var realCodeNumber = match.Groups[1].Value;

            // 5碼 codenumber，檢查otpconfig不為null，以及與 otpconfig 所指定相同。
            if (codeNumber.Length == 5 && _otpConfig == null)
            {
                MessageBoxService.ShowError(MessageTable.NotFindOtpConfigFile);
                return false;
            }

            // When a config file is loaded, its CodeNumber must equal the base code, ignoring
            // case.
            if (_otpConfig != null &&
                string.Compare(_otpConfig.CodeNumber, realCodeNumber, StringComparison.OrdinalIgnoreCase) != 0)
            {
                MessageBoxService.ShowError(MessageTable.InputCodeNumberError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a SHA-512 digest of the bin checksum text, then the raw bin file bytes, then the
        /// base code number, and compares its Base64 form with the entered password. The byte order
        /// is part of the result: putting the same parts in any other order gives a different
        /// digest.
        /// </summary>
        private bool ValidateLicensePassWord(string licensePassWord)
        {
            if (RequireLicensePassWord == false)
            {
                return true;
            }

            using (var stream = new MemoryStream())
            {
                // Relies on ValidateCodeNumber having already matched this text. If it had not
                // matched, group 1 would be empty text.
                var match = _codeNumbeRegex.Match(CodeNumber);
                var codeNumber = match.Groups[1].Value;

                stream.Position = 0;
                var byteArray = new List<byte>();
                byteArray.AddRange(Encoding.UTF8.GetBytes(_binFile.Checksum));
                byteArray.AddRange(File.ReadAllBytes(_binFile.FilePath));
                byteArray.AddRange(Encoding.UTF8.GetBytes(codeNumber));

                HashAlgorithm sha512;
                // On OS version 5.1 the SHA512.Create factory is used, and elsewhere the CSP
                // class. Both produce the same SHA-512 digest.
                if (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 1)
                {
                    sha512 = System.Security.Cryptography.SHA512.Create();
                }
                else
                {
                    sha512 = new System.Security.Cryptography.SHA512CryptoServiceProvider();
                }

                // The string == compare is ordinal and case-sensitive, which suits Base64 text
                // where case matters.
                return Convert.ToBase64String(sha512.ComputeHash(byteArray.ToArray())) == licensePassWord;
            }
        }

        /// <summary>
        /// Maps a buffer error to a message: Mismatch names the body Id, BinOverflow gets its own
        /// message, and every other code falls back to the body input error.
        /// </summary>
        private static void ShowErrorCodeMessage(BinBufferErrorCode errorCode, Otp otp)
        {
            switch (errorCode)
            {
                case BinBufferErrorCode.Mismatch:
                    MessageBoxService.ShowError(string.Format(MessageTable.BIN_NOT_MATCH_CHIP, otp.Id));
                    break;
                case BinBufferErrorCode.BinOverflow:
                    MessageBoxService.ShowError(MessageTable.ROM_EXCEED);
                    break;
                default:
                    MessageBoxService.ShowError(MessageTable.InputOtpBodyError);
                    break;
            }
        }

        /// <summary>
        /// Rejects any whitespace, including a space inside the text, in body, code number,
        /// checksum and password. Revision is not checked here; while typing it is limited to
        /// letters.
        /// </summary>
        private bool CheckTextWithWhiteSpace()
        {
            if (BodyName.Any(Char.IsWhiteSpace) || CodeNumber.Any(Char.IsWhiteSpace) ||
                CodeChecksum.Any(x => Char.IsWhiteSpace(x)) || LicensePassWord.Any(Char.IsWhiteSpace))
            {
                MessageBoxService.ShowError(MessageTable.CheckIfWhiteSpace);
                return false;
            }
            return true;
        }
    }
}
