/*
 * Holds the POV pendulum settings: resolution, polarity, LED sequence, an LED count and a pin
 * collection. The polarity and sequence setters ignore values that are missing from their option
 * lists. The LED setter clamps its value to the range 1..Collection.MaxLED. Load sizes the pin
 * collection to match the saved pin options, and CheckPinValid requires every pin to use the first
 * pin's port. Collection must be assigned before LED is set or Load is called, because both read
 * it.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.LEDStrip.SingleString;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
   class POVPendulumModel : StripSettingBase
   {
      #region field

      int _Resolution = 1;

      public IList<POVPolarity> List_Polarity { get; } = new List<POVPolarity>
      {
         POVPolarity.PositiveWave,
         POVPolarity.NegativeWave,
         POVPolarity.MixedWave,
      };
      POVPolarity _Polarity = POVPolarity.NegativeWave;

      public IList<LedSequenceMode> List_Sequence { get; } = new List<LedSequenceMode>
      {
         LedSequenceMode.Interval,
         LedSequenceMode.Loop,
      };
      LedSequenceMode _Sequence = LedSequenceMode.Interval;

      int _LED = 1;

      #endregion

      #region property

      public int Resolution
      {
         get { return _Resolution; }
         set { if (_Resolution != value) { _Resolution = value; RaisePropertyChanged(() => Resolution); } }
      }

      public POVPolarity Polarity
      {
         get { return _Polarity; }
         // A value missing from List_Polarity is ignored silently and raises no notification.
         set { if (_Polarity != value && List_Polarity.Contains(value)) { _Polarity = value; RaisePropertyChanged(() => Polarity); } }
      }

      public LedSequenceMode Sequence
      {
         get { return _Sequence; }
         set { if (_Sequence != value && List_Sequence.Contains(value)) { _Sequence = value; RaisePropertyChanged(() => Sequence); } }
      }

      public int LED
      {
         get { return _LED; }
         set
         {
            // Example: with MaxLED set to 60, an input of 0 becomes 1 and an input of 100 becomes
            // 60.
            value = value < 1 ? 1
                   : value > Collection.MaxLED ? Collection.MaxLED
                   : value;

            if (_LED != value) { _LED = value; RaisePropertyChanged(() => LED); }
         }
      }

      public PinModelCollection Collection { get; set; }

      #endregion

      public void Load(IList<PinOption> list)
      {
         // The count is set first so that the indexes written below exist in the collection.
         Collection.Count = list.Count;

         if (list.Count < 1)
         {
            // With no saved options, the first entry receives the first available pin, or the
            // default value when Pins is empty.
            Collection[0].PinOut = Collection.Pins.FirstOrDefault();
            return;
         }

         for (int i = 0; i < list.Count; i++) { Collection[i].PinOut = list[i].PinOut; }
      }

      public bool Valid
      {
         get { return Collection.Valid; }
      }
      public bool CheckPinValid()
      {
         foreach (var item in Collection.Items)
         {
            // pin 들의 port 는 모두 같아야 한다.
            if (item.PinOut.Port != Collection[0].PinOut.Port)
            {
               // The message shows the port of the first pin, which every other pin must match.
               MessageService.Show(MessageId.M0116, Collection[0].PinOut.Port);
               return false;
            }
         }

         return true;
      }
   }
}
