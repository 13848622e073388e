/*
 * Declares reading a file into a result and writing file info; Write sends message text to a
 * callback and returns a bool.
 */
namespace Quaneno.Bin.UpdateableResource.File
{
    using System;

    internal interface IFile
    {
        #region Function

        IFileResult Read(string filePath, object parameter);

        bool Write(Action<string> message, IFileInfo fileInfo);

        #endregion Function
    }
}
