/*
 * A rule is anything that exposes a parameterless Excuse method.
 */
namespace Quaneno.OTP_Writing_Times.Core.Rules
{
    public interface IRule
    {
        void Excuse();
    }
}
