using Quaneno.QFan.Converter;

namespace Quaneno.QFan.Wpf.Service.Build
{
    /// <summary>
    /// Converts pictures for the addressable LED strings: every colour is kept as drawn, and a
    /// picture that is a Vixen sequence is read from its file in its channel order.
    /// </summary>
    class ColorPictureConverter : absPictureConverter
    {
        public ColorPictureConverter(ConverterFactory factory)
        {
            Factory = factory;
        }

        private ConverterFactory Factory { get; }

        public override IPicture GetPicture(Picture pic)
        {
            if (!pic.PictureFile)
            {
                return Factory.CreateVixenPicture(pic.Vixen.FilePath, GetColorLEDType(pic.Vixen.RGB));
            }
            var image = Factory.CreatePicture();
            foreach (var p in pic.LightPoints)
            {
                image[p.Resolution, p.LED] = new ColorPictureDot { R = p.Color.R, G = p.Color.G, B = p.Color.B };
            }
            return image;
        }

        public override IPicture GetInvertPicture(Picture pic, int resolution, int led)
        {
            var image = Factory.CreatePicture();
            for (int i = 0; i < resolution; i++)
            {
                for (int j = 0; j < led; j++)
                {
                    var c = pic.Invert(i, j);
                    image[i, j] = new ColorPictureDot { R = c.R, G = c.G, B = c.B };
                }
            }
            return image;
        }
    }
}
