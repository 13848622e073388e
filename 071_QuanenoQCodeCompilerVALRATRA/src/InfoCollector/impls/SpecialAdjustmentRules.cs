/*
 * Runs a fixed list of option adjustment rules, the timebase rule and then the infrared rule, each
 * reading and changing options through the same service provider.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    internal class SpecialAdjustmentRules : IProgramInfoCollector
    {
        private IServiceProvider provider;

        public IProgressHandler ProgressHandler { get; set; }
            = new NullProgressHandler();

        public SpecialAdjustmentRules(System.IServiceProvider provider)
		{
            this.provider = provider;
        }

		public void CollectInfo()
		{
            ISpecialAdjustmentRule[] rules = new ISpecialAdjustmentRule[]
            {
                new ActionTimebaseAdjustmentRule(), 
                new QfidIrAdjustmentRule(),
            };

            // Progress is counted in rules: the handler is built with the rule count, two here,
            // and advanced by one after each rule finishes.
            var progress = new IncrementProgressHandler(ProgressHandler, rules.Length);

            foreach (var rule in rules)
            {
                rule.Apply(provider);
                progress.ProgressChange(1);
            }
        }
    }
}
