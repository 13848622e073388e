/*
 * Holds the state of the LVR panel. This covers the chosen voltage and setting, the default and
 * warning voltages, four row and column integers, eleven per-option enable flags and several
 * visibilities. It also covers switches for TMx/HRC use, engineer mode, register control and
 * halt-mode-off support. Every setter stores the value and raises PropertyChanged only when it
 * differs from the current one, so repeated assignment does not refresh bindings. Changes to
 * LvrVoltage and UseTMxHRC are also reported through settable Action callbacks, so an owner can
 * react after the view has been notified. The eleven enable flags are loaded from, and read back
 * as, a bool array by SetLvrEnable and GetLvrEnableStatus in one fixed slot order.
 */
using System;
using System.Windows;
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class LvrViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts true, so UseTMxHRCChanged does not fire until the value is first set to false.
        /// </summary>
        private bool _useTMxHRC = true;
        private LvrSettingWithHaltMode _lvrSetting;
        private LvrVoltage _lvrVoltage;
        private LvrVoltage _defaultVoltage;
        private LvrVoltage _warningVoltage;
        private int _lvrColumnNum;
        private int _lvrRowNum;
        private int _alwaysOnColumn;
        private int _alwaysOnRow;
        /// <summary>
        /// Left at the enum default, Visibility.Visible, unlike the collapsed fields further down.
        /// </summary>
        private Visibility _haltModeOptionVisibility;

        /// <summary>
        /// Engineer mode and the eleven enable flags all start false until SetLvrEnable or their
        /// own setters change them.
        /// </summary>
        private bool _isEngineerMode;
        private bool _lvr14Enable;
        private bool _lvr16Enable;
        private bool _lvr18Enable;
        private bool _lvr20Enable;
        private bool _lvr22Enable;
        private bool _lvr24Enable;
        private bool _lvr27Enable;
        private bool _lvr30Enable;
        private bool _lvr33Enable;
        private bool _lvr36Enable;
        private bool _lvr42Enable;
        private bool _supportRegisterControl;
        private bool _supportHaltModeOff;
        private Visibility _lvr27Visibility;
        /// <summary>
        /// Lvr28 and Lvr34 start collapsed, while Lvr27 and Lvr33 start visible because they keep
        /// the Visibility default.
        /// </summary>
        private Visibility _lvr28Visibility = Visibility.Collapsed;
        private Visibility _lvr33Visibility;
        private Visibility _lvr34Visibility = Visibility.Collapsed;
        /// <summary>
        /// Starts collapsed, so the UseTMxHRC option is hidden until an owner makes it visible.
        /// </summary>
        private Visibility _useTMxHRCVisibility = Visibility.Collapsed;

        /// <summary>
        /// 使用TMx、HRC模块
        /// </summary>
        public bool UseTMxHRC
        {
            get { return _useTMxHRC; }
            set
            {
                if (_useTMxHRC == value)
                {
                    return;
                }
                _useTMxHRC = value;
                RaisePropertyChanged(() => UseTMxHRC);
                // Invoked after RaisePropertyChanged, so a handler that reads UseTMxHRC sees the
                // new value; a null callback is skipped.
                UseTMxHRCChanged?.Invoke();
            }
        }
        /// <summary>
        /// There is no callback here; changing LvrSetting only notifies bindings.
        /// </summary>
        public LvrSettingWithHaltMode LvrSetting
        {
            get { return _lvrSetting; }
            set
            {
                if (_lvrSetting == value)
                {
                    return;
                }
                _lvrSetting = value;
                RaisePropertyChanged(() => LvrSetting);
            }
        }

        public LvrVoltage LvrVoltage
        {
            get { return _lvrVoltage; }
            set
            {
                if (_lvrVoltage == value)
                {
                    return;
                }
                _lvrVoltage = value;
                RaisePropertyChanged(() => LvrVoltage);
                // Same order as UseTMxHRC: store, notify, then call the owner's callback if one is
                // set. Assigning the current voltage again calls nothing.
                LvrVoltageChanged?.Invoke();
            }
        }

        /// <summary>
        /// Assigning DefaultVoltage or WarningVoltage never triggers LvrVoltageChanged; only the
        /// selected voltage does.
        /// </summary>
        public LvrVoltage DefaultVoltage
        {
            get { return _defaultVoltage; }
            set
            {
                if (_defaultVoltage == value)
                {
                    return;
                }
                _defaultVoltage = value;
                RaisePropertyChanged(() => DefaultVoltage);
            }
        }

        public LvrVoltage WarningVoltage
        {
            get { return _warningVoltage; }
            set
            {
                if (_warningVoltage == value)
                {
                    return;
                }
                _warningVoltage = value;
                RaisePropertyChanged(() => WarningVoltage);
            }
        }

        /// <summary>
        /// These four integers are only stored and announced; nothing in this class reads or checks
        /// them, so any range limits must be kept by the code that sets them.
        /// </summary>
        public int LvrColumnNum
        {
            get { return _lvrColumnNum; }
            set
            {
                if (_lvrColumnNum == value)
                {
                    return;
                }
                _lvrColumnNum = value;
                RaisePropertyChanged(() => LvrColumnNum);
            }
        }

        public int LvrRowNum
        {
            get { return _lvrRowNum; }
            set
            {
                if (_lvrRowNum == value)
                {
                    return;
                }
                _lvrRowNum = value;
                RaisePropertyChanged(() => LvrRowNum);
            }
        }

        public int AlwaysOnColumn
        {
            get { return _alwaysOnColumn; }
            set
            {
                if (_alwaysOnColumn == value)
                {
                    return;
                }
                _alwaysOnColumn = value;
                RaisePropertyChanged(() => AlwaysOnColumn);
            }
        }

        public int AlwaysOnRow
        {
            get { return _alwaysOnRow; }
            set
            {
                if (_alwaysOnRow == value)
                {
                    return;
                }
                _alwaysOnRow = value;
                RaisePropertyChanged(() => AlwaysOnRow);
            }
        }

        public Visibility HaltModeOptionVisibility
        {
            get { return _haltModeOptionVisibility; }
            set
            {
                if (_haltModeOptionVisibility == value)
                {
                    return;
                }
                _haltModeOptionVisibility = value;
                RaisePropertyChanged(() => HaltModeOptionVisibility);
            }
        }

        /// <summary>
        /// Set by the owner. If left null, voltage changes only raise PropertyChanged.
        /// </summary>
        public System.Action LvrVoltageChanged { get; set; }

        /// <summary>
        /// IsEngineerMode is a plain notifying flag; nothing in this class changes its behavior
        /// based on it.
        /// </summary>
        public bool IsEngineerMode
        {

            get { return _isEngineerMode; }
            set
            {
                if (_isEngineerMode == value)
                {
                    return;
                }
                _isEngineerMode = value;
                RaisePropertyChanged(() => IsEngineerMode);
            }
        }

        /// <summary>
        /// Each LvrNNEnable flag backs one slot of the enable array: Lvr14Enable is slot 0 and
        /// Lvr42Enable is slot 10.
        /// </summary>
        public bool Lvr14Enable
        {
            get { return _lvr14Enable; }
            set
            {
                if (_lvr14Enable == value)
                {
                    return;
                }
                _lvr14Enable = value;
                RaisePropertyChanged(() => Lvr14Enable);
            }
        }

        public bool Lvr16Enable
        {

            get { return _lvr16Enable; }
            set
            {
                if (_lvr16Enable == value)
                {
                    return;
                }
                _lvr16Enable = value;
                RaisePropertyChanged(() => Lvr16Enable);
            }
        }

        public bool Lvr18Enable
        {

            get { return _lvr18Enable; }
            set
            {
                if (_lvr18Enable == value)
                {
                    return;
                }
                _lvr18Enable = value;
                RaisePropertyChanged(() => Lvr18Enable);
            }
        }

        public bool Lvr20Enable
        {

            get { return _lvr20Enable; }
            set
            {
                if (_lvr20Enable == value)
                {
                    return;
                }
                _lvr20Enable = value;
                RaisePropertyChanged(() => Lvr20Enable);
            }
        }

        public bool Lvr22Enable
        {

            get { return _lvr22Enable; }
            set
            {
                if (_lvr22Enable == value)
                {
                    return;
                }
                _lvr22Enable = value;
                RaisePropertyChanged(() => Lvr22Enable);
            }
        }

        public bool Lvr24Enable
        {

            get { return _lvr24Enable; }
            set
            {
                if (_lvr24Enable == value)
                {
                    return;
                }
                _lvr24Enable = value;
                RaisePropertyChanged(() => Lvr24Enable);
            }
        }

        public bool Lvr27Enable
        {

            get { return _lvr27Enable; }
            set
            {
                if (_lvr27Enable == value)
                {
                    return;
                }
                _lvr27Enable = value;
                RaisePropertyChanged(() => Lvr27Enable);
            }
        }

        public bool Lvr30Enable
        {

            get { return _lvr30Enable; }
            set
            {
                if (_lvr30Enable == value)
                {
                    return;
                }
                _lvr30Enable = value;
                RaisePropertyChanged(() => Lvr30Enable);
            }
        }

        public bool Lvr33Enable
        {

            get { return _lvr33Enable; }
            set
            {
                if (_lvr33Enable == value)
                {
                    return;
                }
                _lvr33Enable = value;
                RaisePropertyChanged(() => Lvr33Enable);
            }
        }

        public bool Lvr36Enable
        {

            get { return _lvr36Enable; }
            set
            {
                if (_lvr36Enable == value)
                {
                    return;
                }
                _lvr36Enable = value;
                RaisePropertyChanged(() => Lvr36Enable);
            }
        }

        public bool Lvr42Enable
        {

            get { return _lvr42Enable; }
            set
            {
                if (_lvr42Enable == value)
                {
                    return;
                }
                _lvr42Enable = value;
                RaisePropertyChanged(() => Lvr42Enable);
            }
        }

        /// <summary>
        /// SupportRegisterControl and SupportHaltModeOff are plain notifying flags with no logic
        /// attached here.
        /// </summary>
        public bool SupportRegisterControl
        {

            get { return _supportRegisterControl; }
            set
            {
                if (_supportRegisterControl == value)
                {
                    return;
                }
                _supportRegisterControl = value;
                RaisePropertyChanged(() => SupportRegisterControl);
            }
        }

        public bool SupportHaltModeOff
        {

            get { return _supportHaltModeOff; }
            set
            {
                if (_supportHaltModeOff == value)
                {
                    return;
                }
                _supportHaltModeOff = value;
                RaisePropertyChanged(() => SupportHaltModeOff);
            }
        }



        /// <summary>
        /// The per-option visibilities are independent of the enable flags; setting Lvr27Enable,
        /// for example, leaves Lvr27Visibility unchanged.
        /// </summary>
        public Visibility Lvr27Visibility
        {
            get { return _lvr27Visibility; }
            set
            {
                if (_lvr27Visibility == value)
                {
                    return;
                }
                _lvr27Visibility = value;
                RaisePropertyChanged(() => Lvr27Visibility);
            }
        }

        public Visibility Lvr28Visibility
        {
            get { return _lvr28Visibility; }
            set
            {
                if (_lvr28Visibility == value)
                {
                    return;
                }
                _lvr28Visibility = value;
                RaisePropertyChanged(() => Lvr28Visibility);
            }
        }

        public Visibility Lvr33Visibility
        {
            get { return _lvr33Visibility; }
            set
            {
                if (_lvr33Visibility == value)
                {
                    return;
                }
                _lvr33Visibility = value;
                RaisePropertyChanged(() => Lvr33Visibility);
            }
        }
        public Visibility Lvr34Visibility
        {
            get { return _lvr34Visibility; }
            set
            {
                if (_lvr34Visibility == value)
                {
                    return;
                }
                _lvr34Visibility = value;
                RaisePropertyChanged(() => Lvr34Visibility);
            }
        }
        public Visibility UseTMxHRCVisibility
        {
            get { return _useTMxHRCVisibility; }
            set
            {
                if (_useTMxHRCVisibility == value)
                {
                    return;
                }
                _useTMxHRCVisibility = value;
                RaisePropertyChanged(() => UseTMxHRCVisibility);
            }
        }

        /// <summary>
        /// Called from the UseTMxHRC setter after notification; null means no listener.
        /// </summary>
        public System.Action UseTMxHRCChanged { get; set; }

        /// <summary>
        /// 根据默认lvr配置,设置每一项是否禁用
        /// </summary>
        /// <param name="isEnableTable">默认lvr的EnableTable</param>
        public void SetLvrEnable(bool[] isEnableTable)
        {
            // Only an 11-entry array is applied. Any other length, for example 10, leaves every
            // flag as it was and reports no error. A null array throws here when Length is read.
            if (isEnableTable.Length != 11)
            {
                return;
            }
            // Fixed slot order: index 0 goes to Lvr14Enable, and so on up to index 10 for
            // Lvr42Enable. Each setter raises PropertyChanged only for flags whose value actually
            // changes.
            Lvr14Enable = isEnableTable[0];
            Lvr16Enable = isEnableTable[1];
            Lvr18Enable = isEnableTable[2];
            Lvr20Enable = isEnableTable[3];
            Lvr22Enable = isEnableTable[4];
            Lvr24Enable = isEnableTable[5];
            Lvr27Enable = isEnableTable[6];
            Lvr30Enable = isEnableTable[7];
            Lvr33Enable = isEnableTable[8];
            Lvr36Enable = isEnableTable[9];
            Lvr42Enable = isEnableTable[10];
        }
        /// <summary>
        /// 获取选项enable状态值
        /// </summary>
        /// <returns>enable状态值</returns>
        public bool[] GetLvrEnableStatus()
        {
            // Builds a new array in the same slot order that SetLvrEnable reads, so passing the
            // result back to SetLvrEnable restores the same flags. Editing the returned array does
            // not affect this view model.
            return new[]
            {
                Lvr14Enable,
                Lvr16Enable,
                Lvr18Enable,
                Lvr20Enable,
                Lvr22Enable,
                Lvr24Enable,
                Lvr27Enable,
                Lvr30Enable,
                Lvr33Enable,
                Lvr36Enable,
                Lvr42Enable
            };
        }
    }
}
