using System.Collections.Generic;
namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Hcnbits®«Ω
    /// </summary>
    internal class Register
    {
        /// <summary>
        /// ®˙±oΩ˙∏π
        /// </summary>
        internal int Number { get; private set; }

        /// <summary>
        /// ®˙±o¶W∫Ÿ
        /// </summary>
        internal string Name { get; private set; }

        /// <summary>
        /// ®˙±oΩ˙§∫bits®«Ω
        /// </summary>
        internal Dictionary<int, string> Bits { get; private set; }



        internal Register(int number, string name)
        {
            Number = number;
            Name = name;
            Bits = new Dictionary<int, string>();
        }
    }
}
