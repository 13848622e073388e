/*
 * Base for option fields whose value is computed from the config and binary file: GetOption calls
 * the subclass's GetText and GetRawText and wraps both in a small result. The raw text defaults to
 * the display text unless overridden, and the target argument is not used.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.ProjectOption
{
    internal abstract class AbstractProjectOption: AbstractOptionField
    {
        private readonly ConfigData _config;

        protected abstract string GetText(ConfigData config, IBinFileWrap binfile);

        protected AbstractProjectOption(ConfigData config)
        {
            _config = config;
        }

        protected virtual string GetRawText(ConfigData config, IBinFileWrap binfile)
        {
            return GetText(config, binfile);
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            // Both texts are computed on every call, so subclasses with costly lookups cache them
            // between the two calls.
            string text = GetText(_config, binfile);
            string raw = GetRawText(_config, binfile);

            return new ProjectResult(text, raw);
        }

        /// <summary>
        /// Holds a fixed pair of strings; GetValue returns 0 for every field of this kind.
        /// </summary>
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
