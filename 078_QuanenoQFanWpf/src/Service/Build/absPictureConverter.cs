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
    /// <summary>
    /// Shared base for picture converters; derived classes supply the normal and inverted picture
    /// builders.
    /// </summary>
    abstract class absPictureConverter : IPictureConverter
    {
        public abstract IPicture GetInvertPicture(Picture pic, int resolution, int led);

        public abstract IPicture GetPicture(Picture pic);

        /// <summary>
        /// Maps the project's RGB order to the converter's LED colour order. An unknown value falls
        /// back to RGB rather than throwing.
        /// </summary>
        protected ColorLEDType GetColorLEDType(RGBType rgb)
        {
            switch (rgb)
            {
                case RGBType.RGB:
                    return ColorLEDType.RGB;
                case RGBType.RBG:
                    return ColorLEDType.RBG;
                case RGBType.BRG:
                    return ColorLEDType.BRG;
                case RGBType.BGR:
                    return ColorLEDType.BGR;
                case RGBType.GBR:
                    return ColorLEDType.GBR;
                case RGBType.GRB:
                    return ColorLEDType.GRB;
                default:
                    return ColorLEDType.RGB;
            }
        }
    }
}
