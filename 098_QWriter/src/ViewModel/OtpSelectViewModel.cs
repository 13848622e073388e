/*
 * Lets the user choose which OTP body a bin file should target. The constructor fills OtpList and
 * preselects SelectBody, using either the file's revision list or the device type's supported
 * download list. OkCommand then maps the chosen string back to an Otp in TargetBody and sets
 * DialogResult to true.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;
using Quaneno.Util;

namespace Q_Writer.ViewModel
{
    public class OtpSelectViewModel : ViewModelBase
    {
        private readonly absBinFile _binFile;
        private bool? _dialogResult;
        private List<string> _otpList;
        private string _selectBody;
        private RelayCommand _oKFileCommand;

        /// <summary>
        /// An empty SupportOtpList returns at once, leaving OtpList, SelectBody and TargetBody
        /// null.
        /// </summary>
        public OtpSelectViewModel(absBinFile binFile, IDevice device)
        {
            _binFile = binFile;
            if (binFile.SupportOtpList.Length == 0)
            {
                return;
            }

            // A recommended body whose id is Invalid falls back to the body returned for
            // OtpId.Invalid; otherwise the recommended body itself is used.
            TargetBody = OtpManager.GetBody(binFile.BaseRecommendedOTP).Id == OtpId.Invalid ? OtpManager.GetBody(OtpId.Invalid) : OtpManager.GetBody(binFile.BaseRecommendedOTP);

            if (binFile.SupportOtpRevisionSelect)
            {
                OtpList = new List<string>();
                // SelectBody takes the value whose key matches TargetBody on both id and revision.
                // With several matches the last one wins, and with none SelectBody stays null.
                foreach (var item in binFile.SupportOtpRevisionList)
                {
                    OtpList.Add(item.Value);
                    if (TargetBody.Id == item.Key.Id && TargetBody.Revision == item.Key.Revision)
                    {
                        SelectBody = item.Value;
                    }
                }
            }
            else
            {
                OtpList = DeviceFactory.GetDevice(device).SupportOtpDownloadList(binFile);

                SelectBody = TargetBody.Id.GetDescription();

                // Falls back to the first entry when the recommended body is not offered; an empty
                // list would make First throw InvalidOperationException.
                if (!OtpList.Contains(SelectBody))
                {
                    SelectBody = OtpList.First();
                }
            }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        public List<string> OtpList
        {
            get { return _otpList; }
            set
            {
                if (_otpList == value) return;
                _otpList = value;
                RaisePropertyChanged("OtpList");
            }
        }

        public string SelectBody
        {
            get { return _selectBody; }
            set
            {
                if (_selectBody == value) return;
                _selectBody = value;
                RaisePropertyChanged("SelectBody");
            }
        }

        public Otp TargetBody { get; private set; }

        public RelayCommand OkCommand
        {
            get { return _oKFileCommand ?? (_oKFileCommand = new RelayCommand(ExecuteOkCommand)); }
        }

        /// <summary>
        /// In revision mode, TargetBody becomes the key of the first entry whose text equals
        /// SelectBody; if none matches, it keeps its preselected value. In the other mode, the body
        /// is looked up by its display string.
        /// </summary>
        private void ExecuteOkCommand()
        {
            if (_binFile.SupportOtpRevisionSelect)
            {
                foreach (var item in _binFile.SupportOtpRevisionList)
                {
                    if (SelectBody == item.Value)
                    {
                        TargetBody = item.Key;
                        break;
                    }
                }
            }
            else
            {
                TargetBody = OtpManager.GetBody(SelectBody);
            }

            DialogResult = true;
        }
    }
}
