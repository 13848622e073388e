using System;
using Quaneno.Bin.Html.Maps;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Rules.Common;

namespace Quaneno.Bin.Html.Maps.Micron
{
    /// <summary>
    /// Rule set for this chip family. It only changes how the project-info fields appear, not the
    /// option rules.
    /// </summary>
    class NxpRuleMap : AbstractRuleMap
    {
        /// <summary>
        /// Rule Over global option , if you want to use , pls place in the last step 
        /// </summary>
        /// <param name="config"></param>
        protected override void GlobalItem(IConfig config)
        {
            // In this family the tool version field is labelled as the C compiler version.
            Set(DP.PI_ToolVersion, new ChangeOpName("C-Compiler Version"));
            // ROM usage is shown through a family-specific field rule instead of the default.
            Set(DP.PI_RomUsage, new Core.Rules.Nxp.NxpRomUsedField());
        }
        /// <summary>
        /// Rule Over internal option , if you want to use , pls place in the last step 
        /// </summary>
        /// <param name="config"></param>
        protected override void InternalItem(IConfig config)
        {

        }

        /// <summary>
        /// Rule Over non - internal option , if you want to use , pls place in the last step 
        /// </summary>
        /// <param name="config"></param>
        protected override void NonInternalItem(IConfig config)
        {
        }
    }
}
