/*
 * Rule base that also carries the Step the rule acts on.
 */
namespace Quaneno.VoiceEncoder.Core.Rules
{
    abstract class AbstractStepRule<T> : AbstractRule<T>
    {
        public Step Step { get; set; }

        protected AbstractStepRule(VoiceEncoderProject project) : base(project)
        {
        }
    }
}
