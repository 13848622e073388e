/*
 * Base for note entries: holds the type code and the name, and turns the name into a zero-padded
 * byte block whose length is a multiple of 4, while each subclass supplies its own description
 * bytes.
 */
using System.Text;

namespace Quaneno.ElfFormat.Sections.Note;

public abstract class AbstractNoteItem : INoteItem
{
    /// <summary>
    /// Adds one byte for the terminator, then rounds up to a multiple of 4: a 3-byte name gives
    /// 3+1+3=7, masked to 4.
    /// </summary>
    public int NameSize => Encoding.UTF8.GetByteCount(Name) + 1 + 3 & ~3;
    public int Type { get; set; }

    public byte[] NameData
    {
        get
        {
            var data = new byte[NameSize];
            var str = Encoding.UTF8.GetBytes(Name);
            for (var i = 0; i < str.Length; i++)
                data[i] = str[i];

            return data;
        }
        set => Name = Encoding.UTF8.GetString(value).Trim('\0');
    }

    public string Name { get; set; }

    public abstract int DescriptionSize { get; }

    public abstract byte[] DescriptionData { get; set; }

    public abstract string ToDescriptionStr();
}
