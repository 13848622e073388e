/*
 * Adds a settable PinType target to the generic rule base; the constructor only forwards the
 * project.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules
{
    abstract class AbstractPinRule<T> : AbstractRule<T>
    {
        public PinType Pin { get; set; }

        protected AbstractPinRule(QSpeechProject project) : base(project)
        {
        }
    }
}
