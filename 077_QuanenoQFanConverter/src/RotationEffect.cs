/*
 * Three enums: the rotation effects, the flowing effects, and whether an action runs with or
 * against the motor's direction.
 */
using System;

namespace Quaneno.QFan.Converter
{
    public enum RotateEffect
    {
        ROTATE_DISAPPEAR,
        ROTATE_APPEAR,
        STATIC_DISAPPEAR,
        STATIC_APPEAR,
        ROTATE 
    }

    public enum FlowingEffect
    {
        STATIC_APPEARING_STATIC,
        ROTARY_APPEARING_STATIC,
        STATIC_APPEARING_ROTARY,
        ROTARY_APPEARING_ROTARY
    }

    public enum ActionDirection {
        MOTORWISE,
        COUNTER_MOTORWISE
    }
}
