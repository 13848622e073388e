/*
 * Field showing a code number from the configuration, which must also implement ICoderConfig. The
 * text is "SPI-", then the number, then "a", as in "SPI-123a". The target and the file are
 * ignored.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Spi
{
    internal class SpiCodeNoField : AbstractOptionField
    {
        private readonly IConfigImp _config;

        public SpiCodeNoField(IConfigImp config)
        {
            _config = config;            
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var i = (ICoderConfig) _config;
            var prefix = "SPI";
            var postfix = "a";
            return new GeneralResult(
                    string.Format("{0}-{1}{2}",
                        prefix,
                        i.CodeNumber,
                        postfix),
                        0
                );
        }
    }
}
