using System;

namespace Quaneno.Security
{
    /// <summary>
    /// Declaration of office locations that could be targeted for permission.
    /// </summary>
    [Flags]
    public enum OfficeType : ulong
    {
        /// <summary>
        /// Office in Taiwan.
        /// </summary>
        Taiwan = 1,
        /// <summary>
        /// Office in Shenzhen.
        /// </summary>
        Shenzhen = 2,
        /// <summary>
        /// Research and development center in Taiwan.
        /// </summary>
        Taiwan_ResearchDevelopment = 8
    }
}
