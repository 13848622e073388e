/*
 * Keeps boolean configuration flags keyed by ConfigId and offers separate queries for whether a
 * flag is set and for its value. It also gathers PWM output register and table entries, which are
 * read back through the two enumerations.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Validators;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface IProgramConfig
    {
        bool Get(ConfigId id);

        bool IsSet(ConfigId id);

        void Set(ConfigId id);

        void Set(ConfigId id, bool value);

        PWMOutRegisterEntry TryAddPWMOutRegisterEntry(PWMOutRegisterEntry entry);

        PWMOutTableEntry TryAddPWMOutTableEntry(PWMOutTableEntry entry);

        IEnumerable<PWMOutTableEntry> PWMOutTableEntries { get; }

        IEnumerable<PWMOutRegisterEntry> PWMOutRegisterEntries { get; }
    }
}
