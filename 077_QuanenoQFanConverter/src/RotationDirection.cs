/*
 * The two directions in which the motor can spin.
 */
using System;

namespace Quaneno.QFan.Converter {
    public enum RotationDirection {
        CLOCKWISE,
        COUNTER_CLOCKWISE
    }
}
