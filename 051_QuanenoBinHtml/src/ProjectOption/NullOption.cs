/*
 * Placeholder field built with no config that always yields an empty string for both display and
 * raw text.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.ProjectOption
{
    internal class NullOption : AbstractProjectOption
    {
        public NullOption() : base(null)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            return string.Empty;
        }
    }
}
