/*
 * Event data carrying one ISection to handlers; it is set once at construction, read-only
 * afterwards, and null is not rejected.
 */
namespace Quaneno.NorriTec.Services.Project
{
    using Quaneno.Action.Core;
    using System;

    public class SectionEventArgs : EventArgs
    {
        #region Constructors

        public SectionEventArgs(ISection section)
        {
            this.Section = section;
        }

        #endregion

        #region Properties

        public ISection Section { get; }

        #endregion
    }
}
