/*
 * Keeps the global LED strip settings: a period value and a timer choice. The timer choice is
 * stored as an index into a fixed list of six timers, and the Timer property converts between that
 * index and the enum value. When Timer is set, a value not in the list becomes PWMB, and the
 * setter then steps down past unsupported options: PWMB to PWMA, then Timer3, then Timer2, then
 * Timer1. The Support flags must be set before Timer is assigned, because the setter reads them at
 * assignment time.
 */
using System.Collections.Generic;
using System.Windows.Media;

using GalaSoft.MvvmLight;

using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
   class GlobalSettingModel : ViewModelBase
   {
      #region field

      int _Period = 50;
      public IList<ActionTimer> List_Timer { get; } = new List<ActionTimer>
      {
         ActionTimer.None,
         ActionTimer.Timer1,
         ActionTimer.Timer2,
         ActionTimer.Timer3,
         ActionTimer.PWMA,
         ActionTimer.PWMB,
      };
      /// <summary>
      /// Index 1 means Timer1, since index 0 of List_Timer holds None.
      /// </summary>
      int _SelectedIndex_Timer = 1;

      public bool SupportTimer2 { get; set; } = true;
      public bool SupportTimer3 { get; set; } = true;
      public bool SupportPWMA { get; set; } = true;
      public bool SupportPWMB { get; set; } = true;

      #endregion

      #region property

      public int Period
      {
         get { return _Period; }
         set { if (_Period != value) { _Period = value; RaisePropertyChanged(() => Period); } }
      }

      public int SelectedIndex_Timer
      {
         get { return _SelectedIndex_Timer; }
         set { if (_SelectedIndex_Timer != value) { _SelectedIndex_Timer = value; RaisePropertyChanged(() => SelectedIndex_Timer); } }
      }
      public ActionTimer Timer
      {
         // Reads the list directly, so a SelectedIndex_Timer outside 0..5 throws
         // ArgumentOutOfRangeException.
         get { return List_Timer[SelectedIndex_Timer]; }
         set
         {
            // list 에 없는 값을 저장하려 했다면 PWMB 가 입력된 것으로 변경한다.
            if (!List_Timer.Contains(value)) { value = ActionTimer.PWMB; }

            // 지원하지 않는 timer 를 선택했다면 가능한 최선의 값으로 고친다.
            if (value == ActionTimer.PWMB && !SupportPWMB) { value = ActionTimer.PWMA; }
            // The checks must stay in this order because each one tests the result of the one
            // before. Example: with PWMB and PWMA unsupported and Timer3 supported, the value PWMB
            // becomes PWMA, then Timer3, and stops there.
            if (value == ActionTimer.PWMA && !SupportPWMA) { value = ActionTimer.Timer3; }
            if (value == ActionTimer.Timer3 && !SupportTimer3) { value = ActionTimer.Timer2; }
            // None and Timer1 are never replaced, so the chain always ends on a listed value.
            if (value == ActionTimer.Timer2 && !SupportTimer2) { value = ActionTimer.Timer1; }

            // IndexOf always finds the value here, since it is guaranteed to be in List_Timer by
            // this point.
            SelectedIndex_Timer = List_Timer.IndexOf(value);
         }
      }
      public Brush ForegroundBrush_Timer1
      {
         // Each timer brush is blue when every option after it in the list is unsupported. For
         // example, Timer1 turns blue only when Timer2, Timer3, PWMA and PWMB are all off.
         get { return (!SupportTimer2 && !SupportTimer3 && !SupportPWMA && !SupportPWMB) ? Brushes.Blue : Brushes.Black; }
      }
      public Brush ForegroundBrush_Timer2
      {
         get { return (!SupportTimer3 && !SupportPWMA && !SupportPWMB) ? Brushes.Blue : Brushes.Black; }
      }
      public Brush ForegroundBrush_Timer3
      {
         get { return (!SupportPWMA && !SupportPWMB) ? Brushes.Blue : Brushes.Black; }
      }
      public Brush ForegroundBrush_PWMA
      {
         get { return !SupportPWMB ? Brushes.Blue : Brushes.Black; }
      }
      public Brush ForegroundBrush_PWMB
      {
         // This test is inverted compared with the others: PWMB is blue whenever it is itself
         // supported.
         get { return !SupportPWMB ? Brushes.Black : Brushes.Blue; }
      }

      #endregion
   }
}
