/*
 * Describes a play target. TryFind uses a provider and returns nothing, so its outcome is read
 * back through Exists, IsSingle and GetAsmLabel.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal interface IPlayATarget
    {
        void TryFind( IServiceProvider provider );
        bool Exists { get; }
        bool IsSingle { get; }
        void EnableLoop();
        string GetAsmLabel();
    }
}
