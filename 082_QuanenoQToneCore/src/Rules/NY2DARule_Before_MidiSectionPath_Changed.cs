/*
 * Checks a new MIDI path before it is applied to a section. When the file exists and is already
 * used elsewhere in the MIDI section list, it throws with the E0020 message built from the path
 * and the section label. Otherwise an existing file is passed to EncodeFactory.IsSupportMidiFile,
 * and a missing file is not checked.
 */
using System;
using System.IO;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     修改MidiSection的Path屬性規則
    /// </summary>
    internal class NY2DARule_Before_MidiSectionPath_Changed : AbstractSectionRule<string>
    {
        public NY2DARule_Before_MidiSectionPath_Changed(QToneProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            if (File.Exists(Value))
            {
                if (Project.MidiSection.IsDuplicatedFile(Value, Section))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, Value, Section.Label));
                }
                EncodeFactory.IsSupportMidiFile(Value);
            }
        }
    }
}
