using System;

namespace Quaneno.QCode
{
    /// <summary>
    /// Kinds of action data one action channel plays. An action channel's type is a bit mask of
    /// these flags; a channel with neither flag plays no action.
    /// </summary>
    [Flags]
    internal enum ActionChannelType
    {
        VDX = 0x01,
        VIO = 0x02,
    }
}
