/*
 * Internal contract that reads a QToneProject from a path, with series defaulting to
 * ChipSeries.NY2A when omitted.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html;
using Quaneno.QTone.Core.Collection;
using System.Xml.Serialization;
using Quaneno.Audio.Encode;
using Quaneno.MIDIConverter.NY2;
using Quaneno.Audio.Encode.NY3;

namespace Quaneno.QTone.Core
{
    internal interface IProjectReader
    {
        QToneProject Read(string path, ChipSeries series = ChipSeries.NY2A);
    }
}
