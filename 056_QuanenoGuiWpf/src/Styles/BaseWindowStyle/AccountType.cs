/*
 * Account-kind flags: EndUser is zero, Agents bit 0, Quaneno bits 8–15.
 */
using System;

namespace Quaneno.Gui.Wpf.Styles.BaseWindowStyle
{
    [Flags]
    public enum AccountType
    {
        EndUser     = 0x0000,
        Agents      = 0x0001,
        Quaneno    = 0XFF00
    }
}
