using System;

namespace Quaneno.Mp3Like.Core.Domain
{
    /// <summary>
    /// Base of the builders and project handlers that IDomainApi creates inside the tool's
    /// application domain; callers hold a proxy to them across the domain boundary.
    /// </summary>
    public abstract class AbstractDomainObject : MarshalByRefObject
    {
    }
}
