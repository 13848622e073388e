using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// Four resistor choices whose codes 0 to 3 do not follow resistance: 750K is 0 and 33K is 1.
    /// </summary>
    public enum ResistanceType
    {
        [Description("750K")]
        K750 = 0,
        [Description("33K")]
        K33 = 1,
        [Description("1.2M")]
        K1200 = 2,
        [Description("100K")]
        K100 = 3
    }
}
