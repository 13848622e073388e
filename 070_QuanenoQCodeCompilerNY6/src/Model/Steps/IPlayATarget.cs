/*
 * A PLAYA target that is resolved through TryFind and reports Exists and IsSingle. It can also
 * enable looping and supply an assembly label.
 */
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    interface IPlayATarget {
        void TryFind(IServiceProvider provider);
        bool Exists { get; }
        bool IsSingle { get; }
        void EnableLoop();
        string GetAsmLabel();
    }
}
