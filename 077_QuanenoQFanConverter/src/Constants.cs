using System;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// Defaults of a new project.
    /// </summary>
    static class Constants
    {
        /// <summary>
        /// Columns of a picture round the fan.
        /// </summary>
        public const int DEFAULT_RESOLUTION = 128;
    }
}
