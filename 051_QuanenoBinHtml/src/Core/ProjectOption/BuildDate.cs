/*
 * Gives the date the document is generated, read from the local clock as year/month/day; the
 * config and the bin file are ignored.
 */
using System;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class BuildDate : AbstractProjectOption
    {
        public BuildDate(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return DateTime.Now.ToString("yyyy/MM/dd");
        }


    }
}
