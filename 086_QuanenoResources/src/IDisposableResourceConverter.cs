#region

using System;

#endregion

namespace Quaneno.Resources
{
    /// <summary>
    /// A converter whose owner disposes it when done; what that frees depends on the session the
    /// converter was created with.
    /// </summary>
    public interface IDisposableResourceConverter : IResourceConverter, IDisposable
    {
    }
}
