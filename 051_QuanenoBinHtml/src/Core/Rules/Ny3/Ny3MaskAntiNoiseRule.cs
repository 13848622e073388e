/*
 * Rewrites an anti-noise field by tool version and document type. Files from tools before 2.0
 * always read Disable, and internal confirm tables get a (KEY) or (SYSEN) suffix.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3MaskAntiNoiseRule : AbstractRule
    {
        private readonly IConfig _config;

        public Ny3MaskAntiNoiseRule(IConfig config)
        {
            _config = config;
        }

        protected override IOptionField Execute(IOptionField orig)
        {

            // The stored IConfig must also be an IConfigImp, or this cast throws.
            return new Field(orig, (IConfigImp) _config);
        }

        private class Field : OptionFieldAdapter
        {
            private readonly IConfigImp _config;
            public Field(IOptionField other, IConfigImp config) : base(other)
            {
                _config = config;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                double toolVer;
                // An unparsable ToolVersion leaves toolVer at 0 and is handled as a pre-2.0 file.
                double.TryParse(binfile.ToolVersion, out toolVer);
                if (toolVer >= 2.0 && (_config.DocType != DocType.InternalConfirmTable || result == null))
                {
                    return result;
                }

                // Example: version "1.5" in an internal confirm table gives "Disable(KEY)", and
                // version "2.1" with text "Enable" gives "Enable(SYSEN)".
                var text = toolVer<2.0 ? "Disable" :result.GetText();
                if (_config.DocType == DocType.InternalConfirmTable)
                {
                    text = text == "Disable" ? text + "(KEY)" : text + "(SYSEN)";
                }

                return new ChangeTextResult(text,result);
            }
        }
    }
}
