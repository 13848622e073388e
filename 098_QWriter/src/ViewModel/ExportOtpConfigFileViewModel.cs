/*
 * Backs a dialog that collects what is needed to export an OTP configuration from a bin file: a
 * chip body name, a five-character code number and trim settings. The constructor fills the trim
 * VDD choices from the file and preselects the trim offset and VDD from the given ConfigData.
 * OkCommand validates the input in a fixed order and stops at the first failure with an error box.
 * Only when every check passes does it set TargetBody and DialogResult. Callers then read
 * TargetBody, Protect, TrimVdd and TrimOffset from the view model.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.Bin.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Q_Writer.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// </summary>
    public class ExportOtpConfigFileViewModel : ViewModelBase
    {
        private readonly Quaneno.QWriter.Core.absBinFile _binFile;
        private readonly Quaneno.Bin.Core.ConfigData _configData;

        /// <summary>
        /// SetTrimSettingData must run before binding, because it assigns the _trimVddList field
        /// directly and raises no notification for it.
        /// </summary>
        public ExportOtpConfigFileViewModel(Quaneno.QWriter.Core.absBinFile binFile, ConfigData configData)
        {
            _binFile = binFile;
            _configData = configData;

            SetTrimSettingData(binFile, configData);

            SupportProtect = binFile.SupportCpProtect;
        }
        /// <summary>
        /// Stays null until OkCommand passes every check.
        /// </summary>
        public Quaneno.Core.Otp TargetBody { get; private set; }

        /// <summary>
        /// Converts the selected description back into a VoltageType through the helper. It depends
        /// on SelectTrimVdd, which OkCommand requires to be non-empty.
        /// </summary>
        internal Quaneno.Bin.Core.Options.VoltageType TrimVdd
        {
            get { return Quaneno.QWriter.Core.Helper.ConvetTrimVdd(SelectTrimVdd); }
        }

        /// <summary>
        /// Parses with the invariant culture, so the '.' decimal and leading '+' written by
        /// SetTrimSettingData round-trip; "+1.5" gives 1.5. A null or non-numeric selection makes
        /// float.Parse throw.
        /// </summary>
        internal float TrimOffset
        {
            get
            {
                return float.Parse(SelectTrimOffset, CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #region Data bind property

        private bool? _dialogResult;
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        private string _icBody;
        public string IcBody
        {
            get { return _icBody; }
            set
            {
                if (_icBody == value)
                    return;
                _icBody = value;
                RaisePropertyChanged("IcBody");
            }
        }

        private string _codeNumber;
        public string CodeNumber
        {
            get { return _codeNumber; }
            set
            {
                if (_codeNumber == value)
                    return;
                _codeNumber = value;
                RaisePropertyChanged("CodeNumber");
            }
        }

        #region TrimSetting

        private bool _supportTrimSetting;
        public bool SupportTrimSetting
        {
            get { return _supportTrimSetting; }
            set
            {
                if (_supportTrimSetting == value)
                    return;
                _supportTrimSetting = value;
                RaisePropertyChanged("SupportTrimSetting");
            }
        }

        private bool _supportTrimVdd;
        public bool SupportTrimVdd
        {
            get { return _supportTrimVdd; }
            set
            {
                if (_supportTrimVdd == value)
                    return;
                _supportTrimVdd = value;
                RaisePropertyChanged("SupportTrimVdd");
            }
        }

        private IEnumerable<string> _trimOffsetList = Quaneno.QWriter.Core.Helper.GetTrimOffsetList();
        public IEnumerable<string> TrimOffsetList
        {
            get { return _trimOffsetList; }
            set
            {
                // The incoming value must not be null, since SequenceEqual is called on it. An
                // equal sequence raises no notification.
                if (Enumerable.SequenceEqual(_trimOffsetList, value))
                    return;
                _trimOffsetList = value;
                RaisePropertyChanged("TrimOffsetList");
            }
        }

        /// <summary>
        /// Holds the EnumEx descriptions of the file's supported voltages. The same descriptions
        /// are what SelectTrimVdd is matched against.
        /// </summary>
        private List<string> _trimVddList;
        public List<string> TrimVddList
        {
            get { return _trimVddList; }
            set
            {
                if (Enumerable.SequenceEqual(_trimVddList, value))
                    return;
                _trimVddList = value;
                RaisePropertyChanged("TrimVddList");
            }
        }

        /// <summary>
        /// Kept as text in the format produced by SetTrimSettingData; TrimOffset parses it on
        /// demand.
        /// </summary>
        private string _selectTrimOffset;
        public string SelectTrimOffset
        {
            get { return _selectTrimOffset; }
            set
            {
                if (_selectTrimOffset == value)
                    return;
                _selectTrimOffset = value;
                RaisePropertyChanged("SelectTrimOffset");
            }
        }

        private string _selectTrimVdd;
        public string SelectTrimVdd
        {
            get { return _selectTrimVdd; }
            set
            {
                if (_selectTrimVdd == value)
                    return;
                _selectTrimVdd = value;
                RaisePropertyChanged("SelectTrimVdd");
            }
        }
        #endregion

        private bool _supportProtect;
        public bool SupportProtect
        {
            get { return _supportProtect; }
            set
            {
                if (_supportProtect == value)
                    return;
                _supportProtect = value;
                RaisePropertyChanged("SupportProtect");
            }
        }

        private bool _protect;
        public bool Protect
        {
            get { return _protect; }
            set
            {
                if (_protect == value)
                    return;
                _protect = value;
                RaisePropertyChanged("Protect");
            }
        }

        #endregion

        #region Command

        private RelayCommand _oKFileCommand;
        public RelayCommand OkCommand
        {
            get { return _oKFileCommand ?? (_oKFileCommand = new RelayCommand(ExecuteOkCommand)); }
        }
        /// <summary>
        /// Accepts one letter followed by exactly four letters or digits, five characters in all.
        /// "A1b2C" matches, while "1ABCD" and "ABCDEF" do not.
        /// </summary>
        private readonly Regex _codeNumbeRegex = new Regex("^[A-Za-z][a-zA-Z0-9]{4}$");
        /// <summary>
        /// The checks run in this order: chip body, buffer generation, code number presence, code
        /// number format and trim VDD selection. Only the first failure is reported.
        /// </summary>
        private void ExecuteOkCommand()
        {
            // An id of -1 means the name in IcBody did not resolve to a known body.
            Quaneno.Core.Otp otpBody = Quaneno.Core.OtpManager.GetBody(IcBody);
            if ((int)otpBody.Id == -1)
            {
                MessageBoxService.ShowError(Quaneno.QWriter.Core.MessageTable.InputOtpBodyError);
                return;
            }
            // The buffer itself is discarded. Generating it only confirms that this file can
            // produce a buffer for the chosen body.
            var generateResult = _binFile.GetOtpBuffer(otpBody.Id, new Quaneno.USBClassLibrary.WriterConfigData(_binFile.BinFile));
            if (!generateResult.Ok)
            {
                MessageBoxService.ShowError(generateResult.Message.Description);
                return;
            }

            if (String.IsNullOrEmpty(CodeNumber))
            {
                MessageBoxService.ShowError(Quaneno.QWriter.Core.LanguageMessage.GetMessageString("E2035"));
                return;
            }

            // Reached only with a non-empty CodeNumber, because the emptiness check above returns
            // first.
            if (!_codeNumbeRegex.Match(CodeNumber).Success)
            {
                MessageBoxService.ShowError(Quaneno.QWriter.Core.LanguageMessage.GetMessageString("E2036"));
                return;
            }

            // SelectTrimVdd is empty when the config's VDD description was not in the file's list.
            // The error shows that config value, and this check runs on every OK.
            if (string.IsNullOrEmpty(SelectTrimVdd))
            {
                MessageBoxService.ShowError(string.Format(Quaneno.QWriter.Core.LanguageMessage.GetMessageString("E2056"), Quaneno.Util.EnumEx.GetDescription(_configData.TrimVDD)));
                return;
            }

            // Set just before DialogResult, so a true dialog result always comes with a non-null
            // TargetBody.
            TargetBody = otpBody;
            DialogResult = true;
        }

        #endregion

        /// <summary>
        /// Preselects the offset from the config as text with one decimal and a '+' only for
        /// positive values. For example, 1.5 gives "+1.5", -0.5 gives "-0.5" and 0 gives "0.0". The
        /// VDD is preselected only if the config's description is one of the file's choices.
        /// </summary>
        private void SetTrimSettingData(Quaneno.QWriter.Core.absBinFile binFile, ConfigData configData)
        {
            //TrimVdd
            _trimVddList = new List<string>();
            // Each VoltageType is shown by its EnumEx description, not its enum name.
            foreach (var voltageType in binFile.TrimVddList)
            {
                _trimVddList.Add(Quaneno.Util.EnumEx.GetDescription(voltageType));
            }

            //TrimOffset
            SelectTrimOffset = string.Format(CultureInfo.InvariantCulture, "{0}{1:0.0}",
                configData.TrimOffset <= 0 ? string.Empty : "+", configData.TrimOffset);

            //TrimVDD
            SelectTrimVdd = (_trimVddList.Contains(Quaneno.Util.EnumEx.GetDescription(configData.TrimVDD)))
                ? Quaneno.Util.EnumEx.GetDescription(configData.TrimVDD)
                : string.Empty;

            // Both support flags are copied from the file after the selections are made.
            SupportTrimSetting = binFile.SupportTrimSetting;

            SupportTrimVdd = binFile.SupportTrimVdd;
        }

    }
}
