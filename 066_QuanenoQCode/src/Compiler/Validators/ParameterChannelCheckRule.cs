/*
 * Accepts the operands only when the first NUMBER operand is one of the allowed channels.
 * Otherwise it adds one INVALID_CHANNEL_OUT_OF_RANGE error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.MIDIConverter;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Validators
{
    /// <summary>
    /// Nちゃんねる指定パラメータ
    /// </summary>
    class ParameterChannelCheckRule : AbstractParameterCheckRule
    {
        List<int> channels = new List<int>();
        public string Message { get; set; } = string.Empty;
        public ParameterChannelCheckRule(IEnumerable<int> availableChannels)
        {
            channels.AddRange(availableChannels);
        }

        public override IParameterCheckResult Check(params Operand[] parameters)
        {
            var ret = new ParameterCheckResult();
            var opr = parameters.FirstOrDefault(o => o.Type == SymbolType.NUMBER);
            // A list with no NUMBER operand fails as well, because there is no channel to match.
            if(opr == null || !channels.Contains(opr.NumberValue))
            {
               var item = new CheckErrorItem()
               {
                   ErrorCode = QCodeErrorId.INVALID_CHANNEL_OUT_OF_RANGE,
               };
               // An empty operand list leaves the error without a location.
               if(parameters.Length > 0)
               {
                   item.Location = TextLocationUtil.Merge(parameters.First().Location, parameters.Last().Location);
               }
               // When Message is empty, the text is built from the channel list. For example,
               // channels {0, 9} give "Ch0 | Ch9".
               ret.Add(item.AddParameter(string.IsNullOrEmpty(Message)?string.Join(" | ", channels.Select(o => string.Format("Ch{0}", o))):Message));
            }
            return ret;
        }


    }
}
