/*
 * True when the presence of the tool's application chunk in the bin file matches isSupport. The
 * answer is computed on the first call and cached, so later bin files get the same answer.
 */
using Quaneno.Tools;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class SupportTool : IRuleCondition
    {
        private readonly ToolId _appid;
        private readonly bool _isSupport;
        private bool? _result;

        public SupportTool(ToolId appid, bool isSupport)
        {
            _appid = appid;
            _isSupport = isSupport;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            if (!_result.HasValue)
            {
                _result = BinFileManager.IsContainApplicationChunk(binfile.BinFile, _appid) == _isSupport;
            }
            return _result.Value;
        }
    }
}
