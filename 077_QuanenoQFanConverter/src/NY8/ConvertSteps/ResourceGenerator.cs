/*
 * Writes Resource.asm in the working directory. It contains a power-on delay word, the action
 * table from NY8ActionConverter, and one labelled data block per picture from
 * NY8PictureDataConverter. Picture settings come from the model's mono pin mapping, motor
 * direction and resolution. Labels use picture ids, so those ids must already be assigned.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Quaneno.QFan.Converter.NY8.ConvertSteps.Converters;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NY8.ConvertSteps
{
    class ResourceGenerator : IConvertStep
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            var fileService = ServiceProviderHelper.GetService<IFileService>(provider);
            var config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            var model = config.Model;
            progress.ProgressChange(0);

            var asmFileName = Path.Combine(fileService.WorkingDirectory, "Resource.asm");

            var content = new StringBuilder();
            content.Append(generatePowerOnDelay(model));
            content.Append(generateActionDatas(model));

            foreach (var picture in model.Pictures)
            {
                // A new config is built for each picture from the same model, so all pictures
                // share the same pins, direction and resolution.
                var pictureContent = generatePictureDatas(picture as MonoPicture, createPictureConfig(model, config));
                content.AppendLine(pictureContent);
                content.AppendLine(Environment.NewLine);
            }

            File.WriteAllText(asmFileName, content.ToString());

            progress.ProgressChange(100);
            return true;
        }

        string generatePowerOnDelay(QFanModel model)
        {
            // The delay is stored in 100 ms units and truncated, so 1500 ms is written as 0xF.
            int duration = model.PowerOnDelayInMs / 100;
            return "Power_On_delaytime:" + Environment.NewLine + "\tdw\t" + string.Format("0x{0:X}", duration)
                + Environment.NewLine + Environment.NewLine;
        }

        string generateActionDatas(QFanModel model)
        {
            var actionConverter = new NY8ActionConverter();
            return actionConverter.Convert(model);
        }
        
        string generatePictureDatas(MonoPicture picture, NY8PictureDataConvertConfig config)
        {
            var pictureConverter = new NY8PictureDataConverter();
            var bits = pictureConverter.Convert(picture, config);

            var nums = new StringBuilder();
            nums.AppendLine(string.Format("PICTURE_{0}:", picture.Id));

            int index = 0;
            do 
	        {
                // Each row holds up to 16 values, so 40 values give rows of 16, 16 and 8. Each
                // value is printed in hex padded to three digits, such as 0x00A.
                var data = bits.Skip(index).Take(16);
                nums.AppendLine("\tDW\t" + string.Join(", ", data.Select(d => string.Format("0x{0:X3}", d))));
                index += data.Count();

	        } while (index < bits.Length);
            
            return nums.ToString();
        }

        NY8PictureDataConvertConfig createPictureConfig(QFanModel model, IConvertConfig config)
        {
            var pinMap = model.PinMapping as MonoPinMapping;
            var ic = MaskRomManager.GetBody(model.IcBody) as IMicronMaskRom;
            if (ic != null)
            {
                var ports = ic.Pins.Select(pin => pin.Port).Distinct().OrderBy(p => p).Select(p => p);
                int k = ports.Count();
            }

            // Body is taken from the model's ChipID, not from IcBody.
            var portConfig = new NY8PictureDataConvertConfig
            {
                Body = model.ChipID
            };

            portConfig.AddPins(pinMap.Pins);
            portConfig.Direction = model.MotorDirection;
            portConfig.Resolution = model.Resolution;

            return portConfig;
        }
    }
}
