using System;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the IProject interface.
	/// </summary>
    public interface IProject : IProjectContent, IDisposable {
        /// <summary>
        /// Both members are settable, so callers can assign them directly.
        /// </summary>
        int HashCode { get; set; }
        bool HasBuild { get; set; }
    }
}
