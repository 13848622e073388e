/*
 * Picks a converter by the model's chip family and returns its ConvertResult. NY4, NY5 and NY8 go
 * through the NYASM path, except the NY8A053E and NY8A054E bodies, which use NY8Converter. IxbeZo
 * and the NX1 and NY41 families have their own converters. Any other family yields a failed result
 * naming the family.
 */
using System;
using System.IO;
using System.Text;
using Quaneno.Core;
using Quaneno.QFan.Converter.Kernel;
using Quaneno.QFan.Converter.RomSize;
using Quaneno.QFan.Converter.IxbeZo;
using Quaneno.QFan.Converter.NY8;
using Quaneno.QFan.Converter.NX1;

namespace Quaneno.QFan.Converter
{
    public class QFanConverter
    {
        public ConvertResult Convert(ConvertConfig config)
        {
            var model = config.Model;

            switch (model.ChipFamily)
            {
                case ChipFamily.NY4:
                case ChipFamily.NY5:
                case ChipFamily.NY8:
                    {
                        // IcBody is the chip id upper-cased, so these comparisons match whatever
                        // case the enum name uses.
                        if (model.IcBody == "NY8A053E" || model.IcBody == "NY8A054E")
                        {
                            return convertNY8(config);
                        }
                        else
                        {
                            return convertMcu(config);
                        }                        
                    }
                case ChipFamily.IxbeZo:
                    return convertIxbeZoColor(config);
                case ChipFamily.NX1:
                case ChipFamily.NY41:
                    return convertNx1(config);
            }
            // fail
            var result = new ConvertResult()
            {
                Ok = false
            };
            result.Message = "Not supported family: " + model.ChipFamily;
            return result;
        }

        private ConvertResult convertNx1(ConvertConfig config)
        {
            Nx1Converter converter = new Nx1Converter();
            return converter.Convert(config);
        }
        private ConvertResult convertIxbeZoColor(ConvertConfig config)
        {
            IxbeZoConverter converter = new IxbeZoConverter();
            return converter.Convert(config);
        }

        private ConvertResult convertNY8(ConvertConfig config)
        {                        
            NY8Converter converter = new NY8Converter();
            return converter.Convert(config);
        }
        /// <summary>
        /// Writes the binary beside the source file with a .bin extension. On failure the NYASM
        /// build message becomes the result message; on success the ROM size is passed on.
        /// </summary>
        private ConvertResult convertMcu(ConvertConfig config)
        {
            NyasmConverter converter = new NyasmConverter();
            converter.EngineerMode = config.EngineerMode;
            converter.GenerateResource = config.GenerateResource;
            if (!converter.Convert(config.Model, Path.ChangeExtension(config.SourceFileName, ".bin"), config.ToolName, config.Progress))
            {
                return new ConvertResult()
                {
                    Ok = false,
                    Message = converter.BuildMessage
                };
            }
            else
            {
                return new ConvertResult()
                {
                    Ok = true,
                    TotalRomSize = converter.TotalRomSize
                };
            }
        }
    }
}
