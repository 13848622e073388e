/*
 * Project option that builds the document title from the configuration's document type. Both
 * confirm table types give "SPI Confirm Table", a check list gives "SPI Check List", and any other
 * type leaves just "SPI ". The config argument is ignored in favour of the one stored at
 * construction.
 */
using System.Text;
using Quaneno.Bin.Html.Core.ProjectOption;

namespace Quaneno.Bin.Html.Core.OptionFields.Spi
{
    internal class SpiDocTitleField : AbstractProjectOption
    {
        private readonly IConfigImp _config;

        public SpiDocTitleField(IConfigImp config) : base(config)
        {
            _config = config;
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            var str = new StringBuilder();
            str.Append("SPI ");
            switch(_config.DocType)
            {
                case DocType.ConfirmTable:
                case DocType.InternalConfirmTable:
                    str.Append("Confirm Table");
                    break;

                case DocType.CheckList:
                    str.Append("Check List");
                    break;
            }

            return str.ToString();
        }
    }
}
