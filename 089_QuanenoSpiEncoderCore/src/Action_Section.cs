/*
 * Represents one action slot that points into a shared ActionSource and picks one of its channels
 * by index. Label, play time, channel label and name are all computed on read from the source and
 * the chosen index, so setters and data reloads only raise change notifications for them. Several
 * sections may share one source. Path and virtual-flag changes are therefore written once into the
 * source and then announced on every section in the owning list that holds the same source.
 * Rule-table and chip changes go through ChangeRuleTable.
 */
using Quaneno.Core;
using Quaneno.Action.Core;
using Quaneno.SpiEncoder.Core.Factory;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

namespace Quaneno.SpiEncoder.Core;
public class Action_Section : AbstractSection<Action_Section>, IUserDefinedSection
{
    #region <event>
    public event EventHandler<ProgressChangedEventArgs>? ProgressChange;
    #endregion


    #region <private>
    /// <summary>
    /// -1 means no channel is chosen, and ActionLabel and ActionName then return empty strings.
    /// </summary>
    private int _ationChannelIndex = -1;
    /// <summary>
    /// Shown as the channel label in place of a real one when the source path is virtual.
    /// </summary>
    internal string VirtualActionLabel
    {
        private get; set;
    } = string.Empty;
    #endregion


    #region <overrides>
    /// <summary>
    /// <para><inheritdoc/></para>
    /// <para>For action section , <see cref="Alignment"/> is not use , always 0</para>
    /// </summary>
    public BaseOption<int> Alignment { get; } = new(0, true);


    /// <summary>
    /// The base receives the Action section type and original index 0. This constructor then builds
    /// its own limit options and a padding option bound to this section's action padding rule.
    /// </summary>
    public Action_Section(ObservableCollection<Action_Section> owner, ChipSeries chipSeries, ActionSource actionSource,
                           Rules.RulesTable ruleTable) : base(owner, SectionTypes.Action, chipSeries, ruleTable, 0)
    {
        ActionSource = actionSource;
        #region <set option>
        MaxAlignment = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
        MaxPadding = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
        Padding = new RuleOption_Section<int, Action_Section>(0, true, ItemType.ActionSectionPadding, this, ruleTable);
        #endregion
    }
    #endregion


    #region <public>
    /// <summary>
    /// Index 12 gives "A012". The index is the position in the owning list.
    /// </summary>
    public override string Label => string.Format("A{0:D3}", Index);

    protected override ItemType PathItemType => ItemType.ActionSectionPath;

    public int ActionChannelIndex
    {
        get => _ationChannelIndex;
        // There is no equality check, so every assignment notifies the three values derived from
        // the index.
        set
        {
            _ationChannelIndex = value;
            OnPropertyChanged(nameof(ActionLabel));
            OnPropertyChanged(nameof(ActionName));
            OnPropertyChanged(nameof(PlayTime));
        }
    }

    /// <summary>
    /// The last node in the chosen channel gives its Time, rounded half away from zero, so 1234.5
    /// becomes 1235. The result is 0 when there is no channel label or the path is virtual.
    /// </summary>
    public override long PlayTime
    {
        get => (long)Math.Round((string.IsNullOrEmpty(ActionLabel) || ActionSource.IsVirtualPath)
                                          ? 0
                                          : ActionSource.ActionChannels[_ationChannelIndex].Nodes[ActionSource.ActionChannels[_ationChannelIndex].Nodes.Count - 1].Time,
                                       MidpointRounding.AwayFromZero);
        // Assignments have no effect, because the value is only derived from the channel.
        set
        {
        }
    }

    /// <summary>
    /// Checks run in this order: no source gives empty; a virtual source gives VirtualActionLabel;
    /// otherwise the chosen channel's label is used if the index is within the channel list, else
    /// empty.
    /// </summary>
    public string ActionLabel => ActionSource != null
                                              ? !ActionSource.IsVirtualPath
                                                                  ? _ationChannelIndex != -1 && ActionSource.ActionChannels.Count > _ationChannelIndex
                                                                                                  ? ActionSource.ActionChannels[_ationChannelIndex].Label
                                                                                                  : string.Empty
                                                                  : VirtualActionLabel
                                              : string.Empty;

