/*
 * Extends AbstractRule with a settable PinType and an IsMode2 flag for rules bound to a pin.
 */
using Quaneno.Bin.Core.Options;
using System;

namespace Quaneno.QTone.Core.Rules
{
    internal abstract class AbstractPinRule<T> : AbstractRule<T>
    {
        public PinType Pin { get; set; }

        public Boolean IsMode2 { get; set; }

        protected AbstractPinRule(QToneProject project) : base (project) { }
    }
}
