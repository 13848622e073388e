/*
 * Note entry whose description is UTF-8 text with type code 1, stored with a zero terminator and
 * zero padding to a multiple of 4, like the name.
 */
using System.Text;

namespace Quaneno.ElfFormat.Sections.Note;

/// <summary>
/// A string node item.
/// </summary>
public class StringNoteItem : AbstractNoteItem
{
    public StringNoteItem()
    {
        Type = 1;
    }

    public string Description { get; set; }

    /// <summary>
    /// Same rounding as NameSize: "hello" gives 5+1+3=9, masked to 8.
    /// </summary>
    public override int DescriptionSize => Encoding.UTF8.GetByteCount(Description) + 1 + 3 & ~3;

    public override byte[] DescriptionData
    {
        get
        {
            var data = new byte[DescriptionSize];
            var str = Encoding.UTF8.GetBytes(Description);
            for (var i = 0; i < str.Length; i++)
                data[i] = str[i];

            return data;
        }
        // Only trailing spaces and zeros are removed, unlike the name setter, which trims zeros at
        // both ends.
        set => Description = Encoding.UTF8.GetString(value).TrimEnd(' ', '\0');
    }


    public override string ToDescriptionStr()
    {
        return string.Format("\"{0}\"", Description);
    }
}
