/*
 * Fallback note entry for unrecognized types: keeps the description bytes exactly as given.
 */
namespace Quaneno.ElfFormat.Sections.Note;

/// <summary>
/// Unknow type node item.
/// </summary>
internal class UnknownNoteItem : AbstractNoteItem
{
    /// <summary>
    /// Size is just the stored array's length, with no padding added.
    /// </summary>
    public override int DescriptionSize => DescriptionData.Length;
    public override byte[] DescriptionData { get; set; }

    public override string ToDescriptionStr()
    {
        return "unknown";
    }
}
