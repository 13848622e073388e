using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler;

using Quaneno.MIDIConverter.Core;

namespace Quaneno.QCode.Compiler.NY6
{
    /// <summary>
    /// Extra results injected here take priority over those of the base result, one per type.
    /// </summary>
    class NY6BuildingResult : BuildingResultImpl
    {
        Dictionary<Type, IExtraResult> extras = new Dictionary<Type, IExtraResult>();

        public NY6BuildingResult(): base()
        {
        }

        public NY6BuildingResult(ParsingResult result)
            : base(result)
        {

        }

        public override T GetExtraResult<T>()
        {
            if (extras.ContainsKey(typeof(T)))
            {
                // Throws InvalidCastException if the entry stored under typeof(T) is not a T.
                return (T)extras[typeof(T)];
            }
            return base.GetExtraResult<T>();
        }

        internal void InjectExtraResult(Type type, IExtraResult extra)
        {
            // Replaces any entry already held for this type.
            extras[type] = extra;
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
