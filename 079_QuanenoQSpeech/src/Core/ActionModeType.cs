/*
 * Lists two input modes, keyboard and mouse, each with a description.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum ActionModeType
    {
        [Description("Keyboard")]
        Keyboard = 0,
        [Description("Mouse")]
        Mouse = 1,
    }
}
