using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.NY6;
using Quaneno.MIDIConverter.VALRATRA;

namespace Quaneno.MIDIConverter
{
    /// <summary>
    /// How MD3 Converter use.
    /// </summary>
    public interface IMd3FileConvertToM7XFileResult
        : IMd3FileConverterResult, IMd3FileConvertedInfoProvider
    {
        Md3FileConverterExport Exported { get; }
        Md3FileConverterOptions Md3ConverterOptions { get; set; }
        /// <summary>
        /// Facts for VALRATRA output; the M6X pair below holds the same for NY6.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<Im7XFileInfo> M7XFileFacts { get; }
        NY7ConvertedMidiInfo ConvertedM7XInfo { get; }
        System.Collections.ObjectModel.ReadOnlyCollection<Im6XFileInfo> M6XFileFacts { get; }
        NY6ConvertedMidiInfo ConvertedM6XInfo { get; }
    }
    /// <summary>
    /// Provide the Common Property of MD3 Convert result.
    /// </summary>
    public interface IMd3FileConvertedInfoProvider
    {
        /// <summary>
        /// Settable, so the converter can fill it in after conversion.
        /// </summary>
        IPatchCollection UsedPatches { get; set; }
    }

    public interface IMd3FileConverterResult
    {
        IList<Md3ConverterError> Errors { get; }
        Md3FileConverterResults Result { get; set; }
    }

    /// <summary>
    /// Values start at 0 in the order given; Success is the default value.
    /// </summary>
    public enum Md3FileConverterResults : int
    {
        Success,
        Error,
        Warning
    }

}
