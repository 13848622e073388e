namespace Quaneno.QCode.Core.Project
{
    /// <summary>
    /// A pin and the LED count on it.
    /// </summary>
    public class PinOption
    {
        public IoPin PinOut { get; set; }

        public int Amount { get; set; }
    }
}
