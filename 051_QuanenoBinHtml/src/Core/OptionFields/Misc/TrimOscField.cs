/*
 * Reports the trim offset with its description as text and its enum integer as value. An offset
 * from a coder config takes precedence. The bin file's TrimOffset option is read only when the
 * config is not an ICoderConfig or gives Default.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Xmls;
using Quaneno.Util;

namespace Quaneno.Bin.Html.Core.OptionFields.Misc
{
    internal class TrimOscField : AbstractOptionField
    {
        private readonly IConfigImp _config;
        /// <summary>
        /// Set by GetOption and never cleared. GetStyle therefore highlights only after some
        /// GetOption call has found a non-Default offset, and it stays highlighted for the life of
        /// the instance.
        /// </summary>
        private bool _hasChange;

        public TrimOscField(IConfigImp config)
        {
            _config = config;
        }
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            TrimOffset offs = TrimOffset.Default;

            var configTmp = _config as ICoderConfig;

            if (configTmp != null)
                offs = configTmp.TrimOffset;

            if (offs == TrimOffset.Default)
            {
                var t = binfile.GetOption(OptionItem.TrimOffset) 
                    as ITypeResult<TrimOffset>;
                if (t != null)
                    offs = t.Value;
            }

            if (offs != TrimOffset.Default)
                _hasChange = true;

            return new GeneralResult(offs.GetDescription(), (int)offs);
        }

        public override TextStyle GetStyle()
        {
            if (_hasChange)
                return TextStyle.Underline | TextStyle.Bold;
            return TextStyle.None;
        }
    }
}
