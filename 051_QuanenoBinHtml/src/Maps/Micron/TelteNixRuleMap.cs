using System;
using Micron.Cls;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Maps.Micron
{
    /// <summary>
    /// TelteNix only renames the tool version row; it has no internal or non-internal rules.
    /// </summary>
    internal class TelteNixRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            // The tool version row is relabelled as the assembler version.
            Set(DP.PI_ToolVersion, new ChangeOpName("Asm Version"));
        }

        protected override void InternalItem(IConfig config)
        {
        }

        protected override void NonInternalItem(IConfig config)
        {
        }
    }
}
