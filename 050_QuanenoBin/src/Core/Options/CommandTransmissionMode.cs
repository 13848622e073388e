/*
 * OneShot is 0, so an unset value means one-shot; Continuous is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum CommandTransmissionMode
    {
        [Description("One-Shot")]
        OneShot,
        [Description("Continuous")]
        Continuous
    }
}
