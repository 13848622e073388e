/*
 * Checks a new MIDI section path before it is applied. When the file exists, a path that the MIDI
 * section collection reports as a duplicate for this section throws error E0020, and the file is
 * then passed to EncodeFactory.IsSupportMidiFile.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Factory;
using System;
using System.IO;

namespace Quaneno.QTone.Core.Rules
{
    class NY2BARule_Before_MidiSectionPath_Changed : AbstractSectionRule<string>
    {
        public NY2BARule_Before_MidiSectionPath_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {

            // A path with no file on disk skips both checks, so an empty or missing path passes
            // without error.
            if (File.Exists(Value))
            {
                if(Project.MidiSection.IsDuplicatedFile(Value, Section))
                {
                    throw new Exception(Factory.MessageFactory.GetMessage(Collection.ErrorCode.E0020,Value, Section.Label));
                }
                EncodeFactory.IsSupportMidiFile(Value);
            }

        }
    }
}