    /// <summary>
    /// Unlike ActionLabel, this ignores the virtual flag and reads the channel list directly.
    /// </summary>
    public string ActionName =>
        ActionSource != null && _ationChannelIndex != -1
            && ActionSource.ActionChannels.Count > _ationChannelIndex
                ? ActionSource.ActionChannels[_ationChannelIndex].Name
                : string.Empty;
    #endregion


    #region <public method>
    /// <summary>
    /// The source is shared, so this changes the channel data for every section using it. Only this
    /// section raises notifications before the parameterless overload runs.
    /// </summary>
    internal void ModifySectionData(List<IChannel> actionLabel, double frameRate, double timeBase)
    {
        ActionSource.ModifyActionSourceData(actionLabel, frameRate, timeBase);
        OnPropertyChanged(nameof(ActionLabel));
        OnPropertyChanged(nameof(ActionName));
        OnPropertyChanged(nameof(PlayTime));
        ModifySectionData();
    }
    #endregion


    #region <overrides>
    /// <summary>
    /// Gives only the file name part of the source path, or empty when there is no source or no
    /// path.
    /// </summary>
    public override string FileName => string.IsNullOrEmpty(ActionSource?.Path.Value)
                                                   ? string.Empty
                                                   : System.IO.Path.GetFileName(ActionSource.Path.Value);

    public ActionSource ActionSource { get; set; }

    /// <summary>
    /// Time and size live on the source, so sections sharing it read and write the same values.
    /// </summary>
    public override DateTime LastWriteTime
    {
        get => ActionSource.LastWriteTime;
        internal set => ActionSource.LastWriteTime = value;
    }

    public override string? Path
    {
        get => ActionSource?.Path.Value;
        set
        {
            // The value is stored once in the shared source. Each section in Owner whose source
            // equals this one then raises Path, so all views bound to that source refresh.
            ActionSource.Path.Value = value;
            foreach (Action_Section section in Owner)
            {
                if (ActionSource.Equals(section.ActionSource))
                {
                    section.OnPropertyChanged(nameof(Path));
                }
            }

            OnPropertyChanged(nameof(Path));
        }
    }

    public override bool IsVirtualPath
    {
        get => ActionSource?.IsVirtualPath ?? false;

        set
        {
            // Same pattern as Path: set once on the shared source, then announced on every section
            // holding it.
            ActionSource.IsVirtualPath = value;
            foreach (Action_Section section in Owner)
            {
                if (ActionSource.Equals(section.ActionSource))
                {
                    section.OnPropertyChanged(nameof(IsVirtualPath));
                }
            }

            OnPropertyChanged(nameof(IsVirtualPath));
        }
    }

    public override long FileSize
    {
        get => ActionSource?.FileSize ?? 0;
        internal set => ActionSource.FileSize = value;
    }

    public BaseOption<int> MaxAlignment { get; private set; }

    public RuleOption<int> Padding { get; private set; }

    public BaseOption<int> MaxPadding { get; private set; }

    UserDefinedSectionTypes IUserDefinedSection.SectionType => UserDefinedSectionTypes.Action;

    /// <summary>
    /// <para><inheritdoc/></para>
    /// <para>For action section, resource data is the encode output of action path.</para>
    /// <seealso cref="Section.AbstractSection{T}.Record"/>
    /// </summary>
    public byte[] ResourceData => Record.Data;

    long IUserDefinedSection.RomSize
    {
        get => RomSize;
        set => RomSize = (int)value;
    }

    internal override void ChangeRuleTable(ChipSeries chipSeries, Rules.RulesTable ruleTable)
    {
        // The base refresh runs first. Then this class's own limit options are rebuilt from the
        // chip series, and padding switches its rule table.
        base.ChangeRuleTable(chipSeries, ruleTable);
        MaxAlignment = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
        MaxPadding = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
        Padding.ChangeRuleTable(ruleTable);
    }
    #endregion
}
