/*
 * Picks the brush for a simulation cell from a group string, a base brush and a level from 0 to
 * 100. Only the group "-" is shaded. Level 100 keeps the base brush and level 0 gives the black
 * default. Levels in between scale the red, lime or blue channel in proportion to the level.
 */
using Quaneno.Quick_IO.Factory;
using System;
using System.Globalization;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
    internal class SimulationColorConverter : IMultiValueConverters<SolidColorBrush>
    {
        protected SolidColorBrush Color { get; private set; }

        protected int Level { get; private set; }

        protected string Group { get; private set; }

        public SimulationColorConverter() : base(3, Brushes.Black)
        {

        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(string) || values[1].GetType() != typeof(SolidColorBrush) || values[2].GetType() != typeof(int))
                {
                    return DefaultValue;
                }

                Group = (string)values[0];
                Color = (SolidColorBrush)values[1];
                Level = (int)values[2];
                // Any group other than "-" uses the base brush unchanged, whatever the level.
                if (Group != "-")
                {
                    return Color;
                }

                if (Level == 100)
                {
                    return Color;
                }

                if (Level == 0)
                {
                    return DefaultValue;
                }

                // Level 50 gives 127.5, rounded to 128 (hex 80). A level below 0 or above 100
                // gives a value outside a byte, throws, and returns black.
                var alphaValue = System.Convert.ToByte(Math.Round(Level / 100.0 * 255, MidpointRounding.AwayFromZero));
                if (GuiFactory.SolidColorBrushCompare(Color, Brushes.Red))
                {
                    // The scaled byte fills the colour channel while alpha stays FF, so red at
                    // level 50 becomes #FF800000, a darker opaque red.
                    return new SolidColorBrush(GuiFactory.StringToColor($"#FF{alphaValue:X2}0000"));
                }
                else if (GuiFactory.SolidColorBrushCompare(Color, Brushes.Lime))
                {
                    return new SolidColorBrush(GuiFactory.StringToColor($"#FF00{alphaValue:X2}00"));
                }
                else if (GuiFactory.SolidColorBrushCompare(Color, Brushes.Blue))
                {
                    return new SolidColorBrush(GuiFactory.StringToColor($"#FF0000{alphaValue:X2}"));
                }

                // A base brush other than red, lime or blue has no shading rule and falls back to
                // black.
                return DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
