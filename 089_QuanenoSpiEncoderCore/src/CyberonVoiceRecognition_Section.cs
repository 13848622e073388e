/*
 * Describes a user-defined section that carries a voice-recognition resource file. It holds the
 * file path, the loaded bytes with their checksum and user fields, an adapt switch, and alignment
 * and padding limits taken from the chip series. Identity is the position in the owning observable
 * list, which drives Index, Label and ordering, so ModifyLabel must be called after the list is
 * reordered. Path edits go through a rule option whose ValueChanged event refreshes the file time
 * and file name. Reload and ModifySectionData replace the bytes supplied by the caller.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.SpiEncoder.Core.Factory;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

namespace Quaneno.SpiEncoder.Core;

public class CyberonVoiceRecognition_Section : NotifyData, IComparable<CyberonVoiceRecognition_Section>, IUserDefinedSection
{
    #region <event>
    public event EventHandler<ProgressChangedEventArgs>? ProgressChange;
    #endregion


    #region <private>
    /// <summary>
    /// The owning list; Index searches it on each read.
    /// </summary>
    private readonly ObservableCollection<CyberonVoiceRecognition_Section> owner;
    private int _romSize = 0;
    /// <summary>
    /// When true, path changes do not read a write time from disk.
    /// </summary>
    private bool _isVirtualPath = false;
    #endregion


    #region <public>
    /// <summary>
    /// Alignment starts at 4 here, unlike the 0 used by the other user-defined sections in this
    /// code.
    /// </summary>
    public BaseOption<int> Alignment { get; } = new(4, true);

    public BaseOption<int> MaxAlignment { get; private set; }

    public RuleOption<int> Padding { get; private set; }

    public BaseOption<int> MaxPadding { get; private set; }
    #endregion


    #region <internal>
    internal long Address { get; set; }
    #endregion


    #region <protected>
    protected ChipSeries ChipSeries { get; private set; }
    #endregion


    #region <element>
    public byte[] ResourceData { get; private set; } = [];

    public string FileUser { get; private set; } = string.Empty;

    public string FileChecksum { get; private set; } = string.Empty;
    #endregion


    #region <constructor>
    /// <summary>
    /// Path, Padding and VRAdapt are built as rule options tied to this section and the given rule
    /// table, and VRAdapt starts enabled.
    /// </summary>
    internal CyberonVoiceRecognition_Section(ObservableCollection<CyberonVoiceRecognition_Section> owner, ChipSeries chipSeries,
                                             Rules.RulesTable ruleTable,
                                             int originalIndex = 0)
    {
        try
        {
            this.owner = owner;
            ChipSeries = chipSeries;
            MaxAlignment = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
            MaxPadding = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
            Padding = new RuleOption_CyberonVoiceRecognition_Section<int>(0, true, ItemType.CyberonVoiceRecognitionSectionPadding, this, ruleTable);
            Path = new RuleOption_CyberonVoiceRecognition_Section<string>(string.Empty, true, ItemType.CyberonVoiceRecognitionSectionPath, this, ruleTable);
            // The hook is attached once Path exists, so later path edits update LastWriteTime and
            // FileName.
            Path.ValueChanged += Path_ValueChanged;
            VRAdapt = new ListRuleOption_CyberonVoiceRecognition_Section<SwitchType>(SwitchType.Enable, true, ItemType.VRAdapt, this, ruleTable);
            OriginalIndex = originalIndex;
        }
        catch (Exception ex)
        {
            // Failures are rethrown as a plain Exception with only the original message.
            throw new Exception(ex.Message);
        }
    }
    #endregion


    #region <interface>
    public int OriginalIndex { get; }
    #endregion


    #region <public>
    /// <summary>
    /// Label of userdefined section.
    /// </summary>
    public string Label => string.Format("CVR{0:D3}", Index);

    /// <summary>
    /// Id of userdefined section.
    /// </summary>
    public int Index => owner.IndexOf(this);

    public RuleOption_CyberonVoiceRecognition_Section<string> Path { get; set; }

    public ListRuleOption_CyberonVoiceRecognition_Section<SwitchType> VRAdapt { get; set; }
    #endregion


    #region <overrides>
    public string FileName => string.IsNullOrEmpty(Path.Value) ? string.Empty : System.IO.Path.GetFileName(Path.Value);

    /// <summary>
    /// Gets or sets the ROM size of the user-defined section.
    /// </summary>
    public int RomSize
    {
        get => _romSize;

        internal set
        {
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
    /// Sets time, checksum, user and bytes without raising notifications.
    /// </summary>
    internal void Reload(DateTime lastWriterTime, byte[] resourceData, string fileChecksum, string fileUser)
    {
        LastWriteTime = lastWriterTime;
        FileChecksum = fileChecksum;
        FileUser = fileUser;
        ResourceData = resourceData;
    }

    /// <summary>
    /// Keeps LastWriteTime and announces FileName so bound views refresh.
    /// </summary>
    internal void ModifySectionData(byte[] resourceData, string fileChecksum, string fileUser)
    {
        ResourceData = resourceData;
        FileChecksum = fileChecksum;
        FileUser = fileUser;
        OnPropertyChanged(nameof(FileName));
    }

    /// <summary>
    /// Both Label and Index derive from list position, so both are announced after a move.
    /// </summary>
    internal void ModifyLabel()
    {
        OnPropertyChanged(nameof(Label));
        OnPropertyChanged(nameof(Index));
    }
    #endregion


    #region <private>
    private void Path_ValueChanged(string? oldValue, string? newValue)
    {
        // Virtual paths and missing files keep the previous time. FileName is still announced
        // because it follows Path.Value.
        if (!IsVirtualPath && File.Exists(newValue))
        {
            LastWriteTime = File.GetLastWriteTime(newValue);
        }

        OnPropertyChanged(nameof(FileName));
    }
    #endregion


    #region <IUserDefinedSection 介面成員>
    public long FileSize { get; internal set; }
    #endregion


    #region <method>
    /// <summary>
    /// Sorts by descending Index: with this at 1 and section at 3 the result is 1, so this comes
    /// after it. A null argument returns 1 and sorts first.
    /// </summary>
    public int CompareTo(CyberonVoiceRecognition_Section? section)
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
    #endregion


    #region <object>
    public override string ToString()
    {
        // For a path ending in a file named x.bin this returns "Path=x.bin", and "Path=" when the
        // path is empty.
        return "Path=" + FileName;
    }
    #endregion

    /// <summary>
    /// The limit options are replaced by new objects, while Path, Padding and VRAdapt keep their
    /// instances and switch rules.
    /// </summary>
    internal void ChangeRuleTable(ChipSeries chipSeries, Rules.RulesTable ruleTable)
    {
        ChipSeries = chipSeries;

        #region <set option>
        MaxAlignment = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
        MaxPadding = new(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
        Path.ChangeRuleTable(ruleTable);
        Padding.ChangeRuleTable(ruleTable);
        VRAdapt.ChangeRuleTable(ruleTable);
        #endregion
    }


    #region <IUserDefinedSection 介面成員>
    public UserDefinedSectionTypes SectionType => UserDefinedSectionTypes.CVR;

    public bool IsVirtualPath
    {
        get => _isVirtualPath;

        set
        {
            // Only a real change raises the notification.
            if (_isVirtualPath != value)
            {
                _isVirtualPath = value;
                OnPropertyChanged(nameof(IsVirtualPath));
            }
        }
    }

    long IUserDefinedSection.RomSize
    {
        get => RomSize;
        // The interface's long is narrowed to int.
        set => RomSize = (int)value;
    }

    long IUserDefinedSection.Address
    {
        get => Address;
        set => Address = (int)value;
    }
    #endregion
}
