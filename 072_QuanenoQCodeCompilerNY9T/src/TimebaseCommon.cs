namespace Quaneno.QCode.Compiler.NY9T
{
    /// <summary>
    /// Calibration intervals in milliseconds, as the auto-judge and enforce calibrate options give
    /// them; longer intervals are multiples of MS4000 or MS8000.
    /// </summary>
    internal static class TimebaseCommon
    {
        public const int MS0 = 0;
        public const int MS500 = 500;
        public const int MS1000 = 1000;
        public const int MS2000 = 2000;
        public const int MS3000 = 3000;
        public const int MS4000 = 4000;
        public const int MS8000 = 8000;
    }
}
