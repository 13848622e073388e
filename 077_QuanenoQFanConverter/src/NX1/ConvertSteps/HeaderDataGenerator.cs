/*
 * Builds the 7-byte header blob that InvokeSpiEncoder adds as its first user section. It holds the
 * action-table count, the real picture count and the power-on play setting, with each 16-bit value
 * big-endian. The file is written as "Header" into the target SPI directory. Its path is
 * registered with IResourceService, which is how the encoder step finds it.
 */
using System;
using System.IO;
using Quaneno.QFan.Converter.Services;
using System.Linq;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class HeaderDataGenerator : IConvertStep
    {
        #region IConvertStep members

        public int ProgressFactor
        {
            get { return 1; }
        }

        public bool Execute(IServiceProvider provider, Quaneno.Core.IProgressHandler progress, ConvertResult result)
        {
            progress.ProgressChange(0, "Generating Header data.");

            var files = ServiceProviderHelper.GetService<IFileService>(provider);
            var model = ServiceProviderHelper.GetService<IConvertConfig>(provider).Model;

            // get real count of picture.
            int real_pic_count = (from p in model.Pictures
                                  select p is VixenPicture ? (p as VixenPicture).Pictures.Count() : 1).Sum();
            // Layout: bytes 0–1 action count, 2–3 picture count, 4 enable flag, 5–6 power-on
            // table; counts above 65535 keep only their low 16 bits. The picture count above
            // treats a VixenPicture as its number of sub-pictures, so one plain picture plus a
            // three-frame Vixen picture gives 4.
            byte[] header = new byte[7];
            
            // write output table action
            header[0] = (byte)((model.ActionTable.Count >> 8) & 0xFF);
            // For example, 300 actions give 0x01 then 0x2C.
            header[1] = (byte)((model.ActionTable.Count) & 0xFF);
            header[2] = (byte)((real_pic_count >> 8) & 0xFF);
            header[3] = (byte)((real_pic_count) & 0xFF);
            if (model.EnabledPowerOnPlayTable)
            {
                header[4] = Nx1FirmwareApi.Enable;
                header[5] = (byte)((model.PowerOnPlayTable >> 8) & 0xFF);
                header[6] = (byte)((model.PowerOnPlayTable) & 0xFF);
            }
            else
            {
                // When disabled, the table bytes are zeroed whatever PowerOnPlayTable holds.
                header[4] = Nx1FirmwareApi.Disable;
                header[5] = 0;
                header[6] = 0;
            }

            string headerFileName = Path.Combine(files.TargetSpiDirectory, "Header");
            File.WriteAllBytes(headerFileName, header);
            ServiceProviderHelper.GetService<IResourceService>(provider).SetHeaderFile(headerFileName);

            progress.ProgressChange(100);

            return true;
        }

        #endregion
    }
}
