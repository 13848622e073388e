using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// One "key: value" setting of an I/O expander pin, such as direction or input type.
    /// </summary>
    internal class IoExpPinSettingItem
    {
        public IoExpPinSettingItem(EnumModel<ReservedWordId> key, EnumModel<ReservedWordId> value)
        {
            this.Key = key;
            this.Value = value;
        }

        public EnumModel<ReservedWordId> Key { get; private set; }

        public EnumModel<ReservedWordId> Value { get; private set; }
    }
}
