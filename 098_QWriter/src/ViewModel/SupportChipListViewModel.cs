/*
 * Builds the supported-chip table shown by the OTP list view. The constructor runs CreateOtpList,
 * which turns every supported chip body into an OtpBodyInfo row of preformatted text. It compares
 * each row with the last-release chip list from resources to flag new bodies, then publishes all
 * rows at once as the OtpBodyInfo collection.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Q_Writer.Core;
using Q_Writer.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System;
using Quaneno.USBClassLibrary.Util;

namespace Q_Writer.ViewModel
{
    public class SupportChipListViewModel : ViewModelBase
    {
        private DispatcherTimer _timer;
        private int _currentItemIndex;
        private int _totalItemsToAdd;
        private ObservableCollection<OtpBodyInfo> _otpBodyInfo;
        /// <summary>
        /// Holds every built row; OtpBodyInfo starts as a copy of this list.
        /// </summary>
        private List<OtpBodyInfo> _bodyList = new List<OtpBodyInfo>();
        public SupportChipListViewModel()
        {
            CreateOtpList();
        }

        public ObservableCollection<OtpBodyInfo> OtpBodyInfo
        {
            get { return _otpBodyInfo; }
            set
            {
                if (_otpBodyInfo == value)
                    return;

                _otpBodyInfo = value;
                RaisePropertyChanged("OtpBodyInfo");
            }
        }

        private void CreateOtpList()
        {
            List<OtpInfo> supportList = ChipManager.ReadLastReleaseOtpXml(Resources.Last_Release_otp);

            foreach (var body in OtpManager.GetAllSupportBodies())
            {
                if (body.OtpDownloadInformation == null)
                {
                    // The error is shown, but the row is still built for that body.
                    MessageBoxService.ShowError($"{body.Id} 無法獲取資訊。");
                }
                string eol = string.Empty;
                // Phase-out chips get an "(EOL)" suffix on the Chip column.
                if (ChipInformationService.IsPhaseOutChip(body))
                    eol = "(EOL)";
                var chipID = Quaneno.Util.EnumEx.GetDescription(body.Id);
                var revision = body.Revision.ToString();
                // An OCD address, OCD size or pin count of zero shows "-", and so does a missing
                // SPI flash. Sizes show hex first and then the formatted size, so 4096 bytes
                // starts with "0x1000(".
                var otp = new OtpBodyInfo()
                {
                    Family = Quaneno.Util.EnumEx.GetDescription(body.Family),
                    Chip = $"{chipID}{eol}",
                    Revision = revision,
                    ChipId0 = $"0x{body.ChipId0:X4}",
                    ChipId1 = $"0x{body.ChipId1:X4}",
                    IsMTP = body.IsMTP,
                    RomSizeInByte = $"0x{body.RomSizeInByte:X}({UIHelper.FormatSize(body.RomSizeInByte)})",
                    RomSizeInWord = $"0x{body.RomSizeInWord:X}({UIHelper.FormatSize(body.RomSizeInWord)})",
                    Generation = body.Generation.ToString(),
                    OcdAdrInByte = body.OcdStartAddressInByte == 0 ? "-":$"0x{body.OcdStartAddressInByte:X}",
                    OcdSizeInByte = body.OcdSizeInByte == 0 ? "-" : $"0x{body.OcdSizeInByte:X}({UIHelper.FormatSize(body.OcdSizeInByte)})",
                    PinCount = body.PinCount == 0 ? "-" : body.PinCount.ToString(),
                    SPIFlash = body.SPIFlash == null ? "-" : $"{body.SPIFlash.Description}({body.SPIFlash.Revision})"
                };
                // Each TryGetTrimTolerance result decides whether its column shows a tolerance.
                // Otherwise the column stays "-".
                double ihrcTolerance;
                var ihrc = body.TryGetTrimTolerance(TrimType.IHRC, out ihrcTolerance);

                double ilrcTolerance;
                var ilrc = body.TryGetTrimTolerance(TrimType.ILRC, out ilrcTolerance);

                double vhrcTolerance;
                var vhrc = body.TryGetTrimTolerance(TrimType.VHRC, out vhrcTolerance);

                double clkinTolerance;
                var clkin = body.TryGetTrimTolerance(TrimType.CLKIN, out clkinTolerance);

                otp.IHRC = "-";
                otp.ILRC = "-";
                otp.VHRC = "-";
                otp.CLKIN = "-";

               
                string extraDeltaIhrc = string.Empty;
                string extraDeltaILrc = string.Empty;
                string extraDeltaVHrc = string.Empty;
                // NY8A and NY8B add the extra verify tolerance as a second figure, so IHRC 1 with
                // extra 0.5 shows "±1%(±1.5%)". CLKIN never gets this extra figure.
                if (body.Family == ChipFamily.NY8A || body.Family == ChipFamily.NY8B)
                {
                    var extraVerifyTrimTolerance = OtpUtils.GetExtraVerifyTrimTolerance(body);
                    extraDeltaIhrc = $"(±{ihrcTolerance + extraVerifyTrimTolerance}%)";
                    extraDeltaILrc = $"(±{ilrcTolerance + extraVerifyTrimTolerance}%)";
                    extraDeltaVHrc = $"(±{vhrcTolerance + extraVerifyTrimTolerance}%)";
                }
                if (ihrc)
                    otp.IHRC = $"±{ihrcTolerance}%{extraDeltaIhrc}";
                if (ilrc)
                    otp.ILRC = $"±{ilrcTolerance}%{extraDeltaILrc}";
                // VHRC and CLKIN also need a nonzero tolerance to be shown.
                if (vhrc && vhrcTolerance != 0)
                    otp.VHRC = $"±{vhrcTolerance}%{extraDeltaVHrc}";
                if (clkin && clkinTolerance != 0)
                    otp.CLKIN = $"±{clkinTolerance}%";
                // A body counts as new unless its ID description and revision text match an entry
                // in the last-release list. HT24E and HT24F bodies are marked not new on the first
                // pass of the loop, which happens only when that list has at least one entry.
                otp.IsNewBody = true;
                foreach (var info in supportList)
                {
                    if (body.Family == ChipFamily.HT24E || body.Family == ChipFamily.HT24F)
                    {
                        otp.IsNewBody = false;
                        break;
                    }
                    if (chipID != info.Id || revision != info.Revision)
                        continue;
                    otp.IsNewBody = false;
                    break;
                }

                _bodyList.Add(otp);
            }

            _totalItemsToAdd = _bodyList.Count;
            OtpBodyInfo = new ObservableCollection<OtpBodyInfo>(_bodyList);
        }

        private void StartAddingItems(object parameter)
        {
            if (_timer.IsEnabled)
            {
                _timer.Stop();
                OtpBodyInfo.Clear();
                _currentItemIndex = 0;
                _timer.Start();
               
            }
            else
            {
                OtpBodyInfo.Clear();
                _currentItemIndex = 0;
                _timer.Start();
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (_currentItemIndex < _totalItemsToAdd)
            {
                for (int i = 0; i < 100; i++)
                {
                    OtpBodyInfo.Add(_bodyList[_currentItemIndex]);
                    _currentItemIndex++;
                    if (_currentItemIndex >= _totalItemsToAdd)
                        break;
                }
            }
            else
            {
                _timer.Stop();
     
            }
        }
    }
}
