/*
 * Writes config block data for a mask ROM, along with the package test mode setting and its input
 * and output pins.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface ICbFileWriter
    {
        void Write(MaskRomId mask_id, ConfigBlockConvertResult cb_data, bool packageTestModeEnable, PinName packageTestInput, PinName packageTestOutput);
    }
}
