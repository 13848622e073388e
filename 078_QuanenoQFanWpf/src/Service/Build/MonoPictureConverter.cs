/*
 * Produces single-colour converter pictures. For a picture stored as light points, each point
 * becomes a LIGHT dot. For a Vixen-backed picture, the factory loads the referenced file using the
 * channel order from the picture's RGB setting. The inverted form lights the whole resolution by
 * LED grid and then darkens the light points.
 */
using Quaneno.QFan.Converter;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Files.Project;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.QFan.Wpf.Properties;

using System.Windows;

namespace Quaneno.QFan.Wpf.Service.Build
{
    class MonoPictureConverter : absPictureConverter
    {
        public MonoPictureConverter(ConverterFactory factory)
        {
            Factory = factory;
        }

        private ConverterFactory Factory { get; }

        public override IPicture GetPicture(Picture pic)
        {
            // When PictureFile is false, the picture's Vixen data is used instead, and LightPoints
            // are not read on this branch.
            if (pic.PictureFile)
            {
                var image = Factory.CreatePicture();
                foreach (var item in pic.LightPoints)
                {
                    image[item.Resolution, item.LED] = MonoPictureDot.LIGHT;
                }
                return image;
            }
            else
            {
                return Factory.CreateVixenPicture(pic.Vixen.FilePath, GetColorLEDType(pic.Vixen.RGB));
            }
        }

        public override IPicture GetInvertPicture(Picture pic, int resolution, int led)
        {
            IPicture image = Factory.CreatePicture();
            // The full grid is filled with LIGHT first, so only cells that have a light point end
            // up DARK.
            for (int i = 0; i < resolution; i++)
                for (int j = 0; j < led; j++)
                    image[i, j] = MonoPictureDot.LIGHT;

            // Light points are written by their own indices. A point outside the resolution and
            // led bounds is still written as DARK.
            foreach (var item in pic.LightPoints)
                image[item.Resolution, item.LED] = MonoPictureDot.DARK;
            return image;
        }
    }
}
