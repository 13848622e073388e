/*
 * Four output-current levels as percentages, coded 0 to 3 from 30% up to 100%.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum OutputCurrentType
    {
        [Description("30%")]
        C30 = 0,
        [Description("50%")]
        C50 = 1,
        [Description("80%")]
        C80 = 2,
        [Description("100%")]
        C100 = 3
    }
}
