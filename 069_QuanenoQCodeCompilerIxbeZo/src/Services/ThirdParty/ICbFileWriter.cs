/*
 * Writes a CB file for a mask ROM id from config block convert results, additional info and
 * services.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.ThirdParty
{
    internal interface ICbFileWriter
    {
        void Write(MaskRomId mask_id, ConfigBlockConvertResult cb_data, CbFileAdditionalInfo additionalInfo, IServiceProvider provider);
    }
}
