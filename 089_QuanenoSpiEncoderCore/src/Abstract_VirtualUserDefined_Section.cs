/*
 * Holds the common state of a user-defined section that lives in an observable list. That state is
 * its raw resource bytes, its alignment and padding options, and a ROM size and address. The
 * constructor and ChangeRuleTable both take the alignment and padding limits from the chip series,
 * so a chip switch needs ChangeRuleTable to refresh them. Position in the owning list is the
 * section's only identity: Index and ordering both read it live, so callers raise ModifyLabel
 * after the list is reordered.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Quaneno.SpiEncoder.Core;

public abstract class Abstract_VirtualUserDefined_Section<T> : NotifyData, IComparable<T>, IUserDefinedSection where T : Abstract_VirtualUserDefined_Section<T>
{
    /// <summary>
    /// The list this section belongs to. Index looks it up on every read, so a section that is not
    /// in it reports -1.
    /// </summary>
    private readonly ObservableCollection<Abstract_VirtualUserDefined_Section<T>> owner;
    private int _romSize = 0;


    #region <virtual>
    public event EventHandler<ProgressChangedEventArgs>? ProgressChange;
    #endregion


    #region <property>
    /// <summary>
    /// Gets the <see cref="SectionTypes"/> of this instance.
    /// </summary>
    public abstract UserDefinedSectionTypes SectionType { get; }

    /// <summary>
    /// Gets or sets the alignment value for the user-defined section.
    /// </summary>
    public BaseOption<int> Alignment { get; } = new(0, true);

    public BaseOption<int> MaxAlignment { get; private set; }

    public RuleOption<int> Padding { get; private set; }

    public BaseOption<int> MaxPadding { get; private set; }

    public byte[] ResourceData { get; set; } = [];

    internal long Address { get; set; }

    protected ChipSeries ChipSeries { get; private set; }
    #endregion


    #region <constructor>
    internal Abstract_VirtualUserDefined_Section(ObservableCollection<Abstract_VirtualUserDefined_Section<T>> owner, ChipSeries chipSeries, Rules.RulesTable ruleTable,
                                                 int originalIndex = 0)
    {
        // Any failure while building the options is rethrown as a plain Exception that carries
        // only the original message.
        try
        {
            this.owner = owner;
            ChipSeries = chipSeries;
            // The two limit options are fixed values taken from the chip series. Padding instead
            // keeps the rule table so its rules can be switched later.
            MaxAlignment = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
            MaxPadding = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
            Padding = new(0, true, ItemType.MaxPadding, ruleTable);
            OriginalIndex = originalIndex;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    #endregion



    #region <interface>
    public int OriginalIndex { get; private set; }
    #endregion


    #region <public>
    /// <summary>
    /// Label of userdefined section.
    /// </summary>
    public string Label => string.Empty;

    /// <summary>
    /// Id of userdefined section.
    /// </summary>
    public int Index => owner.IndexOf(this);

    /// <summary>
    /// Gets or sets the ROM size of the user-defined section.
    /// </summary>
    public int RomSize
    {
        get => _romSize;

        internal set
        {
            // Equal values return early, so bound views get no change notification when nothing
            // changed.
            if (_romSize == value)
            {
                return;
            }

            _romSize = value;
            OnPropertyChanged(nameof(RomSize));
        }
    }

    public DateTime LastWriteTime { get; internal set; }
    #endregion


    #region <internal>
    /// <summary>
    /// Replaces the time and the bytes together without raising any notification.
    /// </summary>
    internal void Reload(DateTime lastWriterTime, byte[] resourceData)
    {
        LastWriteTime = lastWriterTime;
        ResourceData = resourceData;
    }

    internal void ModifySectionData(byte[] resourceData)
    {
        ResourceData = resourceData;
    }

    /// <summary>
    /// Index is computed from list position, so after items move only a notification is needed, not
    /// a stored update.
    /// </summary>
    internal void ModifyLabel()
    {
        OnPropertyChanged(nameof(Index));
    }
    #endregion


    #region <protected>
    #endregion


    #region <private>
    #endregion


    #region <IUserDefinedSection 介面成員>
    long IUserDefinedSection.RomSize
    {
        get => RomSize;
        // The long from the interface is narrowed to int here.
        set => RomSize = (int)value;
    }

    long IUserDefinedSection.Address
    {
        get => Address;
        set => Address = (int)value;
    }
    #endregion


    #region <object 方法>
    /// <summary>
    /// Sorts by descending Index: with this at 2 and section at 5 the result is 1, so this comes
    /// after it. A null argument also returns 1, so null sorts first.
    /// </summary>
    public int CompareTo(T? section)
    {
        if (section == null)
        {
            return 1;
        }
        else if (section.Index > Index)
        {
            return 1;
        }
        else if (section.Index < Index)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    public override string ToString()
    {
        return string.Empty;
    }
    #endregion


    #region <internal method>
    /// <summary>
    /// MaxAlignment and MaxPadding are replaced by new objects, while Padding keeps its instance
    /// and only switches its rule table.
    /// </summary>
    internal void ChangeRuleTable(ChipSeries chipSeries, Rules.RulesTable ruleTable)
    {
        ChipSeries = chipSeries;

        #region <set option>
        MaxAlignment = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
        MaxPadding = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
        Padding.ChangeRuleTable(ruleTable);
        #endregion
    }
    #endregion
}
