using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A name of the symbol section and the number, pin, port or register it stands for.
    /// </summary>
    internal class QCodeSymbol
    {
        public string Name { get; set; }

        public SymbolType Type { get; set; }

        public int NumberValue { get; set; }

        public PinName PinValue { get; set; }

        public MicronPort PortValue { get; set; }

        public string RegisterValue { get; set; }

        public ITextLocation Location { get; set; }

        /// <summary>
        /// True for the register kinds (R and X registers).
        /// </summary>
        public bool Check_IS_REGISTER
        {
            get { return this.Type == SymbolType.REGISTER || this.Type == SymbolType.REGISTER8; }
        }
    }
}
