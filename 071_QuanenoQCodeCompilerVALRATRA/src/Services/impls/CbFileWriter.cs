/*
 * Writes the configuration block file for a mask ROM to the path fixed at construction, which the
 * provider takes from the program context.
 */
using System.Collections.Generic;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    class CbFileWriter : ICbFileWriter
    {
        private readonly string _cb_filename;

        public CbFileWriter(string cb_filename)
        {
            _cb_filename = cb_filename;
        }

        public void Write(MaskRomId mask_id, ConfigBlockConvertResult cb_data, bool packageTestModeEnable, Quaneno.QCode.PinName packageTestInput, Quaneno.QCode.PinName packageTestOutput)
        {
            // Built with no external RIFF chunks. The cast on null makes the call bind to the
            // constructor overload that takes that list type.
            var cbfile = new NY7ConfigureFile(mask_id, cb_data, (List<IExternalRiffSerializable>)null);

            // Package test mode and its pins are set only when enabled. Otherwise both pin
            // arguments are ignored and the block info stays as the constructor left it.
            if (packageTestModeEnable)
            {
                cbfile.ConfigBlockInfo.PackageTestMode = packageTestModeEnable;
                cbfile.ConfigBlockInfo.PackageTestModeInputPin = Util.PinType_NYBin_Converter.Convert(packageTestInput);
                cbfile.ConfigBlockInfo.PackageTestModeOutputPin = Util.PinType_NYBin_Converter.Convert(packageTestOutput);
            }
            ConfigureFileManager.Write(_cb_filename, cbfile);
        }

    }
}
