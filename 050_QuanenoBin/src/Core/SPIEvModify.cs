/*
 * Chooses how the SPI EV image is built from the NX config type, using helpers inherited from
 * NX1EvModify. A non-NX config or an unlisted type yields an empty buffer.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    internal class SPIEvModify : NX1EvModify
    {
        public SPIEvModify(IBinFile binFile) : base(binFile) { }

        internal override void Execute()
        {
            if (Config is NX_AbstractConfig config)
            {
                switch (config.ConfigType)
                {
                    case NXConfigType.All:
                        // The All case passes the flags false, true, true to GetAllBuffer.
                        EvBuffer = GetAllBuffer(false, true, true);
                        break;
                    case NXConfigType.Boot:
                        EvBuffer = GetBootCode(config.ByteMode);
                        break;
                    case NXConfigType.SpiData:
                        EvBuffer = GetSpiData(config.Offset);
                        break;
                    case NXConfigType.XIP:
                        EvBuffer = GetXipData();
                        break;
                    default:
                        EvBuffer = new ByteBuffer(new byte[0]);
                        break;
                }
            }
            else
            {
                EvBuffer = new ByteBuffer(new byte[0]);
            }
        }
    }
}
