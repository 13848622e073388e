/*
 * Public contract for a pin configuration. It offers read-only MicronPin sequences for input,
 * matrix input and matrix output, plus Add, AddRange, Insert, InsertRange and Remove calls that
 * file pins under a SpecialUsage.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.CodeGen;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY45.Chip
{
    public interface IIoSetting
    {
        IEnumerable<MicronPin> InputPins { get; }
        IEnumerable<MicronPin> MatrixInputPins { get; }
        IEnumerable<MicronPin> MatrixOutputPins { get; }
        
        void Add(SpecialUsage usage);
        void Add(SpecialUsage usage, MicronPin pin);

        void AddRange(SpecialUsage usage, IEnumerable<MicronPin> pins);

        void Insert(SpecialUsage usage, int index, MicronPin pin);
        void InsertRange(SpecialUsage usage, int index, IEnumerable<MicronPin> pins);

        void Remove(SpecialUsage usage, MicronPin pin);
    }
}
