/*
 * Operations on a file list: adding one file name or many, removing the selected entries, and
 * moving the selection up or down as given by MoveFileType.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Utils;

namespace Quaneno.QCode.Utils
{
    enum MoveFileType
    {
        Up,
        Down
    }

    interface IFileListOperator
    {
        void AddFile(string fileName);

        void AddFiles(IEnumerable<string> fileNames);

        void RemoveSelectedFiles();

        void MoveSelectedFiles(MoveFileType moveType);
    }
}
