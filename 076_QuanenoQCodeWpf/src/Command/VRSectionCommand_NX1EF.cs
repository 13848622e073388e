/*
 * Makes this list bar tab executable only when a project is open and its chip has a microphone.
 */
using Quaneno.QCode.Core.Project;
using System;

namespace Quaneno.QCode.Wpf.Command
{
    class VRSectionCommand_NX1EF : ListBarTabCommand
    {
        public override bool CanExecute(IProject project, Exception e)
        {
            if (project == null) return false;
            return project.CurrentChip?.MIC == true;
        }
    }
}
