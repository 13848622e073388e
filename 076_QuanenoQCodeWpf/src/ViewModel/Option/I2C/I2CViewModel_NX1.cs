/*
 * Holds the I2C settings that an option dialog binds to: enable flag, master or slave mode,
 * timeout, slave address, address width, speed and pin names. Address width and speed are each
 * picked from a list the caller assigns, through a selected index. The enum properties Bit and
 * Speed convert to and from that index. Setting Mode, the width index or Address also raises
 * notifications for IsMaster, IsSlave, MaxAddress and EnableMessage, which are derived from them,
 * so bound controls refresh. BitList must be assigned before Bit, MaxAddress or EnableMessage is
 * read, because they index into it.
 */
using Quaneno.QCode.Core.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Wpf.View.Option.I2C;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using System.Windows;

namespace Quaneno.QCode.Wpf.ViewModel.Option.I2C
{
    public class I2CViewModel_NX1 : ViewModelBase
    {
        private bool _enabled;
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    RaisePropertyChanged(() => Enabled);
                }
            }
        }

        /// <summary>
        /// IsMaster and IsSlave are computed from Mode. The setter therefore raises both of them
        /// along with Mode.
        /// </summary>
        private I2CMode _mode;
        public I2CMode Mode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    RaisePropertyChanged(() => Mode);
                    RaisePropertyChanged(() => IsSlave);
                    RaisePropertyChanged(() => IsMaster);
                }
            }
        }

        public bool IsMaster { get { return Mode == I2CMode.Master; } }
        public bool IsSlave { get { return Mode == I2CMode.Slave; } }

        private int _Timeout = 30;
        public int Timeout
        {
            get { return _Timeout; }
            set
            {
                if (_Timeout != value)
                {
                    _Timeout = value;
                    RaisePropertyChanged(() => Timeout);
                }
            }
        }

        /// <summary>
        /// Starts at 0x08, the lowest address that EnableMessage accepts without a warning in 7-bit
        /// mode.
        /// </summary>
        private int _Address = 0x08;
        public int Address
        {
            get { return _Address; }
            set
            {
                if (_Address != value)
                {
                    _Address = value;
                    RaisePropertyChanged(() => Address);
                    RaisePropertyChanged(() => EnableMessage);
                }
            }
        }
        public int MinAddress { get; set; } = 0;
        /// <summary>
        /// Upper bound for the address editor: 0x3FF when Bit is Bit10, otherwise 0x7F.
        /// </summary>
        public int MaxAddress => Bit == AddressMode.Bit10 ? 0x3FF : 0x7F;
        /// <summary>
        /// True only in Bit7 mode when Address falls outside 0x08..0x77. For example, 0x05 or 0x78
        /// shows the warning, but 0x08 and 0x77 do not. Any other width never triggers it.
        /// </summary>
        public bool EnableMessage => Bit == AddressMode.Bit7 && (Address < 0x08 || Address > 0x77);

        public string WarringMessage => MessageService.GetMessage(113);

        public IList<AddressMode> BitList { get; set; }
        /// <summary>
        /// Converts to and from SelectedIndex_Bit. A mode missing from BitList gives IndexOf -1,
        /// which the index setter rejects, so the selection stays as it was.
        /// </summary>
        public AddressMode Bit
        {
            get { return BitList[SelectedIndex_Bit]; }
            set { SelectedIndex_Bit = BitList.IndexOf(value); }
        }
        private int _SelectedIndex_Bit;
        public int SelectedIndex_Bit
        {
            get { return _SelectedIndex_Bit; }
            set
            {
                // Out-of-range indexes are dropped without notice. MaxAddress and EnableMessage
                // depend on the width, so they are raised together with the index.
                if (_SelectedIndex_Bit != value && value >= 0 && value < BitList.Count)
                {
                    _SelectedIndex_Bit = value;
                    RaisePropertyChanged(() => SelectedIndex_Bit);
                    RaisePropertyChanged(() => MaxAddress);
                    RaisePropertyChanged(() => EnableMessage);
                }
            }
        }

        public string DataPin { get; set; }
        public string ClockPin { get; set; }

        public IList<SpeedMode> SpeedList { get; set; }
        public SpeedMode Speed
        {
            get { return SpeedList[SelectedIndex_Speed]; }
            set { SelectedIndex_Speed = SpeedList.IndexOf(value); }
        }
        /// <summary>
        /// Starts at index 1, so SpeedList needs at least two entries before Speed is read.
        /// </summary>
        private int _SelectedIndex_Speed = 1;
        public int SelectedIndex_Speed
        {
            get { return _SelectedIndex_Speed; }
            set
            {
                // When SpeedList is null, the lifted comparison with null is false, so the value
                // is ignored.
                if (_SelectedIndex_Speed != value && value >= 0 && value < SpeedList?.Count)
                {
                    _SelectedIndex_Speed = value;
                    RaisePropertyChanged(() => SelectedIndex_Speed);
                }
            }
        }

        private ICommand _OKCommand;
        /// <summary>
        /// Created on first read. The command receives the dialog window as its parameter and
        /// closes it by setting DialogResult to true.
        /// </summary>
        public ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true));
    }
}
