/*
 * Holds two value types for the speech settings. ModeDictionary builds one BaseOption per value of
 * the enum T, with display text taken from resource strings found under the type's full name and
 * falling back to the value's description. LanguageChange re-reads that text in place after the
 * thread culture changes. BuildRemoveResult carries the outcome of a build-and-remove step: two
 * removal flags, per-step-table sentence counts for two passes, and a voice encoding factor.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Quaneno.Globalization;

namespace Quaneno.QSpeech.Core {
    public class ModeDictionary<T> : BaseOption<T> {
        /// <summary>
        /// 本機ResourceString
        /// </summary>
        private readonly MessageCollection COLLECTION;

        public System.Collections.Generic.Dictionary<T, BaseOption<T>> List { get; }
        /// <summary>
        /// Field initializers run before the constructor body, so this prefix is already set when
        /// the constructor uses it to load resources.
        /// </summary>
        private readonly string TYPE_COLLECTION_KEY_NAME = typeof(T).FullName + ".";

        internal ModeDictionary(T value) : base(value, true, string.Empty) {
            this.COLLECTION = new MessageCollection(Quaneno.QSpeech.Factory.GuiFactory.GetResourcesString(this.TYPE_COLLECTION_KEY_NAME));
            this.COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            // Enum.GetValues throws for a non-enum type, so T must be an enum for the dictionary
            // to be built.
            T[] enums = (T[])Enum.GetValues(typeof(T));
            this.List = new Dictionary<T, BaseOption<T>>();
            foreach(T t in enums) {
                // The resource key is the value's name, so the value Enable is looked up as
                // "Enable". Values without a resource entry use their description text.
                this.List[t] = new BaseOption<T>(t,
                    true,
                    this.COLLECTION.Items.ContainsKey(string.Format("{0}", t)) ? this.COLLECTION.Items[string.Format("{0}", t)] :
                        (t is Enum ? Quaneno.Util.EnumEx.GetDescription(t as Enum) : string.Format("{0}", t)));
            }
        }

        internal void LanguageChange() {
            // The messages are reloaded only when no culture is set yet or the thread culture's
            // LCID differs, so repeated calls in the same language skip the reload.
            if(this.COLLECTION.CultureInfo == null || this.COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID) {
                this.COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            foreach(T t in Enum.GetValues(typeof(T))) {
                if(this.List.ContainsKey(t)) {
                    // Existing BaseOption entries are updated in place rather than replaced, so
                    // anything holding a reference to them sees the new text.
                    this.List[t].Text = this.COLLECTION.Items.ContainsKey(string.Format("{0}", t)) ? this.COLLECTION.Items[string.Format("{0}", t)] :
                        (t is Enum ? Quaneno.Util.EnumEx.GetDescription(t as Enum) : string.Format("{0}", t));
                }
            }
        }
    }

    public class BuildRemoveResult {
        internal bool IsRemoveVoiceSection { get; set; }
        internal bool IsRemoveMuteSection { get; set; }
        internal Dictionary<Quaneno.Bin.Core.Options.StepTableType, int> Sentences { get; set; }
        internal Dictionary<Quaneno.Bin.Core.Options.StepTableType, int> Sentences_2nd { get; set; }
        internal Quaneno.Core.VoiceEncodingFactor VoiceSectionFactor { get; set; }

        /// <summary>
        /// A new result starts with nothing removed, empty sentence maps for both passes, and the
        /// MaxBits_9 encoding factor.
        /// </summary>
        internal BuildRemoveResult() {
            this.IsRemoveVoiceSection = false;
            this.IsRemoveMuteSection = false;
            this.Sentences = new Dictionary<Quaneno.Bin.Core.Options.StepTableType, int>();
            this.Sentences_2nd = new Dictionary<Quaneno.Bin.Core.Options.StepTableType, int>();
            VoiceSectionFactor = Quaneno.Core.VoiceEncodingFactor.MaxBits_9;
        }
    }
}
