/*
 * Base class for picture converters that adds a mapping from the project's RGBType channel order
 * to the converter's ColorLEDType, used when loading Vixen pictures.
 */
using Quaneno.QFan.Converter;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Files.Project;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.QFan.Wpf.Properties;

using System.Windows;

namespace Quaneno.QFan.Wpf.Service.Build
{
    abstract class absPictureConverter : IPictureConverter
    {
        public abstract IPicture GetInvertPicture(Picture pic, int resolution, int led);

        public abstract IPicture GetPicture(Picture pic);

        protected ColorLEDType GetColorLEDType(RGBType rgb)
        {
            // Each order maps to the member with the same letter sequence, for example GRB becomes
            // G_R_B.
            switch (rgb)
            {
                case RGBType.RGB:
                    return ColorLEDType.R_G_B;
                case RGBType.RBG:
                    return ColorLEDType.R_B_G;
                case RGBType.BRG:
                    return ColorLEDType.B_R_G;
                case RGBType.BGR:
                    return ColorLEDType.B_G_R;
                case RGBType.GBR:
                    return ColorLEDType.G_B_R;
                case RGBType.GRB:
                    return ColorLEDType.G_R_B;
                default:
                    // Any value not listed falls back to plain R_G_B order instead of failing.
                    return ColorLEDType.R_G_B;
            }
        }
    }
}
