/*
 * Holds a device name and its UploadConfigDetail list for display, raising PropertyChanged
 * whenever either is replaced by a different value.
 */
using GalaSoft.MvvmLight;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using System.Collections.Generic;
using System.Windows;

namespace Q_Writer.ViewModel
{
    public class DeviceConfigViewModel : ViewModelBase
    {
        private List<UploadConfigDetail> _uploadConfigDetail;
        private string _deviceName;

        /// <summary>
        /// Assigns through the properties, so both values pass the same change checks. The list is
        /// stored by reference, so changes made to it elsewhere show up here.
        /// </summary>
        public DeviceConfigViewModel(string deviceName, List<UploadConfigDetail> uploadConfigDetail)
        {
            DeviceName = deviceName;
            UploadConfigDetail = uploadConfigDetail;
        }

        public List<UploadConfigDetail> UploadConfigDetail
        {
            get { return _uploadConfigDetail; }
            set
            {
                if (_uploadConfigDetail == value)
                {
                    return;
                }

                _uploadConfigDetail = value;
                RaisePropertyChanged(nameof(UploadConfigDetail));
            }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                if (_deviceName == value)
                {
                    return;
                }

                _deviceName = value;
                RaisePropertyChanged(nameof(DeviceName));
            }
        }
    }
}
