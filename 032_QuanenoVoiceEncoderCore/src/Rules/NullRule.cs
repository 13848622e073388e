/*
 * A rule whose Excuse does nothing, returned by RulesTable for items that have no registered rule.
 */
using Quaneno.VoiceEncoder.Core;

namespace Quaneno.VoiceEncoder.Core.Rules
{
    class NullRule : IRule
    {
        public void Excuse()
        {
           /* DO NOTHING*/
        }
    }
}
