/*
 * Pairs an integer channel value with a display name, and Unset carries "-" with -1. Channels made
 * through the implicit int conversion have no name, so their Name and ToString return null.
 */
namespace Quaneno.QCode.Explorer.Models
{
    using System.Diagnostics;

    [DebuggerDisplay("Channel {_value}:{_name}")]
    public sealed class LedChannel : AbstractIntClass
    {
        public static readonly LedChannel Unset = new LedChannel("-", -1);
        private readonly string _name;

        public LedChannel(string name, int value)
            : base(value)
        {
            this._name = name;
        }

        /// <summary>
        /// Leaves _name null; only the implicit conversion from int uses this.
        /// </summary>
        private LedChannel(int value)
            : base(value)
        {
        }

        public string Name
        {
            get { return _name; }
        }

        public static implicit operator LedChannel(int value)
        {
            return new LedChannel(value);
        }

        public static implicit operator int(LedChannel obj)
        {
            return obj._value;
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
