/*
 * Settings for scrolling text mode: a unit size chosen by index, a width and height counted in
 * units, a type index and a rotation. LEDUnit, MaxWidth, MaxHeight and the LED totals are derived
 * from the unit index and the stored width and height. The setters therefore also raise change
 * notifications for those derived properties.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    public class ScrollingTextModel : SingleStringModel
    {
        private int _SelectedIndex_Unit;
        public int SelectedIndex_Unit
        {
            get { return _SelectedIndex_Unit; }
            set
            {
                if (_SelectedIndex_Unit != value)
                {
                    _SelectedIndex_Unit = value;

                    RaisePropertyChanged("SelectedIndex_Unit");
                    // The unit size drives every derived property, so each one is notified here.
                    // Width and Height themselves keep their stored values and are not re-clamped
                    // to the new maximum.
                    RaisePropertyChanged("MaxWidth");
                    RaisePropertyChanged("MaxHeight");
                    RaisePropertyChanged("LEDs_Of_Width");
                    RaisePropertyChanged("LEDs_Of_Height");
                }
            }
        }

        private int _Width = 1;
        public int Width
        {
            get { return _Width; }
            set
            {
                if (_Width != value)
                {
                    _Width = value;

                    RaisePropertyChanged("Width");
                    RaisePropertyChanged("LEDs_Of_Width");
                }
            }
        }
        public int MaxWidth
        {
            // With an 8-LED unit the maximum is 32 units; with a 16-LED unit it is 16. In both
            // cases the total is capped at 256 LEDs.
            get { return 256 / LEDUnit; }
        }
        private int _Height = 1;
        public int Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    _Height = value;

                    RaisePropertyChanged("Height");
                    RaisePropertyChanged("LEDs_Of_Height");
                }
            }
        }
        public int MaxHeight
        {
            get { return 256 / LEDUnit; }
        }
        public int LEDs_Of_Width
        {
            get { return LEDUnit * Width; }
        }
        public int LEDs_Of_Height
        {
            get { return LEDUnit * Height; }
        }
        public int LEDUnit
        {
            // Index 1 means 16 LEDs per unit, and every other index, including 0, means 8. For
            // example, Width 4 at index 1 gives LEDs_Of_Width 64.
            get { return _SelectedIndex_Unit != 1 ? 8 : 16; }
            set
            {
                // Any value other than 16 selects index 0, which is 8 LEDs per unit.
                SelectedIndex_Unit = value == 16 ? 1 : 0;
            }
        }
        private int _SelectedIndex_Type;
        public int SelectedIndex_Type
        {
            get { return _SelectedIndex_Type; }
            set
            {
                if (_SelectedIndex_Type != value)
                {
                    _SelectedIndex_Type = value;

                    RaisePropertyChanged("SelectedIndex_Type");
                }
            }
        }
        private int _Rotate;
        public int Rotate
        {
            get { return _Rotate; }
            set
            {
                if (_Rotate != value)
                {
                    _Rotate = value;

                    RaisePropertyChanged("Rotate");
                }
            }
        }
    }
}
