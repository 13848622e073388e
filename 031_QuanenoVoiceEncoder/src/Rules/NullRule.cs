/*
 * Implements IRule with an Excuse method that does nothing when called.
 */
using Quaneno.VoiceEncoder.Core.Rules;

namespace Quaneno.VoiceEncoder.Rules
{
    internal class NullRule : IRule
    {
        #region IRule 成員

        public void Excuse()
        {
        }

        #endregion
    }
}
