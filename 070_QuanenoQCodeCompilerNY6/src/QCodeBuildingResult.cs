/*
 * Defines the NY6 building result, which starts empty or from a ParsingResult and takes extra
 * results through the base Inject. It also defines a MIDI extra result that holds a MIDI
 * conversion result and reports a fixed text.
 */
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

        public NY6BuildingResult(ParsingResult result)
            : base(result)
        {
        }

        /// <summary>
        /// Forwards to the base class's Inject, using type as the key.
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
