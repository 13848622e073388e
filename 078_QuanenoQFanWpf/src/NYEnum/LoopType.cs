/*
 * None is 0 and shown as "-"; On is 1.
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum LoopType
    {
        [Description( "-" )]
        None = 0,
        [Description( "On" )]
        On = 1,
    }
}
