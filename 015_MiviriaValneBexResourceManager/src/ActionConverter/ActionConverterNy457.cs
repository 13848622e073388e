/*
 * Runs an NY4 conversion on the file at fileInfo.FilePath and reduces the converter's result to a
 * resource-manager code: Success becomes NoError, and any other result becomes ActionConvertError.
 */
using System;
using System.Text;
using Quaneno.ActionConverter;
using Quaneno.ActionConverter.Action;
using Miviria.ValneBex.ResourceManager.FileInformation;

namespace Miviria.ValneBex.ResourceManager.ActionConverter
{
    public class ActionConverterNy457 : ActionConverterBase
    {
        #region IActionConverter メンバ

        public override ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo)
        {
            IConverter converter = new NY4Converter();
            // The converter is given only the input path, so none of the other fields of fileInfo,
            // OutputPath included, reach this conversion.
            if (converter.Convert(fileInfo.FilePath).Result != ConverterResults.Success)
            {
                return ResourceManagerErrorMsg.ActionConvertError;
            }

            return ResourceManagerErrorMsg.NoError;
        }

        #endregion
    }
}
