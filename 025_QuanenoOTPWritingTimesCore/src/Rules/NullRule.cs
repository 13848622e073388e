/*
 * Rule whose Excuse does nothing, returned where no rule is registered.
 */
namespace Quaneno.OTP_Writing_Times.Core.Rules
{
    class NullRule : IRule
    {
        public void Excuse()
        {
        }
    }
}
