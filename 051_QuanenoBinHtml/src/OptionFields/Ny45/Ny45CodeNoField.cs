/*
 * Adds a voltage-specific amount to the trim offset that CodeNo uses. This happens only for mask
 * builds of the Ny_45AB or Ny_45EG families in the internal confirm table. Other voltages and
 * cases keep the offset.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.ProjectOption;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionFields.Ny45
{
    internal class Ny45CodeNoField : CodeNo
    {
        public Ny45CodeNoField(ConfigData config) : base(config)
        {
        }

        protected override double FixTrimOffset(double trimOffset, ConfigData coderConfig, IBinFileWrap binfile)
        {
            ChipFamily family = binfile.GetChip().ChipFamily;
            if (coderConfig.BuildType == BuildType.Mask)
            {
                if (family == ChipFamily.Ny_45AB || family == ChipFamily.Ny_45EG)
                {
                    if (coderConfig.DocType == DocType.InternalConfirmTable)
                    {
                        // Cast directly. The bin file must supply a VoltageType result for these
                        // families.
                        ITypeResult<VoltageType> voltage = (ITypeResult<VoltageType>)binfile.GetOption(OptionItem.VoltageType);
                        Dictionary<VoltageType, double> data = new Dictionary<VoltageType, double>
                        {
                            { VoltageType._3V, 0.003 },
                            { VoltageType._3Va, 0.004 },
                            { VoltageType._3Vb, 0.005 },
                        };
                        // Only the three listed voltages change the offset. Example: _3Va turns
                        // 0.100 into 0.104.
                        if (data.ContainsKey(voltage.Value))
                        {
                            trimOffset += data[voltage.Value];
                        }
                    }
                }
            }

            return trimOffset;
        }
    }
}
