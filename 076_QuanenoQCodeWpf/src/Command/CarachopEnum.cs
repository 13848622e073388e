/*
 * Enumerations for tab layout, PWM mode and I/O state kind, with IOStateType.None set to -1.
 */
using System;

namespace Quaneno.QCode.Wpf.Command
{
    enum TabType
    {
        Multi,//多页面
        Single // 单页面
    }

    enum PWMType
    {
        Multi,
        Single
    }
    enum IOStateType
    {
        None = -1,

        InputState,

        OutputState,
    }
}
