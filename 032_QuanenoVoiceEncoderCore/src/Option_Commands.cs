/*
 * Builds an observable list of command options, one enabled entry per SectionType that
 * OptionFactory returns for the chip series. A command's Label is not stored but computed from its
 * position in the owning list. ModifyLabel only re-announces Label, so bindings pick up a new
 * position.
 */
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core.Factory;
using System.Collections.ObjectModel;

namespace Quaneno.VoiceEncoder.Core
{
    public class Option_Commands : ObservableCollection<Option_Command>
    {
        internal Option_Commands(ChipSeries chipSeries)
        {
            var enums = OptionFactory.GetList<SectionType>(chipSeries, ItemType.Command);
            // A null list leaves the collection empty.
            if (enums == null) return;

            foreach (var item in enums)
                Add(new Option_Command(this, item, true, chipSeries));
        }
    }

    public class Option_Command : BaseOption<SectionType>
    {
        private readonly Option_Commands _owner;
        internal Option_Command(Option_Commands owner, SectionType value, bool enabled, ChipSeries chipSeries) : base(value, enabled, chipSeries)
        {
            _owner = owner;
            SectionType = value;
        }

        internal void ModifyLabel() => OnPropertyChanged("Label");

        public SectionType SectionType { get; private set; }

        /// <summary>
        /// Example: the third command shows "3"; a command no longer in its owner gets IndexOf -1
        /// and shows "0".
        /// </summary>
        public string Label => string.Format("{0}", _owner.IndexOf(this) + 1);
    }
}
