/*
 * Shows the date the document is generated, not one read from the binary file, formatted
 * year/month/day in the invariant culture.
 */
using System;
using System.Globalization;

namespace Quaneno.Bin.Html.ProjectOption
{
    internal class BuildDate : AbstractProjectOption
    {
        public BuildDate(ConfigData config) : base(config)
        {
        }


        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            return DateTime.Now.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo);
        }
    }
}
