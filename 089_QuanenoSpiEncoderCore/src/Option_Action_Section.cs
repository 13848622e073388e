/*
 * Keeps the action sections, the distinct action sources they draw from, and the shared time base
 * and frame rate. Adding a section links it to a source and to a channel index found by label;
 * removing the last section of a source drops that source from ActionSources. OptionInitialization
 * snapshots time base and frame rate, and OptionCancel restores that snapshot. OptionVerify zeroes
 * every section's RomSize when either value changed, then takes a new snapshot, so
 * OptionInitialization must run before edits begin.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Action;

namespace Quaneno.SpiEncoder.Core
{
    using static SpiEncoder.Core.Factory.OptionFactory;

    public class Option_Action_Section : Option_Abstract_Section<Action_Section>
    {
        /// <summary>
        /// Each source is listed once: Add(path) reuses an entry with the same non-empty path, and
        /// RemoveAt drops a source once no section refers to it.
        /// </summary>
        internal List<ActionSource> ActionSources = [];

        /// <summary>
        /// Create New ItemType.Section.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="type"></param>
        /// <param name="ruleModel"></param>
        /// <param name="enabled"></param>
        public Option_Action_Section(ChipSeries series, ItemType type, RulesTable ruleModel, bool enabled = true, IAction changeActionSectionAction = null) : base(series, type, ruleModel, enabled)
        {
            ChangeActionSectionAction = changeActionSectionAction;
            TimeBase = new ListRuleOption<TimeBaseType>(TimeBaseType.SU1000, true, series, ItemType.TimeBase, ruleModel);
            FrameRate = new BaseOption<int>(80, true);
        }

        public ListRuleOption<TimeBaseType> TimeBase { get; }

        int _undoFrameRate;

        public BaseOption<int> FrameRate { get; }

        TimeBaseType _undoTimeBase;

        public IAction ChangeActionSectionAction { get; }

        public void OptionInitialization()
        {
            _undoFrameRate = FrameRate.Value;
            _undoTimeBase = TimeBase.Value;
        }

        public void OptionCancel()
        {
            FrameRate.Value = _undoFrameRate;
            TimeBase.Value = _undoTimeBase;
        }

        public void OptionVerify()
        {
            // Example: the snapshot holds FrameRate 80 and the user sets 60. Since 80 != 60, every
            // RomSize becomes 0 and the next snapshot holds 60.
            if (_undoFrameRate != FrameRate.Value ||
                _undoTimeBase != TimeBase.Value)
            {
                foreach (var item in Items)
                {
                    item.RomSize = 0;
                }
            }
            OptionInitialization();
        }

        internal override void Initialize()
        {
            TimeBase.Value = TimeBaseType.SU1000;
            FrameRate.Value = 80;
            // Taking the snapshot right after the reset means a later OptionCancel returns to
            // these defaults, not to older values.
            OptionInitialization();
            base.Initialize();
            ActionSources.Clear();
        }

        internal override string IsDuplicatedFile(string path, AbstractSection<Action_Section> localSection)
        {
            // With file null, the three-argument overload returns null at its first check, so this
            // override returns null for every input.
            return IsDuplicatedFile(string.Empty, path, null);
        }

        internal Action_Section Add(ActionSource source, string actionlabel)
        {
            try
            {
                Action_Section section = new(Items, ChipSeries,  source, RuleTable);
                Items.Add(section);

                // Stays -1 when the source is null, has no channels, or has no channel whose label
                // equals actionlabel; the first matching index wins.
                var actionChannelIndex = -1;
                if (source?.ActionChannels != null)
                {
                    for (var i = 0; i < source.ActionChannels.Count; i++)
                    {
                        if (source.ActionChannels[i].Label == actionlabel)
                        {
                            actionChannelIndex = i;
                            break;
                        }
                    }
                }
                section.ActionChannelIndex = actionChannelIndex;

                // A null source counts as virtual here, so the label is stored on the section.
                if (source?.IsVirtualPath ?? true)
                {
                    section.VirtualActionLabel = actionlabel;
                }
                if (ActionSources.Contains(source) == false)
                {
                    ActionSources.Add(source);
                }
                return section;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        internal string IsDuplicatedFile(string exPath, string path, VioFile file)
        {
            if (string.IsNullOrEmpty(path) || file is null)
                return null;

            // Builds (ActionLabel, Label) pairs for the non-virtual sections whose source path
            // equals path.
            var actionLabels =
                Items.Where(section => section.ActionSource.Path.Value == path && section.ActionSource.IsVirtualPath == false)
                     .Select(section => new Tuple<string, string>(section.ActionLabel, section.Label))
                     .ToList();



            if (actionLabels.Count > 0)
            {
                // A match needs the section count to equal the file's channel count and every
                // channel label to appear among those action labels. For example, channels A and B
                // with sections labelled A and B return the first section's Label.
                if (file.Channels.Count == actionLabels.Count)
                {
                    var equals = file.Channels.Count(channel => actionLabels.Any(list => list.Item1 == channel.Label)) == file.Channels.Count;
                    if (equals)
                        return actionLabels[0].Item2;
                }
            }

            // Otherwise it collects the ActionLabels of sections whose Path is exPath. It then
            // returns the Label of the first section whose Path is path and whose ActionLabel is
            // among them, or null.
            if (string.IsNullOrEmpty(exPath) == false)
            {
                return
                    (from label in (from section in Items
                                    where section.Path == exPath
                                    select section.ActionLabel).ToList()
                     from section in Items
                     select new { label, section }).Where(a => a.section.Path == path &&
                                                              a.label == a.section.ActionLabel)
                         .Select(a => a.section.Label).FirstOrDefault();
            }

            return null;
        }

        internal override void RemoveAt(int index)
        {
            // The source is read before removal because the item can no longer be reached by index
            // afterwards.
            var source = Items[index].ActionSource;
            base.RemoveAt(index);

            if (ActionSources.Contains(source) && (Items.Any(section => section.ActionSource.Equals(source)) == false))
            {
                ActionSources.Remove(source);
            }
        }

        internal ActionSource Add(string path, bool isVirtualPath = false)
        {
            try
            {
                ActionSource source = new(RuleTable);
                ActionSources.Add(source);
                source.IsVirtualPath = isVirtualPath;
                // The new source is already in the list, so the scan below skips it through
                // Equals; an empty path never matches another source.
                source.Path.Value = path;
                {
                    foreach (var item in ActionSources)
                    {
                        if (!item.Equals(source) && !string.IsNullOrEmpty(path) && item.Path.Value == path)
                        {
                            ActionSources.Remove(source);
                            // Returning right after Remove ends the foreach before the modified
                            // list is enumerated again. The existing source is returned whatever
                            // its IsVirtualPath is.
                            return item;
                        }
                    }
                }

                return source;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Passes the series argument on to the sections, so the series changes with the rules.
        /// </summary>
        internal override void ChangeRuleTable(ChipSeries series, RulesTable ruleTable)
        {
            TimeBase.ChangeRuleTable(ruleTable);
            foreach (var item in ActionSources)
            {
                item.ChangeRuleTable(ruleTable);
            }

            base.ChangeRuleTable(series, ruleTable);
        }
    }
}
