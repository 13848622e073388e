/*
 * Backs a PWM options dialog that sets drive current, a 10-bit PWM switch and a volume-control
 * switch. Current is limited to Normal or Large. The two switches are stored as selector indexes,
 * with bool wrappers that write those indexes. MessageEnable decides whether message 109 is shown:
 * it requires PWMBitEnabled and at least one switch on. Because only the index setters announce
 * MessageEnable, PWMBitEnabled should be set before the dialog binds. The OK command sets
 * DialogResult true on the dialog window.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.VoiceOutput
{
    class VoiceOutputViewModel_NY4 : ViewModelBase
    {
        /// <summary>
        /// Starts at the enum's default value, which is not checked against CurrentList.
        /// </summary>
        private Quaneno.QCode.Core.PwmCurrentMode _PwmCurrent;
        private int _PWM10BitIndex = 0;
        private int _VolumeControlSelectIndex=0;
        private ICommand _OKCommand;

        /// <summary>
        /// 电流
        /// </summary>
        private IList<PwmCurrentMode> CurrentList { get; } = new List<PwmCurrentMode>() { PwmCurrentMode.Normal, PwmCurrentMode.Large };

        /// <summary>
        /// PWM驱动电流
        /// </summary>
        public Quaneno.QCode.Core.PwmCurrentMode PwmCurrent
        {
            get
            {
                return _PwmCurrent;
            }
            set
            {
                // Values not in CurrentList are ignored; for example, Ultra leaves the current
                // value.
                if (_PwmCurrent != value && CurrentList.Contains(value))
                {
                    _PwmCurrent = value;
                    RaisePropertyChanged(nameof(PwmCurrent));
                }
            }
        }

        /// <summary>
        /// 10位PWM
        /// </summary>
        public int PWM10BitIndex
        {
            get { return _PWM10BitIndex; }
            set
            {
                if(_PWM10BitIndex!=value)
                {
                    _PWM10BitIndex = value;
                    RaisePropertyChanged(nameof(PWM10BitIndex));
                    // PWM10Bit and MessageEnable are computed from this index, so they are
                    // announced with it.
                    RaisePropertyChanged(nameof(PWM10Bit));
                    RaisePropertyChanged(nameof(MessageEnable));
                }
            }
        }
        /// <summary>
        /// 10位PWM
        /// </summary>
        public bool PWM10Bit
        {
            // Only index 1 reads as on.
            get { return PWM10BitIndex == 1; }
            set { PWM10BitIndex = value ? 1 : 0; }
        }
        
        public bool PWMBitEnabled
        {
            // Gates MessageEnable and raises no notification itself. A change shows only after one
            // of the index setters next announces MessageEnable.
            get;set;
        }

        /// <summary>
        /// 音量调节
        /// </summary>
        public bool VolumeControl
        {
            // Only index 1 reads as on.
            get { return VolumeControlSelectIndex == 1; }
            set { VolumeControlSelectIndex = value ? 1 : 0; }
        }
        /// <summary>
        /// 音量调节Index
        /// </summary>
        public int VolumeControlSelectIndex
        {
            get { return _VolumeControlSelectIndex; }
            set
            {
                if (_VolumeControlSelectIndex != value)
                {
                    _VolumeControlSelectIndex = value;
                    RaisePropertyChanged(nameof(VolumeControlSelectIndex));
                    // VolumeControl and MessageEnable are computed from this index, so they are
                    // announced with it.
                    RaisePropertyChanged(nameof(VolumeControl));
                    RaisePropertyChanged(nameof(MessageEnable));
                }
            }
        }
        public bool VolumeControlEnabled
        {
            // Plain flag set by the opener of the dialog. MessageEnable does not read it.
            get;set;
        }

        public bool MessageEnable
        {
            get
            {
                // With PWMBitEnabled true, PWM10BitIndex 0 and VolumeControl on, this is true.
                // With PWMBitEnabled false it is always false.
                return PWMBitEnabled&&(PWM10BitIndex==1
                    || VolumeControl);
            }
        }
        /// <summary>
        /// Looked up once when the view model is constructed.
        /// </summary>
        public string Message { get; } = MessageService.GetMessage(109);

        public ICommand OKCommand
        {
            get
            {
                // Created once and cached. It sets DialogResult true on the passed Window.
                return _OKCommand = _OKCommand ??
                  new RelayCommand<Window>(w =>
                  {
                      w.DialogResult = true;
                  });
            }
        }
    }
}
