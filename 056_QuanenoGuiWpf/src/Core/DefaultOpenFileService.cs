/*
 * Opens a file for reading while still letting other handles read and write it, and returns the
 * stream paired with a false flag.
 */
using System;
using System.IO;

namespace Quaneno.Gui.Wpf.Core;

internal class DefaultOpenFileService: IOpenFileService
{
    public Tuple<bool, Stream> Execute(string filePath)
    {
        return Tuple.Create(false, (Stream)File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
    }
}
