/*
 * Base for rules acting on one action source, held in a settable property beside the shared rule
 * base.
 */
namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// Явно указанный источник действия
    /// </summary>
    internal abstract class AbstractActionSourceRule<T> : AbstractRule<T>
    {
        /// <summary>
        /// Not set by the constructor, so callers assign it after creation.
        /// </summary>
        public ActionSource Source { get; set; }

        protected AbstractActionSourceRule(SpiEncoderProject project) : base(project) { }
    }
}
