/*
 * Produces fields whose text depends on the config given at construction and on the bin file, not
 * on the target row. GetOption calls GetText and then GetRawText, and packs both into a private
 * result whose numeric value is always zero.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal abstract class AbstractProjectOption : AbstractOptionField
    {
        private readonly IConfigImp _config;

        protected abstract string GetText(IConfigImp config, IBinFileWarp binfile);

        protected AbstractProjectOption(IConfigImp config)
        {
            _config = config;
        }
        
        /// <summary>
        /// By default the raw text is the display text, so unless this is overridden GetText runs
        /// twice per GetOption.
        /// </summary>
        protected virtual string GetRawText(IConfigImp config, IBinFileWarp binfile)
        {
            return GetText(config, binfile);
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            string text = GetText(_config, binfile);
            string raw = GetRawText(_config, binfile);

            return new ProjectResult(text, raw);
        }

        private class ProjectResult : IResult
        {
            private readonly string _text;
            private readonly string _raw;

            public ProjectResult(string text, string raw)
            {
                _text = text;
                _raw = raw;
            }

            public string GetText()
            {
                return _text;
            }

            /// <summary>
            /// These fields carry no number, so every instance returns zero.
            /// </summary>
            public int GetValue()
            {
                return 0;
            }


            public string GetRawText()
            {
                return _raw;
            }
        }
    }
}
