/*
 * Writes converted config-block data for a mask ROM id, together with additional info.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface ICbFileWriter {
        void Write(MaskRomId mask_id, ConfigBlockConvertResult data, CbFileAdditionalInfo additionalInfo);
    }
}
