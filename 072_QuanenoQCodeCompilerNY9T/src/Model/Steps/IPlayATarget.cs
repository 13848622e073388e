/*
 * A play target that is looked up through a service provider. It reports whether it exists and is
 * single, can enable looping, and gives an assembly label.
 */
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    interface IPlayATarget
    {
        void TryFind(IServiceProvider provider);
        bool Exists { get; }
        bool IsSingle { get; }
        void EnableLoop();
        string GetAsmLabel();
    }
}
