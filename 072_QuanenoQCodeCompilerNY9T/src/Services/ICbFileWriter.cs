/*
 * Declares writing a config-block conversion result for a mask ROM id to a path.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface ICbFileWriter
    {
        void WriteTo(string path, MaskRomId mask_id, ConfigBlockConvertResult cb_data);
    }
}
