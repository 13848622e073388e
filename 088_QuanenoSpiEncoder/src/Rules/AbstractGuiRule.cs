/*
 * Base for rules bound to a ViewModel: a derived rule holds an option, two values of type T named
 * ExValue and Value, and implements Excuse.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Rules
{
    internal abstract class AbstractGuiRule<T> : IRule
    {
        protected AbstractGuiRule(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }
        protected ViewModel ViewModel { get; }

        public GuiRuleOption<T> Option { get; set; }
        public T ExValue { get; set; }
        public T Value { get; set; }
        public abstract void Excuse();
    }
}
