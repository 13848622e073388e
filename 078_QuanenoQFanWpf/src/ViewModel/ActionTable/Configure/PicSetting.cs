/*
 * Edits the picture-related settings of one action item for the configuration panel. The
 * constructor copies the item's type, duration, invert flag and step total into bindable
 * properties and subscribes to its maximum-duration event. After that, the ActionType, Duration
 * and Invert setters write back to the item, while the other properties only notify the view.
 * SettingCommand opens the dialog that matches the current type, and an accepted dialog copies its
 * values into the item. The IDataErrorInfo indexer flags a type that is missing from the owner's
 * allowed list.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.View.ActionTable;
using Quaneno.QFan.Wpf.Service;
using Quaneno.Util;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Quaneno.QFan.Wpf.ViewModel.ActionTable.Configure
{
    public class PicSetting : ViewModelBase, IDataErrorInfo
    {
        public PicSetting(ActionModel owner, Core.ActionItem action)
        {
            Owner = owner;
            ActionList = owner.PictureActionList;

            // Action has to be assigned before ActionType, Duration or Invert are set below,
            // because their setters write into Action.
            Action = action;

            Max_Duration = action.MAX_DURATION;
            // If the item's type equals the default value of _ActionType, the setter skips.
            // VisibleTotalDuration, VisibleDuration and CanInvert then keep their field defaults
            // (false, true, true) instead of being derived from the type.
            ActionType = action.ActionType;
            Duration = action.Duration;
            // Step count times step duration; for example, 10 steps of 0.2 give 2. TotalDuration
            // never writes back, so this is a display value only.
            TotalDuration = action.Step * action.StepDuration;
            Invert = action.Invert;
            // Keeps the bound maximum and the duration in step with the item whenever its limit
            // changes. Duration is reread here, and the setter writes it back only if it differs
            // from the cached value.
            action.MaxDurationChanged += (e) =>
            {
                Max_Duration = action.MAX_DURATION;
                Duration = action.Duration;
            };
        }
        #region 字段
        private bool _Visible = true;
        private ObservableCollection<Quaneno.QFan.Wpf.NYEnum.ActionType> _ActionList;
        private NYEnum.ActionType _ActionType;
        private bool _VisibleTotalDuration ;
        private float _TotalDuration;
        private bool _VisibleDuration  = true;
        /// <summary>
        /// Starts at 1, so a first assignment of 1 is a no-op that raises nothing and writes
        /// nothing to the item.
        /// </summary>
        private float _Duration = 1;
        private float _Max_Duration;
        private bool _Invert;
        private ICommand _SettingCommand;
        #endregion
        #region 属性
        public bool Visible
        {
            get { return _Visible; }
            set 
            {
                if (_Visible != value) 
                {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }
        /// <summary>
        /// Hiding the panel also resets the type to Static and clears Invert. Both go through their
        /// setters, so the item itself changes, and showing the panel again does not restore the
        /// old values.
        /// </summary>
        public void Initialize(bool visible)
        {
            Visible = visible;
            if (!visible)
            {
                ActionType = NYEnum.ActionType.Static;
                Invert = false;
            }
        }

        public ActionModel Owner { get; }
        public Core.ActionItem Action { get; }

        public ObservableCollection<NYEnum.ActionType> ActionList
        {
            get { return _ActionList; }
            set
            {
                if (_ActionList != value)
                {
                    _ActionList = value;
                    RaisePropertyChanged(nameof(ActionList));
                }
            }
        }
        /// <summary>
        /// 动作类型
        /// </summary>
        public NYEnum.ActionType ActionType
        {
            get { return _ActionType; }
            set
            {
                if (_ActionType != value) 
                {
                    _ActionType = value;
                    RaisePropertyChanged(nameof(ActionType));
                    // The item is updated after notifying, and then the dependent flags are set.
                    // CircleStepping shows the total duration and hides the single duration; every
                    // other type does the reverse. Delay is the only type that disables inverting.
                    Action.ActionType = _ActionType;
                    VisibleTotalDuration = _ActionType == NYEnum.ActionType.CircleStepping;
                    VisibleDuration = !VisibleTotalDuration;
                    CanInvert = value != NYEnum.ActionType.Delay;
                }
            }
        }

        /// <summary>
        /// 总时间是否可用
        /// </summary>
        public bool VisibleTotalDuration
        {
            get { return _VisibleTotalDuration; }
            set
            {
                if (_VisibleTotalDuration != value) 
                {
                    _VisibleTotalDuration = value;
                    RaisePropertyChanged(nameof(VisibleTotalDuration));
                }
            }
        }
        /// <summary>
        /// 总时间
        /// </summary>
        public float TotalDuration
        {
            get { return _TotalDuration; }
            set
            {
                // Only the cached value changes here. The item's Step and StepDuration are set
                // separately by the stepping dialog.
                if (_TotalDuration!=value)
                {
                    _TotalDuration = value;
                    RaisePropertyChanged(nameof(TotalDuration));
                }
            }
        }
        public bool VisibleDuration
        {
            get { return _VisibleDuration; }
            set
            {
                if (_VisibleDuration != value)
                {
                    _VisibleDuration = value;
                    RaisePropertyChanged(nameof(VisibleDuration));
                }
            }
        }
        /// <summary>
        /// 持续时间
        /// </summary>
        public float Duration
        {
            get { return _Duration; }
            set
            {
                if (_Duration != value)
                {
                    _Duration = value;
                    RaisePropertyChanged(nameof(Duration));
                    // Written through to the item, so Action.Duration follows every edit made in
                    // the view or in a dialog.
                    Action.Duration = value;
                }
            }
        }

        public float Max_Duration
        {
            get { return _Max_Duration; }
            set
            {
                if (_Max_Duration != value)
                {
                    _Max_Duration = value;
                    RaisePropertyChanged(nameof(Max_Duration));
                }
            }
        }
        /// <summary>
        /// Read from the item on every access and passed to the dialogs as their lower bound.
        /// Unlike Max_Duration, it is not cached or refreshed by the event.
        /// </summary>
        private float Min_Duration
        {
            get { return Action.MIN_DUARTION; }
        }

        private bool _CanInvert = true;
        public bool CanInvert
        {
            get { return _CanInvert; }
            set
            {
                if (_CanInvert != value)
                {
                    _CanInvert = value;
                    RaisePropertyChanged(nameof(CanInvert));
                }
            }
        }
        /// <summary>
        /// 是否去反
        /// </summary>
        public bool Invert
        {
            get { return _Invert; }
            set
            {
                if (_Invert != value)
                {
                    _Invert = value;
                    RaisePropertyChanged(nameof(Invert));
                    Action.Invert = value;
                }
            }
        }

        public ICommand SettingCommand
        {
            get 
            {
                // Created on first access and then reused, so every binding gets the same command
                // instance.
                return _SettingCommand ?? (_SettingCommand = new RelayCommand(Setting, CanSetting));
            }
        }
        private bool CanSetting()
        {
            // Static and Delay have no dialog. A type that is not in ActionList is also blocked,
            // which matches the validation error below.
            return ActionType != NYEnum.ActionType.Static
                && ActionType != NYEnum.ActionType.Delay 
                && ActionList.Contains(ActionType);
        }
        private void Setting()
        {
            // A type without a case here leaves the item unchanged.
            switch (ActionType)
            {
                case NYEnum.ActionType.Twinkle:
                    CreatTwinkle();
                    break;
                case NYEnum.ActionType.Flowing:
                    CreatFlowing();
                    break;
                case NYEnum.ActionType.Rotational:
                    CreatRotational();
                    break;
                case NYEnum.ActionType.CircleStepping:
                    CreateCircleStepping();
                    break;
            }
        }
        #endregion
        #region 创建动作会话框
        /// <summary>
        /// Each dialog method follows the same pattern. It fills a dialog model with the item's
        /// limits and current values and shows it modally. Values are copied back only when the
        /// dialog returns true; false or null discards the edits.
        /// </summary>
        private void CreatTwinkle()
        {
            TwinkleViewModel model = new TwinkleViewModel
            {
                Max_Duration = Max_Duration,
                Min_Duration = Min_Duration,

                Max_Frequency = Action.MAX_FREQUENCY,
                Min_Frequency = Action.MIN_FREQUENCY,

                Duration = Duration,
                Frequency = Action.Frequency,
            };
            if (ShowDialogService.ShowDialog<TwinkleWindow>(model) == true)
            {
                // Duration is set through the property, so it also reaches Action.Duration and
                // refreshes the view. Frequency has no property here, so it goes straight to the
                // item.
                Duration = model.Duration;
                Action.Frequency = model.Frequency;
            }
        }
        private void CreatFlowing()
        {
            FlowingViewModel model = new FlowingViewModel
            {
                Max_Duration = Max_Duration,
                Min_Duration = Min_Duration,

                Max_Speed = Action.MAX_SPEED,
                Min_Speed = Action.MIN_SPEED,
                Increment = Action.Increment_SPEED,

                Duration = Duration,
                Speed = Action.Speed,
                Direction = Action.Direction,
                FlowingEffect = Action.FlowingEffect
            };
            if (ShowDialogService.ShowDialog<FlowingWindow>(model) == true)
            {
                Duration = model.Duration;
                Action.Speed = model.Speed;
                Action.Direction = model.Direction;
                Action.FlowingEffect = model.FlowingEffect;
            }
        }
        private void CreatRotational()
        {
            // Carries the same fields as the flowing dialog, except that RotationEffect takes the
            // place of FlowingEffect.
            RotationalViewModel model = new RotationalViewModel
            {
                Max_Duration = Max_Duration,
                Min_Duration = Min_Duration,

                Max_Speed = Action.MAX_SPEED,
                Min_Speed = Action.MIN_SPEED,
                Increment = Action.Increment_SPEED,

                Duration = Duration,
                Speed = Action.Speed,
                Direction = Action.Direction,
                RotationEffect = Action.RotationEffect
            };
            if (ShowDialogService.ShowDialog<RotationalWindow>(model) == true)
            {
                Duration = model.Duration;
                Action.Speed = model.Speed;
                Action.Direction = model.Direction;
                Action.RotationEffect = model.RotationEffect;
            }
        }
        private void CreateCircleStepping()
        {
            // Bounded by the item's step limits. The LED count comes from the owner's picture
            // service rather than from the item.
            CircleSteppingViewModel model = new CircleSteppingViewModel
            {
                MAX_STEP_DURATION = Action.MAX_STEP_DURATION,
                MIN_STEP_DURATION = Action.MIN_STEP_DURATION,
                MAX_STEP = Action.MAX_STEP,
                MIN_STEP = Action.MIN_STEP,

                LedCount = Owner.PicService.LedCount,
                Step = Action.Step,
                StepDuration = Action.StepDuration,
            };
            // Load receives the item's control map before the dialog is shown.
            model.Load(Action.ControlMap);
            if (ShowDialogService.ShowDialog<CircleSteppingWindow>(model) == true)
            {
                // On acceptance the step values go to the item. TotalDuration is taken from the
                // dialog rather than recomputed as Step × StepDuration, and it is only cached
                // here.
                Action.Step = model.Step;
                Action.StepDuration = model.StepDuration;
                TotalDuration = model.TotalDuration;
                foreach (var item in model.Items)
                {
                    // Only SteppingItemViewModel entries update the map; other kinds of item in
                    // Items are skipped. Each entry sets ControlMap[step, led] to its lit state,
                    // so cells with no entry keep their old value.
                    if (item is SteppingItemViewModel state)
                    {
                        Action.ControlMap[state.Step, state.LED] = state.IsLight;
                    }
                }
            }
        }
        #endregion

        #region 验证
        public string this[string columnName]
        {
            get
            {
                // Only the ActionType column is checked. Every other property name gets an empty
                // string, which WPF treats as no error.
                if (columnName == "ActionType")
                {
                    if (!ActionList.Contains(ActionType))
                    {
                        // Message 37 is formatted with the type's GetDescription text.
                        return MessageService.GetMessage(37, ActionType.GetDescription());
                    }
                }
                return string.Empty;
            }
        }

        public string Error
        {
            // Always empty, so no object-level error is reported; the only messages come from the
            // indexer.
            get { return string.Empty; }
        }
        #endregion

    }
}
