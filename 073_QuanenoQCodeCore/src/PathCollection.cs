using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    /// <summary>
    /// Paths of one section in script order; a path is also found by its name, ignoring case.
    /// </summary>
    public class PathCollection : List<IPath>
    {
        /// <summary>
        /// Gives the path of that name, or null.
        /// </summary>
        public IPath this[string name]
        {
            get { return Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        private static readonly ReservePaths reservePaths = new ReservePaths();

        /// <summary>
        /// Whether the system keeps the path name for itself, such as PowerOn.
        /// </summary>
        public static bool IsReservePath(string name)
        {
            return name != null && reservePaths.Contains(name.Trim().ToLower());
        }
    }

    /// <summary>
    /// The handler of one IR code, named Code[n] in the script.
    /// </summary>
    public class IRReceivePath : DefaultPath
    {
        public int Number { get; set; }

        public override string Name
        {
            get { return $"Code[{Number}]"; }
            set { }
        }
    }

    /// <summary>
    /// The IR receive handlers with the smallest and the largest code number among them.
    /// </summary>
    public class IrReceiveCollection : List<IRReceivePath>
    {
        public int Min { get; set; }

        public int Max { get; set; }
    }
}
