namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// Rule for an item that has none: running it does nothing.
    /// </summary>
    public class NullRule : IRule
    {
        public void Excuse()
        {
        }
    }
}
