/*
 * Represents a linker-script symbol that defaults to an absolute, exported symbol with value zero,
 * and whose options are changed one at a time through Set.
 */
namespace Quaneno.Assembly.Linker.Script
{
    internal class ScriptSymbol : IScriptSymbol, ISetable
    {
        public ScriptSymbol(string name)
        {
            Name = name;
            AddrSize = ScriptAddrSize.Absolute;
            Type = ScriptSymType.Export;
            Value = 0;
        }

        public string Name { get; set; }
        public ScriptAddrSize AddrSize { get; set; }
        public ScriptSymType Type { get; set; }
        public int Value { get; set; }

        /// <summary>
        /// Unboxes value to the option's own type, so a mismatched boxed type throws; any other
        /// options are silently ignored.
        /// </summary>
        public void Set(ScriptOptionType option, object value)
        {
            switch (option)
            {
                case ScriptOptionType.AddrSize: AddrSize = (ScriptAddrSize)value; break;
                case ScriptOptionType.Type: Type = (ScriptSymType)value; break;
                case ScriptOptionType.Value: Value = (int)value; break;
            }
        }
    }
}
