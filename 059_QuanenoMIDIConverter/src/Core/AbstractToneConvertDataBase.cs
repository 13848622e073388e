/*
 * Base of one converted event. It keeps the event's conversion kind, which ToString prints, and
 * leaves each chip family to supply its family and to write the event out.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core;

public abstract class AbstractToneConvertDataBase
{
    protected AbstractToneConvertDataBase(MidiEventConvertType eventConvertType)
    {
        MidiEventConvertType = eventConvertType;
    }

    /// <summary>
    /// MIDIイベント変換用区分子
    /// </summary>
    internal MidiEventConvertType MidiEventConvertType { get; set; }

    /// <inheritdoc />
    public override string ToString()
    {
        return $"[Type] {MidiEventConvertType}";
    }

    protected abstract ChipFamily ChipFamily { get; }

    /// <summary>
    /// Each subclass writes its own bytes for the target chip through writer.
    /// </summary>
    internal abstract void ConvertToChip(IPrintData writer, AbstractToneConfig config);
}
