using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A pin written in the script, with its place.
    /// </summary>
    internal class PinModel
    {
        public PinModel(PinName name, ITextLocation location)
        {
            this.Name = name;
            this.Location = location;
        }

        public PinName Name { get; private set; }

        public ITextLocation Location { get; private set; }
    }
}
