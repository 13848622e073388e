/*
 * Step invert choice: None, captioned "-", is 0 and Invert is 1.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum StepInvertType
    {
        [Description("-")]
        None = 0,
        [Description("Invert")]
        Invert = 1
    }
}
