/*
 * Finds the first of a fixed list of action converters that supports an action and lets it encode
 * the step. Supports and Convert use the same search, so an action for which Supports returns true
 * always finds a converter in Convert.
 */
using System;
using System.Linq;
using Quaneno.QFan.Converter.NX1.ConvertSteps.Converters.Actions;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters
{
    /// <summary>
    /// Encodes a step with the first converter that supports it; a Vixen step is checked first,
    /// as it is a static step too.
    /// </summary>
    class ActionConverter : IActionConverter
    {
        /// <summary>
        /// Order matters: when more than one converter supports an action, the earliest in this
        /// array wins.
        /// </summary>
        private readonly IActionConverter[] converters;

        public ActionConverter()
        {
            // The Vixen converter receives this composite itself, so it can reach the whole
            // converter list.
            this.converters = new IActionConverter[]
            {
                new VixenActionConverter(this),
                new StaticActionConverter(),
                new DelayActionConverter(),
                new TwinkleActionConverter(),
                new RotationActionConverter(),
                new FlowingActionConverter(),
                new CircleSteppinigActionConverter(),
            };
        }

        public bool Supports(Action action)
        {
            // True when any one converter takes the action.
            return this.converters.Any(c => c.Supports(action));
        }

        public byte[] Convert(Action action, int sentenceIndex, int stepCount, int stepIndex, bool loop, IServiceProvider provider)
        {
            // The same first-match search as Supports, so both agree on which converter handles an
            // action.
            IActionConverter converter = this.converters.FirstOrDefault(c => c.Supports(action));
            if (converter == null)
            {
                // Reached only when Supports would return false for this action.
                throw new ArgumentException("unknown action: " + action.GetType().Name);
            }
            return converter.Convert(action, sentenceIndex, stepCount, stepIndex, loop, provider);
        }
    }
}
