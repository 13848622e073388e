/*
 * The two supply choices. NY5 writes 1 for V45 and 0 for V30.
 */
using System;

namespace Quaneno.QFan.Converter {
    public enum VDDType {
        V30,
        V45
    }
}
