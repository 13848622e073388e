using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Explorer
{
    /// <summary>
    /// One setting of a pin, as the explorer shows it and writes it into the I/O section.
    /// </summary>
    public abstract class QCodePinOption
    {
        public abstract PinOptionId OptionId { get; }

        public abstract string ValueText { get; }

        internal abstract void Apply(Pin pin);

        internal abstract string ToQcText();
    }
}
