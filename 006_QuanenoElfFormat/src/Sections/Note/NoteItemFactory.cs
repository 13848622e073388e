/*
 * Turns a raw note type number into a new, empty note item of the matching class, falling back to
 * UnknownNoteItem for any number it does not handle.
 */
using System;

namespace Quaneno.ElfFormat.Sections.Note;

internal class NoteItemFactory
{
    private static INoteItem GetItemByType(NoteItemType itemType)
    {
        switch (itemType)
        {
            case NoteItemType.String:
                return new StringNoteItem();
            case NoteItemType.Int32:
                return new Int32NoteItem();
        }

        // Reached for Unknown and for any defined value that has no case above.
        return new UnknownNoteItem();
    }

    private static NoteItemType GetItemType(int type)
    {
        NoteItemType itype;
        // IsDefined accepts only named enum values, so any other number becomes Unknown.
        if (!Enum.IsDefined(typeof(NoteItemType), type))
            itype = NoteItemType.Unknown;
        else
            itype = (NoteItemType)type;
        return itype;
    }

    public static INoteItem GetNoteItem(int type)
    {
        return GetItemByType(GetItemType(type));
    }
}
