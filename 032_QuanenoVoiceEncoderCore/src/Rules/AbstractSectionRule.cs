/*
 * Rule base that also carries the Section the rule acts on.
 */
namespace Quaneno.VoiceEncoder.Core.Rules
{
    abstract class AbstractSectionRule<T> : AbstractRule<T>
    {
        public Section Section { get ; set ; }

        protected AbstractSectionRule(VoiceEncoderProject project) : base(project)
        {
        }
    }
}
