/*
 * Holds a plain user-defined section whose type, bytes, ROM size and address are set directly.
 * Alignment is 0 and both limits are set to int.MaxValue.
 */
using System;
using System.ComponentModel;

namespace Quaneno.SpiEncoder.Core;

internal class DataUserDefinedSection(SpiEncoderProject project) : IUserDefinedSection
{
    public event EventHandler<ProgressChangedEventArgs>? ProgressChange;
    /// <summary>
    /// Gets or sets the alignment value for the user-defined section.
    /// </summary>
    public BaseOption<int> Alignment { get; } = new(0, true);

    public BaseOption<int> MaxAlignment { get; } = new(int.MaxValue, true);

    public BaseOption<int> MaxPadding { get; } = new(int.MaxValue, true);

    /// <summary>
    /// The project is used only here, to give Padding a rule table of type RulesTable_Null.
    /// </summary>
    public RuleOption<int> Padding { get; private set; } =
            new(0, true, ItemType.MaxPadding, new Rules.RulesTable_Null(project));
    #region <IUserDefinedSection 介面成員>
    public UserDefinedSectionTypes SectionType { get; internal set; }

    public byte[] ResourceData { get; internal set; }

    public long RomSize { get; set; }

    public long Address { get; set; }
    #endregion
}
