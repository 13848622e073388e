/*
 * Five option codes, 0 to 4; Option4_1 and Option4_2 take 3 and 4.
 */
namespace Quaneno.QSpeech.Core
{

    public enum ScaleCodeType
    {
        Option1 = 0,
        Option2 = 1,
        Option3 = 2,
        Option4_1 = 3,
        Option4_2 = 4,
    }
}
