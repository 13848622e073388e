/*
 * Rule base holding a settable Step, assigned after construction rather than by the constructor.
 */
namespace Quaneno.SpiEncoder.Core.Rules
{
    internal abstract class AbstractStepRule<T> : AbstractRule<T>
    {
        public Step Step { get; set; }

        protected AbstractStepRule(SpiEncoderProject project) : base(project) { }
    }
}
