/*
 * Contract that maps a file path to a bool paired with a Stream.
 */
using System;
using System.IO;

namespace Quaneno.Gui.Wpf.Core
{
    public interface IOpenFileService
    {
        Tuple<bool, Stream> Execute(string filePath);
    }
}
