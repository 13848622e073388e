/*
 * Shared state for Quaneno3 steps. Subclasses declare their pins and implement TryGetOption, and
 * the constructor creates an empty signal for each declared pin. GetOption wraps the lookup,
 * throwing instead of returning false.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    public abstract class NY3BaseStep : IStep, IOption
    {
        public abstract List<PinType> PinTypes { get; }

        /// <summary>
        /// The kind of section a step plays, as stored in SectionType: 0 a voice, 1 a mute.
        /// </summary>
        public enum StepVoiceMuteOption
        {
            Voice = 0,
            Mute = 1
        }

        /// <summary>
        /// Calls the abstract PinTypes before any subclass constructor body runs. The overrides
        /// return constant lists, so the result is the same as it would be later.
        /// </summary>
        protected NY3BaseStep()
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
        public bool IsEnd { get; set; }

        public abstract bool TryGetOption<T>(OptionItem optionItem, out Option<T> result);


        /// <summary>
        /// Throws System.Exception both for items the subclass omits and for a type mismatch.
        /// </summary>
        public Option<T> GetOption<T>(OptionItem optionItem)
        {
            if (TryGetOption(optionItem, out Option<T> value))
            {
                return value;
            }
            else
            {
                throw new System.Exception("Option Item 不存在。");
            }
        }
    }
}
