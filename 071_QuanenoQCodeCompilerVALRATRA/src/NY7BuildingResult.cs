/*
 * A build result that starts from a parse's result code and messages, adds a slot for a MIDI
 * conversion result, and reports a fixed one-line Text ending in the platform newline.
 */
using System;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using MXn = Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal class NY7BuildingResult : BuildingResultImpl,IMidiConvertBuildingResult,IExtraResult
    {
        public NY7BuildingResult()  
        {
        }
        /// <summary>
        /// Takes the result code and the messages of the parse.
        /// </summary>
        public NY7BuildingResult(ParsingResult result)
        {
            Result = result.Result;
            Msgs.AddRange(result.Msgs);
        }
        /// <summary>
        /// Only code in this assembly can assign it; until then it is null.
        /// </summary>
        public IMidiConvertFullResult MidiMxFileResult { get; internal set; }
        public string Text => "VALRATRA Midi building result" + Environment.NewLine;
    }
}
