/*
 * Four GUI item kinds, each with a fixed explicit value.
 */
namespace Quaneno.QSpeech.Core
{
    enum GuiItemType
    {
        PinColumn = 0,
        ColumnToPinTypComparison = 1,
        VoiceMuteColumn = 2,
        ColumnChangeTarget = 3,
    }
}
