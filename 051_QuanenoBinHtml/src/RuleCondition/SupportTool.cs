/*
 * Holds when the bin file contains an application chunk for the given tool id. The first call's
 * answer is cached and returned on every later call, whatever bin file is passed.
 */
using Quaneno.Bin.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class SupportTool : AbstractRuleCondition
    {
        private readonly ToolId _appid;

        private bool? _result;

        public SupportTool(ToolId appid)
        {
            _appid = appid;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            if(!_result.HasValue)
            {
                _result = BinFileManager.IsContainApplicationChunk(binfile.BinFile, _appid);
            }
            return _result.Value;
        }

    }
}
