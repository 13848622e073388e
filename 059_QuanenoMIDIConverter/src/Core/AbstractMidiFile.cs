/*
 * Plain holders for converted tone file data: a named base with a source file name and a length,
 * TXXFile, which adds the list of converted events, and TXXFileInfo, a name-and-length pair
 * exposed through ITxFileInfo.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core;

internal abstract class AbstractMidiFile
{
    protected AbstractMidiFile(string name, string sourceFileName, int length)
    {
        Length = length;
        Name = name;
        SourceFileName = sourceFileName;
    }

    internal string Name { get; }
    internal int Length { get; }
    internal string SourceFileName { get; }

    public override string ToString()
    {
        // Only the name goes into the text; the length and the source file are left out.
        return "Name:\"" + Name + "\" ";
    }
}

internal class TXXFile : AbstractMidiFile
{
    internal TXXFile(string name, string sourceFileName, IEnumerable<AbstractToneConvertDataBase> convertEventDataList,
        int length)
        : base(name, sourceFileName, length)
    {
        // Copies the sequence, so later changes to the caller's collection do not reach this file.
        ConvertEventData = new List<AbstractToneConvertDataBase>(convertEventDataList);
    }

    internal List<AbstractToneConvertDataBase> ConvertEventData { get; }
}

internal class TXXFileInfo : ITxFileInfo
{
    internal TXXFileInfo(string name, int length)
    {
        Name = name;
        Length = length;
    }

    public string Name { get; }
    public int Length { get; }

    public override string ToString()
    {
        return $"Name:{Name}, Len:{Length}";
    }
}
