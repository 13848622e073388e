/*
 * Lists three duty kinds: on, off and action mark.
 */
#region Using Directives

using System;

#endregion

namespace Quaneno.ActionConverter.Action
{
    /// <summary>
    /// DutyType
    /// </summary>
    public enum DutyType
    {
        On,
        Off,
        ActionMark
    }
}
