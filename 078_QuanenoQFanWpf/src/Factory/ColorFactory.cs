/*
 * Turns three bytes in an LED's wire order into a WPF Color, using the RGBType that names that
 * order.
 */
using System;
using System.Windows.Media;
using Quaneno.QFan.Wpf.NYEnum;



namespace Quaneno.QFan.Wpf.Factory
{
    class ColorFactory
    {
        public static Color Convert(RGBType type, byte b0,byte b1,byte b2)
        {
            Color result;
            switch (type)
            {
                // Each case sends the bytes to R, G and B. For example, GBR with bytes 10, 20, 30
                // gives R 30, G 10, B 20.
                case RGBType.RBG:
                    result = Color.FromRgb(b0, b2, b1);
                    break;
                case RGBType.RGB:
                    result = Color.FromRgb(b0, b1, b2);
                    break;
                case RGBType.BRG:
                    result = Color.FromRgb(b1, b2, b0);
                    break;
                case RGBType.BGR:
                    result = Color.FromRgb(b2, b1, b0);
                    break;
                case RGBType.GBR:
                    result = Color.FromRgb(b2, b0, b1);
                    break;
                // Any other type reads the bytes as green, red, blue.
                default:
                    result = Color.FromRgb(b1, b0, b2);
                    break;
            }
            return result;
        }
    }
}
