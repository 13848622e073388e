/*
 * Writes the config-block file for a mask ROM: Write looks up the chip family of the ROM body and
 * dispatches to the IxbeZo or IxbeZoVirtual writer. Both writers wrap the converted config block
 * in a family-specific configure file and copy the package-test pins when enabled. Each saves the
 * file through ConfigureFileManager under the CB file name taken from the provider's
 * IFileIoService. Only the IxbeZo path adds a QCode information chunk, which carries the voice
 * output option.
 */
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services.impls;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Text;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.ThirdParty.impls
{
    internal class CbFileWriter : ICbFileWriter
    {
        /// <summary>
        /// Only the IxbeZo and IxbeZoVirtual families write a file; any other family writes nothing.
        /// </summary>
        public void Write(MaskRomId mask_id, ConfigBlockConvertResult cb_data, CbFileAdditionalInfo additionalInfo, IServiceProvider provider)
        {
            // The family comes from the ROM body registered for this mask id, not from the id
            // value itself.
            var rom = MaskRomManager.GetBody(mask_id);
            if(rom.Family == ChipFamily.IxbeZo)
            {
                writeIxbeZo(mask_id, cb_data, additionalInfo, provider);
                return;
            }
            if(rom.Family == ChipFamily.IxbeZoVirtual)
            {
                writeNY4plus(mask_id, cb_data, additionalInfo, provider);
                return;
            }
        }
        /// <summary>
        /// Writes the IxbeZo file with package-test pins and a QCode information chunk holding
        /// the voice output.
        /// </summary>
        void writeIxbeZo(MaskRomId mask_id, ConfigBlockConvertResult cb_data, CbFileAdditionalInfo additionalInfo, IServiceProvider provider)
        {
            IxbeZoConfigureFile config = new IxbeZoConfigureFile(mask_id, cb_data, null);
            // Pins are converted and copied only when the test is enabled; otherwise the pins in
            // additionalInfo are ignored.
            if (additionalInfo.PackageTestEnable)
            {
                config.ConfigBlockInfo.PackageTestMode = true;
                config.ConfigBlockInfo.PackageTestModeInputPin = PinType_NYBin_Converter.Convert(additionalInfo.PackageTestInput);
                config.ConfigBlockInfo.PackageTestModeOutputPin = PinType_NYBin_Converter.Convert(additionalInfo.PackageTestOutput);
            }
            IOptionService option = provider.GetService<IOptionService>();
            var info = new Quaneno.Bin.Core.QuanenoRiffIxbeZoQCodeInformation();
            // The option value is an object; the is-check keeps a null or differently typed value
            // from reaching the cast below.
            object voice_output = option.GetValue(OptionId.VoiceOutput);
            if (voice_output is VoiceOutput)
            {
                // Maps the compiler's enum onto the binary format's enum, so FixClock62K5Hz
                // becomes FixClock62500Hz; any other value leaves info.VoiceOutput as constructed.
                switch ((VoiceOutput)voice_output)
                {
                    case VoiceOutput.Dac:
                        info.VoiceOutput = Bin.Core.Options.VoiceOutputType.Dac;
                        break;
                    case VoiceOutput.Pwm:
                        info.VoiceOutput = Bin.Core.Options.VoiceOutputType.Pwm;
                        break;
                    case VoiceOutput.FixClock62K5Hz:
                        info.VoiceOutput = Bin.Core.Options.VoiceOutputType.FixClock62500Hz;
                        break;
                    default:
                        break;
                }
            }
            // The chunk is added even when no voice output value was mapped.
            config.ExternalChunkList.Add(info);
            // The output path comes from the provider's IFileIoService, not from the method
            // arguments.
            ConfigureFileManager.Write(provider.GetService<IFileIoService>().CbFileName, config);
        }

        /// <summary>
        /// The IxbeZoVirtual file carries the package-test settings but no extra QCode information
        /// chunk.
        /// </summary>
        void writeNY4plus(MaskRomId mask_id, ConfigBlockConvertResult cb_data, CbFileAdditionalInfo additionalInfo, IServiceProvider provider)
        {
            Quaneno.Configure.Core.IxbeZoVirtualConfigureFile config = new Quaneno.Configure.Core.IxbeZoVirtualConfigureFile(mask_id, cb_data, null);
            if (additionalInfo.PackageTestEnable)
            {
                config.ConfigBlockInfo.PackageTestMode = true;
                config.ConfigBlockInfo.PackageTestModeInputPin = PinType_NYBin_Converter.Convert(additionalInfo.PackageTestInput);
                config.ConfigBlockInfo.PackageTestModeOutputPin = PinType_NYBin_Converter.Convert(additionalInfo.PackageTestOutput);
            }
            IOptionService option = provider.GetService<IOptionService>();
            // Saved under the same IFileIoService CB file name as the IxbeZo path.
            ConfigureFileManager.Write(provider.GetService<IFileIoService>().CbFileName, config);

        }
    }
}
