/*
 * Numeric up-down for a size value whose text is decimal or hexadecimal with an H suffix, chosen
 * by RadixType. Typed text is cut down to the digits of the current radix and parsed. The result
 * is rounded down to a multiple of Increment and clamped to Minimum and Maximum. Values are shown
 * with thousands separators in decimal, or as uppercase hex followed by H.
 */
using System;
using Quaneno.QTone.Core;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Quaneno.Gui.Wpf;
using Xceed.Wpf.Toolkit;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// 控制ROM大小
    /// </summary>
    public class RomSizeIntegerUpDown : Quaneno.Gui.Wpf.IntegerUpDown
    {
        /// <summary>
        /// Defaults to Hex, so a control that never sets RadixType parses and shows hexadecimal.
        /// </summary>
        public static DependencyProperty RadixTypeProperty = DependencyProperty.Register("RadixType", typeof(RadixType), typeof(RomSizeIntegerUpDown), new PropertyMetadata(RadixType.Hex));

        public RadixType RadixType
        {
            get { return (RadixType)GetValue(RadixTypeProperty); }
            set { SetValue(RadixTypeProperty, value); }
        }

        public RomSizeIntegerUpDown()
        {
            BorderThickness = new Thickness(0);
        }

        #region Override

        protected override int? ConvertTextToValue(string text)
        {
            try
            {
                // Every character outside the radix's digits is dropped first, so "1,024" reads as
                // 1024 in Dec and "1A3H" as 0x1A3 = 419 in Hex. Text with no digits left, or too
                // many to fit an int, throws and yields null.
                int value = RadixType == RadixType.Dec ? Convert.ToInt32(Regex.Replace(text.ToUpper(), "[^0-9]+", string.Empty)) : Convert.ToInt32(Regex.Replace(text.ToUpper(), "[^a-fA-F0-9]+", string.Empty),16);

                int offected = 0;
                // Rounds down to a multiple of Increment: with Increment 16, 419 % 16 = 3, so 419
                // becomes 416 (1A0H). A zero Increment makes the modulo throw, which the catch
                // turns into null.
                if(Increment!=null&&(value % (Increment ?? 0))!=0)
                {
                    offected = value % (Increment??0) ;
                }
                value = value - offected;


                // Clamping comes after rounding, so a clamped result is the bound itself even when
                // the bound is not a multiple of Increment.
                if (Maximum != null && value > Maximum)
                    value = Maximum ?? int.MaxValue;

                if (Minimum != null && value < Minimum)
                    value = Minimum ?? int.MinValue;

                return value;
            }
            catch
            {
                return null;
            }
        }

        protected override string ZeroText
        {
            get
            {
                return string.Format(RadixType == RadixType.Dec ? "{0:#,0}" : "{0:X}H", 0);
            }
        }

        protected override string ConvertValueToText()
        {
            try
            {
                    // Reparses the base text as an int and reformats it: 1024 shows as "1,024" in
                    // Dec and 416 as "1A0H" in Hex.
                    return string.Format(RadixType == RadixType.Dec ? "{0:#,0}" : "{0:X}H", Convert.ToInt32(base.ConvertValueToText()));
            }
            catch
            {
                // If the base text does not parse, Value is reset to 0 and the text returned is
                // Minimum in the current radix, or zero when Minimum is null.
                base.Value = 0;
                return RadixType == RadixType.Dec?  (Minimum==null?"0":string.Format("{0:#,0}",Minimum)):(Minimum==null?"0H":string.Format("{0:X}H",Minimum));

            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Text longer than the formatted Maximum snaps Value to Maximum. With Maximum 65535 in
            // Hex, the limit is the 5 characters of "FFFFH".
            if (Maximum != null && Text.Length > (RadixType == RadixType.Dec ? string.Format("{0:#,0}", Maximum).Length : string.Format("{0:X}H", Maximum).Length))
            {
                Value = Maximum.Value;
            }
            base.OnKeyUp(e);
        }

        #endregion
    }
}
