/*
 * Converts a VioFile's channels into NY9T action bytes and saves them as an S9X file beside the
 * input. Steps run in order: load the channels, fill a fixed section, convert it to a byte list,
 * wrap that in an S9xFile, and write it through SignalFileManager. A failure at any step returns
 * ActionConvertError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.ActionConverter;
using Quaneno.ActionConverter.Action;
using Miviria.ValneBex.ResourceManager.FileInformation;
using Quaneno.Signal;
using Quaneno.Action;
using System.IO;

namespace Miviria.ValneBex.ResourceManager.ActionConverter
{
    public class ActionConverterNy9T : ActionConverterBase
    {
        #region IActionConverter メンバ

        public override ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo)
        {
            NY9TActionConverter ny9TConverter = new NY9TActionConverter();

            Ny9TSection section = new Ny9TSection();
            // The input file is read here, so an unreadable path fails at this point, before any
            // conversion.
            VioFile file = new VioFile(fileInfo.FilePath);
            section.Channels = file.Channels;
            // The extension, name and text are fixed for every file, so only the channel data
            // differs between conversions.
            section.Extension = 1;
            section.Name = "NY9T";
            section.Text = "NY9T";
            List<byte> data;
            // data is used only after a Success result; on any other result the method returns
            // before touching it.
            if (ny9TConverter.Convert(section, out data).Result != ConverterResults.Success)
            {
                return ResourceManagerErrorMsg.ActionConvertError;
            }

            S9xFile s9xFile = new S9xFile();
            s9xFile.Datas = data.ToArray();

            // 出力パスの取得
            string dir = Path.GetDirectoryName(fileInfo.FilePath);
            string outputFileName = Path.GetFileNameWithoutExtension(fileInfo.FilePath);
            // A bare file name such as a.vio gives an empty directory, so the conversion fails
            // rather than write relative to the working directory.
            if (string.IsNullOrEmpty(dir) || string.IsNullOrEmpty(outputFileName))
            {
                return ResourceManagerErrorMsg.ActionConvertError;
            }

            // Write (S9X file).
            if (SignalFileManager.Write(Path.Combine(dir, outputFileName + ".s9x"), s9xFile) == false)
            {
                return ResourceManagerErrorMsg.ActionConvertError;
            }

            return ResourceManagerErrorMsg.NoError;
        }

        #endregion
    }
}
