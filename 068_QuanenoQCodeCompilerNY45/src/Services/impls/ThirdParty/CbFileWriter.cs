/*
 * Writes a chip configuration block file to the path given at construction. Write looks up the
 * mask ROM's chip family and builds either an NY4 or an NY5 configure file from the converted
 * config block, then hands the result to ConfigureFileManager. Both builders apply the package
 * test mode pins when that mode is enabled. The NY4 path also adds per-pin output initial levels
 * taken from the I/O info service. The NY5 path adds voice output and volume settings taken from
 * the option and program services.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.Service;
using Quaneno;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.Services.impls.ThirdParty
{
    class CbFileWriter : ICbFileWriter
    {
        readonly string _cb_filename;
        IServiceProvider provider;
        public CbFileWriter(IServiceProvider provider, string cb_filename)
        {
            this._cb_filename = cb_filename;
            this.provider = provider;
        }
        public void Write(MaskRomId mask_id, ConfigBlockConvertResult cb_data, bool packageTestModeEnable, QCode.PinName packageTestInput, QCode.PinName packageTestOutput)
        {
            AbstractConfigureFile bin;
            var r = MaskRomManager.GetBody(mask_id);
            // Any family other than NY4 takes the NY5 path.
            if (r.Family == ChipFamily.NY4)
            {
                bin = PrepareNY4_CB_File(mask_id, cb_data, packageTestModeEnable, packageTestInput, packageTestOutput);
            }
            else
            {
                bin = PrepareNY5_CB_File(mask_id, cb_data, packageTestModeEnable, packageTestInput, packageTestOutput);
            }

            ConfigureFileManager.Write(this._cb_filename, bin);

        }

        private NY4ConfigureFile PrepareNY4_CB_File(MaskRomId mask_id, ConfigBlockConvertResult cb_data, bool packageTestModeEnable, QCode.PinName packageTestInput, QCode.PinName packageTestOutput)
        {

            // The NY4 file is built with no extra chunks; the QCode information chunk is appended
            // to ExternalChunkList only after it has been filled.
            var ity = new NY4ConfigureFile(mask_id, cb_data, null);
            if (packageTestModeEnable)
            {
                ity.ConfigBlockInfo.PackageTestMode = true;
                ity.ConfigBlockInfo.PackageTestModeInputPin = PinType_NYBin_Converter.Convert(packageTestInput);
                ity.ConfigBlockInfo.PackageTestModeOutputPin = PinType_NYBin_Converter.Convert(packageTestOutput);
            }

            var option = this.provider.GetService<IOptionService>();
            INY45IoInfo ioinfo = provider.GetService<INY45IoInfo>();
            var ntb = new Bin.Core.QuanenoRiffNY4QCodeInformation(option.Body.Series);

            foreach (var pin in ioinfo.Pins)
            {
                // Finds the PinType whose name equals the port followed by the feet, ignoring
                // case; for example, a port of PA and feet of 3 give PA3. First throws if no
                // member matches.
                var type = Enum.GetValues(typeof(PinType)).Cast<PinType>().First(o => string.Compare(o.ToString(), string.Format("{0}{1}", pin.Port, pin.Feet), true) == 0);
                // Only L and H set an entry; a pin with any other initial state leaves the chunk's
                // default in place.
                switch (pin.OutputInitState)
                {
                    case OutputInitial.L:
                        ntb.OutputInitial[type] = OutputInitialType.L;
                        break;
                    case OutputInitial.H:
                        ntb.OutputInitial[type] = OutputInitialType.H;
                        break;
                }
            }

            ity.ExternalChunkList.Add(ntb);

            return ity;


        }

        private AbstractConfigureFile PrepareNY5_CB_File(MaskRomId mask_id, ConfigBlockConvertResult cb_data, bool packageTestModeEnable, QCode.PinName packageTestInput, QCode.PinName packageTestOutput)
        {
            var option = this.provider.GetService<IOptionService>();
            var program = this.provider.GetService<IProgramConfig>();
            var vdd5_set = new QuanenoRiffNY5QCodeInformation();

            switch (option.VoiceOutput)
            {
                case QCode.VoiceOutput.Pwm:
                    vdd5_set.VoiceOutput = VoiceOutputType.Pwm;
                    break;
                case QCode.VoiceOutput.Cvsd:
                    vdd5_set.VoiceOutput = VoiceOutputType.Cvsd;
                    break;
                case QCode.VoiceOutput.Dac:
                    vdd5_set.VoiceOutput = VoiceOutputType.Dac;
                    break;
            }


            // Volume control is enabled only for CVSD or DAC output, and only when the program has
            // volume; PWM output always leaves it false.
            vdd5_set.DacVolumeControl = (option.VoiceOutput == QCode.VoiceOutput.Cvsd || option.VoiceOutput == QCode.VoiceOutput.Dac) && program.HasVol;

            List<IExternalRiffSerializable> rss = new List<IExternalRiffSerializable>();
            rss.Add(vdd5_set);

           

            
            // Starts as -1 cast to MaskRomId, and keeps that value for every mask id not listed
            // below.
            var ry = unchecked((MaskRomId)(-1));

            // Maps each of the five TP100553 mask ids to a second mask id that is passed to the
            // NY5 file; D1 and D2 map to the same one.
            switch (mask_id)
            {
                case MaskRomId.TP100553D1:
                    ry = MaskRomId.NT110300S3;
                    break;
                case MaskRomId.TP100553D2:
                    ry = MaskRomId.NT110300S3;
                    break;
                case MaskRomId.TP100553D3:
                    ry = MaskRomId.NT110500S2;
                    break;
                case MaskRomId.TP100553D4:
                    ry = MaskRomId.NT110501S3;
                    break;
                case MaskRomId.TP100553D5:
                    ry = MaskRomId.NT110112D1;
                    break;
            }



            // Unlike the NY4 path, the extra chunk list holding the voice output settings is
            // passed in at construction.
            var ity = new NY5ConfigureFile(mask_id, cb_data, rss, ry);
            if (packageTestModeEnable)
            {
                ity.ConfigBlockInfo.PackageTestMode = true;
                ity.ConfigBlockInfo.PackageTestModeInputPin = PinType_NYBin_Converter.Convert(packageTestInput);
                ity.ConfigBlockInfo.PackageTestModeOutputPin = PinType_NYBin_Converter.Convert(packageTestOutput);
            }

            return ity;


        }
    }
}
