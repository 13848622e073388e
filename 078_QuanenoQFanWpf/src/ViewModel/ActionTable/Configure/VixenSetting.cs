/*
 * Backs the Vixen timing panel for one action item. It mirrors the item's per-frame Vixen duration
 * and its maximum duration, and writes duration edits back to the item. Frame count and total time
 * are derived from the item's graphic. Two handlers set up in the constructor keep these values
 * current. Limit changes always refresh them, but Vixen changes refresh the derived values only
 * while the panel is visible. Initialize(true) catches up on anything missed while the panel was
 * hidden.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;

namespace Quaneno.QFan.Wpf.ViewModel.ActionTable.Configure
{
    /// <summary>
    /// VIXEN设置
    /// </summary>
    public class VixenSetting : ViewModelBase
    {
        public VixenSetting(ActionModel owner, Core.ActionItem action)
        {
            Owner = owner;

            Action = action;

            VixenDuration = action.VixenDuration;

            Max_Duration = action.MAX_DURATION;

            action.MaxDurationChanged += (e) =>
              {
                  Max_Duration = action.MAX_DURATION;
                  VixenDuration = action.VixenDuration;
              };
            action.OnVixenChanged += (e) =>
              {
                  if (Visible)
                  {
                      RaisePropertyChanged(nameof(Count));
                      RaisePropertyChanged(nameof(VixenTotalDuration));
                  }
              };
        }
        #region 字段
        private bool _Visible;
        private float _Max_Duration;
        /// <summary>
        /// Starts at 1, so a constructor value of 1 skips the setter and writes nothing back to the
        /// item.
        /// </summary>
        private float _VixenDuration = 1;
        private ICommand _PreviewLostKeyboardFocusCommand;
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
        public void Initialize(bool visible)
        {
            Visible = visible;
            if (visible)
            {
                RaisePropertyChanged(nameof(Count));
                RaisePropertyChanged(nameof(VixenTotalDuration));
            }
        }

        public ActionModel Owner { get; }
        public Core.ActionItem Action { get; }
        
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
        /// VIXEN 时间设定
        /// </summary>
        public float VixenDuration
        {
            get { return _VixenDuration; }
            set
            {
                if(_VixenDuration!=value)
                {
                    _VixenDuration = value;
                    // Action is updated before notifying. VixenTotalDuration is raised as well,
                    // because it is this value times the frame count.
                    Action.VixenDuration = value;
                    RaisePropertyChanged(nameof(VixenDuration));
                    RaisePropertyChanged(nameof(VixenTotalDuration));
                }
            }
        }
        /// <summary>
        /// 总时间
        /// </summary>
        public float VixenTotalDuration
        {
            get
            {
                // The lifted comparison is false when Graphic or Vixen is null, so both cases
                // return 0. Otherwise, for example, 12 frames at 0.5 give 6.
                if(Action.Graphic?.Vixen?.Count > 0)
                {
                    return Action.Graphic.Vixen.Count * VixenDuration;
                }
                return 0;
            }
        }

        public int Count
        {
            get
            {
                if(Action.Graphic?.Vixen?.Count > 0)
                {
                    return Action.Graphic.Vixen.Count;
                }
                return 0;
            }
        }

        public ICommand PreviewLostKeyboardFocusCommand
        {
            get 
            {
                // Created on first access and reused. The view passes the focus event arguments,
                // which the handler does not read.
                return _PreviewLostKeyboardFocusCommand ?? (_PreviewLostKeyboardFocusCommand = new RelayCommand<System.Windows.Input.KeyboardFocusChangedEventArgs>(PreviewLostKeyboardFocus));
            }
        }
        public void PreviewLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Rounds to two decimals with round-half-to-even. For example, 0.125 becomes 0.12 and
            // 0.375 becomes 0.38. The result is stored through the setter, which writes to the
            // item only if the value changed.
            var pre = System.Math.Round(VixenDuration, 2, System.MidpointRounding.ToEven);
            VixenDuration = (float)pre;
        }
        #endregion
    }
}
