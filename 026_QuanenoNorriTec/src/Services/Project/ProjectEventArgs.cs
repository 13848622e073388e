/*
 * Event data carrying one project to handlers; it is stored once at construction, exposed
 * read-only, and null is not rejected.
 */
namespace Quaneno.NorriTec.Services.Project
{
    using System;
    using Quaneno.NorriTec.Project;

    public class ProjectEventArgs : EventArgs
    {
        #region Constructors

        public ProjectEventArgs(IProject project)
        {
            this.Project = project;
        }

        #endregion

        #region Properties

        public IProject Project { get; }

        #endregion
    }
}
