/*
 * A play target found through services, reporting whether it exists and is single, with looping
 * and an assembly label.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal interface IPlayATarget
    {
        void TryFind(IServiceProvider provider);
        Boolean Exists { get; }
        Boolean IsSingle { get; }
        void EnableLoop();
        String GetAsmLabel();
    }
}
