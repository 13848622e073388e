/*
 * Trigger flags for hold, irretrigger, edge and fast, each of them settable.
 */
using System;

namespace Quaneno.NorriTec.Core
{
    public interface ITriggerOption
    {
        Boolean IsHold { get; set; }
        Boolean IsIrretrigger { get; set; }
        Boolean IsEdge { get; set; }
        Boolean IsFast { get; set; }
    }
}
