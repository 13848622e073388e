namespace Quaneno.QFan.Wpf.View.IOMapping
{
    /// <summary>
    /// Pins of one-colour LEDs (MonoLedViewModel).
    /// </summary>
    public class MonoLedWindow : DialogWindow
    {
        public MonoLedWindow()
        {
            Title = "LED I/O";
        }
    }

    /// <summary>
    /// Pins of colour LEDs, three a LED (MultiColorViewModel).
    /// </summary>
    public class MulticolorLedWindow : DialogWindow
    {
        public MulticolorLedWindow()
        {
            Title = "RGB LED I/O";
        }
    }

    /// <summary>
    /// Pins of addressable LED strings (LedStringViewModel).
    /// </summary>
    public class LedStringWindow : DialogWindow
    {
        public LedStringWindow()
        {
            Title = "LED String I/O";
        }
    }

    /// <summary>
    /// Pins of addressable LED strings on NX1EF chips (LedStringViewModel_NX1EF).
    /// </summary>
    public class LedStringWindow_NX1EF : DialogWindow
    {
        public LedStringWindow_NX1EF()
        {
            Title = "LED String I/O";
        }
    }
}
