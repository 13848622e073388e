/*
 * QCode program model: its mask ROM body, a Client string and label lookup. Per-section source
 * locations can be queried, checked and set by SectionId.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodeProgram
    {
        IMaskRom Body { get; }

        String Client { get; }

        void Accept(IQCodeModelVisitor visitor);

        bool CheckLabelExists(String name);

        ITextLocation GetSectionLocation(SectionId id);

        bool SectionExists(SectionId id);

        void SetSectionLocation(SectionId id, ITextLocation location);
    }
}
