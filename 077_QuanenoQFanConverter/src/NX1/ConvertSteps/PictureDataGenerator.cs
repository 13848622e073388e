/*
 * Flattens the model's pictures, converts each with one shared NX1 picture configuration, and
 * writes one file per picture into the SPI target directory. Each written path is registered with
 * the resource service against its picture. Progress goes from 0 to 100, rising by an equal share
 * per picture. Any write or conversion error propagates as an exception, because the method itself
 * only returns true.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.QFan.Converter.NX1.ConvertSteps.Converters;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    /// <summary>
    /// Writes the LED string data of every picture (each frame of a Vixen sequence on its own)
    /// as "Picture n" into the SPI resource folder, and records the file against its picture.
    /// </summary>
    class PictureDataGenerator : IConvertStep
    {
        /// <summary>
        /// A fixed weight of 10, against 2 for the sentence step and 1 for the tool check.
        /// </summary>
        public int ProgressFactor
        {
            get { return 10; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            var config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            var files = ServiceProviderHelper.GetService<IFileService>(provider);
            var resources = ServiceProviderHelper.GetService<IResourceService>(provider);
            QFanModel model = config.Model;

            progress.ProgressChange(0, "Generating picture data.");
            // A VixenPicture adds its own Pictures and any other picture adds itself. For example,
            // one plain picture plus a Vixen picture of 3 frames gives a list of 4.
            var pictures = (from pic in model.Pictures
                            from p in pic is VixenPicture ? (pic as VixenPicture).Pictures : new IPicture[] { pic }
                            select p).ToList();
            // Built once and reused for every picture. The `as` cast gives a null mapping when the
            // model's PinMapping is not a LedStringPinMapping.
            var convertConfig = new Nx1PictureDataConvertConfig(model.PinMapping as LedStringPinMapping)
            {
                Resolution = model.Resolution,
                Direction = model.MotorDirection,
                IsRectangle = model.IsRectangleImage,
                LedValueMapping = ServiceProviderHelper.GetService<IColorLedValueMapping>(provider),
                BrightnessPercent = model.BrightnessPercent,
                LEDType = model.ColorLEDType,
            };
            // Sized by the flattened count, so each picture's 100 counts as one equal share of the
            // step.
            IncrementProgressHandler inc = new IncrementProgressHandler(progress, pictures.Count);
            Nx1PictureDataConverter converter = new Nx1PictureDataConverter();
            foreach (IPicture picture in pictures)
            {
                // The name comes from the picture Id. Pictures that share an Id write the same
                // file, and the last one stays.
                string fileName = Path.Combine(files.TargetSpiDirectory, string.Format("Picture {0}", picture.Id));
                // WriteAllBytes replaces any file already there.
                File.WriteAllBytes(fileName, converter.Convert(picture, convertConfig));
                resources.SetResult(picture, fileName);
                inc.ProgressChange(100);
            }
            progress.ProgressChange(100);
            return true;
        }
    }
}
