/*
 * Declares exporting a project, with given content, into a directory.
 */
using Quaneno.QCode.Core.Project;
using System;

namespace Quaneno.QCode.Wpf.Utils
{
    public interface IProjectExporter
    {
        void Export(IProject project, String content, String dir);
    }
}
