/*
 * Note entry whose description is a single 32-bit integer, with type code 2.
 */
using System;

namespace Quaneno.ElfFormat.Sections.Note;

public class Int32NoteItem : AbstractNoteItem
{
    public Int32NoteItem()
    {
        Type = 2;
    }

    public int Description { get; set; }

    public override int DescriptionSize => 4;

    public override byte[] DescriptionData
    {
        // BitConverter uses the machine's byte order, so the 4 bytes follow the host's endianness.
        get => BitConverter.GetBytes(Description);
        set => Description = BitConverter.ToInt32(value, 0);
    }

    public override string ToDescriptionStr()
    {
        return Description.ToString();
    }
}
