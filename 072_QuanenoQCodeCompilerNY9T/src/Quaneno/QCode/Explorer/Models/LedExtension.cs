/*
 * Wraps an integer extension multiplier that displays as "× n", for example "× 3". Ext1 to Ext4
 * are built through the implicit int conversion, which accepts any integer without range checks.
 */
namespace Quaneno.QCode.Explorer.Models
{
    using System.Diagnostics;

    [DebuggerDisplay("Extension:{_value}")]
    public sealed class LedExtension : AbstractIntClass
    {
        public static readonly LedExtension Ext1 = 1;
        public static readonly LedExtension Ext2 = 2;
        public static readonly LedExtension Ext3 = 3;
        public static readonly LedExtension Ext4 = 4;

        private LedExtension(int value)
            : base(value)
        {
        }

        public static implicit operator LedExtension(int value)
        {
            return new LedExtension(value);
        }

        public static implicit operator int(LedExtension obj)
        {
            return obj._value;
        }

        public override string ToString()
        {
            return string.Format("× {0}", _value);
        }
    }
}
