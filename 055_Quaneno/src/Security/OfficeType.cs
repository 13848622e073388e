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
        Taiwan_ResearchDevelopment = 8,
        /// <summary>
        /// No office.
        /// </summary>
        None = 0,
        Japan = 16,
        EFun = 32,
        NX12P48A = 64,
        NYN2500BBD = 128,
        AMERICA = 256,
        CHINA = 512,
        JAPAN = 1024
    }
}
