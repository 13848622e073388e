/*
 * Build state of one input file. Only Assembing and Ok carry a Description with short display
 * text.
 */
using System.ComponentModel;

namespace Quaneno.Assembly.UI.ViewModel;

internal enum InputFileStatus
{
    Ready,

    [Description("Asm")]
    Assembing,

    [Description("OK")]
    Ok,

    Abort
}
