/*
 * Play target looked up by TryFind through services. Exists and IsSingle describe it, and it
 * supports looping, a per-channel max mark and an assembly label.
 */
using System;

using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    interface IPlayATarget
    {
        void TryFind(IServiceProvider provider);

        bool Exists { get; }
        bool IsSingle { get; }

        void EnableLoop();

        void SetChannelMaxMark(int ch, IServiceProvider provider);

        String GetAsmLabel();
    }
}
