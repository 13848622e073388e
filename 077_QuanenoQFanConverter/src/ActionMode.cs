/*
 * Names the action modes. NY5 maps every mode except Unknow to a kernel assembly file.
 */
using System;

namespace Quaneno.QFan.Converter {
    public enum ActionMode {
        CircleStepping,
        CRAR,
        CRAS,
        CSAR,
        CSAS,
        MRAR,
        MRAS,
        MSAR,
        MSAS,
        Static,
        Twinkle,
        Unknow,
        CR,
        MR
    }
}
