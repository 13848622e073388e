using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler;

using Quaneno.MIDIConverter.Core;

namespace Quaneno.QCode.Compiler.NY6
{
    /// <summary>
    /// Result of an NY6 build; extra results are kept one per type.
    /// </summary>
    class NY6BuildingResult : BuildingResultImpl
    {
        public NY6BuildingResult(): base()
        {
        }

        /// <summary>
        /// Starts from the result code and the messages of the parsing.
        /// </summary>
        public NY6BuildingResult(ParsingResult result)
            : base()
        {
            Result = result.Result;
            Msgs.AddRange(result.Msgs);
        }

        /// <summary>
        /// Replaces any entry already held for this type.
        /// </summary>
        internal void InjectExtraResult(Type type, IExtraResult extra)
        {
            Inject(type, extra);
        }
    }

    class MidiBuildingResult : IMidiConvertBuildingResult, IExtraResult
    {

        public IMidiConvertFullResult MidiMxFileResult
        {
            get; set;
        }

        public string Text
        {
            get { return "MIDI building result" + Environment.NewLine; }
        }
    }
}
