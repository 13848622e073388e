/*
 * Holds the scrolling text matrix settings. The unit index chooses pixel mode (index 0, 8 LEDs per
 * cell) or panel mode (index 1, 16 LEDs per cell). That choice sets the maximum size and the LED
 * count labels, while the width and height themselves live in Matrix. The grow commands stay
 * enabled only while the new area fits within Matrix.Max, and the shrink commands keep each side
 * at 1 or more. Matrix must be assigned before Width, Height, Valid or the commands are used,
 * because all of them read it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser;

using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
   class ScrollingTextModel : StripSettingBase
   {
      #region field

      /// <summary>
      /// Index 0 means Pixel and index 1 means Panel; see Unit and Base_LED.
      /// </summary>
      int _SelectIndex_Unit;

      int _SelectIndex_Type;

      MatrixViewModel _Marrix;

      ICommand _IncreaseWidthCommand;
      ICommand _DecreaseWidthCommand;
      ICommand _IncreaseHeightCommand;
      ICommand _DecreaseHeightCommand;

      int _Rotate;

      #endregion

      #region property

      public int SelectIndex_Unit
      {
         get { return _SelectIndex_Unit; }
         set
         {
            if (_SelectIndex_Unit != value)
            {
               _SelectIndex_Unit = value;

               RaisePropertyChanged(() => SelectIndex_Unit);
               // A unit change alters Base_LED, so every value derived from it must be refreshed
               // as well.
               RaisePropertyChanged(() => MaxWidth);
               RaisePropertyChanged(() => MaxHeight);
               RaisePropertyChanged(() => LEDs_Of_Width);
               RaisePropertyChanged(() => LEDs_Of_Height);
            }
         }
      }
      public ScrollingTextUnit Unit
      {
         get { return SelectIndex_Unit == 1 ? ScrollingTextUnit.Panel : ScrollingTextUnit.Pixel; }
         // Any value other than Panel is stored as Pixel.
         set { SelectIndex_Unit = value == ScrollingTextUnit.Panel ? 1 : 0; }
      }

      int Base_LED
      {
         get { return SelectIndex_Unit == 1 ? 16 : 8; }
      }
      public int MaxWidth
      {
         // Gives 256 / 8 = 32 cells in pixel mode and 256 / 16 = 16 in panel mode. MaxHeight uses
         // the same formula.
         get { return 256 / Base_LED; }
      }
      public int MaxHeight
      {
         get { return 256 / Base_LED; }
      }
      public int Width
      {
         get { return Matrix.Width; }
         // Width is not checked against MaxWidth here; IncreaseWidthCommand only compares the area
         // with Matrix.Max.
         set { if (Matrix.Width != value) { Matrix.Width = value; RaisePropertyChanged(() => Width); RaisePropertyChanged(() => LEDs_Of_Width); } }
      }
      public string LEDs_Of_Width
      {
         // Example: in panel mode with Width 3, this returns " 48 LEDs", including the leading
         // space.
         get { return $" {Base_LED * Width} LEDs"; }
      }
      public int Height
      {
         get { return Matrix.Height; }
         set { if (Matrix.Height != value) { Matrix.Height = value; RaisePropertyChanged(() => Height); RaisePropertyChanged(() => LEDs_Of_Height); } }
      }
      public string LEDs_Of_Height
      {
         get { return $" {Base_LED * Height} LEDs"; }
      }

      public int SelectIndex_Type
      {
         get { return _SelectIndex_Type; }
         set { if (_SelectIndex_Type != value) { _SelectIndex_Type = value; RaisePropertyChanged(() => SelectIndex_Type); } }
      }

      public ScrollingTextUnitType UnitType
      {
         get
         {
            // The mapping is 0 Text, 1 StartFilm, 2 ManyFilm, 3 OneFilm. Any other index reads as
            // Text.
            return SelectIndex_Type == 3 ? ScrollingTextUnitType.OneFilm :
                    SelectIndex_Type == 2 ? ScrollingTextUnitType.ManyFilm :
                    SelectIndex_Type == 1 ? ScrollingTextUnitType.StartFilm : ScrollingTextUnitType.Text;
         }
         set
         {
            SelectIndex_Type = value == ScrollingTextUnitType.OneFilm ? 3 :
                               value == ScrollingTextUnitType.ManyFilm ? 2 :
                               value == ScrollingTextUnitType.StartFilm ? 1 : 0;
         }
      }
      public MatrixViewModel Matrix
      {
         get { return _Marrix; }
         set { if (_Marrix != value) { _Marrix = value; RaisePropertyChanged(() => Matrix); } }
      }
      public bool Valid
      {
         get { return Matrix.Valid; }
      }
      public bool CheckPinValid()
      {
         // Enumerable.Min throws InvalidOperationException when Matrix.Items is empty.
         int feetMin = Matrix.Items.Min(o => o.Pin.Feet);

         foreach (var item in Matrix.Items)
         {
            // pin 들의 port 는 모두 같아야 한다.
            if (item.Pin.Port != Matrix[0].Pin.Port)
            {
               MessageService.Show(MessageId.M0116, Matrix[0].Pin.Port);
               return false;
            }

            // Each pin's Feet value must fall between feetMin and feetMin + Count - 1. Example:
            // with Count 4 and a lowest value of 2, values 2..5 pass and 6 fails with M0119.
            if (item.Pin.Feet >= feetMin + Matrix.Count)
            {
               MessageService.Show(MessageId.M0119);
               return false;
            }
         }

         return true;
      }
      public ICommand IncreaseWidthCommand
      {
         // Example: with Max 12, Width 3 and Height 4, the new area (3 + 1) * 4 = 16 exceeds 12,
         // so the command is disabled.
         get { return _IncreaseWidthCommand ?? (_IncreaseWidthCommand = new RelayCommand(() => { Width++; }, () => Matrix.Max >= (Width + 1) * Height)); }
      }
      public ICommand DecreaseWidthCommand
      {
         // Disabled at a width of 1, so the width never drops below 1.
         get { return _DecreaseWidthCommand ?? (_DecreaseWidthCommand = new RelayCommand(() => { Width--; }, () => Width > 1)); }
      }
      public ICommand IncreaseHeightCommand
      {
         get
         {
            return _IncreaseHeightCommand ??
                   (_IncreaseHeightCommand = new RelayCommand(() => { Height++; }, () => Matrix.Max >= (Height + 1) * Width));
         }
      }
      public ICommand DecreaseHeightCommand
      {
         get { return _DecreaseHeightCommand ?? (_DecreaseHeightCommand = new RelayCommand(() => { Height--; }, () => Height > 1)); }
      }

      public int Rotate
      {
         get { return _Rotate; }
         set { if (_Rotate != value) { _Rotate = value; RaisePropertyChanged(() => Rotate); } }
      }
      /// <summary>
      /// Lists rotation angles in degrees for display. The Rotate setter does not check its value
      /// against this list.
      /// </summary>
      public List<int> RotateList { get; } = new List<int>
      {
         0,
         90,
         180,
         270
      };
      #endregion
   }
}
