/*
 * Write takes a mask ROM id, converted config block data, and the package test mode flag together
 * with its input and output pins.
 */
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface ICbFileWriter
    {
        void Write(MaskRomId mask_id,ConfigBlockConvertResult cb_data, bool packageTestModeEnable, PinName packageTestInput, PinName packageTestOutput);
    }
}
