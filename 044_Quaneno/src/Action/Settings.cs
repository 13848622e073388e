/*
 * Defines conversion settings for each model as plain classes implementing IActionConvertSettings,
 * holding only auto-properties with defaults and no logic. Every class has TimeBase and list-file
 * options, with list output off and an empty path by default. All classes but Ny1 also carry
 * FrameRate, defaulting to 80, and the classes from Ny4 onward add Period, on by default.
 */
namespace Quaneno.Action
{
    /// <summary>
    /// Each class is a separate type with its own defaults, so changing a default here affects only
    /// that model.
    /// </summary>
    public class Nx1ActionConvertSettings : IActionConvertSettings
    {
        public double FrameRate { get; set; } = 80.0;
        public double TimeBase { get; set; } = 0.25;
        public bool OutputListFile { get; set; } = false;
        public string ListFilePath { get; set; } = string.Empty;
    }

    public class Ny1ActionConvertSettings : IActionConvertSettings
    {
        /// <summary>
        /// Ny1 has no FrameRate or Period property, and its TimeBase default of 7.8125 is far
        /// larger than the other classes' values of 0.25 to 1.0.
        /// </summary>
        public double TimeBase { get; set; } = 7.8125;
        public bool OutputListFile { get; set; } = false;
        public string ListFilePath { get; set; } = string.Empty;
    }

    /// <summary>
    /// Ny4 through Valratra have identical fields and defaults. TimeBase here is 0.256, against 0.25 for
    /// Nx1 and TelteNix and 1.0 for Ny9T, so keep each model's value when copying a class.
    /// </summary>
    public class Ny4ActionConvertSettings : IActionConvertSettings
    {
        public double FrameRate { get; set; } = 80.0;
        public double TimeBase { get; set; } = 0.256;
        public bool Period { get; set; } = true;
        public bool OutputListFile { get; set; } = false;
        public string ListFilePath { get; set; } = string.Empty;
    }

    public class Ny5ActionConvertSettings : IActionConvertSettings
    {
        public double FrameRate { get; set; } = 80.0;
        public double TimeBase { get; set; } = 0.256;
        public bool Period { get; set; } = true;
        public bool OutputListFile { get; set; } = false;
        public string ListFilePath { get; set; } = string.Empty;
    }

    public class Ny6ActionConvertSettings : IActionConvertSettings
    {
        public double FrameRate { get; set; } = 80.0;
        public double TimeBase { get; set; } = 0.256;
        public bool Period { get; set; } = true;
        public bool OutputListFile { get; set; } = false;
        public string ListFilePath { get; set; } = string.Empty;
    }

    public class Ny7ActionConvertSettings : IActionConvertSettings
    {
        public double FrameRate { get; set; } = 80.0;
        public double TimeBase { get; set; } = 0.256;
        public bool Period { get; set; } = true;
        public bool OutputListFile { get; set; } = false;
        public string ListFilePath { get; set; } = string.Empty;
    }

    /// <summary>
    /// TelteNix and Ny9T add Extension, off by default.
    /// </summary>
    public class TelteNixActionConvertSettings : IActionConvertSettings
    {
        public double FrameRate { get; set; } = 80.0;
        public double TimeBase { get; set; } = 0.25;
        public bool Period { get; set; } = true;
        public bool Extension { get; set; } = false;
        public bool OutputListFile { get; set; } = false;
        public string ListFilePath { get; set; } = string.Empty;
    }
    /// <summary>
    /// Ny9T matches TelteNix field for field; only the TimeBase default differs, 1.0 against 0.25.
    /// </summary>
    public class Ny9TActionConvertSettings : IActionConvertSettings
    {
        public double FrameRate { get; set; } = 80.0;
        public double TimeBase { get; set; } = 1.0;
        public bool Period { get; set; } = true;
        public bool Extension { get; set; } = false;
        public bool OutputListFile { get; set; } = false;
        public string ListFilePath { get; set; } = string.Empty;
    }
}
