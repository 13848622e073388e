/*
 * Contract for a rule with one parameterless void method, Excuse.
 */
namespace Quaneno.VoiceEncoder.Core.Rules
{
    public interface IRule
    {
        void Excuse();
    }
}
