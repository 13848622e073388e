/*
 * Holds when the bin file's chip is a mask chip and its mask part id is among the ids given at
 * construction; a non-mask chip never matches, even if its id is listed.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class MaskIdEqual : AbstractRuleCondition
    {
        private readonly ConfigData _config;

        private readonly MaskRomId[] _bodies;

        public MaskIdEqual(ConfigData config, params MaskRomId[] bodies)
        {
            _bodies = bodies;
            _config = config;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            Chip c = binfile.GetChip();
            if (c.IsMaskChip && _bodies.Contains(c.MaskPN))
            {
                return true;
            }
            return false;
        }
    }
}
