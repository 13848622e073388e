/*
 * Shared state and lookup for Quaneno2 steps. Each subclass names its pins, and the constructor
 * gives every pin an empty signal. GetOption turns the subclass's TryGetOption into a call that
 * throws on failure.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Quaneno2基底Step
    /// </summary>
    public abstract class NY2BaseStep : IStep, IOption
    {
        public abstract List<PinType> PinTypes { get; }
        internal int SectionId { get; set; }

        /// <summary>
        /// PinTypes is called here before the subclass constructor runs. This works because the
        /// overrides return fixed lists without touching subclass state, and OutputSignal's
        /// initializer has already created the dictionary.
        /// </summary>
        protected NY2BaseStep()
        {
            OutputSignal.Clear();
            foreach (var pinType in PinTypes)
            {
                OutputSignal.Add(pinType, string.Empty);
            }
        }

        public Dictionary<PinType, string> OutputSignal { get; internal set; } = new Dictionary<PinType, string>();
        public int Sentence { get; set; }
        public byte SectionType { get; set; }
        public int SectionIndex { get; set; }
        public int PlaySpeed { get; set; }
        /// <summary>
        /// Stored as a byte but reported by the subclasses as an int option.
        /// </summary>
        public byte EnvelopeLength { get; set; }
        public bool IsEnd { get; set; }
        public int Tempo { get; set; }

        public abstract bool TryGetOption<T>(OptionItem optionItem, out Option<T> result);

        public Option<T> GetOption<T>(OptionItem optionItem)
        {
            if (TryGetOption(optionItem, out Option<T> value))
            {
                return value;
            }
            else
            {
                // Raised for an unknown item and also for a known item asked for with the wrong
                // type.
                throw new System.Exception("Option Item 不存在。");
            }
        }
    }
}
